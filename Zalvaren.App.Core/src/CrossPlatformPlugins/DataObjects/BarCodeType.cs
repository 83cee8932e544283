namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    /// <summary>
    /// Long backing type, one bit per value, so combinations are ORed together.
    /// </summary>
    public enum BarCodeType : long
    {
        Qrcode = 1L << 26,
        Datamatrix = 1L << 27,
        QrcodeAndDatamatrix = Qrcode | Datamatrix,

        // Names the scanner pages ask for: Qr is Qrcode, All takes every format.
        Code128 = 1L << 1,
        Qr = Qrcode,
        All = ~0L
    }
}
