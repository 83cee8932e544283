using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Base of the trend files: where the file lies, the device environment, and the trend data it holds.
    /// </summary>
    public abstract class TrendFileBase
    {
        public string Filepath { get; set; }
        public string Filename { get; set; }
        public TextProvider Dictionary { get; set; }
        public DtmContext Context { get; set; }
        public InstanceVariables DevData { get; set; }

        public abstract bool GetValue(out TrendData trendData);
        public abstract void NewFile();
        public abstract void CloseFile();
    }
}
