// Stands in for the Android head (MainActivity): the host's start of the app.
namespace JalvaVio.App.Host
{
    public static partial class Program
    {
        static partial void StartApp() => Start.AppStart.Start();
    }
}
