namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// One layer of a generated picture: a picture file of the picture library, or, without a
    /// path, the picture's bytes.
    /// </summary>
    public class OverlayPictureSource
    {
        public string Path { get; set; }

        public byte[] PictureBytes { get; set; }
    }
}
