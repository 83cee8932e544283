namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    using System;
    using System.Security;

    /// <summary>
    /// Values go in as object and come out as T, so Load must use the type that was saved.
    /// AppSettings saves and loads a bool. The result for a missing key depends on the
    /// implementation.
    /// </summary>
    public interface IKeyValueStore
    {
        #region Public Methods and Operators

        /// <summary>
        /// Save the specified key and value.
        /// </summary>
        /// <param name="key">
        /// Key.
        /// </param>
        /// <param name="value">
        /// Value.
        /// </param>
        void Save(string key, object value);

        /// <summary>
        /// Load the specified key.
        /// </summary>
        /// <param name="key">
        /// Key.
        /// </param>
        /// <typeparam name="T">
        /// Type of  <see cref="T"/>
        /// </typeparam>
        T Load<T>(string key);

        /// <summary>
        /// Remove the specified key.
        /// </summary>
        /// <param name="key">
        /// Key.
        /// </param>
        void Remove(string key);

        /// <summary>
        /// Contains the specified key.
        /// </summary>
        /// <param name="key">
        /// Key.
        /// </param>
        bool Contains(string key);

        #endregion
    }
}
