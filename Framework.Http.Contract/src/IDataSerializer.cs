namespace Framework.Http.Contract
{
    /// <summary>
    /// Turns request bodies into text and response text into objects.
    /// </summary>
    public interface IDataSerializer
    {
        string SerializeObject(object obj);

        T DeserializeObject<T>(string value);
    }
}
