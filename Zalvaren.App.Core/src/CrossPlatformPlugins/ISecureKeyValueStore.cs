/*
 * Declares a keyed secure store that holds either a plain value or a username with a property
 * dictionary, reads each back by key, and returns a bool from removal.
 */
using System.Collections.Generic;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface ISecureKeyValueStore
    {
        void SaveSecureValue(
            string key,
            string value);

        void SaveSecureValue(
            string key,
            string username,
            IDictionary<string, string> properties);

        string GetSecureValue(
            string key);

        IDictionary<string, string> GetSecureProperties(
            string key);

        bool RemoveSecureValue(
            string key);
    }
}
