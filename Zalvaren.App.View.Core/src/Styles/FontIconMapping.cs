using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
    /// <summary>
    /// The icon font's glyph colours, read from the bundled Xml/FontIconMapping.xml.gz.
    /// </summary>
    [XmlRoot("FontIconMapping")]
    public class FontIconMapping
    {
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public MapValueCollection Items { get; set; } = new MapValueCollection();
    }

    public class MapValueCollection : List<IconMapValue>
    {
        /// <summary>
        /// Keys are compared without regard to case, so "ea1c" finds "EA1C"; null when no entry
        /// matches.
        /// </summary>
        public IconMapValue GetItemByFontIconUnicode(string fontIconUnicode)
        {
            return this.FirstOrDefault(item => string.Equals(item.FontIconUnicode, fontIconUnicode, System.StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// One glyph of the icon font with the colour it is drawn in.
    /// </summary>
    public class IconMapValue
    {
        /// <summary>
        /// The glyph's code point in hex without prefix, e.g. "EA1C".
        /// </summary>
        [XmlAttribute("FontIconUnicode")]
        public string FontIconUnicode { get; set; }

        [XmlAttribute("Color")]
        public string ColorDefinition { get; set; }

        [XmlIgnore]
        public Color FontIconColor => DeserializeColor(ColorDefinition);

        /// <summary>
        /// Reads a hex colour written as "#RRGGBB", "0xRRGGBB" or "RRGGBB" (with or without
        /// alpha); anything else gives Color.Default.
        /// </summary>
        public static Color DeserializeColor(string colorDefinition)
        {
            var hex = colorDefinition?.Trim() ?? string.Empty;
            if (hex.StartsWith("0x") || hex.StartsWith("0X"))
            {
                hex = hex.Substring(2);
            }
            return Color.FromHex(hex.StartsWith("#") ? hex : "#" + hex);
        }
    }
}
