/*
 * Declares a scan that hands its result string to a callback, with button captions.
 */
using System;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IScanner
    {
        void Scan(
            Action<string> callback,
            string cancelButtonText,
            string flashButtonText);
    }
}
