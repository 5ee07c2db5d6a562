// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass): there is
// no Java VM, so a static call is printed, and one with a result answers from AndroidJavaClass.txt
// beside this assembly ("class.method=value" lines), else the type's default.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(AndroidJavaObject).Assembly.Location), "AndroidJavaClass.txt");
            if (File.Exists(file))
            {
                string key = className + "." + methodName + "=";
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.StartsWith(key))
                    {
                        return (ReturnType)Convert.ChangeType(line.Substring(key.Length), typeof(ReturnType), CultureInfo.InvariantCulture);
                    }
                }
            }
            return default(ReturnType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
