namespace Zalvaren.App.Core.Helper
{
    /// <summary>
    /// Plain key-value persistence. Use NormeBexConstants.KeyValueStore keys.
    /// </summary>
    public interface IKeyValueStore
    {
        void Save(string key, object value);

        /// <summary>
        /// Check Contains first when the key may be missing.
        /// </summary>
        T Load<T>(string key);

        void Remove(string key);

        bool Contains(string key);
    }
}
