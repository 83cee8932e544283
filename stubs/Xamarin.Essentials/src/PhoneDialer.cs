// Stands in for Xamarin.Essentials.PhoneDialer: a desktop has no telephony.
namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number) => throw new FeatureNotSupportedException("No phone dialer is available.");
    }
}
