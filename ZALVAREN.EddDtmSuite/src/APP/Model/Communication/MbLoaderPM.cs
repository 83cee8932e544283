/*
 * Reads measuring-block (MB) and CB-block configuration from a device into the device data model.
 * Run dispatches on the argument type. A string runs ReadConfigData: it reads MbList and each
 * block's type and mode, rebuilds block definitions from them, reads a few extra MB variables,
 * then a subset of CB variables and message-list data. An int runs ReadCompleteSingleBlock: it
 * reads every downloadable variable of that block, runs PostReadAction methods, then reads all CB
 * variables. Both paths end in UploadCbs, which also recomputes CbValueUnit for CB blocks 1 to 14,
 * and VVO read progress is rescaled by SendProgress.
 */
using ModelLibrary.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Function to upload the configuration of one MB-block for PlicsMobile2
    /// </summary>
    public class MbLoaderPM : CommunicationFunctionBase
    {
        /// <summary>
        /// Gets or sets the DefinitionProgress output information
        /// </summary>
        ProgressPhase ProgressPhaseDefinition
        {
            // Stays null until ReadConfigData assigns it, so single-block progress is passed on
            // unscaled unless an earlier ReadConfigData on the same instance left a phase set.
            get;set;
        }

        /// <summary>
        /// Start MB uploading
        /// </summary>
        public override bool Run(object configdata, CancellationTokenSource cancelActivity)
        {
            // Any other argument, null included, returns true without contacting the device.
            if (configdata is string)
                return this.ReadConfigData(cancelActivity);
            else if (configdata is int)
                return this.ReadCompleteSingleBlock((int)configdata, cancelActivity);
            else 
                return true;
        }

        /// <summary>
        /// Read all variables of given Block
        /// </summary>
        /// <param name="blockNo">Selected Measuring Block number (1 to 16)</param>
        /// <param name="cancelActivity">CancellationTokenSource</param>
        /// <returns>true on finish successfully</returns>
        bool ReadCompleteSingleBlock(int blockNo, CancellationTokenSource cancelActivity)
        {
            Block mbBlock; //block structure, not online-DataBlock
            List<VvoDataItem> variableList;

            // The block is looked up by the decimal text of blockNo, e.g. 5 gives "5"; a null
            // result returns false before any read.
            mbBlock = DevData.Groups["MB"].Blocks.GetItemByName(blockNo.ToString());
            if (mbBlock == null)
                return false;

            variableList = new List<VvoDataItem>();

            foreach (InstanceVariable variable in mbBlock.Variables)
            {
                // Variables marked DoNotDownload are skipped, as are those for which GetDataItem
                // yields null.
                if (variable.Status != InstanceVariables.InstanceDataStatusTypes.DoNotDownload)
                {
                    VvoDataItem vvoItem = DeviceDataModel.GetDataItem(variable.ID, this.ParameterList, this.TransactionList, this.DevData, this.Context, blockNo, "MB");
                    if (vvoItem != null)
                    {
                        variableList.Add(vvoItem);
                    }
                }
            }

            if (variableList.Count > 0)
            {
                // Success is judged per item below, so a partly failed read still stores each item
                // that came back with VvoStatus 0.
                CommunicationActionStatus readResponse = VvoStack.Read(variableList, Subaddress, cancelActivity.Token, default, (p) => { this.SendProgress(p); });
                
                //save successfull readen items
                foreach (VvoDataItem vvoVariable in variableList)
                {
                    // The value is stored as its ToString() text.
                    if (vvoVariable.VvoStatus == 0)
                        vvoVariable.Variable.SetOnlineValue(vvoVariable.ToString());
                }

                //execute PostReadAction
                foreach (VvoDataItem vvoVariable in variableList)
                {
                    // PostReadAction runs for every listed item whether or not its own read
                    // succeeded, with an argument built from the item's BlockNo.
                    Parameter para = this.ParameterList.Items.GetItemByName(vvoVariable.Id);
                    if (para != null)
                    {
                        ElementProperty pr = para.PropertyList.GetItemByName("PostReadAction");
                        if (pr != null && pr is ElementPropertyMethod)
                        {
                            ElementPropertyMethod prm = pr as ElementPropertyMethod;
                            Context.FunctionCall.InvokeFunction(prm.Function, DeviceDataModel.DeviceModel.CreateDtmMethodArgument(vvoVariable.BlockNo));
                        }
                    }
                }
            }

            //CB-Block
            this.UploadCbs(cancelActivity, true);

            // Returns true once the block was found, regardless of per-item read results.
            return true;
        }

        /// <summary>
        /// Upload CB-Block
        /// </summary>
        void UploadCbs(CancellationTokenSource cancelActivity, bool all)
        {
            List<VvoDataItem> variableList;
            // With all false, only these two IDs are collected from each CB block.
            string[] readenCbVariablesIds = new string[] { "CbThreshold", "CbValueSel" };
            Plicsmobile2Functions pmFunctions;
            DtmMethodArgument method;

            //CB-Block
            variableList = new List<VvoDataItem>();

            // Every CB block is scanned, and each item carries its own block number so one read
            // covers all blocks.
            foreach (Block cbBlock in DevData.Groups["CB"].Blocks)
            {
                foreach (InstanceVariable variable in cbBlock.Variables)
                {
                    if (variable.Status != InstanceVariables.InstanceDataStatusTypes.DoNotDownload &&
                        (all || readenCbVariablesIds.Contains(variable.ID)))
                    {
                        VvoDataItem vvoItem = DeviceDataModel.GetDataItem(variable.ID, this.ParameterList, this.TransactionList, this.DevData, this.Context, cbBlock.BlockNoInt, "CB");
                        if (vvoItem != null)
                        {
                            variableList.Add(vvoItem);
                        }
                    }
                }
            }

            if (variableList.Count > 0)
            {
                // As in the MB read, only items with VvoStatus 0 are stored.
                CommunicationActionStatus readResponse = VvoStack.Read(variableList, Subaddress, cancelActivity.Token, default, (p) => { this.SendProgress(p); });

                //save successfull readen items
                foreach (VvoDataItem vvoVariable in variableList)
                {
                    if (vvoVariable.VvoStatus == 0)
                        vvoVariable.Variable.SetOnlineValue(vvoVariable.ToString());
                }
            }

            //determine unit of CB.Value per method call
            pmFunctions = new Plicsmobile2Functions();
            // One argument object is shared by every CbValueSelUnitAndStatus call in the loop.
            method = new DtmMethodArgument(this.DevData,this.Context, this.Dictionary);
            // Covers CB blocks 1 to 14, skipping numbers without a CbValueUnit variable;
            // CbValueSel of the same block is used without a null check, so it must exist wherever
            // CbValueUnit does.
            for (int i = 1; i < 15; i++)
            {
                InstanceVariable cbValue = this.DevData.GetVariable("CbValueUnit", "CB", i);
                if (cbValue != null)
                {
                    int unitClassification;
                    InstanceVariables.InstanceDataStatusTypes status;
                    // The unit comes from the CbValueSel value just stored by the read above, so
                    // this loop must run after it.
                    pmFunctions.CbValueSelUnitAndStatus(method, i, this.DevData.GetVariable("CbValueSel", "CB", i).ValueInt, out unitClassification, out status);
                    cbValue.ValueInt = unitClassification;
                    cbValue.Status = status;
                }
            }
        }

        /// <summary>
        /// Read configuration only
        /// </summary>
        bool ReadConfigData(CancellationTokenSource cancelActivity)
        {
            Plicsmobile2Functions pmFunctions;
            VvoDataItemByteArray mbList;
            CommunicationActionStatus readResponse;
            List<MbDef> mbDefinitionList;
            List<VvoDataItemInt> variableList;
            string[] variablesWithoutConfigOnlyMeasure;
            InstanceVariable pmContinous;

            // Four phases weighted 10, 50, 20 and 20; CurrentPhase is advanced to 1, 2 and 3
            // below, and SendProgress maps each read's percentage through the current phase's
            // Factor and Offset.
            ProgressPhaseDefinition = new ProgressPhase
            {
                CurrentPhase = 0,
                RelativePart = new[] { 10.0d, 50.0d, 20.0d, 20.0d }
            };

            pmFunctions = new Plicsmobile2Functions();

            //get overview witch type measure block is stored
            mbList = new VvoDataItemByteArray("MbList");
            // Only the cumulative item status is checked; on success the bytes are stored as hex
            // text.
            readResponse = this.VvoStack.Read(mbList, this.Subaddress, cancelActivity.Token, default, (p) => { this.SendProgress(p); });
            if (readResponse.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;
            DevData.GetVariable("MbList").SetOnlineValue(ByteArray.BytesToHex(mbList.Value));

            mbDefinitionList = new List<MbDef>();
            variableList = new List<VvoDataItemInt>();
            for (byte i = 1; i <= 16; i++)
            {
                // A block is queued if either its MbType or MbModeSel is downloadable, and both
                // items are then read, so each queued block adds two entries.
                if (DevData.GetVariable("MbType", "MB", i).Status != InstanceVariables.InstanceDataStatusTypes.DoNotDownload ||
                    DevData.GetVariable("MbModeSel", "MB", i).Status != InstanceVariables.InstanceDataStatusTypes.DoNotDownload)
                {
                    MbDef mb = new MbDef {
                        No = i,
                        MbType = new VvoDataItemInt("MbType") { BlockNo = i },
                        MbModeSel = new VvoDataItemInt("MbModeSel") { BlockNo = i }
                    };
                    mbDefinitionList.Add(mb);
                    variableList.Add(mb.MbType);
                    variableList.Add(mb.MbModeSel);
                }
            }

            this.ProgressPhaseDefinition.CurrentPhase = 1;

            //get overview witch measuring mode is given
            readResponse = this.VvoStack.Read(variableList, this.Subaddress, cancelActivity.Token, default, (p) => { this.SendProgress(p); });
            // The read must succeed for every item, and a cancellation at this point also returns
            // false.
            if (readResponse.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                return false;
            if (cancelActivity.IsCancellationRequested)
                return false;

            foreach (MbDef mb in mbDefinitionList)
            {
                int mbType = mb.MbType.Value;
                int mbMode = mb.MbModeSel.Value;

                //write new defintion
                if (mb.No != 16)
                {
                    // Reached only for blocks other than 16, which keep their existing definition;
                    // each other block is rebuilt from GetNewMbBlock(type, mode) before type and
                    // mode are stored.
                    BlockBuilder builder = new BlockBuilder(this.DevData, this.ParameterList);
                    builder.CreateBlock(mb.No, MetScanPrMethods.GetNewMbBlock(mbType, mbMode));
                }
                DevData.GetVariable("MbType", "MB", mb.No).SetOnlineValue(mbType);
                DevData.GetVariable("MbModeSel", "MB", mb.No).SetOnlineValue(mbMode);
            }

            // MbPowerScheme is added only when PmContinous exists and equals 2.
            variablesWithoutConfigOnlyMeasure = new[] { "MbFileType", "MbSubject", "MbAddress" };
            pmContinous = DevData.GetVariable("PmContinous");
            if (pmContinous != null && pmContinous.ValueInt == 2)
            {
                // also read power scheme if mobile sd-block available (=pm continous)
                variablesWithoutConfigOnlyMeasure = new[] { "MbFileType", "MbSubject", "MbAddress", "MbPowerScheme" };
            }


            variableList.Clear();
            foreach (MbDef mb in mbDefinitionList)
            {
                // Blocks whose read type is 0 are skipped here and again in the message-list step.
                if (mb.MbType.Value != 0)
                {
                    foreach (string varId in variablesWithoutConfigOnlyMeasure)
                    {
                        InstanceVariable instVariable = DevData.GetVariable(varId, "MB", mb.No);
                        if (instVariable != null && instVariable.Status != InstanceVariables.InstanceDataStatusTypes.DoNotDownload)
                        {
                            // Each extra item overwrites MbFileType, so that property ends up
                            // holding only the block's last one; the list keeps them all, and
                            // Variable is set so values can be written back below.
                            mb.MbFileType = new VvoDataItemInt(varId) { BlockNo = (byte)mb.No, Variable = instVariable };
                            variableList.Add(mb.MbFileType);
                        }
                    }
                }
            }

            if (variableList.Count > 0)
            {
                // Phase 2 is entered only when there is something to read; otherwise progress
                // moves from phase 1 straight to 3.
                this.ProgressPhaseDefinition.CurrentPhase = 2;

                //now read additional data
                readResponse = this.VvoStack.Read(variableList, this.Subaddress, cancelActivity.Token, default, (p) => { this.SendProgress(p); });
                if (readResponse.CummulativeVvoStatus != CommunicationActionStatus.VvoStatusSum.Ok)
                    return false;

                // Every entry here is a VvoDataItemInt with Variable set above, and values are
                // stored only after the cumulative status was Ok.
                foreach (VvoDataItemInt vvoVariable in variableList)
                {
                    vvoVariable.Variable.SetOnlineValue(vvoVariable.Value);
                }
            }

            if (cancelActivity.IsCancellationRequested)
                return false;
            // Phase 3 covers the CB read, which with all false reads only CbThreshold and
            // CbValueSel, while CbValueUnit is still recomputed for blocks 1 to 14.
            this.ProgressPhaseDefinition.CurrentPhase = 3;

            //CB-Block
            this.UploadCbs(cancelActivity, false);

            //message list (deactive errors by instance-mode)
            foreach (MbDef mb in mbDefinitionList)
            {
                if (mb.MbType.Value != 0)
                {
                    // One argument per block with a nonzero type, built with a null TextProvider.
                    DtmMethodArgument method = new DtmMethodArgument(DevData, Context, (TextProvider)null, mb.No);
                    pmFunctions.GetMessageListInfos(method);
                }
            }

            // Returns true whatever the CB read results were, since UploadCbs reports none.
            return true;
        }

        /// <summary>
        /// Drops progress when no handler is attached or the phase suppresses it; otherwise percent
        /// becomes percent × Factor + Offset, e.g. 50 with Factor 0.5 and Offset 10 gives 35.
        /// </summary>
        void SendProgress(ProgressInformation info)
        {
            if (this.OnProgress != null)
            {
                if (this.ProgressPhaseDefinition != null)
                {
                    if (ProgressPhaseDefinition.SuppressProgress)
                        return;
                    info.Percent = (info.Percent * this.ProgressPhaseDefinition.Factor) + this.ProgressPhaseDefinition.Offset;
                }
                this.OnProgress(info);
            }
        }

        
        /// <summary>
        /// MB definition structure
        /// </summary>
        class MbDef
        {
            /// <summary>
            /// Block number 1 to 16.
            /// </summary>
            public int No { get; set; }
            public VvoDataItemInt MbType { get; set; }
            public VvoDataItemInt MbModeSel { get; set; }
            /// <summary>
            /// Holds the last extra item queued for the block in ReadConfigData, whatever its ID.
            /// </summary>
            public VvoDataItemInt MbFileType { get; set; }
        }
    }
}
