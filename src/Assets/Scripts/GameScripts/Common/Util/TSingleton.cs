/*
 * Base for lazily built singletons: the first read of Instance constructs T with its parameterless
 * constructor. The null check is repeated inside the lock, so a thread that waited there reuses
 * the object another thread just built. GetInstance returns the same object.
 */
using System;

namespace cybeZo
{
    /// <summary>
    /// 单例基类,第一次访问时创建(线程安全)
    /// </summary>
    /// <typeparam name="T">单例类型</typeparam>
    public class TSingleton<T> where T : class, new()
    {
        private static T _instance = null;
        private static readonly object _lock = new object();

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new T();
                        }
                    }
                }
                return _instance;
            }
        }

        public static T GetInstance()
        {
            return Instance;
        }
    }
}
