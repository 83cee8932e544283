/*
 * Each public method picks the loader or writer job for the device generation, lets Prepare fill
 * in what the job needs, and calls Run with cancelActivity and a container for the result. Results
 * come back through containers the job fills: a point list, a request object whose Data holds the
 * bytes, or a one-element string array. Context and device data passed by the caller win; when
 * they are left out, those of DeviceDataModel.DeviceModel are used.
 */
using System;
using System.Collections.Generic;
using ModelLibrary.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The table jobs: linearisation tables, their documentation data, proTrac tables, the P2
    /// pre-download and the P3 false signal storage. Each runs its loader or writer on this
    /// communication's stack and subaddress, holding the communication token.
    /// </summary>
    public partial class VvoDeviceCommunication
    {
        /// <summary>
        /// Returns the same job so the call chains into Run. With no device model, every field
        /// taken from the model stays null, as do Context and DevData unless passed in.
        /// </summary>
        private T Prepare<T>(T job, DtmContext context = null, InstanceVariables devData = null, Action<ProgressInformation> progressCallback = null) where T : CommunicationFunctionBase
        {
            var model = DeviceDataModel.DeviceModel;
            job.Context = context ?? model?.Context;
            job.DevData = devData ?? model?.DevData;
            job.ParameterList = model?.ParameterList;
            job.TransactionList = model?.TransactionList;
            job.Dictionary = model?.Dictionary;
            job.VvoStack = vvoStack;
            job.Subaddress = Subaddress;
            // The lambda reads OnProgress at each report rather than once here, and drops reports
            // while no handler is set.
            job.OnProgress = progressCallback ?? (p => OnProgress?.Invoke(p));
            return job;
        }

        /// <summary>
        /// Reads the linearisation table: the P2 table, or on P3 the table of FMCW sensors, the
        /// sensor table of pressure sensors, or the plain one.
        /// </summary>
        public bool ReadLintab(out List<float[]> points, bool isP3, bool isFmcw, bool isSensorTable = false)
        {
            // Assigned before the token is taken so the out value is set even when Run fails; the
            // loader adds its points to this list.
            points = new List<float[]>();
            CommunicationFunctionBase loader;
            // Choice order: without P3 the P2 loader is used whatever the other flags say; on P3,
            // isFmcw wins over isSensorTable. Example: isP3, isFmcw and isSensorTable all true
            // give LintabLoaderP3Fmcw.
            if (!isP3)
                loader = new LintabLoaderP2();
            else if (isFmcw)
                loader = new LintabLoaderP3Fmcw();
            else if (isSensorTable)
                loader = new SensorLintabLoaderBarP3();
            else
                loader = new LintabLoaderP3();

            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadLintab"))
            {
                return Prepare(loader).Run(points, cancelActivity);
            }
        }

        public bool WriteLintab(List<float[]> points, bool isP3, bool isFmcw, Action<ProgressInformation> progressCallback = null)
        {
            CommunicationFunctionBase writer;
            // There is no sensor-table writer. The callback is set on the writer and also handed
            // to Prepare, so job.OnProgress reports to the same callback.
            if (!isP3)
                writer = new LintabWriterP2 { ProgressCallback = progressCallback };
            else if (isFmcw)
                writer = new LintabWriterP3Fmcw { ProgressCallback = progressCallback };
            else
                writer = new LintabWriterP3 { ProgressCallback = progressCallback };

            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteLintab"))
            {
                return Prepare(writer, progressCallback: progressCallback).Run(points, cancelActivity);
            }
        }

        public bool ReadLinearizationDataP3(out List<byte> data)
        {
            // The request object carries both the action and the buffer that the loader reads
            // into.
            var request = new LinearizationDocuLoader.LinearizationData { Action = LinearizationDocuLoader.LinearizationData.Actions.read, Data = new List<byte>() };
            bool result;
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadLinearizationDataP3"))
            {
                result = Prepare(new LinearizationDocuLoader()).Run(request, cancelActivity);
            }
            // Taken from the request after the token is released and returned even when result is
            // false, so it may be empty or partial.
            data = request.Data;
            return result;
        }

        public bool WriteLinearizationDataP3(List<byte> data)
        {
            // The caller's list itself becomes the request data.
            var request = new LinearizationDocuLoader.LinearizationData { Action = LinearizationDocuLoader.LinearizationData.Actions.write, Data = data };
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteLinearizationDataP3"))
            {
                return Prepare(new LinearizationDocuLoader()).Run(request, cancelActivity);
            }
        }

        /// <summary>
        /// Writes one named float table of the proTrac device data.
        /// </summary>
        public bool WriteProtracTable(DtmContext context, InstanceVariables devData, string tableName)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteProtracTable"))
            {
                // No result comes back, so Run gets null; the context and device data passed here
                // replace the model's in Prepare.
                return Prepare(new ProtracTableWriter(tableName), context, devData).Run(null, cancelActivity);
            }
        }

        /// <summary>
        /// Writes the input address list of one proTrac application.
        /// </summary>
        public bool WriteProtracInputTable(DtmContext context, InstanceVariables devData, ProTracFunctions.Applications application)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteProtracInputTable"))
            {
                return Prepare(new ProtracTableWriter(application), context, devData).Run(null, cancelActivity);
            }
        }

        public bool WritePreDownloadP2(DtmContext context, InstanceVariables devData)
        {
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WritePreDownloadP2"))
            {
                // Same pattern as the proTrac writers: explicit context and device data, and null
                // for Run.
                return Prepare(new PreDownloadP2(), context, devData).Run(null, cancelActivity);
            }
        }

        /// <summary>
        /// Reads the false signal storage as hex text.
        /// </summary>
        public bool ReadFalseSignalStorageManagerP3(out string falseSignalData, DtmContext context)
        {
            // The one-element array is a slot the job can write into; result[0] stays null if the
            // job writes nothing.
            var result = new string[1];
            bool success;
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "ReadFalseSignalStorageManagerP3"))
            {
                // Only the context is passed, so the device data comes from the device model.
                success = Prepare(new FalseSignalStorageManagerP3 { WriteData = false }, context).Run(result, cancelActivity);
            }
            falseSignalData = result[0];
            return success;
        }

        /// <summary>
        /// Writes the false signal storage held in FalseEchoCurveBlob of the device data.
        /// </summary>
        public bool WriteFalseSignalStorageManagerP3(out string[] data, DtmContext context)
        {
            // Assigned first so the out parameter is set even if Run fails; the caller reads
            // data[0] after the call.
            data = new string[1];
            using (new CommunicationToken(ref cancelActivity, waitForActivity, "WriteFalseSignalStorageManagerP3"))
            {
                return Prepare(new FalseSignalStorageManagerP3 { WriteData = true }, context).Run(data, cancelActivity);
            }
        }
    }
}
