namespace selneRo.JsonFx
{
    /// <summary>
    /// Methods used to serialize and deserialize custom objects.
    /// </summary>
    public interface IJsonSerializable
    {
        /// <summary>
        /// Implementations should read back exactly the layout their WriteJson writes.
        /// </summary>
        void ReadJson(JsonReader reader);

        void WriteJson(JsonWriter writer);
    }
}
