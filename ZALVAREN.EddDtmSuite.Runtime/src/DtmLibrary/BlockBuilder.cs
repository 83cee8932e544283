/*
 * Builds the variables of one device block from a block definition object. Describe turns the
 * definition into a block type and its parameter list. CreateBlock then finds or adds the group
 * named by that type and the block named by the block number. It empties the block and adds one
 * variable per parameter, with the parameter's default as its value and a type taken from the
 * parameter list given at construction. SetMstDefaultValues instead resets the existing EB
 * variables to the defaults that belong to the block's current EbType.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Creates (or re-creates) a block of variables in the device data from a block definition:
    /// one variable per block parameter, holding its default.
    /// </summary>
    public class BlockBuilder
    {
        internal InstanceVariables variables;
        /// <summary>
        /// May be null; then every variable is created as Ascii and none as an array.
        /// </summary>
        private Parameters parameters;

        public BlockBuilder(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        /// New blocks get the status defaultData unless a status is given.
        /// </summary>
        public void CreateBlock(int blockNo, object blockDef)
        {
            this.CreateBlock(blockNo, blockDef, InstanceVariables.InstanceDataStatusTypes.defaultData);
        }

        /// <summary>
        /// Replaces block blockNo of the definition's block type; a null definition does nothing.
        /// An array parameter (Array property in the parameter list) becomes an array variable.
        /// </summary>
        public void CreateBlock(int blockNo, object blockDef, InstanceVariables.InstanceDataStatusTypes status)
        {
            string blockType;
            BlockParameterCollection items;
            if (!Describe(blockDef, out blockType, out items))
            {
                return;
            }
            // A missing group is added under the block type's name.
            Group group = this.variables.Groups[blockType];
            if (group == null)
            {
                group = new Group { Name = blockType };
                this.variables.Groups.Add(group);
            }
            // Blocks are named by their number as text, so block 2 is looked up as "2".
            Block block = group.Blocks.GetItemByName(blockNo.ToString());
            if (block == null)
            {
                block = new Block { Name = blockNo.ToString() };
                group.Blocks.Add(block);
            }
            // Clearing makes a second call replace the block's variables instead of appending to
            // them; variables the definition doesn't name are dropped.
            block.Variables.Clear();
            foreach (BlockParameter item in items)
            {
                Parameter parameter = this.parameters == null ? null : this.parameters.Items.GetItemByName(item.Name);
                // A name missing from the parameter list gives an Ascii variable.
                InstanceVariables.InstanceDataTypes type = parameter == null ? InstanceVariables.InstanceDataTypes.Ascii : parameter.DtmDataType;
                ElementPropertyConst arrayProperty = parameter == null ? null : parameter.PropertyList.GetItemByName("Array") as ElementPropertyConst;
                InstanceVariable variable;
                if (arrayProperty != null)
                {
                    InstanceVariableArray array = new InstanceVariableArray(item.Name, type);
                    array.ValueStr = item.DefaultValue;
                    // The element count is the Array property's ConstValue as an int, so "4" gives
                    // 4 elements; text that is not a whole number throws.
                    array.InitVariableArray(int.Parse(arrayProperty.ConstValue));
                    variable = array;
                }
                else
                {
                    variable = new InstanceVariable(item.Name, type);
                    variable.ValueStr = item.DefaultValue;
                }
                variable.BlockType = blockType;
                variable.Status = status;
                // Modified is 1 only for validModified; every other status gives 0.
                variable.Modified = status == InstanceVariables.InstanceDataStatusTypes.validModified ? 1 : 0;
                block.Variables.Add(variable);
            }
        }

        /// <summary>
        /// Sets the EB block's MST values back to their defaults for its current EbType.
        /// </summary>
        public static void SetMstDefaultValues(int blockNo, InstanceVariables variables)
        {
            // The EbType variable of EB block blockNo; without it nothing is reset.
            InstanceVariable ebType = variables.GetVariable("EbType", DtmMethodsBase.Kz_Eb, blockNo);
            if (ebType == null)
            {
                return;
            }
            // The defaults come from an EB definition built for the current EbType text.
            foreach (BlockParameter item in new BlockDefEB(ebType.ValueStr).GetBlockParameter())
            {
                InstanceVariable variable = variables.GetVariable(item.Name, DtmMethodsBase.Kz_Eb, blockNo);
                // EbType itself keeps its value, and parameters with no variable in the block are
                // skipped.
                if (variable != null && item.Name != "EbType")
                {
                    variable.SetOfflineValue(item.DefaultValue);
                }
            }
        }

        /// <summary>
        /// Checks the definition types in this order; EB and HartPMobile2 definitions both map to
        /// the EB type. A null or other definition, or a null parameter list, returns false.
        /// </summary>
        private static bool Describe(object blockDef, out string blockType, out BlockParameterCollection items)
        {
            blockType = null;
            items = null;
            if (blockDef is BlockDefBase)
            {
                blockType = ((BlockDefBase) blockDef).BlockType;
                items = ((BlockDefBase) blockDef).GetBlockParameter();
            }
            else if (blockDef is BlockDefEB)
            {
                blockType = DtmMethodsBase.Kz_Eb;
                items = ((BlockDefEB) blockDef).GetBlockParameter();
            }
            else if (blockDef is BlockDefEbHartPMobile2)
            {
                blockType = DtmMethodsBase.Kz_Eb;
                items = ((BlockDefEbHartPMobile2) blockDef).GetBlockParameter();
            }
            else if (blockDef is BlockDefFB)
            {
                blockType = DtmMethodsBase.Kz_Fb;
                items = ((BlockDefFB) blockDef).GetBlockParameter();
            }
            else if (blockDef is BlockDefTB)
            {
                blockType = DtmMethodsBase.Kz_Tb;
                items = ((BlockDefTB) blockDef).GetBlockParameter();
            }
            return items != null;
        }
    }
}
