using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The calculated table of the vessel calculation (LinAssist_Calc_Table): the points of the
    /// vessel the assistant's pages describe, with its fading-out heights, as the vessel calculates
    /// them (level in percent of the adjustment, volume in percent of the volume between the
    /// fading-out heights). They are edited as a tank table's points and, when the page is left
    /// forward, written as the device's lin table (LinTabX, LinTabY), as the gauge tables write it.
    /// </summary>
    class LinAssistCalcTableViewModel : LinAssistentTankTableViewModelBase
    {
        private readonly LinTabManagerPlicsLightBase ltm = new LinTabManagerPlicsLightForDistanceMeasurement();

        public LinAssistCalcTableViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
            SetHeaderAndPageName();
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(dm.DevData, true, dm.Context);
            tank.Calculate();
            ltm.CreateNewTable(100f, tank.Xp.Take(tank.Np).Select(x => (float)x).ToArray(), tank.Yp.Take(tank.Np).Select(y => (float)y).ToArray());
            lengthUnit = "%";
            volumeUnit = "%";
        }

        protected override void CreateTableData(DtmMethodArgument arg)
        {
            CreateTableData(ltm, 3, 3);
        }

        protected override void DeletePoint()
        {
            ltm.DeleteTablePoint(editPointNo);
            CreateTableData(ltm, 3, 3);
        }

        protected override void DoChangeAction(float h, float v)
        {
            if (editPointNo >= 0)
            {
                ltm.ChangeScaledTablePointHeight(h, editPointNo);
                ltm.ChangeScaledTablePointVolume(v, editPointNo);
            }
            else
            {
                ltm.AddScaledTablePoint(h, v);
            }
            CreateTableData(ltm, 3, 3);
        }

        /// <summary>
        /// Writes the points as the lin table; a table of fewer than two points is refused.
        /// </summary>
        protected override bool OnValidatePage()
        {
            if (ltm.PercentTable.Pts.Count < 2)
            {
                return false;
            }
            DtmMethodArgument arg = dm.CreateDtmMethodArgument(navigationItem.BlockNo);
            // The calculation's 0 % and 100 % are the adjustment's (the fading-out page moved it onto
            // the fading-out heights). The lin table is in percent of the vessel height from its
            // bottom, as its lin table page reads it against the device's adjustment (a PULS's in
            // percent of the adjustment): the points become heights between the adjustment's.
            var device = new LinTabManager();
            DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace).InitLinTabManager(arg, device);
            var heights = new LinTabManagerPlicsLightForDistanceMeasurement { Adj0Height = device.Adj0Height, Adj100Height = device.Adj100Height };
            heights.PercentTable.Pts.AddRange(ltm.PercentTable.Pts);
            heights.CalculateToScaledTable();
            LinAssistentTankTableViewModelP3.WriteLinTabToInstanceData(arg, heights, P3Functions.IsPulsP3(dm.Context.DeviceTypeId) ? 0f : device.VesselH);
            return true;
        }
    }
}
