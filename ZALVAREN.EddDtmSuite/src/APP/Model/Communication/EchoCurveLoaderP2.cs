/*
 * Uploads echo curves, the echo list and false-signal data from the device through the Vvo stack
 * and assembles them into an EchoDiagramP2 that is attached to the request. Run chooses a device
 * family and a unit factor, reads each curve's range limits, and writes range and raster. It then
 * asks the device to prepare the curves by writing request parameters and polling them, reads the
 * packets, decompresses them and scales them into distance and amplitude points. Many steps
 * address a curve by writing EchoLoaderCurveIdRef, EchoLoaderCurveCompressionRef or
 * EchoLoaderCurvePacketRef into DevData before the read, so those writes must come before the read
 * they select. Fields such as the family, the unit factor, the range values and the old-firmware
 * flag are set by Run and read by the helpers, so the helpers rely on Run having filled them
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using ModelLibrary;
using ModelLibrary.Communication;

using ZALVAREN.APP.ServiceInterface;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
	/// <summary>
	/// Acts as a communication function: Run receives the request object and a cancellation source,
	/// reports progress through SendProgress and returns false on any communication failure or
	/// cancellation. Per-run state lives in instance fields that every Run overwrites, so
	/// concurrent Run calls on one instance would share that state.
	/// </summary>
	public class EchoCurveLoaderP2 : CommunicationFunctionBase
	{
        /// <summary>
        /// Selection of current device to adjust the load process
        /// </summary>
        private enum DeviceFamilyTypes { Puls, Flex, Son };

        /// <summary>
        /// The numeric values are written to EchoLoaderCurveIdRef to select a curve on the device.
        /// WriteBereitstellen and WriteBereitstellenOldVersion also write the literal 3, which
        /// equals Sechos here, to read the false-echo packet count, so renumbering these members
        /// would break that lookup.
        /// </summary>
        public enum EchoCurvesId { Echos = 0, RwkLog = 1, Sechos = 3, Ek = 4, Sek = 5, RwkLin = 6, Blp = 8, Swk = 7 }

        /// <summary>
        /// States of the bit decoder in Decompress. fstPfx and scndPfx read the prefix that fixes
        /// the magnitude width and offset, sign chooses between pdiff and ndiff, and those two
        /// consume the magnitude bits before returning to fstPfx.
        /// </summary>
        private enum DecompressState { fstPfx, scndPfx, sign, pdiff, ndiff }

        /// <summary>
        /// Indicator, if device type is FLEX, SONO or PULS
        /// </summary>
        private DeviceFamilyTypes _deviceFamily;

        /// <summary>
        /// Factor between meter and used unit
        /// </summary>
        private float _unitFactor;

        /// <summary>
        /// Indicator if old version handling of upload needed
        /// </summary>
        private bool _isOldVersion = false;

        /// <summary>
        /// Add parameter of device
        /// </summary>
        private float _addRange;

        /// <summary>
        /// End parameter of device
        /// </summary>
        private float _measRangeEnd;

        /// <summary>
        /// Amplitude end of false signal storage
        /// </summary>
        private double _stoerechospeicherEnd;

        /// <summary>
        /// Set by the caller before Run. When true, LoadDynamicVariables adds the interface
        /// distance and the interface echo id and state to its read, and a Flex device marks its
        /// data as an interface measurement.
        /// </summary>
        public bool IsInterfaceFlex { get; set; }


        /// <summary>
        /// Set by the caller before Run. When true, the curve reads keep raw sample arrays (mode 2
        /// on old firmware, mode 1 otherwise), and each curve, the echo list and the dynamic values
        /// are saved into DevData through EchoDataSerializer.
        /// </summary>
        public bool PrepareForDocumentation { get; set; }


		/// <summary>
		/// Returns false at once unless data is an EchoCurveRequestP2. On success it fills
		/// ecrq.Data with the diagram and ecrq.ResponseData with the curve descriptors that were
		/// read. Every failure after the start reports progress -1 with the display switched off
		/// before returning false. Requests that carry false-signal storage take a separate
		/// early-return path that uploads only the false-signal curve.
		/// </summary>
		public override bool Run(object data, CancellationTokenSource cancelActivity)
		{
            // Constant true, so in the Flex and Puls branches rwkLog ends at the
            // BereichseingrenzungStartMax read from the device.
            bool upload500 = true;
            if (data is EchoCurveRequestP2 ecrq)
            {
                // Progress starts at 1 with the display switched on; each exit from here on
                // reports -1 with the display switched off.
                SendProgress(1, true);
                // One timestamp shared by every EchoDataSerializer save in this run, so all items
                // saved together carry the same time.
                DateTime currentDateTimeUTC = DateTime.UtcNow;

                /* Create base object for saving informations */
                EchoDiagramP2 echoData = new EchoDiagramP2();
                PlicsMethods plicsMethods = new PlicsMethods();

                /* Read general parameter */
                var deviceCheck = new ZalvarenSubDeviceId(base.Context.DeviceTypeId);
                // Only puls, son and flex are mapped. Any other measuring type leaves
                // _deviceFamily at its earlier value, which on a new instance is Puls because it
                // is the enum's first member.
                if (deviceCheck.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) _deviceFamily = DeviceFamilyTypes.Puls;
                else if (deviceCheck.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son) _deviceFamily = DeviceFamilyTypes.Son;
                if (deviceCheck.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) _deviceFamily = DeviceFamilyTypes.Flex;

                // The helpers divide device distances by _unitFactor, e.g. 3.048 / 0.3048 = 10
                // when the unit is ft. With a factor of 1, values pass through unchanged.
                if (base.DevData.GetVariable("DeviceUnit").ValueInt == 44) //44 = ft 
                {
                    _unitFactor = 0.3048f;
                    echoData.DistanceUnit = "ft";
                }
                else
                {
                    _unitFactor = 1;
                    echoData.DistanceUnit = "m";
                }

                float cableLength = 0;
                // operationMax is multiplied by the factor here. It reaches LoadDynamicVariables
                // through _measRangeEnd and is divided there again, so RangeEnd ends up equal to
                // the value read from the device.
                float operationMax = (float)base.DevData.GetVariable("OperationRangeMax").ValueDbl * _unitFactor;
                float measMax = (float)base.DevData.GetVariable("MeasRangeMax").ValueDbl * _unitFactor;

                // The cable length is read only for Flex, where it becomes _measRangeEnd; for the
                // other families it stays 0.
                if (_deviceFamily == DeviceFamilyTypes.Flex)
                    cableLength = (float)base.DevData.GetVariable("CableLength").ValueDbl * _unitFactor;

                SendProgress(5);


                /* If an echo curve is requested, load the echos as well */
                if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveFalseEcho) ||
                    IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveRwkLin))
                {
                    // The echo list is needed whenever the false-echo curve or the linear curve is
                    // requested, so the Echos flag is added to the request itself. The caller
                    // therefore sees the changed Curves value.
                    ecrq.Curves |= EchoCurve.EchoCurvesSelection.EchoCurveEchos;
                }

                // Collects the descriptors of the curves actually requested, in request order. The
                // same list drives preparation and reading and is finally returned as
                // ecrq.ResponseData.
                var curvesToRequest = new List<CurveDataP2>();

                /* Check true / false echos were requested */
                if (ecrq is EchoCurveRequestP2WithFalseSignalStorage ecrqSS)
                {
                    // False-signal storage path. It uploads only the false-signal curve over its
                    // full allowed range with Abtastrate 1, using Blp on Flex and Sek otherwise.
                    // It then stores the serialized result on the request and returns without
                    // reading any other curve.
                    if (_deviceFamily == DeviceFamilyTypes.Flex)
                    {
                        CurveDataP2 sekTrueFalse = new CurveDataP2()
                        {
                            IdCurve = EchoCurvesId.Blp,
                            BereitstellenParameterName = "EchoLoaderCurveRequestBlp",
                            Abtastrate = 1
                        };

                        // The limits have to be read first, because the range set next is taken
                        // from BereichseingrenzungStartMin and BereichseingrenzungEndMax, which
                        // this call fills.
                        if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.Blp, sekTrueFalse) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        sekTrueFalse.BereichseingrenzungStart = sekTrueFalse.BereichseingrenzungStartMin;
                        sekTrueFalse.BereichseingrenzungEnd = sekTrueFalse.BereichseingrenzungEndMax;
                        sekTrueFalse.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveBlp;

                        // The memory end read here is passed to SerializeFalseEchoCurve after the
                        // upload.
                        _stoerechospeicherEnd = base.DevData.GetVariable("FalseSignalMemoryEnd").ValueDbl;

                        if (!UploadFalseSignalCurveFlex(sekTrueFalse, echoData, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }


                        if (ecrq is EchoCurveRequestP2WithFalseSignalStorage ecrqSSFlex)
                        {
                            // Serialized after the upload, so it uses the curve read by
                            // UploadFalseSignalCurveFlex. Schrittweite was set during preparation
                            // from the device sampling rate.
                            ecrqSSFlex.SerializedFalseEchoCurve = sekTrueFalse.SerializeFalseEchoCurve(_stoerechospeicherEnd);
                            ecrqSSFlex.FalseSignalScanRate = sekTrueFalse.Schrittweite.ToString();
                        }
                    }
                    else
                    {
                        CurveDataP2 sekTrueFalse = new CurveDataP2()
                        {
                            IdCurve = EchoCurvesId.Sek,
                            BereitstellenParameterName = "EchoLoaderCurveRequestSechos",
                            Abtastrate = 1
                        };

                        if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.Sek, sekTrueFalse) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        sekTrueFalse.BereichseingrenzungStart = sekTrueFalse.BereichseingrenzungStartMin;
                        sekTrueFalse.BereichseingrenzungEnd = sekTrueFalse.BereichseingrenzungEndMax;
                        // The Sek curve is typed as EchoCurveBlp as well; ReadCurve uses
                        // RequestedType as the CurveType of the EchoCurve it builds.
                        sekTrueFalse.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveBlp;


                        _stoerechospeicherEnd = base.DevData.GetVariable("FalseSignalMemoryEnd").ValueDbl;
                        // LoadFalseSignalStorage selects the raw-data modes used by the two curve
                        // reads inside UploadFalseSignalCurveSonPuls.
                        if (!UploadFalseSignalCurveSonPuls(sekTrueFalse, echoData, cancelActivity, ecrq.LoadFalseSignalStorage) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }


                        if (ecrq is EchoCurveRequestP2WithFalseSignalStorage ecrqSSSonPulse)
                        {
                            _stoerechospeicherEnd = base.DevData.GetVariable("FalseSignalMemoryEnd").ValueDbl;
                            // At this point sekTrueFalse.Curve holds the second read, while
                            // echoData holds the first, merged one. SerializedEchos was built by
                            // LoadManualFalseEchos during the upload.
                            ecrqSSSonPulse.SerializedFalseEchoCurve = sekTrueFalse.SerializeFalseEchoCurve(_stoerechospeicherEnd);
                            ecrqSSSonPulse.SerializedManualFalseEchos = sekTrueFalse.SerializedEchos;
                            ecrqSSSonPulse.FalseSignalScanRate = sekTrueFalse.Schrittweite.ToString();
                        }
                    }

                    // ResponseData is the still-empty list here, because this path never adds
                    // anything to curvesToRequest.
                    SendProgress(90);
                    ecrq.Data = echoData;
                    ecrq.ResponseData = curvesToRequest;
                    SendProgress(-1, false);
                    return true;
                }

                // Normal Flex path: defines descriptors for RwkLog, RwkLin, Blp and Swk.
                // Abtastrate is 1 for high X resolution and 4 otherwise. It is multiplied with the
                // device sampling rate into Schrittweite and is also written to the device as
                // EchoLoaderCurveRaster.
                if (_deviceFamily == DeviceFamilyTypes.Flex)
                {
                    echoData.AddData = new AdditionalCurveInformationP2();

                    /* RWK-Log, Raster above measuring range and BLP until operation end */

                    /* Define curves for normal request */
                    CurveDataP2 rwkLog = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.RwkLog,
                        BereitstellenParameterName = "EchoLoaderCurveRequestRwkLog",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    CurveDataP2 rwkLin = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.RwkLin,
                        BereitstellenParameterName = "EchoLoaderCurveRequestRwkLin",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    CurveDataP2 blp = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.Blp,
                        BereitstellenParameterName = "EchoLoaderCurveRequestBlp",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    CurveDataP2 swk = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.Swk,
                        BereitstellenParameterName = "EchoLoaderCurveRequestSwk",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    /* Read max possible curve lenths */
                    if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.RwkLin, rwkLog) || cancelActivity.IsCancellationRequested)
                    {
                        SendProgress(-1, false);
                        return false;
                    }

                    // rwkLog's limits were read under the RwkLin id. swk and rwkLin copy rwkLog's
                    // range below, so all three share those limits, while blp uses its own.
                    if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.Blp, blp) || cancelActivity.IsCancellationRequested)
                    {
                        SendProgress(-1, false);
                        return false;
                    }

                    // Every range starts at the smallest start the device allows.
                    rwkLog.BereichseingrenzungStart = rwkLog.BereichseingrenzungStartMin;
                    if (upload500)
                    {
                        rwkLog.BereichseingrenzungEnd = rwkLog.BereichseingrenzungStartMax;
                    }
                    else
                    {
                        rwkLog.BereichseingrenzungEnd = operationMax + (base.DevData.GetVariable("LabParamUword30").ValueInt / 100f);
                        if (rwkLog.BereichseingrenzungEnd > rwkLog.BereichseingrenzungEndMax) rwkLog.BereichseingrenzungEnd = rwkLog.BereichseingrenzungEndMax;
                    }

                    // For Flex, the range end is the cable length and the added range is
                    // LabParamUword30 in hundredths, e.g. 150 gives 1.5. LoadDynamicVariables
                    // divides both by _unitFactor.
                    _measRangeEnd = cableLength;
                    _addRange = (base.DevData.GetVariable("LabParamUword30").ValueInt / 100f);

                    swk.BereichseingrenzungStart = rwkLog.BereichseingrenzungStart;
                    swk.BereichseingrenzungEnd = rwkLog.BereichseingrenzungEnd;
                    rwkLin.BereichseingrenzungStart = rwkLog.BereichseingrenzungStart;
                    rwkLin.BereichseingrenzungEnd = rwkLog.BereichseingrenzungEnd;

                    // Blp spans its full allowed range, independent of the rwkLog range.
                    blp.BereichseingrenzungStart = blp.BereichseingrenzungStartMin;
                    blp.BereichseingrenzungEnd = blp.BereichseingrenzungEndMax;

                    /* Read curves that were requested */
                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveBlp))
                    {
                        // Each requested curve is added to curvesToRequest before its range and
                        // raster are written, and a failed write aborts the whole run. The order
                        // Blp, Swk, RwkLin, RwkLog is also the order in which curves are read and
                        // added to echoData.Curves.
                        blp.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveBlp;
                        curvesToRequest.Add(blp);
                        if (!WriteRangeAndRaster(blp, EchoCurvesId.Blp, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }

                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveSwk))
                    {
                        swk.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveSwk;
                        curvesToRequest.Add(swk);
                        if (!WriteRangeAndRaster(swk, EchoCurvesId.Swk, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }

                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveRwkLin))
                    {
                        rwkLin.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveRwkLin;
                        curvesToRequest.Add(rwkLin);
                        if (!WriteRangeAndRaster(rwkLin, EchoCurvesId.RwkLin, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }

                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveRwkLog))
                    {
                        rwkLog.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveRwkLog;
                        curvesToRequest.Add(rwkLog);
                        if (!WriteRangeAndRaster(rwkLog, EchoCurvesId.RwkLog, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }
                }
                else
                {
                    /* Check for old firmware */
                    DeviceVersionInfo deviceVersion = new DeviceVersionInfo(DevData.GetVariable("FirmwareVersion").ValueStr);
                    // Firmware below this composite version takes the old upload path. On that
                    // path every curve reports compression 0, each curve is prepared on its own,
                    // and different request parameter names are used.
                    if (deviceVersion.Composite < 3009010)
                    {
                        _isOldVersion = true;
                    }

                    echoData.AddData = new AdditionalCurveInformationP2();

                    /* RWK-Log, Raster above measuring range and Sek until operation end */

                    /* Define curves for normal request */
                    CurveDataP2 rwkLog = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.RwkLog,
                        BereitstellenParameterName = "EchoLoaderCurveRequestRwkLog",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    // Sek always uses Abtastrate 1, whatever X resolution was requested.
                    CurveDataP2 sek = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.Sek,
                        BereitstellenParameterName = "EchoLoaderCurveRequestSechos",
                        Abtastrate = 1
                    };

                    CurveDataP2 ek = new CurveDataP2()
                    {
                        IdCurve = EchoCurvesId.Ek,
                        BereitstellenParameterName = "EchoLoaderCurveRequestEk",
                        Abtastrate = (ecrq.XResolution == EchoCurveTypes.Resolution.High ? 1 : 4)
                    };

                    // On old firmware the same descriptors are prepared through the Echos and
                    // RwkLogOld request parameters.
                    if (_isOldVersion)
                    {
                        ek.BereitstellenParameterName = "EchoLoaderCurveRequestEchos";
                        rwkLog.BereitstellenParameterName = "EchoLoaderCurveRequestRwkLogOld";
                    }


                    /* Read max possible curve lenths */
                    if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.RwkLog, rwkLog) || cancelActivity.IsCancellationRequested)
                    {
                        SendProgress(-1, false);
                        return false;
                    }

                    // Limits for rwkLog and sek are each read under their own id.
                    if (!ReadGrenzwerteBereichseingrenzung(cancelActivity, EchoCurvesId.Sek, sek) || cancelActivity.IsCancellationRequested)
                    {
                        SendProgress(-1, false);
                        return false;
                    }


                    rwkLog.BereichseingrenzungStart = rwkLog.BereichseingrenzungStartMin;

                    // Puls and Son both end rwkLog at BereichseingrenzungStartMax and set
                    // _measRangeEnd to operationMax. They differ only in _addRange:
                    // LabParamUword30 / 100 for Puls and 0 for Son.
                    if (_deviceFamily == DeviceFamilyTypes.Puls)
                    {
                        if (upload500)
                        {
                            rwkLog.BereichseingrenzungEnd = rwkLog.BereichseingrenzungStartMax;
                        }
                        else
                        {
                            rwkLog.BereichseingrenzungEnd = operationMax + (base.DevData.GetVariable("LabParamUword30").ValueInt / 100f);
                            if (rwkLog.BereichseingrenzungEnd > rwkLog.BereichseingrenzungEndMax) rwkLog.BereichseingrenzungEnd = rwkLog.BereichseingrenzungEndMax;
                        }

                        _measRangeEnd = operationMax;
                        _addRange = (base.DevData.GetVariable("LabParamUword30").ValueInt / 100f);
                    }

                    if (_deviceFamily == DeviceFamilyTypes.Son)
                    {
                        rwkLog.BereichseingrenzungStart = rwkLog.BereichseingrenzungStartMin;
                        rwkLog.BereichseingrenzungEnd = rwkLog.BereichseingrenzungStartMax;

                        _measRangeEnd = operationMax;
                        _addRange = 0;
                    }

                    // ek shares rwkLog's range, while sek gets its full allowed range.
                    ek.BereichseingrenzungStart = rwkLog.BereichseingrenzungStart;
                    ek.BereichseingrenzungEnd = rwkLog.BereichseingrenzungEnd;


                    sek.BereichseingrenzungStart = sek.BereichseingrenzungStartMin;
                    sek.BereichseingrenzungEnd = sek.BereichseingrenzungEndMax;


                    /* Read curves that were requested */
                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveBlp))
                    {
                        // The false-signal curve is uploaded right away instead of being queued in
                        // curvesToRequest. UploadFalseSignalCurveSonPuls adds its diagram curve to
                        // echoData itself.
                        _stoerechospeicherEnd = base.DevData.GetVariable("FalseSignalMemoryEnd").ValueDbl;
                        sek.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveBlp;

                        if (!UploadFalseSignalCurveSonPuls(sek, echoData, cancelActivity, ecrq.LoadFalseSignalStorage) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        if (ecrq is EchoCurveRequestP2WithFalseSignalStorage ecrqFS)
                        {
                            ecrqFS.SerializedFalseEchoCurve = sek.SerializeFalseEchoCurve(_stoerechospeicherEnd);
                            ecrqFS.SerializedManualFalseEchos = sek.SerializedEchos;
                            ecrqFS.FalseSignalScanRate = sek.Schrittweite.ToString();
                        }
                    }

                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveFalseEcho))
                    {
                        // The Ek range is written under the Echos id and its raster under the Ek
                        // id.
                        ek.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveFalseEcho;
                        curvesToRequest.Add(ek);
                        if (!WriteRangeAndRaster(ek, EchoCurvesId.Echos, cancelActivity, EchoCurvesId.Ek) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }

                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveRwkLin))
                    {
                        // On Puls and Son the linear-curve selection is served by the RwkLog
                        // descriptor, typed as EchoCurveRwkLin.
                        rwkLog.RequestedType = EchoCurve.EchoCurvesSelection.EchoCurveRwkLin;
                        curvesToRequest.Add(rwkLog);
                        if (!WriteRangeAndRaster(rwkLog, EchoCurvesId.RwkLog, cancelActivity) || cancelActivity.IsCancellationRequested)
                        {
                            SendProgress(-1, false);
                            return false;
                        }
                    }
                }

                /* Set actions to request */
                SendProgress(10);

                /* Loading curve data from device */
                if (_isOldVersion)
                {
                    // Old firmware prepares and reads one curve at a time. Progress covers 60
                    // points after 20, split into count + 1 slices; e.g. 3 curves give dprog 15
                    // and steps at 35, 50 and 65. The lambda captures progcnt, so progress inside
                    // a curve is added to the current slice start.
                    int dprog = 60 / (curvesToRequest.Count + 1);
                    int progcnt = 20;
                    foreach (var crv in curvesToRequest)
                    {
                        // Prepares only this curve, then reads its packet count and sampling rate.
                        if (!WriteBereitstellenOldVersion(crv, cancelActivity))
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        // Raw mode 2 fills RawDataWide when documenting; otherwise no raw data is
                        // kept.
                        bool curveOk = ReadCurve(crv, cancelActivity, n => SendProgress(progcnt + (int)(dprog * n)), (PrepareForDocumentation ? 2 : 0));
                        if (!curveOk)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        // After a RwkLog curve, the echo list is prepared without reading sampling
                        // data and then loaded without progress reporting.
                        if (crv.IdCurve == EchoCurvesId.RwkLog)
                        {
                            /* Read echos, needed for rwkLog with noise ground */
                            var curveEcho = new CurveDataP2()
                            {
                                BereitstellenParameterName = "EchoLoaderCurveRequestEchos",
                                IdCurve = EchoCurvesId.Echos
                            };
                            if (!WriteBereitstellenOldVersion(curveEcho, cancelActivity, false))
                            {
                                SendProgress(-1, false);
                                return false;
                            }

                            curveOk = LoadEchos(echoData, cancelActivity, null);
                            if (!curveOk)
                            {
                                SendProgress(-1, false);
                                return false;
                            }

                            if (PrepareForDocumentation) EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, echoData.Echos, DevData, _unitFactor);
                        }

                        // crv.Curve is the EchoCurve object built by ReadCurve.
                        echoData.Curves.Add(crv.Curve);

                        progcnt += dprog;
                        SendProgress(progcnt);

                        if (PrepareForDocumentation)
                        {
                            /* Save to deviceState */
                            _stoerechospeicherEnd = base.DevData.GetVariable("FalseSignalMemoryEnd").ValueDbl;
                            EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, crv, DevData, _stoerechospeicherEnd);
                        }
                    }

                    // The dynamic values are read after all curves on old firmware, but before the
                    // curve reads on newer firmware.
                    if (!LoadDynamicVariables(cancelActivity, echoData))
                    {
                        SendProgress(-1, false);
                        return false;
                    }


                    if (PrepareForDocumentation)
                    {
                        /* Save to deviceState */
                        EchoDataSerializer.SetDynValuesP2(DevData);
                    }
                }
                else
                {
                    // Newer firmware prepares all queued curves in one write. WriteBereitstellen
                    // also requests the echo list when RwkLog or RwkLin is queued, and it fills
                    // PacketCount and Schrittweite for every curve before the reads below.
                    if (!WriteBereitstellen(curvesToRequest, cancelActivity))
                    {
                        SendProgress(-1, false);
                        return false;
                    }

                    SendProgress(20);


                    if (!LoadDynamicVariables(cancelActivity, echoData))
                    {
                        SendProgress(-1, false);
                        return false;
                    }


                    if (PrepareForDocumentation)
                    {
                        /* Save to deviceState */
                        EchoDataSerializer.SetDynValuesP2(DevData);
                    }

                    int dprog = 60 / (curvesToRequest.Count + 1);
                    int progcnt = 20;
                    foreach (var crv in curvesToRequest)
                    {
                        // Raw mode 1 keeps RawData when documenting.
                        bool curveOk = ReadCurve(crv, cancelActivity, n => SendProgress(progcnt + (int)(dprog * n)), (PrepareForDocumentation ? 1 : 0));
                        if (!curveOk)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        echoData.Curves.Add(crv.Curve);

                        progcnt += dprog;
                        SendProgress(progcnt);

                        if (PrepareForDocumentation)
                        {
                            /* Save to deviceState */
                            EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, crv, DevData, _stoerechospeicherEnd);
                        }
                    }

                    // The echo list gets the band from 80 to 95. dprog is set to 15 before the
                    // lambda is created, and the lambda reads it when called.
                    SendProgress(80);
                    dprog = 15;
                    // Loaded only when the Echos flag is present, which includes the case where
                    // Run added it at the start.
                    if (IsRequested(ecrq.Curves, EchoCurve.EchoCurvesSelection.EchoCurveEchos))
                    {
                        bool echoOk = LoadEchos(echoData, cancelActivity, n => SendProgress(80 + (int)(dprog * n)));
                        if (!echoOk)
                        {
                            SendProgress(-1, false);
                            return false;
                        }

                        if (PrepareForDocumentation) EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, echoData.Echos, DevData, _unitFactor);
                    }
                }

                ecrq.Data = echoData;
                ecrq.ResponseData = curvesToRequest;
                SendProgress(-1, false);
                return true;
            }
            // Any other data type is rejected without sending a progress report.
            return false;
        }

        #region UploadCurves

        /// <summary>
        /// Read SEK and load points for false echo storage, User defined fe and all PLICS variables
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="edata"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool UploadFalseSignalCurveSonPuls(CurveDataP2 curve, EchoDiagramP2 edata, CancellationTokenSource cancelActivity, bool loadCurveForStorage)
        {
            // The steps must keep this order: range and raster first, then preparation, which sets
            // PacketCount, Schrittweite and FalseEchoPacketCount. Next Vvo2.82.6 is written as 0
            // and the curve is read, the manual false echos are loaded and merged, and finally
            // Vvo2.82.6 is written as 1 and the curve is read again. This timestamp is used for
            // this method's serializer saves.
            DateTime currentDateTimeUTC = DateTime.UtcNow;

            /* Prepare Upload curve and request false echo curve */
            bool curveOk = true;
            // The range is written under the Sechos id and the raster under the Sek id.
            curveOk = WriteRangeAndRaster(curve, EchoCurvesId.Sechos, cancelActivity, EchoCurvesId.Sek);

            if (!curveOk || cancelActivity.IsCancellationRequested)
            {
                SendProgress(-1, false);
                return false;
            }
            curveOk = WriteBereitstellen(new List<CurveDataP2>() { curve }, cancelActivity);
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            // Only a communication error or cancellation aborts here; other statuses pass through.
            CommunicationActionStatus caSts = base.VvoStack.Write(new VvoDataItem[] { new VvoDataItemInt("Vvo2.82.6") { Value = 0 } }, Subaddress, cancelActivity.Token, null);
            if (caSts.Status == CommunicationActionStatus.StatusValue.CommunicationError || cancelActivity.IsCancellationRequested)
            {
                SendProgress(-1, false);
                return false;
            }

            // Raw mode 1 when the storage curve is wanted, otherwise 2 when documenting, otherwise
            // none. Each ReadCurve call replaces both raw arrays of curve.
            curveOk = ReadCurve(curve, cancelActivity, null, (loadCurveForStorage ? 1 : (PrepareForDocumentation ? 2 : 0)));
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            if (PrepareForDocumentation)
            {
                /* Save to deviceState */
                EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, curve, DevData, _stoerechospeicherEnd);
            }

            curveOk = LoadManualFalseEchos(edata, cancelActivity, curve);
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            if (PrepareForDocumentation)
            {
                /* Save to deviceState */
                EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, edata.Echos, DevData, _unitFactor);
            }


            // Merges the user-defined false echos into the first read's points. This EchoCurve
            // object is added to edata, and the next ReadCurve assigns a new object to
            // curve.Curve. As a result edata keeps the merged curve, while curve ends up holding
            // the second read.
            curve.Curve.Points = AddFalseEchos(curve.Curve.Points, edata.UserDefinedFalseEchos);
            // Vvo2.82.6 is switched to 1 before the second read of the same curve.
            caSts = base.VvoStack.Write(new VvoDataItem[] { new VvoDataItemInt("Vvo2.82.6") { Value = 1 } }, Subaddress, cancelActivity.Token, null);
            edata.Curves.Add(curve.Curve);

            // The second read uses raw mode 2 whenever either storage or documentation is wanted.
            curveOk = ReadCurve(curve, cancelActivity, null, (loadCurveForStorage ? 2 : (PrepareForDocumentation ? 2 : 0)));
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            if (PrepareForDocumentation)
            {
                /* Save to deviceState */
                EchoDataSerializer.SaveToDeviceDataP2(currentDateTimeUTC, curve, DevData, _stoerechospeicherEnd);
            }

            return true;
        }

        /// <summary>
        /// Read blp curve for the false signal storage
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="edata"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool UploadFalseSignalCurveFlex(CurveDataP2 curve, EchoDiagramP2 edata, CancellationTokenSource cancelActivity)
        {
            /* Prepare Upload curve and request false echo curve */
            bool curveOk = true;
            // Flex storage curve: the range goes under the Sechos id and the raster under the Blp
            // id, then preparation and a single read with raw mode 1. No manual false echos are
            // loaded on this path.
            curveOk = WriteRangeAndRaster(curve, EchoCurvesId.Sechos, cancelActivity, EchoCurvesId.Blp);

            if (!curveOk || cancelActivity.IsCancellationRequested)
            {
                SendProgress(-1, false);
                return false;
            }
            curveOk = WriteBereitstellen(new List<CurveDataP2>() { curve }, cancelActivity);
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            curveOk = ReadCurve(curve, cancelActivity, null, 1);
            if (!curveOk)
            {
                SendProgress(-1, false);
                return false;
            }

            edata.Curves.Add(curve.Curve);



            return true;
        }

        /// <summary>
        /// Load all dynamic variables from device and convert value to unit
        /// </summary>
        /// <param name="cancelActivity"></param>
        /// <param name="edata"></param>
        /// <returns></returns>
        private bool LoadDynamicVariables(CancellationTokenSource cancelActivity, EchoDiagramP2 edata)
        {
            // All items are read in one request. The interface items are included only when
            // IsInterfaceFlex is set; otherwise they keep their initial values.
            VvoDataItemFloat itemDistance = new VvoDataItemFloat("Distance");
            VvoDataItemFloat itemDinterface = new VvoDataItemFloat("DistanceInterface");
            VvoDataItemFloat itemPercent = new VvoDataItemFloat("Percent");
            VvoDataItemInt itemEchoState = new VvoDataItemInt("EchoLoaderLevelEchoState");
            VvoDataItemInt itemEchoId = new VvoDataItemInt("EchoLoaderLevelEchoId");
            VvoDataItemInt itemEchoStateInt = new VvoDataItemInt("EchoLoaderInterfaceEchoState");
            VvoDataItemInt itemEchoIdInt = new VvoDataItemInt("EchoLoaderInterfaceEchoId");

            CommunicationActionStatus caSts;

            if (IsInterfaceFlex)
            {
                caSts = base.VvoStack.Read(new VvoDataItem[] { itemDistance, itemDinterface, itemPercent, itemEchoId, itemEchoState, itemEchoStateInt, itemEchoIdInt }, Subaddress, cancelActivity.Token, null);
            }
            else
            {
                caSts = base.VvoStack.Read(new VvoDataItem[] { itemDistance, itemPercent, itemEchoId, itemEchoState }, Subaddress, cancelActivity.Token, null);
            }
            // Only a communication error or cancellation fails here; the status of individual
            // items is checked below through VvoStatus.
            if (caSts.Status == CommunicationActionStatus.StatusValue.CommunicationError || cancelActivity.IsCancellationRequested)
            {
                SendProgress(-1, false);
                return false;
            }

            float physAdjMax = (float)base.DevData.GetVariable("AdjustMaxPhysical").ValueDbl;
            float physAdjMin = (float)base.DevData.GetVariable("AdjustMinPhysical").ValueDbl;

            // The adjustment minimum and maximum are extrapolated to their 0 % and 100 % points
            // before being stored.
            NormalizePhysAdjTo100Percent(physAdjMin, physAdjMax,
                (float)base.DevData.GetVariable("AdjustMinPercent").ValueDbl,
                (float)base.DevData.GetVariable("AdjustMaxPercent").ValueDbl,
                out physAdjMin, out physAdjMax);

            // Worked example for ft: operationMax read as 10 becomes 3.048 at the start of Run, so
            // RangeEnd is 3.048 / 0.3048 = 10 again. On Son, AddRange is always 0.
            edata.AddData.AddRange = _addRange / _unitFactor;
            edata.AddData.RangeEnd = _measRangeEnd / _unitFactor;
            edata.AddData.Distance = itemDistance.Value;
            // The distance status comes from the Vvo item status and the echo status from the
            // echo-state value. In both cases zero means Ok and anything else NotSignificant.
            edata.AddData.DistanceStatus = (itemDistance.VvoStatus == 0 ? DistanceStatus.Ok : DistanceStatus.NotSignificant);
            edata.AddData.LevelEchoId = itemEchoId.Value;
            edata.AddData.LevelEchoStatus = (itemEchoState.Value == 0 ? EchoStatus.Ok : EchoStatus.NotSignificant);
            edata.AddData.MaxAdjustment = physAdjMax;
            edata.AddData.MinAdjustment = physAdjMin;

            // The interface distance fields are set for every Flex device; the interface echo id
            // and state are set only when IsInterfaceFlex is true.
            if (_deviceFamily == DeviceFamilyTypes.Flex)
            {
                AdditionalCurveInformationP2 acip = edata.AddData;
                acip.InterfaceDistance = itemDinterface.Value;
                acip.InterfaceDistanceStatus = (itemDinterface.VvoStatus == 0 ? DistanceStatus.Ok : DistanceStatus.NotSignificant);

                if (IsInterfaceFlex)
                { 
                    acip.IsInterfaceMeasurement = true;
                    acip.InterfaceEchoId = itemEchoIdInt.Value;
                    acip.InterfaceEchoStatus = (itemEchoStateInt.Value == 0 ? EchoStatus.Ok : EchoStatus.NotSignificant);
                }
            }
            return true;
        }

        /// <summary>
        /// Load all echos one by one and convert used unit to meter
        /// </summary>
        /// <param name="edata"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool LoadEchos(EchoDiagramP2 edata, CancellationTokenSource cancelActivity, Action<float> onProgress)
        {
            /* Reset to request echos */
            base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = 0;
            // Both refs are set to 0 before the packet count is read, so this count and the packet
            // reads below address the echo list and not the last curve selected.
            base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = 0;

            VvoDataItemInt itemCount = new VvoDataItemInt("EchoLoaderCurvePacketCount");

            CommunicationActionStatus caSts = base.VvoStack.Read(itemCount, Subaddress, cancelActivity.Token, null);
            if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;
            // An empty echo list yields an empty array, not null.
            if (itemCount.Value == 0)
            {
                edata.Echos = new EchoDataP2[0];
                return true;
            }

            edata.Echos = new EchoDataP2[itemCount.Value];

            // The first pass reads the main fields of echo i, addressed by index. Distances are
            // divided by 100 and by _unitFactor, e.g. raw 1000 gives 10 with a factor of 1 and
            // about 32.81 with 0.3048. Progress covers 0 to 0.5.
            for (int i = 0; i < itemCount.Value; i++)
            {
                base.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt = i;

                VvoDataItemInt itemId = new VvoDataItemInt("EchoLoaderEchoPacket.Id");
                VvoDataItemInt itemStart = new VvoDataItemInt("EchoLoaderEchoPacket.Start");
                VvoDataItemInt itemDistance = new VvoDataItemInt("EchoLoaderEchoPacket.Distance");
                VvoDataItemInt itemLength = new VvoDataItemInt("EchoLoaderEchoPacket.Length");
                VvoDataItemInt itemAmplitude = new VvoDataItemInt("EchoLoaderEchoPacket.AmpNorm");
                VvoDataItemInt itemAmplitudeStc = new VvoDataItemInt("EchoLoaderEchoPacket.AmpStc");
                VvoDataItemInt itemProb = new VvoDataItemInt("EchoLoaderEchoPacket.Probability");

                caSts = base.VvoStack.Read(new VvoDataItem[] { itemId, itemStart, itemDistance, itemAmplitude, itemAmplitudeStc, itemLength, itemProb }, Subaddress, cancelActivity.Token, null);
                if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;

                edata.Echos[i] = new EchoDataP2()
                {
                    Id = (ushort)itemId.Value,
                    Amplitude = (float)itemAmplitude.Value,
                    AmplitudeStc = (float)itemAmplitudeStc.Value,
                    Start = (float)itemStart.Value / 100f / _unitFactor,
                    Length = (float)itemLength.Value / 100 / _unitFactor,
                    Distance = (float)itemDistance.Value / 100f / _unitFactor,
                    LevelEchoProbability = (float)itemProb.Value
                };
                if (onProgress is null) { }
                else onProgress((float)(i + 1) / (float)itemCount.Value / 2f);
            }

            // The second pass addresses each echo by its Id rather than its index and reads
            // threshold, relative amplitude and false-echo probability. Progress covers 0.5 to 1.
            for (int i = 0; i < itemCount.Value; i++)
            {
                base.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt = edata.Echos[i].Id;

                VvoDataItemInt itemTheshold = new VvoDataItemInt("EchoLoaderEchoPacketAdd.Threashold");
                VvoDataItemInt itemRelAmp = new VvoDataItemInt("EchoLoaderEchoPacketAdd.RelAmp");
                VvoDataItemInt itemFalseEchoProb = new VvoDataItemInt("EchoLoaderEchoPacketAdd.FalseSigProb");

                caSts = base.VvoStack.Read(new VvoDataItem[] { itemTheshold, itemRelAmp, itemFalseEchoProb }, Subaddress, cancelActivity.Token, null);
                if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return true; //Not possible request some value. Do not return false

                edata.Echos[i].FalseEchoProbability = (float)itemFalseEchoProb.Value;
                edata.Echos[i].Threashold = (float)itemTheshold.Value;
                edata.Echos[i].RelAmplitude = (float)itemRelAmp.Value;
                if (onProgress is null) { }
                else onProgress(0.5f + (float)(i + 1) / (float)itemCount.Value / 2f);
            }

            return true;
        }

        /// <summary>
        /// Load false echos for documentation. All defined echos (user and PLICS) will added
        /// </summary>
        /// <param name="edata"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool LoadManualFalseEchos(EchoDiagramP2 edata, CancellationTokenSource cancelActivity, CurveDataP2 curve)
        {
            // FalseEchoPacketCount comes from the preparation step. A count of zero yields an
            // empty array and leaves SerializedEchos unchanged.
            if (curve.FalseEchoPacketCount == 0)
            {
                edata.UserDefinedFalseEchos = new ManualFalseEchoDataP2[0];
                return true;
            }

            // Builds a semicolon list. It starts with six header fields, among them the count and
            // DateTime.Now passed through OsSpecificMethods.ToOADate with five decimals, followed
            // by five raw integers per echo in the order id, start, end, probability, amplitude.
            // string.Format here uses the current culture.
            StringBuilder serializedFalseEchos = new StringBuilder();
            serializedFalseEchos.Append("1;");
            serializedFalseEchos.Append("1;");
            serializedFalseEchos.Append(curve.FalseEchoPacketCount.ToString() + ";");
            serializedFalseEchos.Append("0;");
            serializedFalseEchos.Append(string.Format("{0:0.00000};", OsSpecificMethods.ToOADate(DateTime.Now)));
            serializedFalseEchos.Append("1;");

            edata.UserDefinedFalseEchos = new ManualFalseEchoDataP2[curve.FalseEchoPacketCount];
            for (int i = 0; i < curve.FalseEchoPacketCount; i++)
            {
                base.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt = i;
                VvoDataItemInt itemId = new VvoDataItemInt("EchoLoaderFalseEchoPacket.Id");
                VvoDataItemInt itemStart = new VvoDataItemInt("EchoLoaderFalseEchoPacket.Start");
                VvoDataItemInt itemEnd = new VvoDataItemInt("EchoLoaderFalseEchoPacket.End");
                VvoDataItemInt itemAmplitude = new VvoDataItemInt("EchoLoaderFalseEchoPacket.Amplitude");
                VvoDataItemInt itemProb = new VvoDataItemInt("EchoLoaderFalseEchoPacket.Probability");

                var caSts = base.VvoStack.Read(new VvoDataItem[] { itemId, itemStart, itemEnd, itemAmplitude, itemProb }, Subaddress, cancelActivity.Token, null);
                if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;

                // The objects get start and end divided by 100 and by _unitFactor, while the
                // string keeps the raw device values.
                edata.UserDefinedFalseEchos[i] = new ManualFalseEchoDataP2()
                {
                    Id = (ushort)itemId.Value,
                    Amplitude = itemAmplitude.Value,
                    Start = (double)itemStart.Value / 100d / _unitFactor,
                    End = (double)itemEnd.Value / 100d / _unitFactor,
                    FalseEchoProbability = itemProb.Value,
                };

                serializedFalseEchos.Append(string.Format("{0:0};", itemId.Value));
                serializedFalseEchos.Append(string.Format("{0:0};", itemStart.Value));
                serializedFalseEchos.Append(string.Format("{0:0};", itemEnd.Value));
                serializedFalseEchos.Append(string.Format("{0:0};", itemProb.Value));
                serializedFalseEchos.Append(string.Format("{0:0};", itemAmplitude.Value));

            }
            curve.SerializedEchos = serializedFalseEchos.ToString();
            return true;
        }


        /// <summary>
        /// Read curve from device step by step, decompress it and save to curve data
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="cancelActivity"></param>
        /// <param name="onProgress"></param>
        /// <returns></returns>
        private bool ReadCurve(CurveDataP2 curve, CancellationTokenSource cancelActivity, Action<float> onProgress, int withRawData = 0)
        {
            // Selects the curve and its compression on the device before any packet is read.
            // CompressionForId also decides below whether the bytes are decoded or used directly.
            base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)curve.IdCurve;
            base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = CompressionForId(curve.IdCurve);

            EchoCurve ec = new EchoCurve() { CurveType = curve.RequestedType };
            List<byte> cCurve = new List<byte>();

            /* If only one with packet there is no packet count - handle requests differently */
            if (curve.PacketCount > 0)
            {
                // Packets are addressed by index through EchoLoaderCurvePacketRef and appended in
                // order. Any failed packet returns false, and progress is reported as the fraction
                // of packets read.
                for (int i = 0; i < curve.PacketCount; i++)
                {
                    base.DevData.GetVariable("EchoLoaderCurvePacketRef").ValueInt = i;

                    VvoDataItemByteArray itemPayload = new VvoDataItemByteArray("EchoLoaderCurvePacket");
                    CommunicationActionStatus caSts = base.VvoStack.Read(itemPayload, Subaddress, cancelActivity.Token);
                    if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;

                    foreach (byte c in itemPayload.Value) cCurve.Add(c);

                    if (onProgress is null) { }
                    else onProgress((float)(i + 1) / (float)curve.PacketCount);
                }


                /* In case of old version there is no compression - read only ZalvarenLog data */
                if (CompressionForId(curve.IdCurve) == 0)
                {
                    /* Get amplitude output diagram and C-x axis scale */
                    double start = 0;
                    // Uncompressed: each byte is one amplitude from 0 to 255, and point i sits at
                    // i × Schrittweite / _unitFactor. For example, Schrittweite 0.04 with a factor
                    // of 1 gives distances 0, 0.04, 0.08 and so on.
                    EchoCurvePoint[] ecArray = new EchoCurvePoint[cCurve.Count];
                    for (int i = 0; i < cCurve.Count; i++)
                    {
                        EchoCurvePoint ecp = new EchoCurvePoint();
                        ecp.Amplitude = cCurve[i];
                        ecp.Distance = start;
                        ecArray[i] = ecp;

                        start += curve.Schrittweite / _unitFactor;
                    }

                    ec.Points = ecArray;

                    // Mode 1 fills RawData and mode 2 fills RawDataWide; whichever array is not
                    // filled is set empty.
                    if (withRawData == 1)
                    {
                        curve.RawData = new short[cCurve.Count];
                        for (int i = 0; i < cCurve.Count; i++)
                        {
                            curve.RawData[i] = cCurve[i];
                        }
                    }
                    else
                        curve.RawData = new short[0];


                    if (withRawData == 2)
                    {
                        curve.RawDataWide = new short[cCurve.Count];
                        for (int i = 0; i < cCurve.Count; i++)
                        {
                            curve.RawDataWide[i] = cCurve[i];
                        }
                    }
                    else
                        curve.RawDataWide = new short[0];
                }
                else
                {
                    PlicsMethods plicsMethods = new PlicsMethods();
                    // The flex voltage offset is evaluated on every compressed read and subtracted
                    // from the scaled Blp, RwkLin and Swk amplitudes.
                    double plicsFlexRasterVoltageOffset = DtmMethodsBase.DoubleParse(plicsMethods.FlexVoltageOffset(new DtmMethodArgument(DevData, Context, Dictionary)));
                    ZalvarenSubDeviceId deviceCheck = new ZalvarenSubDeviceId(Context.DeviceTypeId);
                    bool isFlex = deviceCheck.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex;

                    // Decoded values are signed shorts, and the result may be shorter than the
                    // header count if the bit stream runs out.
                    short[] decompressedCurve = Decompress(cCurve.ToArray());

                    /* Get amplitude output diagram and C-x axis scale */
                    double start = 0;
                    List<EchoCurvePoint> curveScaled = new List<EchoCurvePoint>();
                    for (int i = 0; i < decompressedCurve.Length; i++)
                    {
                        EchoCurvePoint ecp = new EchoCurvePoint();
                        // Scaling per curve: Blp, RwkLin and Swk map raw to raw / 4096 × 2 minus
                        // the offset, e.g. 2048 gives 1.0 minus the offset. RwkLog on Flex maps
                        // raw × 120 / 256, e.g. 128 gives 60. Other curves keep the raw value.
                        // Except for Flex RwkLog, a raw 0 ends the curve and later samples are
                        // dropped.
                        if (curve.IdCurve == EchoCurvesId.Blp || curve.IdCurve == EchoCurvesId.RwkLin || curve.IdCurve == EchoCurvesId.Swk)
                        {
                            ecp.Amplitude = (decompressedCurve[i] / 4096.0 * 2) - plicsFlexRasterVoltageOffset;
                            if (decompressedCurve[i] == 0)
                                break;
                        }
                        else if (curve.IdCurve == EchoCurvesId.RwkLog && isFlex)
                        {
                            ecp.Amplitude = decompressedCurve[i] * 120.0 / 256.0;
                        }
                        else
                        {
                            ecp.Amplitude = decompressedCurve[i];
                            if (ecp.Amplitude == 0)
                                break;
                        }
                        ecp.Distance = start;
                        curveScaled.Add(ecp);
                        start += curve.Schrittweite / _unitFactor;
                    }

                    // RawData holds the whole decoded array, including any samples after a
                    // stopping zero. RawDataWide is always empty on this path.
                    if (withRawData == 1)
                    {
                        curve.RawData = new short[decompressedCurve.Length];
                        for (int i = 0; i < decompressedCurve.Length; i++)
                        {
                            curve.RawData[i] = decompressedCurve[i];
                        }
                    }
                    else
                        curve.RawData = new short[0];
                    curve.RawDataWide = new short[0];

                    ec.Points = curveScaled.ToArray();
                }
            }
            else /* No packet count, then data in one request - Need for higher versions (Tags will changed) or protocol handler*/
            {
                // Zero packets give a curve with no points.
                ec.Points = new EchoCurvePoint[0];
            }

            // A new EchoCurve replaces curve.Curve, so earlier references to the old object keep
            // the old points.
            curve.Curve = ec;
            return true;
        }
        #endregion


        #region Helper
        /// <summary>
        /// Decodes a delta-coded curve. Bytes 0–1 give the value count. Byte 2 equal to 1 selects
        /// two-byte mode, and byte 3, plus byte 4 × 256 in two-byte mode, gives the start value.
        /// The rest is a bit stream in which each value is a prefix, a sign bit and magnitude bits
        /// applied to the running value; the start value itself is not emitted. Input shorter than
        /// the header raises an index error.
        /// </summary>
        public static short[] Decompress(byte[] cCurve)
        {
            //UInt32 als UInt16 da >65536 nicht unterstützt wird
            UInt16 nrVal = (UInt16)ByteArray.BytesToLongVVO2(cCurve, 0, 2);
            bool twoBytes = (cCurve[2] == 1);
            Int16 startval = cCurve[3];
            if (twoBytes)
                startval += (Int16)(cCurve[4] * 256);
            Int16 dif = 0;
            Int16 unCompDif = 0;
            List<short> decomp = new List<short>();

            //Offset für Anfangswert (2 oder 3) und 2 Byte Startwert;
            int byteOffset = (twoBytes ? 5 : 4);

            // Expands the payload into a flat bit array, most significant bit first; e.g. byte
            // 0xA0 gives 1,0,1,0,0,0,0,0.
            bool[] bits = new bool[(cCurve.Length - byteOffset) * 8];
            byte[] onebit = new byte[8] { 128, 64, 32, 16, 8, 4, 2, 1 };
            bool currbit = false;

            for (int i = 0; i < cCurve.Length - byteOffset; i++)
            {
                byte b = cCurve[i + byteOffset];
                for (int k = 0; k < 8; k++)
                {
                    currbit = (b & onebit[k]) != 0;
                    bits[i * 8 + k] = currbit;
                }
            }

            DecompressState state = DecompressState.fstPfx;
            int remain = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                switch (state)
                {
                    // In one-byte mode, prefix 0 means one magnitude bit with offset 0, prefix 10
                    // two bits with offset 2, and prefix 11 seven bits with offset 6. Two-byte
                    // mode uses 2 bits/0, 4 bits/4 and 11 bits/20.
                    case DecompressState.fstPfx:
                        dif = 0;
                        if (bits[i])
                        { state = DecompressState.scndPfx; }
                        else
                        {
                            state = DecompressState.sign;
                            remain = twoBytes ? 2 : 1;
                            unCompDif = 0;
                        }
                        break;

                    case DecompressState.scndPfx:
                        if (bits[i])
                        {
                            remain = twoBytes ? 11 : 7;
                            unCompDif = (Int16)(twoBytes ? 20 : 6);
                        }
                        else
                        {
                            remain = twoBytes ? 4 : 2;
                            unCompDif = (Int16)(twoBytes ? 4 : 2);
                        }

                        state = DecompressState.sign;
                        break;


                    case DecompressState.sign:
                        if (bits[i]) { state = DecompressState.ndiff; } else { state = DecompressState.pdiff; }
                        break;

                    // Positive case: each set bit adds 2^remain, and the value changes by dif plus
                    // the offset. Example in one-byte mode: bits 0,0,1 give +1, and bits 1,0,0,1,1
                    // give prefix 10, positive, magnitude 3, so +5.
                    case DecompressState.pdiff:
                        remain--;
                        if (bits[i])
                            dif += (Int16)(1 << (remain));
                        if (remain <= 0)
                        {
                            state = DecompressState.fstPfx;
                            startval += (Int16)(dif + unCompDif);
                            decomp.Add(startval);
                        }
                        break;

                    // Negative case: magnitude bits count when they are 0, and one more is
                    // subtracted; e.g. one-byte bits 0,1,1 give −1 and 0,1,0 give −2. The short
                    // arithmetic wraps in the default unchecked context.
                    case DecompressState.ndiff:
                        remain--;
                        if (!bits[i])
                            dif += (Int16)(1 << (remain));
                        if (remain <= 0)
                        {
                            state = DecompressState.fstPfx;
                            startval -= (Int16)(dif + 1 + unCompDif);
                            decomp.Add(startval);
                        }
                        break;

                }
            }

            /* Add byte array to a short array */
            short[] decompre;
            // Padding bits at the end can decode extra values, so the result is cut to the header
            // count. A shorter result is returned as it is.
            if (decomp.Count > nrVal)
            {
                decompre = new short[nrVal];
                decomp.CopyTo(0, decompre, 0, nrVal);
            }
            else
            {
                decompre = new short[decomp.Count];
                decomp.CopyTo(decompre);
            }
            return decompre;
        }


        /// <summary>
        /// Write parameter that will shown between curve
        /// </summary>
        /// <param name="requestedCurves"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool WriteBereitstellen(List<CurveDataP2> requestedCurves, CancellationTokenSource cancelActivity)
        {
            // Writes 1 to every request parameter in one write, then polls each one until the
            // device reads it back as 0. A single TimeoutCheck(30) covers all the polls. If
            // polling fails or times out, it stops, but packet counts and sampling rates are still
            // read and the method then returns false.
            List<string> enumerable = requestedCurves.Select(c => c.BereitstellenParameterName).ToList();
            // A queued RwkLog or RwkLin curve also adds the Echos request parameter to both the
            // write and the polling.
            if (requestedCurves.Any(c => c.IdCurve == EchoCurvesId.RwkLog || c.IdCurve == EchoCurvesId.RwkLin))
            {
                // Is there 'rwk log' or 'rwk linear' in Bereitstellen Parametername?
                enumerable.Add("EchoLoaderCurveRequestEchos");
            }

            VvoDataItemInt[] resultItems = enumerable.Select(p => new VvoDataItemInt(p) { Value = 1 }).ToArray();
            CommunicationActionStatus caSts = base.VvoStack.Write(resultItems, Subaddress, cancelActivity.Token, null);
            if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;

            bool processOk = true;
            TimeoutCheck timeout = new TimeoutCheck(30);
            foreach (string s in enumerable)
            {
                do
                {
                    VvoDataItemInt item = new VvoDataItemInt(s);
                    caSts = base.VvoStack.Read(item, Subaddress, cancelActivity.Token, null);
                    // A non-Ok item status ends polling as failed. An Ok value other than 0 keeps
                    // polling immediately, with no pause.
                    if (item.VvoStatus == CommunicationActionStatus.VvoStatusValue.Ok)
                    {
                        if (item.Value == 0)
                        {
                            // Writing curve was acted
                            break;
                        }
                    }
                    else
                    {
                        processOk = false;
                    }

                    if (cancelActivity.IsCancellationRequested || timeout.TimeOver) processOk = false;
                } while (processOk);

                if (!processOk)
                {
                    break;
                }
            }

            foreach (CurveDataP2 crv in requestedCurves)
            {
                base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)crv.IdCurve;
                base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = CompressionForId(crv.IdCurve);

                VvoDataItemInt itemCount = new VvoDataItemInt("EchoLoaderCurvePacketCount");
                VvoDataItemFloat itemSmplr = new VvoDataItemFloat("EchoLoaderCurveSamplingRate");

                caSts = base.VvoStack.Read(new VvoDataItem[] { itemCount, itemSmplr }, Subaddress, cancelActivity.Token, null);
                if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;
                // Schrittweite is the device sampling rate times Abtastrate, e.g. 0.01 × 4 = 0.04
                // per point; ReadCurve uses it as the distance step between points.
                crv.Schrittweite = itemSmplr.Value * crv.Abtastrate;
                crv.PacketCount = itemCount.Value;

                // For Sechos and Sek, the id ref is switched to 3, the Sechos value, to read the
                // false-echo packet count that LoadManualFalseEchos relies on.
                if (crv.IdCurve == EchoCurvesId.Sechos || crv.IdCurve == EchoCurvesId.Sek) // Request specific count for false echos
                {
                    base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = 3;
                    itemCount = new VvoDataItemInt("EchoLoaderCurvePacketCount");
                    caSts = base.VvoStack.Read(itemCount, Subaddress, cancelActivity.Token, null);
                    if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;
                    crv.FalseEchoPacketCount = itemCount.Value;
                }
            }
            return processOk;
        }

        /// <summary>
        /// Write parameter that will show between curve - For firmware before 3.9.10
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool WriteBereitstellenOldVersion(CurveDataP2 curve, CancellationTokenSource cancelActivity, bool loadSamplingRate = true)
        {
            // Performs the same request-and-poll handshake as WriteBereitstellen, but for a single
            // parameter and without adding the echo list. With loadSamplingRate false only the
            // handshake runs, which is how Run prepares the echo list on old firmware.
            List<string> enumerable = new List<string>();

            enumerable.Add(curve.BereitstellenParameterName);

            VvoDataItemInt[] resultItems = enumerable.Select(p => new VvoDataItemInt(p) { Value = 1 }).ToArray();
            CommunicationActionStatus caSts = base.VvoStack.Write(resultItems, Subaddress, cancelActivity.Token, null);
            if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;

            bool processOk = true;
            TimeoutCheck timeout = new TimeoutCheck(30);
            do
            {
                VvoDataItemInt item = new VvoDataItemInt(enumerable[0]);
                caSts = base.VvoStack.Read(item, Subaddress, cancelActivity.Token, null);
                if (item.VvoStatus == CommunicationActionStatus.VvoStatusValue.Ok)
                {
                    if (item.Value == 0)
                    {
                        break;
                    }
                }
                else
                {
                    processOk = false;
                }

                if (cancelActivity.IsCancellationRequested || timeout.TimeOver) processOk = false;
            } while (processOk);

            if (loadSamplingRate)
            {
                base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)curve.IdCurve;
                base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = CompressionForId(curve.IdCurve);

                VvoDataItemInt itemCount = new VvoDataItemInt("EchoLoaderCurvePacketCount");
                VvoDataItemFloat itemSmplr = new VvoDataItemFloat("EchoLoaderCurveSamplingRate");

                caSts = base.VvoStack.Read(new VvoDataItem[] { itemCount, itemSmplr }, Subaddress, cancelActivity.Token, null);
                if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;
                curve.Schrittweite = itemSmplr.Value * curve.Abtastrate;
                curve.PacketCount = itemCount.Value;

                if (curve.IdCurve == EchoCurvesId.Sechos || curve.IdCurve == EchoCurvesId.Sek) // Request specific count for false echos
                {
                    base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = 3;
                    itemCount = new VvoDataItemInt("EchoLoaderCurvePacketCount");
                    caSts = base.VvoStack.Read(itemCount, Subaddress, cancelActivity.Token, null);
                    if ((caSts.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok) || cancelActivity.IsCancellationRequested) return false;
                    curve.FalseEchoPacketCount = itemCount.Value;
                }
            }

            return processOk;
        }

        /// <summary>
        /// Write min and max representation between curve
        /// </summary>
        /// <param name="sek"></param>
        /// <param name="idRange"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool WriteRangeAndRaster(CurveDataP2 sek, EchoCurvesId idRange, CancellationTokenSource cancelActivity)
        {
            // Range and raster are both written under the same id.
            return WriteRangeAndRaster(sek, idRange, cancelActivity, idRange);
        }


        /// <summary>
        ///  Write min and max border between curve and the raster depending on indicated values and requested curve. 
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="idRange"></param>
        /// <param name="cancelActivity"></param>
        /// <returns></returns>
        private bool WriteRangeAndRaster(CurveDataP2 curve, EchoCurvesId idRange, CancellationTokenSource cancelActivity, EchoCurvesId idRaster)
        {
            // A negative raster id falls back to the range id.
            if (idRaster < 0) idRaster = idRange;

            // The range is written while the id ref selects idRange, and the raster while it
            // selects idRaster. The compression ref is derived from idRange in both steps, and
            // only a communication error or cancellation fails.
            base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)idRange;
            base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = CompressionForId(idRange);

            VvoDataItemFloat startRange = new VvoDataItemFloat("BereichseingrenzungStart") { Value = curve.BereichseingrenzungStart };
            VvoDataItemFloat endRange = new VvoDataItemFloat("BereichseingrenzungEnde") { Value = curve.BereichseingrenzungEnd };
            CommunicationActionStatus caSts = base.VvoStack.Write(new VvoDataItem[] { startRange, endRange }, Subaddress, cancelActivity.Token, null);
            if ((caSts.Status == CommunicationActionStatus.StatusValue.CommunicationError) || cancelActivity.IsCancellationRequested) return false;

            base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)idRaster;
            base.DevData.GetVariable("EchoLoaderCurveCompressionRef").ValueInt = CompressionForId(idRange);

            VvoDataItemFloat smplValue = new VvoDataItemFloat("EchoLoaderCurveRaster") { Value = curve.Abtastrate };
            caSts = base.VvoStack.Write(new VvoDataItem[] { smplValue }, Subaddress, cancelActivity.Token, null);
            if ((caSts.Status == CommunicationActionStatus.StatusValue.CommunicationError) || cancelActivity.IsCancellationRequested) return false;
            return true;
        }

        /// <summary>
        /// Compression channel for the requested curve
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private int CompressionForId(EchoCurvesId id)
        {
            // On old firmware every id maps to 0, which makes ReadCurve use the bytes directly.
            // Otherwise Blp, RwkLin and Swk map to 3, Ek and RwkLog to 2, and Echos, Sechos and
            // Sek to 0; any other value yields 0.
            int blpRwkLin = 3;
            int ekRwkLogOld = 2;

            int falseEchoEKEcho = 2;
            int acutalEchos = 0;

            int retVal = 0;

            if (_isOldVersion)
            {
                retVal = acutalEchos;
            }
            else
            {

                switch (id)
                {
                    case EchoCurvesId.Blp:
                        retVal = blpRwkLin;
                        break;
                    case EchoCurvesId.Echos:
                        retVal = acutalEchos;
                        break;
                    case EchoCurvesId.Ek:
                        retVal = falseEchoEKEcho;
                        break;
                    case EchoCurvesId.RwkLin:
                        retVal = blpRwkLin;
                        break;
                    case EchoCurvesId.RwkLog:
                        retVal = ekRwkLogOld;
                        break;
                    case EchoCurvesId.Sechos:
                        retVal = acutalEchos;
                        break;
                    case EchoCurvesId.Sek:
                        retVal = acutalEchos;
                        break;
                    case EchoCurvesId.Swk:
                        retVal = blpRwkLin;
                        break;
                }
            }

            return retVal;
        }

        private bool IsRequested(EchoCurve.EchoCurvesSelection requestedCurves, EchoCurve.EchoCurvesSelection echoCurves)
        {
            // True only when every bit of echoCurves is set in requestedCurves; a zero-valued
            // selection would always count as requested.
            return (requestedCurves & echoCurves) == echoCurves;
        }

        private bool ReadGrenzwerteBereichseingrenzung(CancellationTokenSource cancelActivity, EchoCurvesId id, CurveDataP2 cd)
        {
            /* Read curve limits */
            VvoDataItemFloat startMin = new VvoDataItemFloat("Grenzwert_BereichseingrenzungStart_Min");
            VvoDataItemFloat startMax = new VvoDataItemFloat("Grenzwert_BereichseingrenzungStart_Max");
            VvoDataItemFloat endMin = new VvoDataItemFloat("Grenzwert_BereichseingrenzungEnd_Min");
            VvoDataItemFloat endMax = new VvoDataItemFloat("Grenzwert_BereichseingrenzungEnd_Max");

            // Selects the curve by id and reads its four range limits. Only a communication error
            // or cancellation fails, so the values of the items are stored even if single items
            // report an error.
            base.DevData.GetVariable("EchoLoaderCurveIdRef").ValueInt = (int)id;
            CommunicationActionStatus caSts = base.VvoStack.Read(new VvoDataItem[] { startMin, startMax, endMin, endMax }, Subaddress, cancelActivity.Token, null);
            if ((caSts.Status == CommunicationActionStatus.StatusValue.CommunicationError) || cancelActivity.IsCancellationRequested) return false;

            cd.BereichseingrenzungStartMin = startMin.Value;
            cd.BereichseingrenzungStartMax = startMax.Value;
            cd.BereichseingrenzungEndMin = endMin.Value;
            cd.BereichseingrenzungEndMax = endMax.Value;

            return true;
        }

        public static void NormalizePhysAdjTo100Percent(float minAbgl, float maxAbgl, float minProzent, float maxProzent, out float minPhys, out float maxPhys)
        {
            // Extrapolates the adjustment line to 0 % and 100 %. Example: 1 at 10 % and 5 at 90 %
            // give factor 4 / 80 = 0.05, minPhys 1 − 0.5 = 0.5 and maxPhys 0.5 + 5 = 5.5.
            // Percentages within 0.001 of each other return the inputs unchanged, so no division
            // by zero occurs.
            if (Math.Abs(maxProzent - minProzent) > 0.001)
            {
                float factor = (maxAbgl - minAbgl) / (maxProzent - minProzent);
                minPhys = minAbgl - (factor * minProzent);
                maxPhys = minPhys + (100 * factor);
            }
            else
            { minPhys = minAbgl; maxPhys = maxAbgl; }
        }

        #endregion

        private void SendProgress(int percent, bool? showProgress = null)
        {
            // Nothing is sent without a listener. Source is fixed, and a null showProgress is
            // passed on as it is.
            if (OnProgress != null)
            {
                OnProgress(new ProgressInformation(percent)
                {
                    Source = "EchoCurveLoader",
                    ShowProgress = showProgress
                });
            }
        }

        private EchoCurvePoint[] AddFalseEchos(EchoCurvePoint[] curve, ManualFalseEchoDataP2[] echos)
        {
            // Rebuilds the curve on a grid nine times finer than the first point spacing, raises
            // it wherever a false echo is higher, then drops points that lie on a straight line.
            // It assumes evenly spaced points starting at distance 0, as ReadCurve produces. Fewer
            // than two points returns the input unchanged.
            if (curve.Length < 2) return curve;

            /* false echo write */
            Fecho[] fechos = new Fecho[echos.Length];
            int idx = 0;
            // The grid reaches the end of the curve or the farthest false-echo End0, whichever is
            // larger.
            double length = curve.Last().Distance; // new length = length of curve, will be changed later if a fecho is longer
            foreach (var fse in echos)
            {
                // Each false echo is built from the GradientFSTFront and GradientFSTback values in
                // DevData plus its own start, end and amplitude. Fecho supplies Start0, End0 and
                // GetAmplitude.
                fechos[idx] = new Fecho(base.DevData.GetVariable("GradientFSTFront").ValueInt, base.DevData.GetVariable("GradientFSTback").ValueInt, fse.Start, fse.End, fse.Amplitude);
                if (fechos[idx].End0 > length) length = fechos[idx].End0;
                idx++;
            }
            int pointBetween = 9; // between two points I want to have some additional ones for a smooth curve - will be linear interpolated
            // Example: points at 0, 4.5 and 9 give lenghtSteps 0.5, maxCnt 19 and 20 slots. Slots
            // 0–8 and 9–17 interpolate the two segments, slot 18 holds the last point, and slot 19
            // stays 0 unless a false echo reaches it.
            double lenghtSteps = curve[1].Distance / pointBetween;
            int maxCnt = (int)(length / lenghtSteps) + 1;
            double[] ampl = new double[maxCnt + 1];
            int[] valid = new int[maxCnt + 1];
            for (int cnt = 0; cnt < curve.Length - 1; cnt++)
            {
                EchoCurvePoint ecp1 = curve[cnt];
                EchoCurvePoint ecp2 = curve[cnt + 1];
                double add = (ecp2.Amplitude - ecp1.Amplitude) / pointBetween;
                for (int i = 0; i < pointBetween; i++)
                {
                    ampl[(cnt * pointBetween) + i] = ecp1.Amplitude + (i * add);
                }
                // valid codes: 0 for interpolated filler, 1 for the final point, 2 for an original
                // point, and 3 for a slot raised by a false echo or a neighbour of one.
                valid[cnt * pointBetween] = 2; // there can be duplicates, so mark these points
            }
            ampl[(curve.Length - 1) * pointBetween] = curve.Last().Amplitude;
            valid[(curve.Length - 1) * pointBetween] = 1; // mark these point in any case
            foreach (var fe in fechos)
            {
                // Slots from the echo's Start0 up to, but not including, End0 take the false-echo
                // amplitude where it is higher than the curve. Their neighbours are marked as
                // well, so the edges of the echo shape are kept.
                int s = (int)(fe.Start0 / lenghtSteps);
                int e = (int)(fe.End0 / lenghtSteps);
                for (int i = s; i < ampl.Length && i < e; i++)
                {
                    if (i < 0) continue;
                    double ampTmp = fe.GetAmplitude(i * lenghtSteps);
                    if (ampTmp > ampl[i])
                    {
                        ampl[i] = ampTmp;
                        valid[i] = 3;
                        if (i > 0) valid[i - 1] = 3;
                        if (i < valid.Length - 1) valid[i + 1] = 3;
                    }
                }
            }

            List<EchoCurvePoint> newLine = new List<EchoCurvePoint>(); // new list of points
            double dist = 0;
            double ddiff = 0;
            double limit = 0.00001; // limit: if we make fewer steps than limit we can delete the point in the middle, that's because of floating point accuracy!
            bool nd;
            // Filler slots are dropped. Original and raised points are kept at both ends and
            // wherever the second difference exceeds the 0.00001 limit, so straight runs shrink to
            // their end points; a point marked 1 is always kept. Each distance is rebuilt as slot
            // index × lenghtSteps.
            for (int i = 0; i < ampl.Length; i++)
            {
                if (i > 0 && i < ampl.Length - 1)
                {
                    nd = true;
                    ddiff = (ampl[i] - ampl[i - 1]) - (ampl[i + 1] - ampl[i]);
                }
                else nd = false;
                if (valid[i] > 0)
                {
                    if (nd && valid[i] > 1)
                    {
                        if (ddiff > limit || ddiff < -limit)
                        {
                            newLine.Add(new EchoCurvePoint() { Amplitude = ampl[i], Distance = dist });
                        }
                    }
                    else
                        newLine.Add(new EchoCurvePoint() { Amplitude = ampl[i], Distance = dist });
                }
                dist += lenghtSteps;
            }

            return newLine.ToArray();
        }
    }
}
