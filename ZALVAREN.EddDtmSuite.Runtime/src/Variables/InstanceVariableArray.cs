namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// An array variable; element i is the variable ID + i in Variables.
    /// </summary>
    public class InstanceVariableArray : InstanceVariable
    {
        public InstanceVariableArray()
        {
        }

        public InstanceVariableArray(string id, InstanceVariables.InstanceDataTypes type) : base(id, type)
        {
        }

        public InstanceVariableCollection Variables { get; set; }

        /// <summary>
        /// Creates the elements 0 to length - 1, each with the array's type and value.
        /// </summary>
        public void InitVariableArray(int length)
        {
            this.Variables = new InstanceVariableCollection();
            for (int index = 0; index < length; index++)
            {
                InstanceVariable element = new InstanceVariable(this.ID + index.ToString(), this.Type);
                element.ValueStr = this.ValueStr;
                this.Variables.Add(element);
            }
        }

        /// <summary>
        /// Takes the values (and with withStatus the status) of the source's elements with the same index.
        /// </summary>
        public void ImportFrom(InstanceVariableArray source, bool withStatus)
        {
            if (source == null || source.Variables == null || this.Variables == null)
            {
                return;
            }
            for (int index = 0; index < this.Variables.Count && index < source.Variables.Count; index++)
            {
                this.Variables[index].ValueStr = source.Variables[index].ValueStr;
                if (withStatus)
                {
                    this.Variables[index].Status = source.Variables[index].Status;
                }
            }
        }

        public override InstanceVariable Clone()
        {
            InstanceVariableArray clone = (InstanceVariableArray) base.Clone();
            if (this.Variables != null)
            {
                clone.Variables = new InstanceVariableCollection();
                foreach (InstanceVariable element in this.Variables)
                {
                    clone.Variables.Add(element.Clone());
                }
            }
            return clone;
        }
    }
}
