/*
 * Finds a device variable by its ID with a linear search over the collection, giving the first
 * match or null.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    public class InstanceVariableCollection : CollectionBase<InstanceVariable>
    {
        /// <summary>
        /// The variable with this ID, null when there is none.
        /// </summary>
        public InstanceVariable this[string id]
        {
            get { return this.GetItemByID(id); }
        }

        public InstanceVariable GetItemByID(string id)
        {
            foreach (InstanceVariable variable in this)
            {
                // Plain string equality, so the match is case-sensitive; with duplicate IDs the
                // first one enumerated is returned.
                if (variable.ID == id)
                {
                    return variable;
                }
            }
            return null;
        }
    }
}
