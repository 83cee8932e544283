/*
 * Shared fixtures for the runtime tests: a text dictionary loaded from an inline XML collection
 * under "EN", and a factory for description parameters whose properties are constants. Range
 * checks and method checks under test read their messages from this dictionary, so the texts here
 * are the strings the tests compare against.
 */
using System.IO;
using System.Text;
using ZALVAREN.EddDtmSuite.Editor;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    /// <summary>Device description pieces and a dictionary built by hand for the tests.</summary>
    internal static class TestData
    {
        public static TextProvider Dictionary()
        {
            // The language list is empty; texts are loaded directly from the stream below.
            TextProvider dictionary = new TextProvider(new LanguageList(new Language[0]));
            // Ids 22, 8057 and 3608 hold the messages the tests expect for a value out of range,
            // an entry that is not a number, and an entry that equals the other limit.
            string xml = "<TextCollection><Text Id=\"22\">out of range</Text><Text Id=\"8057\">no number</Text>" +
                         "<Text Id=\"3608\">identical</Text><Text Id=\"userA_sId_31\">{0}</Text></TextCollection>";
            dictionary.LoadTextStorage(new MemoryStream(Encoding.UTF8.GetBytes(xml)), "EN");
            return dictionary;
        }

        /// <summary>A parameter with constant properties (name, value, return type).</summary>
        public static Parameter Parameter(string name, InstanceVariables.InstanceDataTypes type, params (string Name, string Value, KnownProperty.AttributeReturnTypes Type)[] properties)
        {
            Parameter parameter = new Parameter { Name = name, DtmDataType = type };
            foreach (var property in properties)
            {
                // Each tuple becomes a constant property; its ReturnType tells the reader how to
                // interpret the ConstValue string.
                parameter.PropertyList.Add(new ElementPropertyConst { Name = property.Name, ConstValue = property.Value, ReturnType = property.Type });
            }
            return parameter;
        }
    }
}
