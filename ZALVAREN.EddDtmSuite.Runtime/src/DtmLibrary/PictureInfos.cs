using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The overlay picture generators of the device pictures (held in DtmContext.PictureInfos):
    /// per generator the pictures laid over the base picture and the labels written on it.
    /// </summary>
    public class PictureInfos
    {
        public PictureInfos()
        {
            this.Items = new PictureInfoCollection();
        }

        public PictureInfoCollection Items { get; set; }
    }

    public class PictureInfoCollection : CollectionBase<PictureInfo>
    {
        public PictureInfo GetItemByID(string id)
        {
            foreach (PictureInfo info in this)
            {
                if (info.ID == id)
                {
                    return info;
                }
            }
            return null;
        }
    }

    public class PictureInfo
    {
        public PictureInfo()
        {
            this.ID = "";
            this.PictureLabelItems = new List<PictureLabelInfo>();
            this.PictureOverlayItems = new List<OverlayPicture>();
        }

        [XmlAttribute]
        public string ID { get; set; }

        public List<PictureLabelInfo> PictureLabelItems { get; set; }

        [XmlArrayItem(typeof(OverlayPicture))]
        [XmlArrayItem(typeof(OverlayPictureSelection))]
        public List<OverlayPicture> PictureOverlayItems { get; set; }
    }

    /// <summary>A picture always laid over the base picture.</summary>
    public class OverlayPicture
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>One of several pictures, the one whose ID the selection function returns.</summary>
    public class OverlayPictureSelection : OverlayPicture
    {
        public OverlayPictureSelection()
        {
            this.Items = new List<OverlayPictureSelectionItem>();
        }

        [XmlAttribute]
        public string Function { get; set; }

        public List<OverlayPictureSelectionItem> Items { get; set; }
    }

    public class OverlayPictureSelectionItem
    {
        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public List<PictureLabelInfo> PictureLabelItems { get; set; }
    }

    /// <summary>A text written on a picture at a position, in a colour.</summary>
    public class PictureLabelInfo
    {
        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public double X { get; set; }

        [XmlAttribute]
        public double Y { get; set; }

        [XmlAttribute]
        public string TextColor { get; set; }
    }

    /// <summary>The labels of one overlay generator.</summary>
    public class PictureLabelInfos
    {
        public PictureLabelInfos()
        {
            this.Items = new List<PictureLabelInfo>();
        }

        [XmlAttribute]
        public string Name { get; set; }

        public List<PictureLabelInfo> Items { get; set; }
    }
}
