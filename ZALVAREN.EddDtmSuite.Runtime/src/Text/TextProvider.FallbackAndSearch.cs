using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
    /// <summary>
    /// The fallback language and the text search the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class TextProvider
    {
        /// <summary>
        /// Adds the texts of the stream that the loaded language lacks.
        /// </summary>
        public bool LoadFallbackTextStorage(Stream stream)
        {
            try
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreWhitespace = true };
                TextCollection fallback;
                using (XmlReader xmlReader = XmlReader.Create(stream, settings))
                {
                    fallback = (TextCollection)new XmlSerializer(typeof(TextCollection)).Deserialize(xmlReader);
                }
                if (this.txt == null)
                    this.txt = new TextCollection();
                foreach (var entry in fallback)
                {
                    if (!this.txt.ContainsKey(entry.Key))
                        this.txt.Add(entry.Key, entry.Value);
                }
                return true;
            }
            catch (Exception ex)
            {
                lastError = "Error loading fallback TextCollection:" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The texts (key) with their ids (value) whose id is the given one or whose text is it
        /// (whole text or part of it, with or without case).
        /// </summary>
        public ArrayList Search(string text, bool wholeText, bool ignoreCase)
        {
            ArrayList result = new ArrayList();
            if (this.txt == null || string.IsNullOrEmpty(text))
                return result;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var entry in this.txt)
            {
                string value = entry.Value ?? "";
                bool match = entry.Key == text || (wholeText ? string.Equals(value, text, comparison) : value.IndexOf(text, comparison) >= 0);
                if (match)
                    result.Add(new DictionaryEntry(value, entry.Key));
            }
            return result;
        }
    }
}
