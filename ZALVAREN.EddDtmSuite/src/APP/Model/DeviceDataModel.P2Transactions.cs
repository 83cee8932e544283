/*
 * Registers VVO transaction definitions, plus a few unsigned helper parameters, in the caller's
 * Transactions and Parameters lists for the P2 function groups: fixed-index function values,
 * linearisation table points, echo curve loading and order text. Most entries go through
 * AddVvo2Transaction or AddVvoRangeTransaction, with an index list built from constants, enum
 * markers and VvoIndexRef entries that name a variable by string. Several of those referenced
 * variables ("LinTabLoaderTabNoRef", the three "EchoLoader...Ref" names, "OrderTextRowNo",
 * "OrderTextPartNo") are added to parameterList by the same method that uses them, so the
 * transaction and its index source are registered together. The three echo packet transactions are
 * built directly as VvoTransaction objects because each carries several named content fields.
 */
using System.Collections.Concurrent;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
     {

		#region 2_090_01

		/// <summary>
		/// A2.3.4 P2-Functions
		/// </summary>
		private void AddP2FunctionTransactions(Transactions transactionList, string dtmId)
        {

            // Each entry yields one UNT32 transaction named "VVO2.22.<index>" for function 22, so
            // this array of 14 values produces 14 transactions.
            int[] P2_22_index = { 1, 2, 3, 5, 6, 7, 9, 13, 15, 19, 20, 24, 28, 100 };

            foreach (var v_22 in P2_22_index)
            {
                // IsDis82 is evaluated for every element and decides only the shape of the index
                // list: when it is true the list is (index, 1, 0), otherwise just (index). The
                // name is the same either way, so code that looks the transaction up by name sees
                // no difference; for example 5 gives "VVO2.22.5" with indices 5,1,0 or with the
                // single index 5.
                if (IsDis82(dtmId))
                {
                    AddVvo2Transaction("VVO2.22." + v_22, 22, new VvoIndex[]
                        {
                            new VvoIndexConst(){ IndexValue = v_22 },
                            new VvoIndexConst(){ IndexValue = 1 },
                            new VvoIndexConst(){ IndexValue = 0 },
                        }, VvoTransaction.VVODataTypes.UNT32, transactionList);
                }
                else
                {

                    AddVvo2Transaction("VVO2.22." + v_22, 22, new VvoIndex[] {
                        new VvoIndexConst(){ IndexValue = v_22}}, VvoTransaction.VVODataTypes.UNT32, transactionList);
                }
            
            }

            // This one array drives both the function 19 loop and the function 18 loop below, so
            // editing it changes both sets of transactions.
            int[] P2_19_index = { 0, 1, 4, 9 };

            // Produces four UNT32 transactions, VVO2.19.0, VVO2.19.1, VVO2.19.4 and VVO2.19.9,
            // each with a single constant index.
            foreach (var v_19 in P2_19_index)
                AddVvo2Transaction("VVO2.19." + v_19, 19, new VvoIndex[] { new VvoIndexConst() { IndexValue = v_19 } }, VvoTransaction.VVODataTypes.UNT32, transactionList);

            // For function 18 the second index is fixed at 0 and the third is taken at run time
            // from the variable "DeviceUnit", which this method does not register; for example 4
            // gives "VVO2.18.4.0.u" with indices 4, 0, DeviceUnit, read as REAL32.
            foreach (var v_18 in P2_19_index)
                AddVvo2Transaction("VVO2.18." + v_18 + ".0.u", 18, new VvoIndex[] {
                new VvoIndexConst() { IndexValue = v_18 },
                new VvoIndexConst() { IndexValue = 0 },
                new VvoIndexRef() { VariableReference = "DeviceUnit" }
                }
            , VvoTransaction.VVODataTypes.REAL32, transactionList);

            // Added outside the loop because it is the only function 18 entry here whose second
            // index is 1, and it exists only for first index 9.
            AddVvo2Transaction("VVO2.18.9.1.u", 18, new VvoIndex[] {
                new VvoIndexConst() { IndexValue = 9 },
                new VvoIndexConst() { IndexValue = 1 },
                new VvoIndexRef() { VariableReference = "DeviceUnit" }
                }
            , VvoTransaction.VVODataTypes.REAL32, transactionList);

            // Six indices for function 7, each read as INT16.
            int[] P2_7_index = { 0, 1, 2, 3, 4, 5 };

            // The name is built from the loop value, so 3 produces "VVO2.7.3.0.0" with constant
            // indices 3, 0, 0.
            foreach (var v_7 in P2_7_index)
                AddVvo2Transaction($"VVO2.7.{v_7}.0.0", 7, new VvoIndex[] {
                new VvoIndexConst() { IndexValue = v_7 },
                new VvoIndexConst() { IndexValue = 0 },
                new VvoIndexConst() { IndexValue = 0 }
                }, VvoTransaction.VVODataTypes.INT16, transactionList);

        }

        /// <summary>
        /// A2.3.5 Lin curve parameter
        /// </summary>
        private void AddP2LinCurveParameter(Transactions transactionList, Parameters parameterList)
        {
            // The name check keeps repeated calls from adding LinTabX twice; the helper parameter
            // "LinTabLoaderTabNoRef" is added only inside this branch, so it is registered once as
            // long as LinTabX is absent exactly when the parameter is.
            if (transactionList.Items.GetItemByName("LinTabX") == null)
            {
                var name = "LinTabLoaderTabNoRef";
                var parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
                parameterList.Items.Add(parameter);


                // Function 70 is indexed by the table number held in "LinTabLoaderTabNoRef", an X
                // enum marker, and a constant that picks the column: 0 here for X, 1 in LinTabY
                // below.
                AddVvo2Transaction("LinTabX", 70, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "LinTabLoaderTabNoRef" },
                    new VvoIndexEnum() { IndexType = VvoIndexEnum.IndexEnumType.X },
                    new VvoIndexConst() { IndexValue = 0 }
                    }
                , VvoTransaction.VVODataTypes.REAL32, transactionList);
            }
            // Checked on its own, so LinTabY is still added when LinTabX already exists; it relies
            // on the "LinTabLoaderTabNoRef" parameter registered by the branch above.
            if (transactionList.Items.GetItemByName("LinTabY") == null)
            {
                AddVvo2Transaction("LinTabY", 70, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "LinTabLoaderTabNoRef" },
                    new VvoIndexEnum() { IndexType = VvoIndexEnum.IndexEnumType.X },
                    new VvoIndexConst() { IndexValue = 1 }
                    }
                    , VvoTransaction.VVODataTypes.REAL32, transactionList);
            }


        }

        /// <summary>
        /// A2.3.6 Echo curve
        /// </summary>
        private void AddP2EchoCurveParameter(Transactions transactionList, Parameters parameterList)
        {
            // These three unsigned parameters are the run-time selectors (curve id, compression,
            // packet number) that the VvoIndexRef entries below read. They are added on every
            // call, with no name check as in the linearisation method.
            var name = "EchoLoaderCurveIdRef";
            var parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
            parameterList.Items.Add(parameter);

            name = "EchoLoaderCurveCompressionRef";
            parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
            parameterList.Items.Add(parameter);

            name = "EchoLoaderCurvePacketRef";
            parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
            parameterList.Items.Add(parameter);

            // Function 52 with indices (curve id, 0, 45) for the start; the End entry differs only
            // in the second index, 1.
            AddVvo2Transaction("BereichseingrenzungStart", 52, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexConst() { IndexValue = 0 },
                    new VvoIndexConst() { IndexValue = 45 }
                }, VvoTransaction.VVODataTypes.REAL32, transactionList);

            AddVvo2Transaction("BereichseingrenzungEnd", 52, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexConst() { IndexValue = 1 },
                    new VvoIndexConst() { IndexValue = 45 }
                }, VvoTransaction.VVODataTypes.REAL32, transactionList);

            // The range transaction takes the prefix 254, 52, 0 followed by exactly the three
            // indices of BereichseingrenzungStart, so if the start transaction's indices change
            // this list has to change with them.
            AddVvoRangeTransaction("Grenzwert_BereichseingrenzungStart", new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 254 },
                    new VvoIndexConst() { IndexValue = 52 },
                    new VvoIndexConst() { IndexValue = 0 },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexConst() { IndexValue = 0 },
                    new VvoIndexConst() { IndexValue = 45 }
                }, VvoTransaction.VVODataTypes.REAL32, transactionList);

            // Same prefix as the start limit, then the BereichseingrenzungEnd indices (curve id,
            // 1, 45).
            AddVvoRangeTransaction("Grenzwert_BereichseingrenzungEnd", new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 254 },
                    new VvoIndexConst() { IndexValue = 52 },
                    new VvoIndexConst() { IndexValue = 0 },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexConst() { IndexValue = 1 },
                    new VvoIndexConst() { IndexValue = 45 }
                }
                , VvoTransaction.VVODataTypes.REAL32, transactionList);



            // Function 51, indexed by both the curve id and compression selectors, read as REAL32.
            AddVvo2Transaction("EchoLoaderCurveRaster", 51, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveCompressionRef" }
                    }
                , VvoTransaction.VVODataTypes.REAL32, transactionList);

            // The function 53 request transactions share a number and type and differ only in
            // their constant index pair, for example Sechos (3,0), Echos (0,0) and Ek (4,2).
            AddVvo2Transaction("EchoLoaderCurveRequestSechos", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 3 },
                    new VvoIndexConst() { IndexValue = 0 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);
            AddVvo2Transaction("EchoLoaderCurveRequestEchos", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 0 },
                    new VvoIndexConst() { IndexValue = 0 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);
            AddVvo2Transaction("EchoLoaderCurveRequestEk", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 4 },
                    new VvoIndexConst() { IndexValue = 2 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);
            AddVvo2Transaction("EchoLoaderCurveRequestRwkLog", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 1 },
                    new VvoIndexConst() { IndexValue = 2 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);

            // Same first index as RwkLog (1) but second index 0 instead of 2.
            AddVvo2Transaction("EchoLoaderCurveRequestRwkLogOld", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 1 },
                    new VvoIndexConst() { IndexValue = 0 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);

            AddVvo2Transaction("EchoLoaderCurveRequestBlp", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 8 },
                    new VvoIndexConst() { IndexValue = 3 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);
            AddVvo2Transaction("EchoLoaderCurveRequestRwkLin", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 6 },
                    new VvoIndexConst() { IndexValue = 3 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);

            AddVvo2Transaction("EchoLoaderCurveRequestSwk", 53, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 7 },
                    new VvoIndexConst() { IndexValue = 3 }
                    }
                , VvoTransaction.VVODataTypes.UNT32, transactionList);

            // Uses the same id/compression pair as EchoLoaderCurveRaster, but function 54 and
            // UNT16.
            AddVvo2Transaction("EchoLoaderCurvePacketCount", 54, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveCompressionRef" }
                    }
                , VvoTransaction.VVODataTypes.UNT16, transactionList);

            // A single-index BOOL read of function 82 at index 6; the name follows the
            // "Vvo2.<function>.<index>" pattern with this capitalisation.
            AddVvo2Transaction("Vvo2.82.6", 82, new VvoIndex[] {
                    new VvoIndexConst() { IndexValue = 6 }
                }
                , VvoTransaction.VVODataTypes.BOOL, transactionList);

            // Function 50, indexed by curve id and the constant 45 that also appears as the last
            // index of the function 52 transactions.
            AddVvo2Transaction("EchoLoaderCurveSamplingRate", 50, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexConst() { IndexValue = 45 }
                    }
                , VvoTransaction.VVODataTypes.REAL32, transactionList);

            // The only transaction that uses all three selector parameters; it is typed EXER and
            // passes 16 as the trailing argument, which no other call here does.
            AddVvo2Transaction("EchoLoaderCurvePacket", 59, new VvoIndex[] {
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveIdRef" },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurveCompressionRef" },
                    new VvoIndexRef() { VariableReference = "EchoLoaderCurvePacketRef" }
                    }
                , VvoTransaction.VVODataTypes.EXER, transactionList, 16);




            // The four function 21 transactions use first index 0 for a state and 1 for an id,
            // second index 1, and a tail of (0,0) for the level echo or (3,2) for the interface
            // echo.
            AddVvo2Transaction("EchoLoaderLevelEchoState", 21, new VvoIndex[]
            {
                    new VvoIndexConst() {IndexValue = 0},
                    new VvoIndexConst() {IndexValue = 1}
                ,
                    new VvoIndexConst() {IndexValue = 0},
                    new VvoIndexConst() {IndexValue = 0}
            }, VvoTransaction.VVODataTypes.INT16, transactionList);

            AddVvo2Transaction("EchoLoaderLevelEchoId", 21, new VvoIndex[]
            {
                    new VvoIndexConst() {IndexValue = 1},
                    new VvoIndexConst() {IndexValue = 1}
                ,
                    new VvoIndexConst() {IndexValue = 0},
                    new VvoIndexConst() {IndexValue = 0}
            }, VvoTransaction.VVODataTypes.INT16, transactionList);

            AddVvo2Transaction("EchoLoaderInterfaceEchoState", 21, new VvoIndex[]
            {
                    new VvoIndexConst() {IndexValue = 0},
                    new VvoIndexConst() {IndexValue = 1},
                    new VvoIndexConst() {IndexValue = 3},
                    new VvoIndexConst() {IndexValue = 2}
            }, VvoTransaction.VVODataTypes.INT16, transactionList);

            AddVvo2Transaction("EchoLoaderInterfaceEchoId", 21, new VvoIndex[]
            {
                    new VvoIndexConst() {IndexValue = 1},
                    new VvoIndexConst() {IndexValue = 1},
                    new VvoIndexConst() {IndexValue = 3},
                    new VvoIndexConst() {IndexValue = 2}
            }, VvoTransaction.VVODataTypes.INT16, transactionList);

            // Same function 18 as the VVO2.18 entries, but with all three indices constant (1, 0,
            // 48) instead of a DeviceUnit reference.
            AddVvo2Transaction("EchoLoaderEndOfFalseEchoStorage", 18, new VvoIndex[]
            {
                    new VvoIndexConst() {IndexValue = 1},
                    new VvoIndexConst() {IndexValue = 0},
                    new VvoIndexConst() {IndexValue = 48}
            }, VvoTransaction.VVODataTypes.REAL32, transactionList);

            // This one array instance becomes the IndexList of all three packet transactions
            // below, so changing an element through one of them changes it for all.
            VvoIndex[] indecies =
            {
                    new VvoIndexRef() {VariableReference = "EchoLoaderCurvePacketRef"}
            };

            name = "EchoLoaderEchoPacket";
            // Built directly, with Escape 0x1 and Number 60, because its content is a list of
            // named fields. Each field name is the transaction name plus a suffix, for example
            // "EchoLoaderEchoPacket.Distance", and ArrayLength is 0 on every field.
            var echoPacket = new VvoTransaction() { Name = name, Escape = 0x1, Number = 60, IndexList = indecies };
            echoPacket.Content = new TransactionContent[]
            {
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".Id" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT16, ParameterName = name + ".Distance" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT16, ParameterName = name + ".Start" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.INT16, ParameterName = name + ".Length" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".AmpNorm" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".AmpStc" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.INT16, ParameterName = name + ".Probability" }
            };
            // Added straight to Items, with no name check, so each call appends another copy.
            transactionList.Items.Add(echoPacket);

            // Reuses the name and echoPacket locals, but a new VvoTransaction is created, so the
            // object already added to the list is left unchanged. Field names are used exactly as
            // spelled, including "Threashold".
            name = "EchoLoaderEchoPacketAdd";
            echoPacket = new VvoTransaction() { Name = name, Escape = 0x1, Number = 61, IndexList = indecies };
            echoPacket.Content = new TransactionContent[]
            {
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".Threashold" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".RelAmp" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.INT16, ParameterName = name + ".FalseSigProb" }
            };
            transactionList.Items.Add(echoPacket);

            name = "EchoLoaderFalseEchoPacket";
            // Number 64 with five fields; unlike EchoLoaderEchoPacket it has Start/End and a
            // single Amplitude and no Distance or Length.
            echoPacket = new VvoTransaction() { Name = name, Escape = 0x1, Number = 64, IndexList = indecies };
            echoPacket.Content = new TransactionContent[]
            {
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".Id" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT16, ParameterName = name + ".Start" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT16, ParameterName = name + ".End" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.UNT32, ParameterName = name + ".Amplitude" },
                    new TransactionContent() { ArrayLength = 0, DataType = VvoTransaction.VVODataTypes.INT16, ParameterName = name + ".Probability" }
            };
            // Appended like the other two packet transactions, with the same shared index array.
            transactionList.Items.Add(echoPacket);
		}

		#endregion


		/// <summary>
		/// A2.3.7
		/// </summary>
		private void AddP2OrderTextParameter(Transactions transactionList, Parameters parameterList)
        {
            // Function 116 read as STR, with the row and part numbers taken from the
            // "OrderTextRowNo" and "OrderTextPartNo" variables. The middle constant (0 here, 1
            // below) is the only difference between the two transactions, and the names contain
            // the variable names literally, not their values.
            AddVvo2Transaction("VVO2.116.OrderTextRowNo.0.OrderTextPartNo", 116,
                new VvoIndex[]{
                        new VvoIndexRef() { VariableReference = "OrderTextRowNo" },
                        new VvoIndexConst() { IndexValue = 0 },
                        new VvoIndexRef() { VariableReference = "OrderTextPartNo" } }, VvoTransaction.VVODataTypes.STR, transactionList);
            AddVvo2Transaction("VVO2.116.OrderTextRowNo.1.OrderTextPartNo", 116, new VvoIndex[] {
                new VvoIndexRef() { VariableReference = "OrderTextRowNo" },
                new VvoIndexConst() { IndexValue = 1 },
                new VvoIndexRef() { VariableReference = "OrderTextPartNo" } }, VvoTransaction.VVODataTypes.STR, transactionList);

            // Registers the two unsigned variables that the order text transactions above
            // reference by name; as with the echo parameters there is no name check, so each call
            // adds them again.
            var name = "OrderTextPartNo";
            var parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
            parameterList.Items.Add(parameter);
            name = "OrderTextRowNo";
            parameter = new Parameter() { DtmDataType = InstanceVariables.InstanceDataTypes.UNSIGNED_INTEGER, Name = name };
            parameterList.Items.Add(parameter);
        }


    }
}
