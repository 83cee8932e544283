using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PagePictureFiles
    {
        /// <summary>
        /// GetPictureName with the overlay pictures as picture sources. result tells whether the
        /// generator gave a picture; without one the name is "".
        /// </summary>
        static public string GetPictureName(string pictureGenerator, InstanceVariables instData, DtmContext context, string pictureType, int blockIndex, bool assistantMode, out OverlayPictureSource[] overlaySources, out PictureLabelInfos overlayLabels, out bool result)
        {
            string[] overlayPictures;
            string name = GetPictureName(pictureGenerator, instData, context, pictureType, blockIndex, assistantMode, out overlayPictures, out overlayLabels);
            overlaySources = overlayPictures?.Select(path => new OverlayPictureSource { Path = path }).ToArray();
            result = name != null;
            return name ?? "";
        }
    }
}
