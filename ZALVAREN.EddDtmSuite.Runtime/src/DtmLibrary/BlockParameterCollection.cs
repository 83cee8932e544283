namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The parameters, with their defaults, that a block definition creates.
    /// </summary>
    public class BlockParameterCollection : CollectionBase<BlockParameter>
    {
        public BlockParameter GetItemByName(string name)
        {
            foreach (BlockParameter parameter in this)
            {
                if (parameter.Name == name)
                {
                    return parameter;
                }
            }
            return null;
        }
    }
}
