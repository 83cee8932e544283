// Stands in for the Android head (MainActivity): the host's start of the app, joined once 022 JalvaVio.App compiles.
namespace JalvaVio.App.Host
{
    public static partial class Program
    {
        static partial void StartApp() => Start.AppStart.Start();
    }
}
