/*
 * Declares byte-array storage keyed by string: store, retrieve, delete and presence check.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface ISecureStorage
    {
        void Store(string key, byte[] dataBytes);

        byte[] Retrieve(string key);

        void Delete(string key);

        bool Contains(string key);
    }
}
