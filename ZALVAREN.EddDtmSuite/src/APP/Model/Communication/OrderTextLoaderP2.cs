/*
 * Reads two lists of order texts from the device, names and then values, and pairs them into
 * OrderText entries. ReadText uses the OrderTextRowNo and OrderTextPartNo device variables as
 * cursors; the item names read contain those variable names. It joins up to four parts per row,
 * and AddRow closes each row, resets the part cursor and reports progress. Both passes share the
 * fields, with progressOffset 0 for names and 50 for values.
 */
using ModelLibrary.Communication;
using System.Collections.Generic;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class OrderTextLoaderP2 : CommunicationFunctionBase
    {
        /// <summary>
        /// Row limit: reaching row maxTextNo - 1 ends a pass, and progress is rows × 100 / 20, e.g.
        /// 5 rows give 25 plus the offset.
        /// </summary>
        private int maxTextNo = 20;

        CancellationTokenSource cancelActivity;
        CommunicationActionStatus res;
        InstanceVariable partPointer;
        InstanceVariable rowPointer;
        int progressOffset;

        /// <summary>
        /// data must be a List&lt;OrderText&gt; but is checked only after both reads; entries are
        /// appended to it, and pairing stops at the shorter list.
        /// </summary>
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            this.cancelActivity = cancelActivity;

            this.partPointer = DevData.GetVariable("OrderTextPartNo");
            this.rowPointer = DevData.GetVariable("OrderTextRowNo");

            string readTextName = "VVO2.116.OrderTextRowNo.0.OrderTextPartNo";
            string valueTextName = "VVO2.116.OrderTextRowNo.1.OrderTextPartNo";

            List<string> textList = new List<string>();
            List<string> valueList = new List<string>();
            progressOffset = 0;
            // The first report carries ShowProgress true and the final one false, both at 0
            // percent.
            SendProgress(0, true);
            if (!ReadText(textList, readTextName))
                return false;

            progressOffset = 50;
            if (!ReadText(valueList, valueTextName))
                return false;

            List<OrderText> ot = data as List<OrderText>;
            if (ot == null)
                return false;

            for (int i = 0; i < textList.Count && i < valueList.Count; i++)
            {
                ot.Add(new OrderText() { Characteristic = textList[i], Value = valueList[i] });
            }
            SendProgress(0, false);

            return true;
        }

        private bool ReadText(List<string> textList, string nameText)
        {
            string text = null;
            bool exit = false;
            bool finish = false;

            // Both cursors restart at 0 on each pass, because the previous pass leaves them
            // advanced.
            this.rowPointer.ValueInt = 0;
            this.partPointer.ValueInt = 0;

            do
            {
                VvoDataItemString vvoText = new VvoDataItemString(nameText);

                res = this.VvoStack.Read(new VvoDataItem[] { vvoText }, this.Subaddress, cancelActivity.Token, default, default);
                if (res.Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    exit = true;
                    break;
                }
                // The loop ends here and vvoText.Value is not evaluated.
                if (vvoText.VvoStatus != 0)
                {
                    exit = true;
                    break;
                }

                // A part shorter than 16 chars ends a row. An empty part at part 0 ends the pass,
                // and so does any row at index maxTextNo - 1, because && binds tighter than ||. In
                // the empty case the empty text is still added as a final row.
                if (vvoText.Value.Length < 16)
                {
                    if (vvoText.Value == "" && this.partPointer.ValueInt == 0 || this.rowPointer.ValueInt == this.maxTextNo - 1)
                    {
                        this.AddRow(textList, ref text, vvoText);
                        exit = true;
                        finish = true;
                    }
                    else
                    {
                        this.AddRow(textList, ref text, vvoText);
                    }
                }
                else
                {
                    // A part of 16 or more chars advances the part cursor; parts 1 to 3 are
                    // collected, and the fourth closes the row through AddRow, so a row holds at
                    // most four such parts.
                    this.partPointer.ValueInt++;
                    if (this.partPointer.ValueInt == 4)
                        this.AddRow(textList, ref text, vvoText);
                    else
                        text += vvoText.Value;
                }

            } while (!this.cancelActivity.IsCancellationRequested && !exit);

            // Only the end condition sets finish, so a failed read or cancellation returns false.
            return finish;
        }

        /// <summary>
        /// Cursors move before the next read, so the next iteration reads part 0 of the following
        /// row; the joined text is added and the buffer cleared for it.
        /// </summary>
        private void AddRow(List<string> textList, ref string textRow, VvoDataItemString text)
        {
            this.partPointer.ValueInt = 0;
            this.rowPointer.ValueInt++;
            textRow += text.Value;
            textList.Add(textRow);
            textRow = null;
            SendProgress(textList.Count * 100 / maxTextNo + this.progressOffset);
        }

        private void SendProgress(int percent, bool? showProgress = null)
        {
            if (this.OnProgress != null)
            {
                // Clamps progress to 100, since rows × 5 plus the offset of 50 can exceed it.
                if (percent > 100)
                    percent = 100;
                this.OnProgress(new ProgressInformation(percent) { Source = "OrderTextLoaderP2", ShowProgress = showProgress });
            }
        }
    }
}
