using UnityEngine;
using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class AutoIReceriver<T> where T : new()
    {
        private static T _instance;

        static AutoIReceriver()
        {
            _instance = default(T) != null ? default(T) : Activator.CreateInstance<T>();
        }


        public static T AutoCreate()
        {
            return _instance;
        }
    }
}
