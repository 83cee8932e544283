namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class GlobalUnitCollection : CollectionBase<GlobalUnit>
    {
        public GlobalUnit GetItemById(string id)
        {
            foreach (GlobalUnit unit in this)
            {
                if (unit.Id == id)
                {
                    return unit;
                }
            }
            return null;
        }
    }
}
