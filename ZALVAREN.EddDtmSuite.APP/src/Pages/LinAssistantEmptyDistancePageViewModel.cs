using System.Threading;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Class LinAssistantEmptyDistancePageViewModel.
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Model.IWizardPageViewModel" />
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageViewModel" />
    /// </summary>
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Model.IWizardPageViewModel" />
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageViewModel" />
    public class LinAssistantEmptyDistancePageViewModel : GenericPageViewModel, IWizardPageViewModel
    {
        #region private fields

        /// <summary>
        /// The physical value of empty distance or tank height for fmcw or flex p3.
        /// </summary>
        private double _emptyDistOrHeight;

        /// <summary>
        /// The linearization page manager.
        /// </summary>
        private LinTabManagerPlicsLightBase _linTabManager;

        /// <summary>
        /// True if there is a cyclic communication, else false.
        /// </summary>
        private bool _cyclicCommunication;

        /// <summary>
        /// Used scale maximum.
        /// </summary>
        private readonly float _scaleMax;

        /// <summary>
        /// Used adjustment maximum.
        /// </summary>
        private readonly float _adjustMax;

        /// <summary>
        /// Used adjustment minimum.
        /// </summary>
        private readonly float _adjustMin;

        /// <summary>
        /// The scaling unit.
        /// </summary>
        private readonly int _scalingUnit;

        /// <summary>
        /// The scaling format.
        /// </summary>
        private readonly int _scalingFormat;

        /// <summary>
        /// The adjustment unit.
        /// </summary>
        private readonly int _adjustUnit;

        /// <summary>
        /// The length format.
        /// </summary>
        private readonly int _lengthFormat;

        /// <summary>
        /// True if it is a met device, else false.
        /// </summary>
        private readonly bool _isMet;

        /// <summary>
        /// True if it is a fmwc or flex p3 device, else false.
        /// </summary>
        private readonly bool _isFmcwOrFlexP3;

        /// <summary>
        /// True if it is a puls p3 device, else false.
        /// </summary>
        private readonly bool _isPulsP3;

        /// <summary>
        /// True if it is horizontal tank in fmcw device, else false.
        /// </summary>
        private readonly bool _isHorizontalTank;

        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="LinAssistantEmptyDistancePageViewModel"/> class.
        /// </summary>
        /// <param name="deviceDataModel">The device data model.</param>
        /// <param name="navigationItem">The navigation item.</param>
        public LinAssistantEmptyDistancePageViewModel(
            DeviceDataModel deviceDataModel,
            IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            this.PageId = "LinAssist_EmptyDistance";
            // Cyclic reading is on by default; only the puls P3 branch turns it off.
            _cyclicCommunication = true;
            _pageBlockNo = navigationItem.BlockNo;
            var argument = dm.CreateDtmMethodArgument(_pageBlockNo);
            var unitList = new UnitList(argument.Context.TypeData.UnitTableSelection);
            _isMet = DeviceDataModel.IsMetV2(dm.Context.DeviceTypeId);
            _isFmcwOrFlexP3 = P3Functions.IsFmcw(dm.Context.DeviceTypeId) || P3Functions.IsFlex(dm.Context.DeviceTypeId);
            _isPulsP3 = P3Functions.IsPulsP3(dm.Context.DeviceTypeId);
            // The horizontal tank flag is taken from the navigation item, not from the device.
            _isHorizontalTank = navigationItem.Id == "LinAssist_Calc_HorizontalTankLevel";

            if (_isFmcwOrFlexP3)
            {
                var p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(argument.Context.FunctionNameSpace);
                var tank = TankDefinitionBase.GetTankFromVariables(argument.Variables, false, argument.Context);
                // Values are only derived from a tank that validates; otherwise the adjustment
                // unit and length format keep their defaults of zero.
                if (tank.Validate())
                {
                    tank.Calculate();
                    _adjustUnit = argument.Variables.GetVariable(p3Functions.GetParNameDeviceUnit()).ValueInt;
                    int tankUnit = unitList.UnitNo(tank.Unit);
                    _lengthFormat = 3;
                    // The distance is the total height minus both adjustment heights, converted
                    // from the tank unit into the device unit. For example, with a total height of
                    // 10, an adjustment height at 0 % of 1 and one at 100 % of 2, the result is 7.
                    double emptyDistance = unitList.ConvertUnit(tank.HTotal - tank.AbglHe_0 - tank.AbglHe_100, UnitList.GetUnitCodeFromHart(tankUnit, argument.Context), _adjustUnit);
                    // The empty distance includes the sensor-to-vessel-top distance, which is also
                    // taken as the initial socket length, with the socket position set to zero.
                    argument.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = emptyDistance + argument.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                    argument.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl = 0;
                    argument.Variables.GetVariable("LinAssist_SocketLength").ValueDbl = argument.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                }
            }
            else if (_isMet)
            {
                DtmMethodsBase.InitLinTabManagerV2Met(argument, ref _emptyDistOrHeight, ref _linTabManager, ref _scaleMax, ref _adjustMax, ref _adjustMin, ref _scalingUnit, ref _scalingFormat, ref _adjustUnit);
                // MET devices read their length format from the function block; all other branches
                // use a fixed format of 3.
                _lengthFormat = argument.Variables.GetVariable("FbAdjustFormat", "FB", argument.BlockNo).ValueInt;
            }
            else if (_isPulsP3)
            {
                DtmMethodsBase.InitLinTabManagerV2PulsP3(argument, ref _emptyDistOrHeight, ref _linTabManager, ref _scaleMax, ref _adjustMax, ref _adjustMin, ref _scalingUnit, ref _scalingFormat, ref _adjustUnit);
                _lengthFormat = 3;
                // Puls P3 devices get no cyclic reader, so Start and Stop communication do nothing
                // for them.
                _cyclicCommunication = false;
            }
            else
            {
                DtmMethodsBase.InitLinTabManagerV2(argument, ref _emptyDistOrHeight, ref _linTabManager, ref _scaleMax, ref _adjustMax, ref _adjustMin, ref _scalingUnit, ref _scalingFormat, ref _adjustUnit);
                _lengthFormat = 3;
            }
        }

        /// <summary>
        /// Starts the communication.
        /// </summary>
        internal void StartCommunication()
        {
            // Registering with the id "Assistant" lets the scheduler call OnAutoRefresh repeatedly
            // until the reader is unregistered.
            if (_cyclicCommunication)
                dm.Scheduler.RegisterDynValReader(new CommunicationJob()
                {
                    ExecuteJob = (c) => OnAutoRefresh(c),
                    Id = "Assistant"
                });
        }

        /// <summary>
        /// Stops the communication.
        /// </summary>
        internal void StopCommunication()
        {
            if (_cyclicCommunication)
                dm.Scheduler.UnRegisterDynValReader(true);
        }

        /// <summary>
        /// Executes the cyclic communication.
        /// </summary>
        /// <param name="cancel">The cancel source.</param>
        /// <returns><c>True</c> if the device is connected and cancellation source is not canceled, else <c>false</c>.</returns>
        protected virtual bool ExecuteCyclicCommunication(CancellationTokenSource cancel)
        {
            // When disconnected or cancelled, nothing is read, but the connection state is still
            // returned to the scheduler.
            if (DeviceDataModel.DeviceModel.IsConnected &&
                !cancel.IsCancellationRequested)
            {
                var ActualDistanceValue = dm.DevData.GetVariable("LinAssist_ActualDistance");
                // The height variable may not exist, so every use of it is guarded against null.
                var ActualHeightValue = dm.DevData.GetVariable("LinAssist_ActualHeight");                
                if (_isMet)
                {
                    var result = dm.VvoCommunication.ReadMetV2FbSensorValue(dm.Context, dm.DevData, cancel.Token, (byte)_pageBlockNo, (byte)_adjustUnit);
                    // Only the status codes 0 and 30 count as a usable reading; anything else
                    // shows "---".
                    if (result.Item2 == 0 || result.Item2 == 30)
                    {
                        ActualDistanceValue.SetOnlineValue(DocumentationUtil.FormattedValue(result.Item1, _lengthFormat));
                        ActualHeightValue?.SetOnlineValue(DocumentationUtil.FormattedValue(result.Item1, _lengthFormat));
                    }
                    else
                    {
                        ActualDistanceValue.ValueStr = "---";
                        if (ActualHeightValue != null)
                        {
                            ActualHeightValue.ValueStr = "---";
                        }
                    }
                    // The shown text, including "---", is mirrored into the function block
                    // variables.
                    dm.DevData.GetVariable("FbMwPhysAscii", "FB", _pageBlockNo).SetOnlineValue(ActualDistanceValue.ValueStr);
                    if (ActualHeightValue != null)
                    {
                        dm.DevData.GetVariable("FbMwHeightAscii", "FB", _pageBlockNo).SetOnlineValue(ActualHeightValue.ValueStr);
                    }
                }
                else
                {
                    // Distance and height are both filled from the same device value.
                    ActualDistanceValue.SetOnlineValue(DocumentationUtil.FormattedValue(
                        dm.DevData.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1").ValueDbl, 
                        _lengthFormat));
                    ActualHeightValue?.SetOnlineValue(DocumentationUtil.FormattedValue(
                        dm.DevData.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1").ValueDbl,
                        _lengthFormat));
                }
                // The view update is posted to the main thread because this runs on the
                // scheduler's thread.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    this.UpdateView();
                });
            }
            return dm.IsConnected;
        }

        /// <summary>
        /// Auto refresh values.
        /// </summary>
        /// <param name="cancel">The cancel source.</param>
        /// <returns><c>True</c> if the device is connected and cancellation source is not canceled, else <c>false</c>.</returns>
        public bool OnAutoRefresh(CancellationTokenSource cancel)
        {
            return ExecuteCyclicCommunication(cancel);
        }

        /// <summary>
        /// Validates the view and its model before changes are transferred to the device.
        /// </summary>
        /// <returns><c>true</c> if the view and the view model are valid, <c>false</c> otherwise.</returns>
        public override bool ValidatePage()
        {
            if (_isFmcwOrFlexP3)
            {
                var argument = dm.CreateDtmMethodArgument(_pageBlockNo);
                double vesselHeight = dm.DevData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                double emptyDist = dm.DevData.GetVariable("LinAssist_EmptyDistance").ValueDbl;
                double socketDist = dm.DevData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;

                // For a horizontal tank, the socket height is recomputed from socket position,
                // socket length and inclination angle, and the empty distance is reset to socket
                // plus vessel height.
                if (_isHorizontalTank)
                {
                    socketDist = LinTabManager.CalculateVirtualSocketHeight(
                        argument.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl,
                        argument.Variables.GetVariable("LinAssist_SocketLength").ValueDbl,
                        argument.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl);
                    dm.DevData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(socketDist);
                    dm.DevData.GetVariable("LinAssist_EmptyDistance").SetOfflineValue(socketDist + vesselHeight);
                    // Offset is how far the entered empty distance differs from socket plus vessel
                    // height. For example, with an empty distance of 12, socket 1 and vessel 10,
                    // the offset is 1 and both adjustment values drop by 1.
                    double offset = emptyDist - (socketDist + vesselHeight);
                    dm.DevData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl -= offset;
                    dm.DevData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl -= offset;
                }
                else
                {
                    // Otherwise, the socket distance is taken from the entered empty distance, and
                    // the adjustment values are raised by the same offset.
                    dm.DevData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(emptyDist - vesselHeight);
                    double offset = emptyDist - (socketDist + vesselHeight);
                    dm.DevData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl += offset;
                    dm.DevData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl += offset;
                }                                
            }
            // Validation never blocks this page; it only writes the derived values.
            return true;
        }
    }
}
