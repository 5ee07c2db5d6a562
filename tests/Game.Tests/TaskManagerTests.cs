/*
 * Drives TaskManager tasks by stepping PlayerLoop by hand in 0.1-second frames, recording each
 * enumerator step and each Finished argument in lists. One test checks that a WaitForSeconds task
 * advances only after enough simulated time and reports false when it ends by itself. The other
 * checks that Stop reports true and halts progress, and that Start resumes the same enumerator
 * instead of restarting it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TaskManagerTests
    {
        // Counts one step per frame into the list.
        static IEnumerator Count(List<int> steps, int n)
        {
            for (int i = 0; i < n; i++)
            {
                steps.Add(i);
                yield return null;
            }
        }

        static IEnumerator WaitThenStep(List<int> steps)
        {
            yield return new WaitForSeconds(1f);
            steps.Add(0);
        }

        [Fact]
        public void TaskRunsOverFramesAndFinishesByItself()
        {
            List<int> steps = new List<int>();
            List<bool> finished = new List<bool>();
            TaskManager.TaskState task = TaskManager.CreateTask(WaitThenStep(steps));
            task.Finished += finished.Add;
            task.Start();

            // Five frames give 0.5 s, short of the one-second wait, so nothing is added yet.
            for (int i = 0; i < 5; i++)
            {
                PlayerLoop.Step(0.1f);
            }
            Assert.Empty(steps);
            // Seven more frames bring the total to 1.2 s, past the wait.
            for (int i = 0; i < 7; i++)
            {
                PlayerLoop.Step(0.1f);
            }
            Assert.Equal(new[] { 0 }, steps);
            Assert.Equal(new[] { false }, finished);
        }

        [Fact]
        public void StoppedTaskReportsManualAndResumesWhereItStopped()
        {
            List<int> steps = new List<int>();
            List<bool> finished = new List<bool>();
            TaskManager.TaskState task = TaskManager.CreateTask(Count(steps, 6));
            task.Finished += finished.Add;
            task.Start();
            PlayerLoop.Step(0.1f);
            PlayerLoop.Step(0.1f);
            Assert.Equal(new[] { 0, 1 }, steps);

            task.Stop();
            PlayerLoop.Step(0.1f);
            PlayerLoop.Step(0.1f);
            Assert.Equal(new[] { 0, 1 }, steps);
            Assert.Equal(new[] { true }, finished);

            task.Start();
            PlayerLoop.Step(0.1f);
            Assert.Equal(new[] { 0, 1, 2 }, steps);

            // Stop then Start in one frame, as GameMgr's drag does: the enumerator moves once a frame.
            task.Stop();
            task.Start();
            PlayerLoop.Step(0.1f);
            Assert.Equal(new[] { 0, 1, 2, 3 }, steps);
            Assert.Equal(new[] { true, true }, finished);

            // Only 4 and 5 remain; the third of these frames finds Count exhausted, which fires
            // Finished with false.
            for (int i = 0; i < 4; i++)
            {
                PlayerLoop.Step(0.1f);
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, steps);
            Assert.Equal(new[] { true, true, false }, finished);
        }
    }
}
