/*
 * Registers SerialNumberSearchManager with the given IIoc container, through RegisterSingle, as
 * the type resolved for ISerialNumberSearchManager.
 */
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;

namespace Zalvaren.App.SerialNumberSearch.Business
{
    public static class BootstrapSerialNumberBusiness
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<ISerialNumberSearchManager, SerialNumberSearchManager>();
        }
    }
}
