namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions
    {
        /// <summary>The scaling units of the unit group selected for function block arg.BlockNo (FbScalingUnitGroupSel).</summary>
        public SelectionList FbScalingUnitList(DtmMethodArgument arg)
        {
            int unitGroup = arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo)?.ValueInt ?? 0;
            return this.SkalierungsMehListe(arg, unitGroup, "");
        }
    }
}
