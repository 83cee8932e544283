using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods
    {
        /// <summary>Unit of the PA additional values: that of the first secondary value; 0 when missing.</summary>
        public int PaAddValueUnit(DtmMethodArgument arg)
        {
            InstanceVariable unit = arg.Variables.GetVariable("PaSecondaryValue1Unit");
            return unit == null ? 0 : unit.ValueInt;
        }

        /// <summary>
        /// ScalingUnitGroupSel: the group (length, volume, ...) of the scaling unit (ScalingUnitSel),
        /// by the unit's class in the conversion table; 0 when unknown.
        /// </summary>
        public bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            InstanceVariable unit = arg.Variables.GetVariable("ScalingUnitSel");
            InstanceVariable group = arg.Variables.GetVariable("ScalingUnitGroupSel");
            if (unit == null || group == null)
            {
                return false;
            }
            int hartUnit = new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(unit.ValueInt);
            int newGroup = 0;
            if (UnitConversionTable.IsSameClass(hartUnit, 45))
            {
                newGroup = 1;
            }
            else if (UnitConversionTable.IsSameClass(hartUnit, 43))
            {
                newGroup = 2;
            }
            else if (UnitConversionTable.IsPressureUnit(hartUnit))
            {
                newGroup = 3;
            }
            group.ValueInt = newGroup;
            group.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;
        }
    }
}
