using System;

namespace selneRo.JsonFx
{
    /// <summary>
    /// Delegate method to write a type out to a writer as JSON
    /// </summary>
    /// <typeparam name="T">type to serialize</typeparam>
    /// <param name="writer">JsonWriter used for writing</param>
    /// <param name="value">instance to serialize</param>
    public delegate void WriteDelegate<T>(JsonWriter writer, T value);

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            throw new NotImplementedException("[story-data]");
        }
    }
}
