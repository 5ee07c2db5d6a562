/*
 * Keeps one T per type argument, created once when the runtime first initializes this closed
 * generic type.
 */
using UnityEngine;
using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class AutoISender<T> where T: new()
    {
        private static T _instance;


        static AutoISender()
        {
            _instance = new T();
        }


        /// <summary>
        /// Returns the shared instance; repeated calls never construct another T.
        /// </summary>
        public static T AutoCreate()
        {
            return _instance;
        }
    }
}
