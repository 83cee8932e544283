/*
 * Round-trips a Transactions collection through XmlSerializer to check that a VvoG3Transaction
 * keeps its derived type, its index and its flag after being read back.
 */
using System.IO;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.Tests
{
    public class TransactionTests
    {
        [Fact]
        public void ThirdGenerationTransactionsOfADescriptionSurviveXml()
        {
            Transactions transactions = new Transactions();
            transactions.Items.Add(new VvoG3Transaction { Name = "Level", Index = 0x1234, CommunicateSeparately = true });
            XmlSerializer serializer = new XmlSerializer(typeof(Transactions));
            StringWriter xml = new StringWriter();

            serializer.Serialize(xml, transactions);
            Transactions read = (Transactions)serializer.Deserialize(new StringReader(xml.ToString()));

            // IsType fails if the item is read back as a base transaction, and GetItemByName fails
            // to find it if the name is lost.
            VvoG3Transaction transaction = Assert.IsType<VvoG3Transaction>(read.Items.GetItemByName("Level"));
            Assert.Equal(0x1234, transaction.Index);
            Assert.True(transaction.CommunicateSeparately);
        }
    }
}
