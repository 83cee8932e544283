/*
 * Signals a locked-out known device; it carries no custom message or data.
 */
using System;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Exceptions
{
    public class KnownDeviceLockedOutException : Exception
    {
        public KnownDeviceLockedOutException()
        {

        }
    }
}
