/*
 * Key-addressed storage of raw byte arrays, with store, retrieve, delete and existence checks.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IZalvarenSecureStorage
    {
        void Store(string key, byte[] dataBytes);

        byte[] Retrieve(string key);

        void Delete(string key);

        bool Contains(string key);
    }
}
