/*
 * Signals an unconfirmed known device; it carries no custom message or data.
 */
using System;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Exceptions
{
    public class KnownDeviceNotConfirmedException : Exception
    {
        public KnownDeviceNotConfirmedException()
        {

        }
    }
}
