namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// The blocks of one block type (FB, AB, EB, ...), by name (the block number).
    /// </summary>
    public class Group
    {
        public Group()
        {
            this.Name = "";
            this.Blocks = new BlockCollection();
        }

        public string Name { get; set; }

        public BlockCollection Blocks { get; set; }
    }

    public class GroupCollection : CollectionBase<Group>
    {
        /// <summary>
        /// The group of this block type, null when there is none.
        /// </summary>
        public Group this[string name]
        {
            get
            {
                foreach (Group group in this)
                {
                    if (group.Name == name)
                    {
                        return group;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// One block, named by its number, with its own variables.
    /// </summary>
    public partial class Block
    {
        public Block()
        {
            this.Name = "";
            this.Variables = new InstanceVariableCollection();
        }

        public string Name { get; set; }

        /// <summary>The block number, as its name holds it.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BlockNo
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        public InstanceVariableCollection Variables { get; set; }

        public void SetStatus(InstanceVariables.InstanceDataStatusTypes status, bool modified)
        {
            foreach (InstanceVariable variable in this.Variables)
            {
                variable.Status = status;
                variable.Modified = modified ? 1 : 0;
            }
        }
    }

    public class BlockCollection : CollectionBase<Block>
    {
        public Block GetItemByName(string name)
        {
            foreach (Block block in this)
            {
                if (block.Name == name)
                {
                    return block;
                }
            }
            return null;
        }
    }
}
