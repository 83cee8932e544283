
/*
 * Serves two fixed lists of order text names and values one entry per read, each with its own
 * cursor. Writing a pointer item resets that list's cursor to 0. Reading the text item returns the
 * entry at the cursor and advances it, while the number item reports the cursor without moving it.
 * Unknown ids, read or written, get VvoStack.StatusUnknownParameter.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    class OrderTextMock
    {

        string[] names = new string[] { "name1------------1", "name1---2", "name2" };
        string[] values = new string[] { "value1-----------1", "value1--2", "value2" };

        int nName = 0;
        int nValue = 0;

        internal void Write(VvoDataItem item)
        {
            switch (item.Id)
            {
                case "NameOrderTextPointer_TextPointer":
                    nName = 0;
                    item.VvoStatus = 0;
                    break;
                case "ValueOrderTextPointer_TextPointer":
                    nValue = 0;
                    item.VvoStatus = 0;
                    break;
                default:
                    item.VvoStatus = VvoStack.StatusUnknownParameter;
                    break;
            }

        }

        internal void Read(VvoDataItem item)
        {
            switch (item.Id)
            {
                case "PartialNameOrderText_Number":
                    (item as VvoDataItemInt).Value = nName;
                    item.VvoStatus = 0;
                    break;
                case "PartialNameOrderText_OrderTextName":
                    // Past the end of the list the text reads as an empty string, yet the cursor
                    // still advances. Example: after three name reads, the fourth read returns an
                    // empty string and the number item then reads 4.
                    if (nName < names.Length)
                        (item as VvoDataItemString).Value = names[nName];
                    else
                        (item as VvoDataItemString).Value = "";
                    nName++;
                    item.VvoStatus = 0;
                    break;
                case "PartialValueOrderText_Number":
                    (item as VvoDataItemInt).Value = nValue;
                    item.VvoStatus = 0;
                    break;
                case "PartialValueOrderText_OrderTextName":
                    // Same rule as the names: an empty string past the end, and the cursor
                    // advances on every read.
                    if (nValue < values.Length)
                        (item as VvoDataItemString).Value = values[nValue];
                    else
                        (item as VvoDataItemString).Value = "";
                    nValue++;
                    item.VvoStatus = 0;
                    break;
                default:
                    item.VvoStatus = VvoStack.StatusUnknownParameter;
                    break;
            }
        }
    }
}
