/*
 * Holds an identifier plus a block type and index and a byte-sized file number and file index.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class VariableDefinition
    {
        public string Id { get; set; }
        public string BlockType { get; set; }
        public int BlockIndex { get; set; }
        public byte FileNo { get; set; }
        public byte FileIndex { get; set; }
    }
}
