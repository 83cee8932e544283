using System.IO;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class TextTests
    {
        /// <summary>A language file that holds one id twice keeps its first text and every text after it.</summary>
        [Fact]
        public void DuplicateIdInALanguageFileKeepsTheFirstTextAndTheTextsAfterIt()
        {
            TextProvider dictionary = new TextProvider(new LanguageList(new Language[0]));
            string xml = "<TextCollection><Text Id=\"1\">Manual</Text><Text Id=\"1\">Manual again</Text><Text Id=\"2\">Automatic</Text></TextCollection>";

            Assert.True(dictionary.LoadTextStorage(new MemoryStream(Encoding.UTF8.GetBytes(xml)), "EN"));

            Assert.Equal("Manual", dictionary.Text("1"));
            Assert.Equal("Automatic", dictionary.Text("2"));
        }
    }
}
