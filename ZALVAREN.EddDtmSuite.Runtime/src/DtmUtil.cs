/*
 * Converts text and loosely typed values for the runtime. Two escapers prepare strings for XML or
 * HTML output by replacing reserved characters and turning non-ASCII characters into numeric
 * character references. Four static converters map a boxed int, short, long, double, float, string
 * or bool onto bool, int, string or double, and fall back to false, 0, "" or 0.0 for anything
 * else, including null.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class DtmUtil
    {
        public DtmUtil()
        {

        }

        /// <summary>
        /// Null gives an empty string. The ampersand is replaced first so that the '&amp;' of the
        /// entities added after it is not escaped a second time; single quotes are left as they
        /// are.
        /// </summary>
        public string FormatTextForXML(string text)
        {
            if (text == null)
                return "";

            text = text.Replace("&", "&amp;");
            text = text.Replace("\"", "&quot;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");
            // The loop reads a snapshot taken after escaping. Each Replace swaps every occurrence
            // at once, so repeated characters are handled on their first hit. For example, 'ä'
            // (228) becomes "&#228;", and a tab or newline becomes a space.
            char[] charText = text.ToCharArray();
            for (int i = 0; i < charText.Length; i++)
            {
                if (charText[i] > 127)
                    text = text.Replace(charText[i].ToString(), "&#" + (int)charText[i] + ";");
                else if (charText[i] < 32)
                    text = text.Replace(charText[i].ToString(), " ");
            }
            return text;
        }

        /// <summary>
        /// Unlike the XML variant, this keeps control characters and leaves &amp; &lt; &gt; as they
        /// are. It names umlauts and ß with HTML entities before the numeric pass, so 'ü' becomes
        /// "&amp;uuml;" and '€' (8364) becomes "&amp;#8364;".
        /// </summary>
        public string FormatTextForHTML(string text)
        {
            text = text.Replace("ä", "&auml;");
            text = text.Replace("ö", "&ouml;");
            text = text.Replace("ü", "&uuml;");
            text = text.Replace("Ä", "&Auml;");
            text = text.Replace("Ö", "&Ouml;");
            text = text.Replace("Ü", "&Uuml;");
            text = text.Replace("ß", "&szlig;");
            char[] charText = text.ToCharArray();
            for (int i = 0; i < charText.Length; i++)
            {
                if (charText[i] > 127)
                    text = text.Replace(charText[i].ToString(), "&#" + (int)charText[i] + ";");
            }
            return text;
        }

        public static bool ToBool(object data)
        {
            // Numbers are truncated toward zero before the test, so 0.5 gives false and -1.2 gives
            // true.
            if (data is int || data is short || data is System.Int32 ||
                 data is long || data is double || data is float)
                return ((int)Convert.ToDouble(data) != 0);

            if (data is string)
            {
                try
                {
                    // Case is ignored, so "TRUE" gives true. Any other string counts as true when
                    // it parses to a nonzero int, so "2" gives true and "abc" gives false.
                    if (((string)data).ToLower() == "true")
                        return true;
                    if (((string)data).ToLower() == "false")
                        return false;
                    return int.Parse((string)data) != 0;
                }
                catch
                {
                    return false;
                }
            }

            if (data is bool)
                return (bool)data;

            return false;
        }

        // nützlich wenn Variablen nur instanziert wurden, aber noch leer sind
        public static int ToInt(object data)
        {
            // Doubles and floats are truncated toward zero, so 3.7 gives 3 and -3.7 gives -3.
            if (data is int || data is short || data is System.Int32 ||
                 data is long || data is double || data is float)
                return (int)Convert.ToDouble(data);

            if (data is string)
            {
                try
                {
                    // A string that is not a whole number, such as "3.5", makes int.Parse throw,
                    // and the result is 0.
                    return int.Parse((string)data);
                }
                catch
                {
                    return 0;
                }
            }

            if (data is bool)
            {
                if ((bool)data)
                    return 1;
                else
                    return 0;
            }

            return 0;
        }

        public static string ToString(object data)
        {
            // Numbers use their own ToString, so the format follows the current culture. Bools
            // become "1" or "0" rather than "True" or "False", and null or any other type gives an
            // empty string.
            if (data is int || data is short || data is System.Int32 ||
                 data is long || data is double || data is float)
                return data.ToString();

            if (data is string)
                return (string)data;

            if (data is bool)
            {
                if ((bool)data)
                    return "1";
                else
                    return "0";
            }

            return "";
        }

        public static double ToDouble(object data)
        {
            if (data is int || data is short || data is System.Int32 ||
                 data is long || data is double || data is float)
                return Convert.ToDouble(data);

            // Unlike the other converters, a string that cannot be parsed makes double.Parse throw
            // instead of falling back to 0.0; a null value is not a string here and yields 0.0.
            if (data is string)
                return double.Parse((string)data);

            if (data is bool)
            {
                if ((bool)data)
                    return 1.0;
                else
                    return 0.0;
            }

            return 0.0;
        }

    }
}
