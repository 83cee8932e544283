/*
 * Binds IFileManager to FileManager and the core IContactDataManager to ContactDataManager in the
 * given container through RegisterSingle.
 */
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Helpers;

namespace Zalvaren.App.View.Core
{
    public static class BootstrapZalvarenAppViewCore
    {
        public static void Setup(IIoc ioc)
        {
            ioc.RegisterSingle<IFileManager, FileManager>();
            ioc.RegisterSingle<Zalvaren.App.Core.Helpers.Interfaces.IContactDataManager, ContactDataManager>();
        }
    }
}
