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
    /// forward, written as the device's lin table (LinTabX, LinTabY).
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
            LinAssistentTankTableViewModelP3.WriteLinTabToInstanceData(dm.CreateDtmMethodArgument(navigationItem.BlockNo), ltm, 0f);
            return true;
        }
    }
}
