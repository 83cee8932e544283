/*
 * Reads and writes a device's event memory, order texts and real-time clock over the shared
 * VvoStack, choosing a reader, loader or set of variable names from the platform string and the
 * device-type checks. Each operation runs inside a CommunicationToken built on the shared
 * cancelActivity and waitForActivity fields and uses the same Subaddress. A read or write counts
 * as failed when the stack reports a communication error or any cumulative item status other than
 * OK. The clock reads cache TimeFormat and, for Aura devices, Time_WeekDay in the instance
 * variables, and the clock writes later take their 12-hour conversion and weekday from those
 * cached values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class VvoDeviceCommunication : MethodService<bool>
    {
        /// <summary>
        /// Copies the event memory into dataContainer using one of three readers, picked by
        /// platform and device type. Whichever reader runs decides the returned status.
        /// </summary>
        public Boolean ReadEventStorage(DtmContext Context, InstanceVariables DevData, Object dataContainer, Transactions transactions, TextProvider dictionary, Parameters ParameterList, Action<int> ProgressCallback)
        {
            Boolean status;

            // The P3 check comes first, so a plicsmobile2 device whose platform is reported as P3
            // still gets the P3 reader.
            if (Context.Plattform == "P3")
            {
                // OnProgress forwards only positive percentages and truncates them to int, so 37.8
                // is reported as 37 and 0.0 is dropped. A null ProgressCallback silences progress
                // without disabling the reader.
                EventStorageReaderP3 r = new EventStorageReaderP3
                {
                    Dictionary = dictionary,
                    ParameterList = ParameterList,
                    Context = Context,
                    DevData = DevData,
                    TransactionList = transactions,
                    VvoStack = this.VvoStack,
                    Subaddress = this.Subaddress,
                    OnProgress = new Action<ProgressInformation>(pi => { if (ProgressCallback != null && pi.Percent > 0.0) ProgressCallback.Invoke((int)pi.Percent); })
                };

                // The token takes cancelActivity by reference, so it may replace that field. It is
                // created before Run so the reader receives the token source the token has set up,
                // and disposing it ends the activity even when Run throws.
                using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
                {
                    // When dataContainer is not a HistoryStorage, the "as" cast passes null to Run
                    // instead of throwing here.
                    status = r.Run(dataContainer as HistoryStorage, cancelActivity);
                }
            }
            else if (DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId))
            {
                // Reached only for non-P3 platforms whose device type is plicsmobile2. These
                // devices get their own reader with the same settings.
                EventStorageReaderPM r = new EventStorageReaderPM
                {
                    Dictionary = dictionary,
                    ParameterList = ParameterList,
                    Context = Context,
                    DevData = DevData,
                    TransactionList = transactions,
                    VvoStack = this.VvoStack,
                    Subaddress = this.Subaddress,
                    OnProgress = new Action<ProgressInformation>(pi => { if (ProgressCallback != null && pi.Percent > 0.0) ProgressCallback.Invoke((int)pi.Percent); })
                };

                using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
                {
                    status = r.Run(dataContainer as HistoryStorage, cancelActivity);
                }
            }
            else
            {
                // Any remaining platform or device type falls back to the P2 reader.
                EventStorageReaderP2 r = new EventStorageReaderP2
                {
                    Dictionary = dictionary,
                    ParameterList = ParameterList,
                    Context = Context,
                    DevData = DevData,
                    TransactionList = transactions,
                    VvoStack = this.VvoStack,
                    Subaddress = this.Subaddress,
                    OnProgress = new Action<ProgressInformation>(pi => { if (ProgressCallback != null && pi.Percent > 0.0) ProgressCallback.Invoke((int)pi.Percent); })
                };

                using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
                {
                    status = r.Run(dataContainer as HistoryStorage, cancelActivity);
                }
            }

            return status;
        }

        /// <summary>
        /// Uploads the order texts through a loader chosen by platform and device type. The result
        /// returned is the loader's own result.
        /// </summary>
        public Boolean OrderTextUpload(DtmContext Context, InstanceVariables DevData, out IEnumerable<OrderText> data, Transactions transactions, Action<int> ProgressCallback)
        {
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, "OrderTextUpload"))
            {
                // data is set to null first so the out parameter is assigned on every path,
                // including failure.
                data = null;
                // Devices on the P2 platform, and the MetV2, plicsmobile2 and Dis82 types on any
                // platform, use the P2 loader. All other devices use the P3 loader.
                if (Context.Plattform == "P2" || DeviceDataModel.IsMetV2(Context.DeviceTypeId) || DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId) || DeviceDataModel.IsDis82(Context.DeviceTypeId))
                {
                    OrderTextLoaderP2 loader = new OrderTextLoaderP2
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = this.vvoStack,
                        Subaddress = this.Subaddress,
                        TransactionList = transactions,
                        OnProgress = (p) => { ProgressCallback?.Invoke((Int32)p.Percent); }
                    };

                    var list = new List<OrderText>();
                    // Run fills the list in place and returns its own success flag. Cancellation
                    // reaches it through the shared cancelActivity token.
                    Boolean r = loader.Run(list, cancelActivity);
                    // A successful run that finds no texts still returns true, but data stays null
                    // rather than becoming an empty array. Callers must therefore check data for
                    // null even when the result is true.
                    if (r && list.Count() > 0)
                        data = list.ToArray();

                    return r;
                }
                else
                {
                    // Same flow as the P2 branch, with the P3 loader.
                    OrderTextLoaderP3 loader = new OrderTextLoaderP3
                    {
                        Context = Context,
                        DevData = DevData,
                        VvoStack = this.vvoStack,
                        Subaddress = this.Subaddress,
                        TransactionList = transactions,
                        OnProgress = (p) => { ProgressCallback?.Invoke((Int32)p.Percent); }
                    };

                    var list = new List<OrderText>();
                    Boolean r = loader.Run(list, cancelActivity);
                    if (r && list.Count() > 0)
                        data = list.ToArray();

                    return r;
                }
            }
        }

        /// <summary>
        /// Reads the device clock in UTC from six integer variables. The date and time are built
        /// only when all six arrive with OK status.
        /// </summary>
        public Boolean ReadUtcDateTime(DtmContext Context, InstanceVariables DevData, out DateTime dateTime, Transactions transactions = null, Action<int> ProgressCallback = null)
        {
            // Assigning the PC's UtcNow first means dateTime still holds a value when the method
            // returns false.
            dateTime = DateTime.UtcNow;

            // 90 percent is reported before any communication happens. No further progress is
            // reported afterwards.
            ProgressCallback?.Invoke(90);

            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                VvoDataItemInt yearV = new VvoDataItemInt("TimeUtc_Year");
                VvoDataItemInt monthV = new VvoDataItemInt("TimeUtc_Month");
                VvoDataItemInt dayV = new VvoDataItemInt("TimeUtc_Day");
                VvoDataItemInt hourV = new VvoDataItemInt("TimeUtc_Hour");
                VvoDataItemInt minuteV = new VvoDataItemInt("TimeUtc_Minute");
                VvoDataItemInt secondV = new VvoDataItemInt("TimeUtc_Second");

                // All six parts are requested in one Read call so they come from a single upload.
                CommunicationActionStatus CummulativeStatusUpload = this.vvoStack.Read(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV }, Subaddress, cancelActivity.Token, null, null);

                // Both checks are needed: a transfer without a communication error can still carry
                // a non-OK status for one of the items.
                if (CummulativeStatusUpload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusUpload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                {
                    // Uploading from device information failed
                    return false;
                }

                try
                {
                    // The DateTime constructor throws on out-of-range parts, for example month 0
                    // or second 60. The catch turns that into a false result.
                    dateTime = new DateTime(yearV.Value, monthV.Value, dayV.Value, hourV.Value, minuteV.Value, secondV.Value);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the device's local clock, using different variable names on P2-type devices, on
        /// Aura devices and on the rest. It also caches TimeFormat, and the weekday on Aura, for
        /// the write methods.
        /// </summary>
        public Boolean ReadDateTime(DtmContext Context, InstanceVariables DevData, out DateTime dateTime, Transactions transactions = null, Action<int> ProgressCallback = null)
        {
            dateTime = DateTime.UtcNow;

            ProgressCallback?.Invoke(90);

            // Profinet devices return false before any communication, with dateTime left at the
            // PC's UtcNow. Their clock is read through ReadUtcDateTime instead.
            if (P3Functions.IsProfinet(Context.DeviceTypeId))
            {
                return false;
            }

            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                // P2-platform, plicsmobile2 and MetV2 devices keep their clock in the RTC_
                // variables.
                if (Context.Plattform == "P2" || DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId) || DeviceDataModel.IsMetV2(Context.DeviceTypeId))
                {
                    VvoDataItemInt yearV = new VvoDataItemInt("RTC_Year");
                    VvoDataItemInt monthV = new VvoDataItemInt("RTC_Month");
                    VvoDataItemInt dayV = new VvoDataItemInt("RTC_Day");
                    VvoDataItemInt hourV = new VvoDataItemInt("RTC_Hour");
                    VvoDataItemInt minuteV = new VvoDataItemInt("RTC_Minute");
                    VvoDataItemInt secondV = new VvoDataItemInt("RTC_Second");
                    // TimeFormat is read in the same request as the clock so the cached format
                    // matches the value that was read.
                    VvoDataItemInt meridiemV = new VvoDataItemInt("TimeFormat");

                    CommunicationActionStatus CummulativeStatusUpload = this.vvoStack.Read(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV }, Subaddress, cancelActivity.Token, null, null);

                    if (CummulativeStatusUpload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusUpload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Uploading from device information failed
                        return false;
                    }

                    // Caching TimeFormat and marking it Complete lets WriteDateTime and
                    // DownloadRealTimeClock convert hours without asking the device again.
                    DevData.GetVariable("TimeFormat").ValueInt = meridiemV.Value;
                    DevData.GetVariable("TimeFormat").Status = InstanceVariables.InstanceDataStatusTypes.Complete;

                    try
                    {
                        // In this branch the RTC hour is passed to DateTime as read, with no
                        // meridiem adjustment.
                        dateTime = new DateTime(yearV.Value, monthV.Value, dayV.Value, hourV.Value, minuteV.Value, secondV.Value);
                    }
                    catch
                    {
                        return false;
                    }
                }
                else if (P3Functions.IsAura(Context.DeviceTypeId))
                {
                    // Aura devices use the Time_ variables plus a weekday. Time_Meridiem gives AM
                    // or PM, and TimeFormat selects the 12- or 24-hour display.
                    VvoDataItemInt yearV = new VvoDataItemInt("Time_Year");
                    VvoDataItemInt monthV = new VvoDataItemInt("Time_Month");
                    VvoDataItemInt dayV = new VvoDataItemInt("Time_Day");
                    VvoDataItemInt hourV = new VvoDataItemInt("Time_Hour");
                    VvoDataItemInt minuteV = new VvoDataItemInt("Time_Minute");
                    VvoDataItemInt secondV = new VvoDataItemInt("Time_Second");
                    VvoDataItemInt meridiemV = new VvoDataItemInt("Time_Meridiem");
                    VvoDataItemInt meridiemV2 = new VvoDataItemInt("TimeFormat");
                    VvoDataItemInt weekdayV = new VvoDataItemInt("Time_WeekDay");

                    CommunicationActionStatus CummulativeStatusUpload = this.vvoStack.Read(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV, meridiemV2, weekdayV }, Subaddress, cancelActivity.Token, null, null);

                    if (CummulativeStatusUpload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusUpload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        return false;
                    }
                    // The weekday is cached because the Aura write paths send it back from the
                    // instance variables instead of computing it from the date.
                    DevData.GetVariable("TimeFormat").ValueInt = meridiemV2.Value;
                    DevData.GetVariable("TimeFormat").Status = InstanceVariables.InstanceDataStatusTypes.Complete;
                    DevData.GetVariable("Time_WeekDay").ValueInt = weekdayV.Value;
                    DevData.GetVariable("Time_WeekDay").Status = InstanceVariables.InstanceDataStatusTypes.Complete;

                    Int32 h = hourV.Value;
                    // In 12-hour format a PM hour below 12 is moved into 24-hour form. For
                    // example, hour 3 with meridiem 1 becomes 15, while hour 12 is left as 12
                    // whatever the meridiem. This mirrors the write side, which sends 15:00 as
                    // hour 3 with meridiem 1.
                    if (meridiemV2.Value == 1 && h < 12)
                    {
                        if (meridiemV.Value == 1) h += 12;
                    }

                    try
                    {
                        dateTime = new DateTime(yearV.Value, monthV.Value, dayV.Value, h, minuteV.Value, secondV.Value);
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    // All other devices follow the Aura handling, without the weekday.
                    VvoDataItemInt yearV = new VvoDataItemInt("Time_Year");
                    VvoDataItemInt monthV = new VvoDataItemInt("Time_Month");
                    VvoDataItemInt dayV = new VvoDataItemInt("Time_Day");
                    VvoDataItemInt hourV = new VvoDataItemInt("Time_Hour");
                    VvoDataItemInt minuteV = new VvoDataItemInt("Time_Minute");
                    VvoDataItemInt secondV = new VvoDataItemInt("Time_Second");
                    VvoDataItemInt meridiemV = new VvoDataItemInt("Time_Meridiem");
                    VvoDataItemInt meridiemV2 = new VvoDataItemInt("TimeFormat");

                    CommunicationActionStatus CummulativeStatusUpload = this.vvoStack.Read(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV, meridiemV2 }, Subaddress, cancelActivity.Token, null, null);

                    if (CummulativeStatusUpload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusUpload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Uploading from device information failed
                        return false;
                    }

                    DevData.GetVariable("TimeFormat").ValueInt = meridiemV2.Value;
                    DevData.GetVariable("TimeFormat").Status = InstanceVariables.InstanceDataStatusTypes.Complete;

                    Int32 h = hourV.Value;
                    // Same 12-hour rule as the Aura branch: 7 with meridiem 1 gives 19, and 7 with
                    // meridiem 0 stays 7.
                    if (meridiemV2.Value == 1 && h < 12)
                    {
                        if (meridiemV.Value == 1) h += 12;
                    }

                    try
                    {
                        dateTime = new DateTime(yearV.Value, monthV.Value, dayV.Value, h, minuteV.Value, secondV.Value);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            // Reached only when a branch built a valid DateTime.
            return true;
        }

        #region Device specific read methods for methods buttons
        /// <summary>
        /// Button handler that refreshes the clock page from the device. It always returns true, so
        /// a failed read is not reported to the caller.
        /// </summary>
        [ExportedMethod("PageUploadRealTimeClock")]
        public Boolean PageUploadRealTimeClock(DtmContext context, InstanceVariables instanceVariables)
        {
            DateTime deviceRTC;
            InstanceVariable ActualTimeDifference = instanceVariables.GetVariable("ActualTimeDifference");
            
            // The functions object is looked up by the context's function namespace and cast with
            // "as" to P3Functions.
            P3Functions p3func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;

            // The UTC path is taken only when the device is Profinet and the functions object is
            // also a PulsP4Functions. Other Profinet devices go to ReadDateTime, which returns
            // false for them.
            if (p3func.IsProfinetDevice(context.DeviceTypeId) && 
                p3func is PulsP4Functions p4func)
            {
                // Berechnung von Zeitdifferenz und Offset findet in der Methode SetPageRealTimeClockApl, VPC3+f Gateway, statt!
                Boolean uploadStatus = ReadUtcDateTime(context, instanceVariables, out deviceRTC);
                if (uploadStatus)
                {
                    // Converts the device's universal time to whole seconds since 1970-01-01, with the
                    // fraction cut off. For example, 1970-01-02 00:00:30 gives 86430.
                    Int64 TimeInSeconds = (Int64)deviceRTC.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    // The device time goes on as a decimal string of seconds, together with a
                    // newly created method argument.
                    p4func.SetPageRealTimeClockApl(DeviceDataModel.DeviceModel.CreateDtmMethodArgument(), TimeInSeconds.ToString());
                }
            }
            else
            {
                // The result is ignored. The call matters for its side effect of caching
                // TimeFormat, and on Aura the weekday, in the instance variables.
                ReadDateTime(context, instanceVariables, out deviceRTC);
            }

            return true;
        }

        /// <summary>
        /// Button handler that sets the device clock to the PC's local time.
        /// </summary>
        [ExportedMethod("RealTimeClockGetPcTimeApl")]
        public Boolean RealTimeClockGetPcTimeApl(DtmContext context, InstanceVariables instanceVariables)
        {
            // The local time, not UTC, is turned into whole seconds since 1970-01-01. For example,
            // local 1970-01-01 01:00:00 gives 3600.
            Int64 TimeInSeconds = (Int64)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            String TimeString = TimeInSeconds.ToString();

            // The same seconds string is stored offline in both the date and the time variable.
            // DownloadRealTimeClock then reads the time from the date variable.
            instanceVariables.GetVariable("RealTimeClockDate").SetOfflineValue(TimeString);
            instanceVariables.GetVariable("RealTimeClockTime").SetOfflineValue(TimeString);

            // Zeitdifferenz hier nicht bestimmen, sondern erst nach dem Schreiben, damit die Zeitdifferenz nicht "schwankt"
            //Download with a container like this will prevent get_PrimaryValue() to be evaluated
            return DownloadRealTimeClock(context, instanceVariables, "RealTimeClockDate");
        }

        /// <summary>
        /// Writes a local time to the device's Time_ variables and commits it with TimeSet_Write.
        /// It then reads the clock back to compute ActualTimeDifference.
        /// </summary>
        [ExportedMethod("DownloadRealTimeClock")]
        public Boolean DownloadRealTimeClock(DtmContext context, InstanceVariables instanceVariables, Object dataContainer)
        {
            // Used as the time to write when no usable container variable is named.
            DateTime pcTimeLocal = DateTime.Now;

            Int32 offset = 0;
            String dataContainerString;
            // dataContainer counts only as a variable name. Any other type, or an unknown name,
            // keeps the PC time and an offset of 0.
            if (dataContainer is String && (dataContainerString = (String)dataContainer) != null)
            {
                InstanceVariable container = instanceVariables.GetVariable(dataContainerString);
                if (container != null)
                {
                    // The variable's integer value is read as seconds since 1970-01-01. For
                    // example, 86400 gives 1970-01-02 00:00:00, and the same number is kept in
                    // offset.
                    pcTimeLocal = new DateTime(1970, 1, 1).AddSeconds(container.ValueInt);
                    offset = container.ValueInt;
                }
            }

            Int32 hour = pcTimeLocal.Hour;
            // The meridiem comes from the 24-hour hour: 0 to 11 give 0 (AM) and 12 to 23 give 1
            // (PM).
            Int32 meridiem = hour < 12 ? 0 : 1;

            // TimeFormat comes from the cache that ReadDateTime or WriteDateTimeFormat fills. For
            // example, 15:00 becomes hour 3 with meridiem 1, 12:30 stays 12 with meridiem 1, and
            // 00:30 stays 0 with meridiem 0.
            if (instanceVariables.GetVariable("TimeFormat").ValueInt == 1 /*12 hour format */)
            {
                /* convert into 12 hour day */
                if (hour > 12) hour -= 12;
            }

            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                VvoDataItemInt yearV = new VvoDataItemInt("Time_Year") { Value = pcTimeLocal.Year };
                VvoDataItemInt monthV = new VvoDataItemInt("Time_Month") { Value = pcTimeLocal.Month };
                VvoDataItemInt dayV = new VvoDataItemInt("Time_Day") { Value = pcTimeLocal.Day };
                VvoDataItemInt hourV = new VvoDataItemInt("Time_Hour") { Value = hour };
                VvoDataItemInt minuteV = new VvoDataItemInt("Time_Minute") { Value = pcTimeLocal.Minute };
                VvoDataItemInt secondV = new VvoDataItemInt("Time_Second") { Value = pcTimeLocal.Second };
                VvoDataItemInt meridiemV = new VvoDataItemInt("Time_Meridiem") { Value = meridiem };
                // The weekday item is sent only to Aura devices. It carries the cached value
                // rather than one derived from the date.
                VvoDataItemInt aura_weekdayV = new VvoDataItemInt("Time_WeekDay");

                CommunicationActionStatus CummulativeStatusDownload;

                if (P3Functions.IsAura(context.DeviceTypeId))
                {
                    aura_weekdayV.Value = instanceVariables.GetVariable("Time_WeekDay").ValueInt;
                    CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV, aura_weekdayV }, Subaddress, cancelActivity.Token);
                }
                else
                {
                    CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV }, Subaddress, cancelActivity.Token);
                }

                if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                {
                    // Downloading to device failed
                    return false;
                }

                // The values are committed by a separate write of TimeSet_Write = 1, sent only
                // after the value write succeeded.
                VvoDataItemInt setV = new VvoDataItemInt("TimeSet_Write") { Value = 1 };

                CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { setV }, Subaddress, cancelActivity.Token);

                if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                {
                    // Downloading to device failed
                    return false;
                }
            }

            // With a container, both clock variables receive the written seconds as their online
            // value. The offset-0 case, meaning no container, skips this.
            if (offset != 0)
            {
                instanceVariables.GetVariable("RealTimeClockDate")?.SetOnlineValue(offset);
                instanceVariables.GetVariable("RealTimeClockTime")?.SetOnlineValue(offset);
            }

            // A new P3FmcwFunctions instance decides whether the device is Profinet, so its clock
            // is read back in UTC.
            if (new P3FmcwFunctions().IsProfinetDevice(context.DeviceTypeId))
            {
                // Utc-Gerätezeit holen erfolgt bereits in der Methode ReadUtcDateTime
                Boolean uploadStatus = ReadUtcDateTime(context, instanceVariables, out DateTime deviceRTC);
                // A failed read-back leaves ActualTimeDifference unchanged and does not change the
                // result.
                if (uploadStatus)
                {
                    // Zeitdifferenz berechnen
                    Int64 diff = (Int64)DateTime.Now.Subtract(deviceRTC).TotalSeconds;
                    instanceVariables.GetVariable("ActualTimeDifference")?.SetOnlineValue((Double)diff);
                }
            }
            else
            {
                // Non-Profinet devices are read back with ReadDateTime, which also refreshes the
                // cached TimeFormat.
                Boolean uploadStatus = ReadDateTime(context, instanceVariables, out DateTime deviceRTC);
                if (uploadStatus)
                {
                    // Zeitdifferenz berechnen
                    Int64 diff = (Int64)DateTime.Now.Subtract(deviceRTC).TotalSeconds;
                    // The difference is the PC's current time minus the device time, truncated to
                    // whole seconds. For example, PC 10:00:05.7 and device 10:00:00 give 5.
                    instanceVariables.GetVariable("ActualTimeDifference")?.SetOnlineValue((Double)diff);
                }
            }

            // True means the write and commit succeeded. Read-back failures do not turn it into
            // false.
            return true;
        }
        #endregion

        #region device independant DTM methods
        //-----------------------------------------------------------------
        public Boolean WriteDateTime(WriteDateTimeSelection selection, DtmContext Context, InstanceVariables DevData, DateTime dateTime, Transactions transactions, Action<int> ProgressCallback)
        {
            // Writes dateTime to the device clock. Selection Time sends zero seconds. The value
            // write is followed by a commit write where the device type needs one.
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                ProgressCallback?.Invoke(40);

                // Same device grouping as ReadDateTime: P2-platform, plicsmobile2 and MetV2
                // devices use the RTC_ variables with the 24-hour hour and no meridiem.
                if (Context.Plattform == "P2" || DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId) || DeviceDataModel.IsMetV2(Context.DeviceTypeId))
                {
                    VvoDataItemInt yearV = new VvoDataItemInt("RTC_Year") { Value = dateTime.Year };
                    VvoDataItemInt monthV = new VvoDataItemInt("RTC_Month") { Value = dateTime.Month };
                    VvoDataItemInt dayV = new VvoDataItemInt("RTC_Day") { Value = dateTime.Day };
                    VvoDataItemInt hourV = new VvoDataItemInt("RTC_Hour") { Value = dateTime.Hour };
                    VvoDataItemInt minuteV = new VvoDataItemInt("RTC_Minute") { Value = dateTime.Minute };

                    VvoDataItem[] dataItems;
                    // Only the seconds differ between the cases. Time writes 0, so 10:15:42
                    // becomes 10:15:00.
                    switch (selection)
                    {
                        case WriteDateTimeSelection.Time:
                            dataItems = new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, new VvoDataItemInt("RTC_Second") { Value = 0 } };
                            break;

                        // Any selection other than Time, including values outside the enum, writes
                        // the full date and time.
                        default:
                        case WriteDateTimeSelection.DateTime:
                            dataItems = new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, new VvoDataItemInt("RTC_Second") { Value = dateTime.Second } };
                            break;
                    }


                    CommunicationActionStatus CummulativeStatusDownload = this.vvoStack.Write(dataItems, Subaddress, cancelActivity.Token);
                    if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Downloading to device failed
                        return false;
                    }

                    ProgressCallback?.Invoke(90);

                    // Only P2-platform devices that are neither plicsmobile2 nor MetV2 get the
                    // RTC_Set = 1 commit, sent as a second request after the values were accepted.
                    if (!DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId) && !DeviceDataModel.IsMetV2(Context.DeviceTypeId))
                    {
                        // RTC_Set
                        VvoDataItemInt setV = new VvoDataItemInt("RTC_Set") { Value = 1 };
                        CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { setV }, Subaddress, cancelActivity.Token);
                        if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                        {
                            // Downloading to device failed
                            return false;
                        }
                    }
                }
                else
                {
                    // The conversion to 12-hour form follows the rule in DownloadRealTimeClock and
                    // uses the cached TimeFormat. A device that was never read keeps whatever
                    // value the instance variable started with.
                    Int32 hour = dateTime.Hour;
                    Int32 meridiem = hour < 12 ? 0 : 1;

                    if (DevData.GetVariable("TimeFormat").ValueInt == 1 /*12 hour format */)
                    {
                        // convert into 12 hour day
                        if (hour > 12) hour -= 12;
                    }

                    ProgressCallback?.Invoke(60);

                    VvoDataItemInt yearV = new VvoDataItemInt("Time_Year") { Value = dateTime.Year };
                    VvoDataItemInt monthV = new VvoDataItemInt("Time_Month") { Value = dateTime.Month };
                    VvoDataItemInt dayV = new VvoDataItemInt("Time_Day") { Value = dateTime.Day };
                    VvoDataItemInt hourV = new VvoDataItemInt("Time_Hour") { Value = hour };
                    VvoDataItemInt minuteV = new VvoDataItemInt("Time_Minute") { Value = dateTime.Minute };
                    // Time selection zeroes the seconds here as in the RTC branch.
                    VvoDataItemInt secondV = new VvoDataItemInt("Time_Second") { Value = selection == WriteDateTimeSelection.Time ? 0 : dateTime.Second };
                    VvoDataItemInt meridiemV = new VvoDataItemInt("Time_Meridiem") { Value = meridiem };
                    VvoDataItemInt weekdayV = new VvoDataItemInt("Time_WeekDay");

                    CommunicationActionStatus CummulativeStatusDownload;
                    if (P3Functions.IsAura(Context.DeviceTypeId))
                    {
                        // Aura devices get the weekday back from the cache that ReadDateTime
                        // filled.
                        weekdayV.Value = DevData.GetVariable("Time_WeekDay").ValueInt;
                        CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV, weekdayV }, Subaddress, cancelActivity.Token);
                    }
                    else
                    {
                        CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { yearV, monthV, dayV, hourV, minuteV, secondV, meridiemV }, Subaddress, cancelActivity.Token);
                    }

                    if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Downloading to device failed
                        return false;
                    }

                    ProgressCallback?.Invoke(80);

                    // The write takes effect through the TimeSet_Write commit, sent only after the
                    // values were written without error.
                    VvoDataItemInt setV = new VvoDataItemInt("TimeSet_Write") { Value = 1 };

                    CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { setV }, Subaddress, cancelActivity.Token);

                    if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Downloading to device failed
                        return false;
                    }
                }

                // The difference is computed only when the instance variables contain
                // ActualTimeDifference. It compares the PC time with the value that was written,
                // not with a read-back.
                InstanceVariable timediff = DevData.GetVariable("ActualTimeDifference");
                if (timediff != null)
                {
                    // OLE automation dates count days, so multiplying by 86400 gives seconds. For
                    // example, a difference of 0.25 days gives 21600 seconds.
                    Double x = (OsSpecificMethods.ToOADate(DateTime.Now) - OsSpecificMethods.ToOADate(dateTime)) * 24.0 * 3600.0;
                    timediff.SetOnlineValue(x);
                }

                // 100 is reported only on success. The early returns leave progress at the last
                // value reported.
                ProgressCallback?.Invoke(100);
            }

            return true;
        }

        /// <summary>
        /// Writes the 12/24-hour format to the device. After a successful write it copies the value
        /// into the cached TimeFormat that the clock writes use.
        /// </summary>
        public Boolean WriteDateTimeFormat(DtmContext Context, InstanceVariables DevData, Int32 timeFormat, Transactions transactions, Action<int> ProgressCallback)
        {
            using (CommunicationToken token = new CommunicationToken(ref cancelActivity, waitForActivity, ""))
            {
                ProgressCallback?.Invoke(20);

                // The two branches send the same single write. They differ only in the progress
                // steps reported: 20, 70 and 100 here, against 20, 50 and 100 otherwise.
                if (Context.Plattform == "P2" || DeviceDataModel.IsPlicsmobile2(Context.DeviceTypeId))
                {
                    // TimeFormat
                    VvoDataItemInt timeFormatV = new VvoDataItemInt("TimeFormat") { Value = timeFormat };
                    CommunicationActionStatus CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { timeFormatV }, Subaddress, cancelActivity.Token);
                    if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Downloading to device failed
                        return false;
                    }

                    ProgressCallback?.Invoke(70);

                    // The cache is updated only after the device accepted the value, so a failed
                    // write leaves the old format in place for WriteDateTime.
                    DevData.GetVariable("TimeFormat").ValueInt = timeFormatV.Value;
                    DevData.GetVariable("TimeFormat").Status = InstanceVariables.InstanceDataStatusTypes.Complete;
                }
                else
                {
                    // All non-P2 devices, MetV2 included, take this branch.
                    ProgressCallback?.Invoke(50);

                    VvoDataItemInt timeFormatV = new VvoDataItemInt("TimeFormat") { Value = timeFormat };
                    CommunicationActionStatus CummulativeStatusDownload = this.vvoStack.Write(new VvoDataItem[] { timeFormatV }, Subaddress, cancelActivity.Token);
                    if (CummulativeStatusDownload.Status == CommunicationActionStatus.StatusValue.CommunicationError || CummulativeStatusDownload.CummulativeVvoStatus != VvoAttributes.StatusValue.OK)
                    {
                        // Downloading to device failed
                        return false;
                    }

                    // Marks the cached TimeFormat Complete, as ReadDateTime does after a read.
                    DevData.GetVariable("TimeFormat").ValueInt = timeFormatV.Value;
                    DevData.GetVariable("TimeFormat").Status = InstanceVariables.InstanceDataStatusTypes.Complete;
                }

                ProgressCallback?.Invoke(100);
            }

            // Reached only after the write succeeded and the cache was updated.
            return true;
        }
        #endregion
    }
}
