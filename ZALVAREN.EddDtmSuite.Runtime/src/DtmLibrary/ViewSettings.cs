using System.Drawing;
using System.IO;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Colours of the DTM's views, read from its ViewSettings.xml: each is an element named like
    /// the property holding a signed ARGB number, e.g. &lt;TreeColor&gt;-64&lt;/TreeColor&gt;. A missing file
    /// or element keeps the default.
    /// </summary>
    public class ViewSettings
    {
        public Color TreeColor { get; set; } = Color.FromArgb(-64);

        public Color LinearisationBackgroundColorStandard { get; set; } = Color.White;

        public Color LinearisationBackgroundColorNeutral { get; set; } = Color.LightGray;

        public static ViewSettings LoadFromFile(string path)
        {
            ViewSettings settings = new ViewSettings();
            if (!File.Exists(path))
                return settings;
            XmlDocument document = new XmlDocument();
            document.Load(path);
            settings.TreeColor = ReadColor(document, "TreeColor", settings.TreeColor);
            settings.LinearisationBackgroundColorStandard = ReadColor(document, "LinearisationBackgroundColorStandard", settings.LinearisationBackgroundColorStandard);
            settings.LinearisationBackgroundColorNeutral = ReadColor(document, "LinearisationBackgroundColorNeutral", settings.LinearisationBackgroundColorNeutral);
            return settings;
        }

        private static Color ReadColor(XmlDocument document, string name, Color defaultColor)
        {
            XmlNode node = document.DocumentElement?.SelectSingleNode(name);
            return node != null && int.TryParse(node.InnerText, out int argb) ? Color.FromArgb(argb) : defaultColor;
        }
    }
}
