namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// The scaling unit groups (FbScalingUnitGroupSel), numbered as the scaling list of the MET
    /// devices (SkalierungMessgroesse) numbers them.
    /// </summary>
    public enum UnitGroup
    {
        Level = 3,
        Flow = 5,
    }
}
