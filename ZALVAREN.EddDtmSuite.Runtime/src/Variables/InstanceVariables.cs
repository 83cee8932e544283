using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// The instance data of one device: its plain variables, hidden variables (IDs starting with "_")
    /// and the block groups (FB, AB, EB, ...) whose blocks hold their own variables.
    /// </summary>
    public partial class InstanceVariables
    {
        public enum InstanceDataTypes
        {
            Ascii, Int, Real, Float, IDXREAL_T, Integer, OctetString, STRING, String, UNSIGNED_INTEGER
        }

        /// <summary>
        /// allDataLoaded: value read from the device; defaultData (1): value from the description's default;
        /// validModified/invalidModified: changed offline and checked valid/invalid.
        /// </summary>
        public enum InstanceDataStatusTypes
        {
            allDataLoaded, defaultData, validModified, invalidModified,
            unmodified, modified, changed, read,
            Complete, Configured, Confirmed, DoNotDownload, DownloadComplete, DownloadOk, Edited, ErrorModified,
            IDS_NOT_OK, Initialized, InvalidData, InvalidValue, IstwertNok, IstwertOk, Modified, NonSavedDataInDevice,
            NotUpdateable, Ok, Online, Original, Synchronized, UnEdited, Updateable, Upload, Uploaded, Valid,
            ValidData, ValueInvalid, Write
        }

        /// <summary>
        /// The access protection actions of a device, in the order of DtmContext.DeviceLockStates.
        /// </summary>
        public enum SilLockState { Unlock = 0, Lock = 1, SilParameterization = 2, SilVerify = 3, SilSafeOperatingMode = 4 }

        private InstanceVariableCollection variables = new InstanceVariableCollection();
        private GroupCollection groups = new GroupCollection();

        public InstanceVariables()
        {
        }

        public InstanceVariables(bool init) : this()
        {
        }

        public InstanceVariableCollection Variables
        {
            get { return this.variables; }
            set { this.variables = value; }
        }

        public InstanceVariableCollection HiddenVariables { get; set; }

        public GroupCollection Groups
        {
            get { return this.groups; }
            set { this.groups = value; }
        }

        /// <summary>State of the provisional data set (the values changed but not yet written).</summary>
        public InstanceDataStatusTypes ProvDataSetState { get; set; }

        public int Count
        {
            get { return this.variables.Count; }
        }

        public void Add(InstanceVariable variable)
        {
            this.variables.Add(variable);
        }

        public bool Exists(string id)
        {
            return this.GetVariable(id) != null;
        }

        public bool Exists(string id, string blockType, int blockNo)
        {
            return this.GetVariable(id, blockType, blockNo) != null;
        }

        /// <summary>
        /// Searches the plain variables, then the hidden ones. Null when the ID is unknown.
        /// </summary>
        public InstanceVariable GetVariable(string id)
        {
            InstanceVariable variable = this.variables.GetItemByID(id);
            if (variable == null && this.HiddenVariables != null)
            {
                variable = this.HiddenVariables.GetItemByID(id);
            }
            return variable;
        }

        /// <summary>
        /// A block type of "" (or null) means the plain variables; otherwise the variable of block
        /// blockNo in the group of that block type.
        /// </summary>
        public InstanceVariable GetVariable(string id, string blockType, int blockNo)
        {
            if (string.IsNullOrEmpty(blockType))
            {
                return this.GetVariable(id);
            }
            Group group = this.groups[blockType];
            Block block = group == null ? null : group.Blocks.GetItemByName(blockNo.ToString());
            return block == null ? null : block.Variables.GetItemByID(id);
        }

        /// <summary>
        /// Element index of the array variable id; null when it is no array or the index is out of range.
        /// </summary>
        public InstanceVariable GetVariable(string id, string blockType, int blockNo, int index)
        {
            InstanceVariableArray array = this.GetVariable(id, blockType, blockNo) as InstanceVariableArray;
            if (array == null || array.Variables == null)
            {
                return null;
            }
            return array.Variables[id + index.ToString()];
        }

        /// <summary>The variable, or a new one (not added) holding defaultValue when there is none.</summary>
        public InstanceVariable GetVariableOrDefault(string id, string defaultValue)
        {
            InstanceVariable variable = this.GetVariable(id);
            if (variable == null)
            {
                variable = new InstanceVariable(id, InstanceDataTypes.Ascii);
                variable.ValueStr = defaultValue;
            }
            return variable;
        }

        /// <summary>
        /// Copies the values of source into the variables of target with the same ID.
        /// </summary>
        public void MergeParameters(InstanceVariableCollection source, InstanceVariableCollection target, bool copyValue, bool copyStatus, bool addMissing)
        {
            foreach (InstanceVariable sourceVariable in source)
            {
                InstanceVariable targetVariable = target.GetItemByID(sourceVariable.ID);
                if (targetVariable == null)
                {
                    if (addMissing)
                    {
                        target.Add(sourceVariable.Clone());
                    }
                    continue;
                }
                if (copyValue)
                {
                    targetVariable.ValueStr = sourceVariable.ValueStr;
                }
                if (copyStatus)
                {
                    targetVariable.Status = sourceVariable.Status;
                }
            }
        }

        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InstanceVariables));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static InstanceVariables DeSerialize(string content)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InstanceVariables));
            using (StringReader reader = new StringReader(content))
            {
                return (InstanceVariables) serializer.Deserialize(reader);
            }
        }
    }
}
