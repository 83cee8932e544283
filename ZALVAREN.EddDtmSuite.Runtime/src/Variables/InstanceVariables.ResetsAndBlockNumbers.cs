using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// State resets the device model (ZALVAREN.EddDtmSuite) calls after a download and for a new connection.
    /// </summary>
    public partial class InstanceVariables
    {
        private IEnumerable<InstanceVariable> AllVariables()
        {
            foreach (InstanceVariable variable in this.Variables)
                yield return variable;
            if (this.Groups == null)
                yield break;
            foreach (Group group in this.Groups)
                foreach (Block block in group.Blocks)
                    foreach (InstanceVariable variable in block.Variables)
                        yield return variable;
        }

        /// <summary>
        /// After a download: nothing is modified any more, and what was modified is now the device's value.
        /// </summary>
        public void ResetModified()
        {
            foreach (InstanceVariable variable in AllVariables())
            {
                if (variable.Modified != 0 || variable.Status == InstanceDataStatusTypes.validModified)
                    variable.Status = InstanceDataStatusTypes.Ok;
                variable.ResetModified();
            }
        }

        /// <summary>
        /// Every variable goes back to its default state, so that it is read from the device again.
        /// </summary>
        public void ResetStateOfAllParameters()
        {
            ResetStateOfAllParameters(null);
        }

        /// <summary>
        /// As above, except the variables named.
        /// </summary>
        public void ResetStateOfAllParameters(string[] excluded)
        {
            foreach (InstanceVariable variable in AllVariables())
            {
                if (excluded != null && System.Array.IndexOf(excluded, variable.ID) >= 0)
                    continue;
                variable.Status = InstanceDataStatusTypes.defaultData;
                variable.ResetModified();
            }
        }
    }

    public partial class InstanceVariable
    {
        /// <summary>Index of the block the variable belongs to (0 outside blocks).</summary>
        [XmlIgnore]
        public int BlockNo { get; set; }
    }

    public partial class Block
    {
        [XmlIgnore]
        public int BlockNoInt
        {
            get { int.TryParse(this.BlockNo, out int number); return number; }
        }
    }
}
