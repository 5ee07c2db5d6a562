/*
 * Exercises the story's data layer against real files. Each stateful test calls NewGame to point
 * persistent data at a fresh temp folder and run the managers' setup in the order GameMgr.initData
 * uses. It then plays choices, saves slots, sets bookmarks or settings, and reads the files back
 * through GameTool. Several writes land after their call returns, so the helpers poll with WaitFor
 * until the file shows the expected count or state before the next step; Play and Change pair one
 * action with that wait. One test checks the JSON reader and writer alone, without touching disk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;
using selneRo.JsonFx;
using Xunit;

namespace Game.Tests
{
    public class StoryDataTests
    {
        /// <summary>
        /// Temp root for the current test; set by NewGame and used by SlotDir and the
        /// file-existence checks.
        /// </summary>
        private string m_dir;

        // A fresh persistent-data folder, then the managers set up as GameMgr.initData does.
        private void NewGame()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_dir);
            // Restart info is cleared first, because while it points at a slot, reads such as
            // GameTool.LoadTime return the slot's data instead of the live game's.
            MemoryConfigManager.Instance.ClearMemoryRestartInfo();
            GameTool.InitDir();
            SystemConfigManager.Instance.Init();
            // Later setup steps read the settings file, so setup waits until ReadSystemConfig can
            // parse it.
            WaitFor(() => GameTool.ReadSystemConfig() != null);
            MemoryConfigManager.Instance.Init();
            InfoMgr.Instance.LoadInfo();
            ChapterMgr.Instance.InitProgress();
            DynamicDialogBoxManager.Instance.ListDialogBox.Clear();
            // Cleared first so the list holds only the boxes InitData builds from this game's
            // progress.
            DynamicDialogBoxManager.Instance.InitData(ChapterMgr.Instance.ProgressMgr);
            ChapterMgr.Instance.InitBookMarkProgress();
            GameCoreViewManager.Instance.InitData(DynamicDialogBoxManager.Instance.ListDialogBox, null);
        }

        // Poll (bounded) until the file shows the change.
        private static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                // Any exception from done, such as reading a file that is missing or still being
                // written, counts as not done yet instead of failing the test.
                try
                {
                    if (done())
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    // not there yet
                }
                // Fails the test once 5000 ms have passed; otherwise it sleeps 10 ms, so a check
                // that never passes runs roughly 500 times.
                Assert.True(watch.ElapsedMilliseconds < 5000, "the write did not land");
                Thread.Sleep(10);
            }
        }

        private static int SavedProgresses()
        {
            return GameTool.ReadGame().GameProgresses.Count;
        }

        private static int SavedState(string name)
        {
            // Looks the setting up by name in the saved file, not in the manager's memory, so it
            // shows only what was written.
            return GameTool.ReadSystemConfig().ListSystemConfig.Find(d => d.name == name).state;
        }

        private void Play(int id, int select)
        {
            // The expected count is taken before AddProgress: with 0 progresses in memory, Play
            // waits until the saved file lists 1.
            int count = ChapterMgr.Instance.ProgressCount + 1;
            ChapterMgr.Instance.AddProgress(id, select);
            WaitFor(() => SavedProgresses() == count);
        }

        [Fact]
        public void ScenarioLoadsTypedDecisionsPerChapter()
        {
            NewGame();
            List<Dialogue> c1 = InfoMgr.Instance.Dialogues;
            // Dialogue ids must match their list position (1, 2, 3 and so on, with no gaps), and
            // chapter one holds fewer than 44 of them.
            for (int i = 0; i < c1.Count; i++)
            {
                Assert.Equal(i + 1, c1[i].Id);
            }
            Assert.True(c1.Count < 44);
            // The cast succeeds only if the loader builds the Decide subtype that the data names,
            // not a base Decide.
            ButtonDecide button = (ButtonDecide)c1[0].Decide;
            Assert.Equal("冲出帐篷", button.LeftButtonText);
            Assert.Equal(2, button.LeftIndex);
            Assert.Equal("再睡一会儿", button.RightButtonText);
            Assert.Equal(3, button.RightIndex);
            Assert.Equal(SoundType.Sound50, button.SoundType);
            Assert.Equal(ShowType.Feature, c1[0].WordsList[0].ShowType);
            Assert.Equal("Hero1|Left|1", c1[0].WordsList[3].Info);
            Assert.Equal("17|34", c1[0].WordsList[2].SoundInfo);
            NoButtonDecide wait = (NoButtonDecide)c1[1].Decide;
            // Dialogue 2 has no buttons: it waits 60, then goes to dialogue 4.
            Assert.Equal(60, wait.WaittintTime);
            Assert.Equal(4, wait.NextDialogueId);
            // Dialogue 3 is a death ending whose BackId sends the player back to dialogue 1.
            Assert.True(c1[2].GameOver);
            Assert.Equal(GameOverType.Dead, c1[2].GType);
            Assert.Equal(1, c1[2].BackId);
            ButtonDecide one = (ButtonDecide)c1[3].Decide;
            // A OneButton dialogue still fills both sides, with the same text and the same index.
            Assert.Equal(DialogueType.OneButton, c1[3].Type);
            Assert.Equal(one.LeftButtonText, one.RightButtonText);
            Assert.Equal(5, one.LeftIndex);
            Assert.Equal(5, one.RightIndex);
            Assert.Equal(SoundType.Sound52, one.SoundType);
            Assert.Equal(2, ((MapButtonDecide)c1[4].Decide).PositionIndex);
            Assert.Equal(SoundType.Sound101, ((AnimationDecide)c1[5].Decide).SoundType);
            Assert.Equal(GameOverType.GameOver, c1[c1.Count - 1].GType);

            // Goes through Change so the new chapter is on disk before LoadInfo, which then loads
            // chapter two's dialogues.
            Change(() => SystemConfigManager.Instance.SetChapter(SystemConfigManager.ConfigChapter.Chapter_Two), SystemConfigManager.stConfig_Chapter, 2);
            InfoMgr.Instance.LoadInfo();
            Assert.Equal("第二章：逝者之灰", InfoMgr.Instance.Dialogues[0].WordsList[0].Content);
            Assert.Equal(GameOverType.GameOver, InfoMgr.Instance.Dialogues[InfoMgr.Instance.Dialogues.Count - 1].GType);

            Change(() => SystemConfigManager.Instance.SetChapter(SystemConfigManager.ConfigChapter.Chapter_Null), SystemConfigManager.stConfig_Chapter, 0);
            // With Chapter_Null (saved as 0) there is no chapter to load; Assert.Throws requires
            // exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => InfoMgr.Instance.LoadInfo());
        }

        /// <summary>
        /// Target type covering each numeric width plus an untyped object, used to check how the
        /// reader coerces values.
        /// </summary>
        private class Numbers
        {
            public int I;
            public long L;
            public short S;
            public float F;
            public double D;
            public object O;
        }

        [Fact]
        public void JsonCoercesNumbersEnumsAndObjectsAndEscapesStrings()
        {
            // L exceeds int range (8000000000 > 2147483647). The unknown Skip member, with its
            // nested array and null, is skipped. O, typed object, comes back as nested
            // Dictionary<string, object> holding an int and a bool.
            Numbers n = (Numbers)JsonReader.Deserialize(
                "{ \"I\": -7, \"L\": 8000000000, \"S\": 12, \"F\": 1.5, \"D\": 2.5e3, \"Skip\": [1, {\"a\": null}],"
                + " \"O\": {\"Name\": \"x\", \"N\": 3, \"Sub\": {\"T\": true}} }", typeof(Numbers));
            Assert.Equal(-7, n.I);
            Assert.Equal(8000000000L, n.L);
            Assert.Equal((short)12, n.S);
            Assert.Equal(1.5f, n.F);
            Assert.Equal(2500.0, n.D);
            Dictionary<string, object> o = (Dictionary<string, object>)n.O;
            Assert.Equal("x", o["Name"]);
            Assert.Equal(3, o["N"]);
            Assert.Equal(true, ((Dictionary<string, object>)o["Sub"])["T"]);

            // Enum fields accept either the numeric value (3 reads as MapButton) or the member
            // name, while the writer emits names.
            List<Dialogue> list = (List<Dialogue>)JsonReader.Deserialize(
                "[{\"Type\":3,\"GType\":\"Dead\"},{\"Type\":\"Animation\"}]", typeof(List<Dialogue>));
            Assert.Equal(DialogueType.MapButton, list[0].Type);
            Assert.Equal(GameOverType.Dead, list[0].GType);
            Assert.Equal(DialogueType.Animation, list[1].Type);
            Assert.Contains("\"Type\":\"MapButton\"", JsonWriter.Serialize(list));
            Assert.Equal('q', JsonReader.Deserialize(JsonWriter.Serialize('q'), typeof(char)));

            // Covers a quote, a backslash, CR/LF, a tab, a control character and a slash; each
            // must survive a write and read back unchanged.
            string text = "引号\" 反斜杠\\ 行\r\n制表\t控制\u0001 /";
            string json = JsonWriter.Serialize(new BookMarFlag { strTime = text });
            Assert.Equal(text, ((BookMarFlag)JsonReader.Deserialize(json, typeof(BookMarFlag))).strTime);
            Assert.Equal("中/", ((BookMarFlag)JsonReader.Deserialize("{\"strTime\":\"\\u4e2d\\/\"}", typeof(BookMarFlag))).strTime);

            // Each input is malformed: empty text, an unterminated string, a missing colon, a
            // trailing comma, trailing text, a misspelled null, and a fraction for DialogboxOrder;
            // any exception type passes.
            string[] bad = { "", "{\"strTime\":\"open", "{\"strTime\" 1}", "[1,]", "{} x", "{\"DialogboxOrder\":nul}", "{\"DialogboxOrder\":1.5}" };
            foreach (string b in bad)
            {
                Assert.ThrowsAny<Exception>(() => JsonReader.Deserialize(b, typeof(BookMarFlag)));
            }
        }

        [Fact]
        public void ProgressAndTranscriptComeBackAfterRestart()
        {
            NewGame();
            // two saves back to back: the second is on disk when it returns
            ChapterMgr.Instance.AddProgress(1, 1);
            ChapterMgr.Instance.AddProgress(4, 1);
            Assert.Equal(2, SavedProgresses());

            // Reloading from disk must restore both entries in order, with the last one DecideId
            // 4.
            ChapterMgr.Instance.InitProgress();
            Assert.Equal(2, ChapterMgr.Instance.ProgressCount);
            Assert.Equal(4, ChapterMgr.Instance.GetLastProgress().DecideId);

            List<DialogueBox> boxes = DynamicDialogBoxManager.Instance.ListDialogBox;
            boxes.Clear();
            DynamicDialogBoxManager.Instance.InitData(ChapterMgr.Instance.ProgressMgr);
            // dialogue 1: two lines, a head line, its buttons; dialogue 4: a line, a head line, its button
            Assert.Equal(7, boxes.Count);
            Assert.Equal(DynamicUIType.dt_item, boxes[0].m_DynamicType);
            Assert.Equal("深夜，边境营地里只剩下篝火噼啪作响。", boxes[0].m_DialogueContent.m_Content);
            Assert.Equal(DynamicUIType.dt_icon, boxes[2].m_DynamicType);
            Assert.Equal("Hero1|Left|1", boxes[2].m_Info);
            Assert.Equal("莉娅", boxes[2].m_Name);
            Assert.Equal(DialogeBoxType.button, boxes[3].m_Type);
            // m_ButtonSelect 1 matches the choice passed as select in AddProgress(1, 1).
            Assert.Equal(1, boxes[3].m_SelectButton.m_ButtonSelect);
            Assert.Equal("冲出帐篷", boxes[3].m_SelectButton.m_LeftText);
            Assert.Equal(DialogeBoxType.onebutton, boxes[6].m_Type);

            // Gives each box a distinct height and spacing (box i gets 100 + i and i), so the
            // reload can be checked by position.
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].height = 100 + i;
                boxes[i].spacingx = i;
            }
            DynamicDialogBoxManager.Instance.SaveLineDatas();
            // The saved line data holds 14 entries for these 7 boxes, so reaching that count means
            // the save finished.
            WaitFor(() => GameTool.LoadLineDatas().Count == 14);
            boxes.Clear();
            DynamicDialogBoxManager.Instance.InitData(ChapterMgr.Instance.ProgressMgr);
            // Box 6 was given 100 + 6 = 106 and spacing 6; after the list is rebuilt, InitData
            // must restore these from the saved line data.
            Assert.Equal(106, boxes[6].height);
            Assert.Equal(6, boxes[6].spacingx);

            // live play adds its buttons as the transcript rebuilds them; the heights agree either way summed
            DynamicDialogBoxManager.Instance.AddDyButton("右", "左", 0, DialogeBoxType.button, 1);
            Assert.Equal("左", boxes[7].m_SelectButton.m_LeftText);
            Assert.Equal("右", boxes[7].m_SelectButton.m_RightText);
            Assert.Equal(GameTool.getItemHeight(boxes, boxes.Count), GameTool.getItemHeightFrom(boxes, 0, boxes.Count));
        }

        [Fact]
        public void BookmarksPersistAndRemovingAMissingOneThrows()
        {
            NewGame();
            // Each add waits until the file shows it before the next starts, so the two writes
            // land in order.
            ChapterMgr.Instance.AddMarkBookProgress(3);
            WaitFor(() => GameTool.ReadBookMark().BookMarkProgress.Count == 1);
            ChapterMgr.Instance.AddMarkBookProgress(5);
            WaitFor(() => GameTool.ReadBookMark().BookMarkProgress.Count == 2);

            ChapterMgr.Instance.InitBookMarkProgress();
            DateTime now = DateTime.Now;
            // The stored time is the local year, month and day joined by dots, with no zero
            // padding.
            Assert.Equal(now.Year + "." + now.Month + "." + now.Day, ChapterMgr.Instance.FindBookMarFlagByIndex(5).strTime);

            ChapterMgr.Instance.RemoveMarkBookProgress(3);
            WaitFor(() => GameTool.ReadBookMark().BookMarkProgress.Count == 1);
            ChapterMgr.Instance.InitBookMarkProgress();
            // Looking up a removed index gives null, while removing it a second time throws
            // Exception.
            Assert.Null(ChapterMgr.Instance.FindBookMarFlagByIndex(3));
            Assert.Single(ChapterMgr.Instance.GetBookMarkList());
            Assert.Throws<Exception>(() => ChapterMgr.Instance.RemoveMarkBookProgress(3));
        }

        private string SlotDir(MemoryData data)
        {
            // Slot folders live under ProgressData, named by GetFileName for that slot.
            return m_dir + "/ProgressData/" + MemoryConfigManager.Instance.GetFileName(data);
        }

        [Fact]
        public void SaveSlotIsCopiedListedAndRemoved()
        {
            NewGame();
            Play(1, 1);
            MemoryConfigManager mem = MemoryConfigManager.Instance;

            // as MemoryButton.OnClick_Add: the slot is named after the last line of the next dialogue
            string text = mem.GetLastWordText();
            Assert.Equal("你守在马厩前，等待援军的消息……", text);
            // IsAddCurMemory is true before a slot with this text is added and false after, so the
            // same text can't be saved twice.
            Assert.True(mem.IsAddCurMemory(text));
            MemoryData slot = mem.AddCurMemory(text);
            mem.AddMemoryToList(slot);
            WaitFor(() => GameTool.ReadMemroyConfig().ListMemoryConfig.Count == 1);
            // Adding the slot copies the current progress into its folder, hence the SaveInfo.txt
            // there.
            Assert.True(File.Exists(SlotDir(slot) + "/SaveInfo.txt"));
            Assert.False(mem.IsAddCurMemory(text));

            // Init reloads the slot list from disk; lookup by name must find chapter 1 and the
            // same file name.
            mem.Init();
            MemoryData listed = mem.GetMemoryData(text);
            Assert.Equal(1, listed.chapter);
            Assert.Equal(mem.GetFileName(slot), mem.GetFileName(listed));

            mem.RemoveMemroy(listed);
            // The folder is gone as soon as RemoveMemroy returns, while the list-file update is
            // waited for.
            Assert.False(Directory.Exists(SlotDir(slot)));
            WaitFor(() => GameTool.ReadMemroyConfig().ListMemoryConfig.Count == 0);
        }

        [Fact]
        public void OverwrittenSlotKeepsItsPlace()
        {
            NewGame();
            Play(1, 1);
            MemoryConfigManager mem = MemoryConfigManager.Instance;
            // three slots saved on an earlier day (their folders are gone)
            foreach (string name in new string[] { "A", "B", "C" })
            {
                // Slots get fixed names, no folders, and a time string; each add waits until the
                // file lists it, so the writes land in order.
                mem.AddMemoryToList(new MemoryData { time = "2020.1.1.0.0.0", name = name, filename = name, chapter = 1 });
                int count = mem.MemoryManage.ListMemoryConfig.Count;
                WaitFor(() => GameTool.ReadMemroyConfig().ListMemoryConfig.Count == count);
            }

            // as MemoryItem.OnClick_FuGai on B
            MemoryData old = mem.GetMemoryData("B");
            // B sits at index 1. After removal the list is A, C, and passing index + 1 = 2 puts
            // the new slot back at position 1, so AddMemoryToList's position counts from 1.
            int index = mem.MemoryManage.ListMemoryConfig.FindIndex(d => old == d);
            mem.RemoveMemroy(old);
            MemoryData middle = mem.AddCurMemory(mem.GetLastWordText());
            mem.AddMemoryToList(middle, index + 1);

            // read back at once, as loading a slot does
            mem.Init();
            List<MemoryData> list = mem.MemoryManage.ListMemoryConfig;
            Assert.Equal("A", list[0].name);
            Assert.Equal(mem.GetFileName(middle), mem.GetFileName(list[1]));
            Assert.Equal("C", list[2].name);
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void LoadingASlotBringsItsProgressBackOverExistingFiles()
        {
            NewGame();
            MemoryConfigManager mem = MemoryConfigManager.Instance;
            Play(1, 1);
            // A saved time must exist before the slot is taken; the wait ends once LoadTime
            // returns more than DateTime.MinValue.
            GameTool.SaveTime(DateTime.Now.ToString());
            WaitFor(() => GameTool.LoadTime() > DateTime.MinValue);
            MemoryData slot = mem.AddCurMemory(mem.GetLastWordText());
            mem.AddMemoryToList(slot);
            WaitFor(() => GameTool.ReadMemroyConfig().ListMemoryConfig.Count == 1);
            // A second choice made after the slot, so the live game has 2 progresses and the slot
            // has 1.
            Play(4, 1);

            // as MemoryItem.OnClick_Duqu, then GameMgr.initData after the reload
            GameTool.ResetGame();
            // ResetGame removes chapter one's SaveInfo.txt, so only the slot copy can bring
            // progress back.
            Assert.False(File.Exists(m_dir + "/ConfigData/Chapter_1/SaveInfo.txt"));
            mem.MemoryRestart = true;
            mem.Memorydata = mem.GetMemoryData(slot.name);
            // With MemoryRestart set and Memorydata on the slot, CopyMemeroy puts the slot's
            // progress in place, and InitProgress sees 1.
            GameTool.CopyMemeroy();
            ChapterMgr.Instance.InitProgress();
            Assert.Equal(1, ChapterMgr.Instance.ProgressCount);
            // After restart info is cleared, the main save must still hold the copied progress:
            // one entry, DecideId 1, not the later 4.
            mem.ClearMemoryRestartInfo();
            ChapterMgr.Instance.InitProgress();
            Assert.Equal(1, ChapterMgr.Instance.ProgressCount);
            Assert.Equal(1, ChapterMgr.Instance.GetLastProgress().DecideId);
        }

        [Fact]
        public void SettingsFirstRunDefaultsPersistAcrossInit()
        {
            NewGame();
            SystemConfigManager cfg = SystemConfigManager.Instance;
            Assert.True(File.Exists(m_dir + "/ConfigData/SystemConfig.txt"));
            // For music and sound, 0 means on (SetMusic(false) saves 1); for quick read, 0 also
            // means on (SetQuickRead(true) saves 0), so the default 1 leaves quick read off.
            Assert.Equal(0, SavedState(SystemConfigManager.stConfig_Music));
            Assert.Equal(1, SavedState(SystemConfigManager.stConfig_Quick));
            Assert.Equal(1, SavedState(SystemConfigManager.stConfig_Chapter));
            // a new player has chapter one open and chapter two not yet
            Assert.Equal(1, SavedState(SystemConfigManager.stConfig_ChapterOne_Done));
            Assert.Equal(0, SavedState(SystemConfigManager.stConfig_ChapterTwo_Done));

            Change(() => cfg.SetMusic(false), SystemConfigManager.stConfig_Music, 1);
            Change(() => cfg.SetSound(false), SystemConfigManager.stConfig_Sound, 1);
            Change(() => cfg.SetQuickRead(true), SystemConfigManager.stConfig_Quick, 0);
            Change(() => cfg.SetChapter(SystemConfigManager.ConfigChapter.Chapter_Two), SystemConfigManager.stConfig_Chapter, 2);

            // Init rereads the file, so the getters return what was persisted rather than what was
            // set in memory.
            cfg.Init();
            Assert.False(cfg.GetMusic());
            Assert.False(cfg.GetSound());
            Assert.True(cfg.GetQuickRead());
            Assert.Equal(SystemConfigManager.ConfigChapter.Chapter_Two, cfg.GetChapter());
        }

        // each change waits for its own write, so no older write lands after it
        private static void Change(Action change, string name, int saved)
        {
            change();
            WaitFor(() => SavedState(name) == saved);
        }

        [Fact]
        public void ChapterDoneResetConfigAndUnknownSetting()
        {
            NewGame();
            SystemConfigManager cfg = SystemConfigManager.Instance;
            Change(() => cfg.SetState(SystemConfigManager.stConfig_ChapterOne_Done, 1), SystemConfigManager.stConfig_ChapterOne_Done, 1);
            Change(() => cfg.SetState(SystemConfigManager.stConfig_ChapterTwo_Done, 0), SystemConfigManager.stConfig_ChapterTwo_Done, 0);
            // IsChapterDone(Chapter_One) follows stConfig_ChapterTwo_Done, not
            // stConfig_ChapterOne_Done. It is false with those at 0 and 1, and SetChapterDone
            // turning the former to 1 makes it true and chapter two Open.
            Assert.False(cfg.IsChapterDone(SystemConfigManager.ConfigChapter.Chapter_One));
            Change(() => cfg.SetChapterDone(), SystemConfigManager.stConfig_ChapterTwo_Done, 1);
            Assert.True(cfg.IsChapterDone(SystemConfigManager.ConfigChapter.Chapter_One));
            Assert.Equal(SystemConfigManager.ConfigChapterState.Chapter_Open, cfg.GetChpaterState(SystemConfigManager.ConfigChapter.Chapter_Two));
            // An unknown setting name throws Exception instead of returning a default.
            Assert.Throws<Exception>(() => cfg.GetState("NoSuchSetting"));

            Change(() => cfg.SetMusic(false), SystemConfigManager.stConfig_Music, 1);
            Change(() => cfg.SetSound(false), SystemConfigManager.stConfig_Sound, 1);
            Change(() => cfg.SetQuickRead(true), SystemConfigManager.stConfig_Quick, 0);
            Change(() => cfg.SetFirstLogin(false), SystemConfigManager.stConfig_FirstLogin, 1);
            // ResetConfig returns music, sound, quick read and first login to their defaults,
            // waited on by first login going back to 0; the chapter-done flag survives it.
            Change(() => cfg.ResetConfig(), SystemConfigManager.stConfig_FirstLogin, 0);
            cfg.Init();
            Assert.True(cfg.GetMusic());
            Assert.True(cfg.GetSound());
            Assert.False(cfg.GetQuickRead());
            Assert.True(cfg.GetFirstLogin());
            Assert.True(cfg.IsChapterDone(SystemConfigManager.ConfigChapter.Chapter_One));
        }

        [Fact]
        public void WaitStartComesBackFromChapterOrLoadingSlot()
        {
            NewGame();
            // A time with whole seconds, so its string form round-trips exactly.
            DateTime slotTime = new DateTime(2026, 1, 2, 3, 4, 5);
            GameTool.SaveTime(slotTime.ToString());
            WaitFor(() => GameTool.LoadTime() == slotTime);
            MemoryData slot = MemoryConfigManager.Instance.AddCurMemory("wait");

            DateTime now = DateTime.Now;
            GameTool.SaveTime(now.ToString());
            // now.ToString() drops sub-second ticks, so the expected value removes ticks modulo
            // TicksPerSecond, truncating to the second.
            DateTime second = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            WaitFor(() => GameTool.LoadTime() == second);

            // While restart info points at a slot, LoadTime returns the time stored with the slot
            // when AddCurMemory ran, not the newer save.
            MemoryConfigManager.Instance.MemoryRestart = true;
            MemoryConfigManager.Instance.Memorydata = slot;
            Assert.Equal(slotTime, GameTool.LoadTime());
            MemoryConfigManager.Instance.ClearMemoryRestartInfo();

            // The waiting flag is expected false here; once set, it reads back along with the next
            // wait dialogue id.
            Assert.False(PlayerPrefsMgr.GetInstance().GetWaitting());
            PlayerPrefsMgr.GetInstance().SetWaitting(true);
            PlayerPrefsMgr.GetInstance().SetNextWaitDialogId(4);
            Assert.True(PlayerPrefsMgr.GetInstance().GetWaitting());
            Assert.Equal(4, PlayerPrefsMgr.GetInstance().GetNextWaitDialogId());
        }
    }
}
