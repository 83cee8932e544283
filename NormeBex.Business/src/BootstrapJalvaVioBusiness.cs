/*
 * Registers the business managers with the given container through RegisterSingle, each under its
 * contract interface. KeySyncManager and AccountPermissionManager also pull further services from
 * Ioc.Current in their constructors.
 */
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using NormeBex.Business.ALH;
using NormeBex.Business.SET;
using NormeBex.Contracts.ALH.Intefaces;
using NormeBex.Contracts.SET.Interfaces;

namespace NormeBex.Business
{
    public static class BootstrapJalvaVioBusiness
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<IKeySyncManager, KeySyncManager>();
           
            ioc.RegisterSingle<IAlignmentHelpManager, AlignmentHelpManager>();
            ioc.RegisterSingle<IAccountPermissionManager, AccountPermissionManager>();
            ioc.RegisterSingle<ISettingsManager, SettingsManager>();
        }
    }
}
