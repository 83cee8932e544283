/*
 * An HTTP header: one key with its values, built only through Create, which checks them first.
 */
using Framework.Common.Assertion;

namespace Framework.Http.Contract
{
    /// <summary>
    /// An HTTP header with its key and values.
    /// </summary>
    public class Header
    {
        private Header(string key, string[] values)
        {
            Key = key;
            Values = values;
        }

        public string Key { get; }

        public string[] Values { get; }

        /// <summary>
        /// The constructor is private, so every header passes these checks. The key must not be
        /// blank and the values array must not be null; an empty array is allowed.
        /// </summary>
        public static Header Create(string key, params string[] values)
        {
            Assert.NotWhiteSpace(nameof(key), key);
            Assert.NotNull(nameof(values), values);
            return new Header(key, values);
        }
    }
}
