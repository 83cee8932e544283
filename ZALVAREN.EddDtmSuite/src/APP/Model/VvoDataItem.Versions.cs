using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Where an item lies in the device and the device versions it may be written to; the
    /// device model prints them for items the device's version does not take.
    /// </summary>
    public abstract partial class VvoDataItem
    {
        public VvoDownloadVersions DownloadVersions { get; set; } = new VvoDownloadVersions();

        public int Address { get; set; }

        public int LengthBits { get; set; }
    }

    /// <summary>
    /// One device version (version, revision, revision 2) and whether it is the active one.
    /// </summary>
    public class VvoVersion
    {
        public bool IsActive { get; set; }
        public int Version { get; set; }
        public int Revision { get; set; }
        public int Revision2 { get; set; }
    }

    public class VvoDownloadVersions : VvoVersion
    {
        private readonly List<VvoVersion> _versions = new List<VvoVersion>();

        public List<VvoVersion> GetVersionList()
        {
            return _versions;
        }
    }
}
