/*
 * Reports network connectivity to the core by asking the Connectivity plugin's current instance.
 */
using Plugin.Connectivity;

namespace JalvaVio.App.Droid.Plugins
{
    class Connectivity : Zalvaren.App.Core.CrossPlatformPlugins.IConnectivity
    {
        public bool IsConnected()
        {
            return Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
        }
    }
}
