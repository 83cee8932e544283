/*
 * Loads one language's texts from an XML stream into a TextCollection and serves them by id,
 * filling in up to three numbered placeholders. After each successful load the current language is
 * taken from the LanguageList passed to the constructor. Lookups made before any load return a
 * fixed marker string.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
    public partial class TextProvider
    {
		/// <summary>
		/// The values are Windows locale identifiers, for example 1033 for English (United States)
		/// and 1031 for German (Germany).
		/// </summary>
		public enum LanguageID
		{
			undefined	=	0,
			EN			= 1033,
			DE			= 1031,
			FR			= 1036,
			IT			= 1040,
			ES			= 1034,
			NL			= 1043,
			RU			= 1049,
			PT			= 2070,
			ZH			= 2052
		};

		TextCollection txt;
		String lastError;
		Language currentLanguage;
        LanguageList languageList;

        string textPath;
		string filename = "textEN.xml";

		public TextProvider( LanguageList languageFiles )
		{
			currentLanguage = null;
            this.languageList = languageFiles;
		}

		public Language CurrentLanguage
		{
			get { return currentLanguage; }
		}

		public String LastError
		{
			get
			{
				return lastError;
			}
		}

        public LanguageList GetLanguageList()
        {
            return this.languageList;
        }

        public bool LoadTextStorage(Stream stream, string shortName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TextCollection));

            try
            {
                // DTDs are refused and whitespace-only nodes are dropped, so
                // TextCollection.ReadXml meets the elements directly.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true };
                using (XmlReader xmlReader = XmlReader.Create(stream, settings))
                {
                    this.txt = (TextCollection)serializer.Deserialize(xmlReader);
                }
                this.lastError = "";
                // This runs only after parsing succeeds, and it sets null when shortName is not in
                // the list. When loading fails, the earlier texts and language stay in place.
                this.currentLanguage = this.languageList.GetLanguage(shortName);
                return true;
            }
            catch (Exception ex)
            {
                lastError = "Error loading TextCollection:" + ex.Message;
                return false;
            }
        }

        public string GetLanguageShortNameForLocaleId(int localeId)
        {
            Language lang = this.languageList.GetLanguageForLocaleId(localeId);

            if (lang == null)
            {
                return null;
            }

            return lang.ShortName;
        }

        public TextCollection GetTextCollection
		{
			get
			{
				return this.txt;
			}
		}

		public string Text( string id )
		{
            if( this.txt == null )
				return "no Text(not loaded)";

            // An empty id gives an empty string. An unknown id comes back wrapped in question
            // marks, for example "?151?", so a missing text stays visible in the output.
            if (id == "")
                return "";

            string result = this.txt.GetText(id);
            if (result == null)
                return "?" + id + "?";
 
            return result;
        }

        public string Text(string id, string replaceText)
        {
            return Text(id).Replace("{0}", replaceText);
        }

        public string Text(string id, string replaceText0, string replaceText1)
        {
            // Placeholders are replaced in order, so a "{1}" inside replaceText0 is replaced as
            // well. The text "{0} of {1}" with "3" and "5" gives "3 of 5".
            return Text(id).Replace("{0}", replaceText0).Replace("{1}", replaceText1);
        }

        public string Text(string id, string replaceText0, string replaceText1, string replaceText2)
        {
            return Text(id).Replace("{0}", replaceText0).Replace("{1}", replaceText1).Replace("{2}", replaceText2);
        }
    }
}
