/*
 * Reads order-text names and values from the device through a pointer-and-poll exchange and pairs
 * them into OrderText entries. For each list, ReadText writes a start pointer and then repeatedly
 * reads a number and a partial text. It checks that the number matches the row it expects and
 * joins parts until a row ends, restarting from pointer 0 on a mismatch or unknown status. Both
 * passes share one 60-second TimeoutCheck, with progress offset 0 and then 50. When nothing pairs
 * up, a single "---" entry is added, so a successful run never leaves the list empty.
 */
using ModelLibrary.Communication;
using System;
using System.Collections.Generic;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class OrderTextLoaderP3 : CommunicationFunctionBase
    {
        /// <summary>
        /// Progress is rows × 100 / 40 plus the offset, e.g. 10 rows in the value pass give 25 + 50
        /// = 75, and values above 100 are clamped.
        /// </summary>
        private int _maxTextNoForProgress = 40;

        CancellationTokenSource _cancelActivity;
        CommunicationActionStatus _res;
        TimeoutCheck _timeout;
        int _progressOffset;

        /// <summary>
        /// data must be a List&lt;OrderText&gt;, checked only after both reads; entries are
        /// appended, and pairing stops at the shorter list.
        /// </summary>
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            _cancelActivity = cancelActivity;

            string nameTextPointerText = "NameOrderTextPointer_TextPointer";
            string valueTextPointerText = "ValueOrderTextPointer_TextPointer";
            string nameTextNumberText = "PartialNameOrderText_Number";
            string nameTextText = "PartialNameOrderText_OrderTextName";
            string valueTextNumberText = "PartialValueOrderText_Number";
            string valueTextText = "PartialValueOrderText_OrderTextName";

            List<string> textList = new List<string>();
            List<string> valueList = new List<string>();

            // Created once before the first pass, so both passes together share the 60 seconds.
            _timeout = new TimeoutCheck(60); //60seconds timeout
            _progressOffset = 0;
            SendProgress(0, true);
            if (!ReadText(textList, nameTextPointerText, nameTextNumberText, nameTextText))
                return false;

            _progressOffset = 50;
            if (!ReadText(valueList, valueTextPointerText, valueTextNumberText, valueTextText))
                return false;

            List<OrderText> ot = data as List<OrderText>;
            if (ot == null)
                return false;

            for (int i = 0; i < textList.Count && i < valueList.Count; i++)
            {
                ot.Add(new OrderText() { Characteristic = textList[i], Value = valueList[i] });
            }
            SendProgress(0, false);
            if (ot.Count == 0)
            {
                ot.Add(new OrderText() { Characteristic = "---", Value = "---" });
            }

            return true;
        }

        private bool ReadText(List<string> list, string nameTextPointer, string nameTextNumber, string nameText)
        {
            int lastTextPointer = 0;
            string text = null;
            int noTextReadTrys = 0;
            bool failed = false;
            bool isFinished = false;

            // Written once at the start; after each write the item is set to null and recreated
            // only when a restart is needed.
            VvoDataItemInt vvoTextPointerValue = new VvoDataItemInt(nameTextPointer) { Value = 0 };    //Start with row 1

            do
            {
                if (vvoTextPointerValue != null) //if value is null don't set the pointer again
                {
                    _res = this.VvoStack.Write(new VvoDataItem[] { vvoTextPointerValue }, this.Subaddress, _cancelActivity.Token, default);
                    // A failed pointer write sets failed, but the read below still runs once
                    // before the loop condition stops the pass.
                    if (_res.Status != CommunicationActionStatus.StatusValue.Ok || vvoTextPointerValue.VvoStatus != 0)
                    {
                        failed = true;
                    }
                    vvoTextPointerValue = null;
                }

                // Re-reads while the text item's status is 0x08E, for up to 10 seconds from here;
                // the 60-second limit is checked only after this inner loop ends.
                DateTime timeToWait = DateTime.UtcNow.AddSeconds(10);

                VvoDataItemInt vvoTextNumber = new VvoDataItemInt(nameTextNumber);
                VvoDataItemString vvoText = new VvoDataItemString(nameText);

                do
                {
                    _res = this.VvoStack.Read(new VvoDataItem[] { vvoTextNumber, vvoText }, this.Subaddress, _cancelActivity.Token, default, default);
                } while ((vvoText.VvoStatus == 0x08E && timeToWait > DateTime.UtcNow)); //time is wrong - read again

                if (_res.Status != CommunicationActionStatus.StatusValue.Ok)
                {
                    failed = true;
                }
                else
                {
                    // Status 0 on the number is evaluated below, while 0x08F leaves all state
                    // unchanged so the loop simply reads again.
                    if (vvoTextNumber.VvoStatus == 0)
                    {
                        // The number must equal lastTextPointer. Then an empty text closes a
                        // pending row, or, with nothing pending, ends the pass as finished; failed
                        // serves here only to stop the loop.
                        if (vvoTextNumber.Value == lastTextPointer)
                        {
                            if (vvoText.Value.Length == 0)
                            {
                                if (text == null)
                                {
                                    failed = true;
                                    isFinished = true;
                                }
                                else
                                {
                                    list.Add(text);
                                    text = null;
                                    SendProgress(list.Count * 100 / this._maxTextNoForProgress + this._progressOffset);
                                }
                            }
                            else if (vvoText.Value.Length <= 17)
                            {
                                text += vvoText.Value;
                                list.Add(text);
                                text = null;
                                SendProgress(list.Count * 100 / this._maxTextNoForProgress + this._progressOffset);
                            }
                            else
                            {
                                text += vvoText.Value;
                            }

                            // Advances after every accepted part, not per row, so a row split into
                            // two parts uses two numbers.
                            lastTextPointer++;
                        }
                        else
                        {
                            // On a mismatch with nothing pending, the pass ends as finished; with
                            // a partial row pending, all rows are discarded and reading restarts
                            // at pointer 0, counting one retry.
                            if (text == null)
                            {
                                failed = true;
                                isFinished = true;
                            }
                            else
                            {
                                noTextReadTrys++;
                                text = null;
                                lastTextPointer = 0;
                                list.Clear();
                                vvoTextPointerValue = new VvoDataItemInt(nameTextPointer) { Value = lastTextPointer };
                            }
                        }
                    }
                    else if (vvoTextNumber.VvoStatus == 0x08F)
                    {
                        //data not ready
                    }
                    else if (vvoTextNumber.VvoStatus == 0x08E)
                    {
                        // Status 0x08E on the number ends the pass as finished and keeps the rows
                        // read so far.
                        failed = true;
                        isFinished = true;
                    }
                    else
                    {
                        // Any other item status restarts from pointer 0 with an emptied list and
                        // counts toward the limit of five restarts.
                        noTextReadTrys++;
                        text = null;
                        lastTextPointer = 0;
                        list.Clear();
                        vvoTextPointerValue = new VvoDataItemInt(nameTextPointer) { Value = lastTextPointer };
                    }
                }
            } while (noTextReadTrys < 5 && !_timeout.TimeOver && !_cancelActivity.IsCancellationRequested && !failed);

            // Returns true only where isFinished was set; five restarts, the shared timeout,
            // cancellation, or a communication error otherwise end the pass with false.
            return isFinished;
        }

        private void SendProgress(int percent, bool? showProgress = null)
        {
            if (this.OnProgress != null)
            {
                if (percent > 100)
                    percent = 100;
                this.OnProgress(new ProgressInformation(percent) { Source = "OrderTextLoaderP3", ShowProgress = showProgress });
            }
        }
    }
}
