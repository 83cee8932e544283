/*
 * Adjusts a loaded device description model so the App can use it. It adds transactions,
 * parameters and page elements, and rewrites property values on existing entries. Nearly every
 * addition first looks up the name and is skipped when a match exists, so a second run adds
 * nothing new. AddMetLegacyTransactions and AddPlicscomVersionParameter work on the model's own
 * TransactionList, ParameterList and Pages properties. The other two methods work only on the
 * lists passed to them, and SpecialP3ParameterPatchesForApp also reads Context.DeviceTypeId for
 * its last block.
 */
using System;
using System.Collections.Generic;

using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Linq;
using ZALVAREN.EddDtmSuite.Editor;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        /// <summary>
        /// Adds nine float transactions, one for each handle from 18 to 26, to the model's
        /// TransactionList property. The lookup before each Add keeps a repeated call from creating
        /// a second entry with the same name.
        /// </summary>
        private void AddMetLegacyTransactions (Transactions transactionList, string deviceTypeId)
        {
            // Add virtual(real only in metInteractLegacy env) transactions for Legacy measured variables.
            // Idea: Dynamic assignment of respective ApplicationMeas Transactions in the instance data of uses transactions (Event handler sometime in the future).
            // Currently just the transaction is added.
            for (byte handle = 18; handle <= 26; handle++)
            {
                // Example: handle 18 gives "OldDisplayViewAb18MeasuredVariables". The same string
                // is the transaction's Name and the ParameterName of its only content entry, so
                // the float value read is stored under that parameter name.
                var transactionName = string.Format("OldDisplayViewAb{0}MeasuredVariables", handle);
                if (TransactionList.Items.GetItemByName(transactionName) == null)
                {
                    // Every generated transaction shares Escape 0x01, Number 149 and a three-entry
                    // index list: constant 1, an index of kind EnumTransactionNb, then constant 3.
                    // Only the name differs between handles.
                    TransactionList.Items.Add(new VvoTransaction
                    {
                        Name = transactionName,
                        Escape = 0x01,
                        Number = 149,
                        IndexList = new VvoIndex[] { new VvoIndexConst { IndexValue = 1 }, new VvoIndexEnum { IndexType = VvoIndexEnum.IndexEnumType.EnumTransactionNb }, new VvoIndexConst { IndexValue = 3 } },
                        // Set Content with fixed logical combination
                        Content = new TransactionContent[] {
                            new TransactionContent {
                                ArrayLength = 0, //0/1, if 1 then the DataType must be ARRAY
                                DataType = VvoTransaction.VVODataTypes.Float,
                                ParameterName = transactionName
                            },
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Looks up each name in the passed list and calls Remove with whatever the lookup
        /// returned. A null names array throws at the foreach.
        /// </summary>
        private void RemoveUnusedTransactions(Transactions transactionList, string[] names)
        {
            foreach (var name in names)
            {
                var transaction = transactionList.Items.GetItemByName(name);
                if (name != null)
                {
                    transactionList.Items.Remove(transaction);
                }
            }
        }

        /// <summary>
        /// Ensures three things exist: a read transaction for the firmware version text, two string
        /// parameters for version and serial number, and four display elements on the Info page.
        /// Each of the three parts has its own existence check, so one part can be added while
        /// another is skipped.
        /// </summary>
        private void AddPlicscomVersionParameter(VvoDevice device)
        {
            //add Transaction for PLICSCOM_VERSION
            //Attention: With the next release the transaction should be "FirmwareVersionAscii". The old one is only left for Legacy. When all devices with old software are removed the transaction could be renamed!
            var transactionName = "FirmwareVersionAsciiPlicsCom";
            if (TransactionList.Items.GetItemByName(transactionName) == null)
            {
                // A G3 transaction at Index 0x10 with Read handling. The content set just below
                // maps its single Ascii value to a parameter with the same name as the
                // transaction.
                var plicscomTransaction = new VvoG3Transaction
                {
                    Name = transactionName,
                    Index = 0x10,
                    Handling = Transaction.HandlingType.Read
                };
                plicscomTransaction.Content = new TransactionContent[]
                {
                    new TransactionContent {
                        ArrayLength = 0,
                        DataType = VvoTransaction.VVODataTypes.Ascii,
                        ParameterName = transactionName
                    }
                };
                TransactionList.Items.Add(plicscomTransaction);
            }

            //add parameter FirmwareVersionAsciiPlicsCom
            if (ParameterList.Items.GetItemByName(PlicscomVersionParameter) == null)
            {
                // The version parameter gets a constant Default property of "---". It is added
                // only when ParameterList has no parameter named PlicscomVersionParameter.
                var plicscomParameter = new Parameter
                {
                    Name = PlicscomVersionParameter,
                    DtmDataType = InstanceVariables.InstanceDataTypes.String
                };

                plicscomParameter.PropertyList.Add(new ElementPropertyConst
                {
                    Name = "Default",
                    ConstValue = "---"
                });
                ParameterList.Items.Add(plicscomParameter);
            }

            //add PLICSCOM_SERIALNUMBER
            //Attention: This should be changed with the next release in "QualityAssuranceNumberBluetooth".
            if (ParameterList.Items.GetItemByName(PlicscomSerialnumberParameter) == null)
            {
                // The serial number's Default is taken from device.BluetoothDeviceSerialNumber at
                // the moment this runs and stored as a constant property. A parameter that already
                // exists keeps its old default, because this block is then skipped.
                var plicscomParameter = new Parameter
                {
                    Name = PlicscomSerialnumberParameter,
                    DtmDataType = InstanceVariables.InstanceDataTypes.String,                    
                };

                plicscomParameter.PropertyList.Add(new ElementPropertyConst
                {
                    Name = "Default",
                    ConstValue = device.BluetoothDeviceSerialNumber
                });
                ParameterList.Items.Add(plicscomParameter);
            }

            //Info page
            var pagePlicscomVersion = Pages.Items.FirstOrDefault(p => p.Name == "Info" || p.Name == "InfoFF");
            // Only the first page named "Info" or "InfoFF" is changed. If neither page exists, no
            // elements are added, but the transaction and parameters above have already been
            // added.
            if(pagePlicscomVersion != null)
            {
                // This single check on the version element guards all four additions. If the page
                // already holds PlicscomVersionParameter, none of the four is added, even when the
                // serial number element is absent.
                if (pagePlicscomVersion.PageElements.GetItemByName(PlicscomVersionParameter) == null)
                {
                    // A non-editable label whose text is three spaces, added first. It sits at the
                    // end of the page, before the heading label and the two value fields that
                    // follow.
                    var empty = new PageElement
                    {
                        Editable = false,
                        ID = "PlicscomVersionParameterLabel1",
                        Type = PageElement.InputFieldType.Label
                    };
                    empty.PropertyList.Add(new ElementPropertyConst
                    {
                        Name = "Label",
                        ConstValue = "   "
                    });
                    pagePlicscomVersion.PageElements.Add(empty);

                    // Heading label for the group. Its text comes from Dictionary.Text with a
                    // fixed key, so it follows the dictionary's current language.
                    var plicscomVersionLabel = new PageElement
                    {
                        Editable = false,
                        ID = "PlicscomVersionParameterLabel2",
                        Type = PageElement.InputFieldType.Label
                    };
                    plicscomVersionLabel.PropertyList.Add(new ElementPropertyConst
                    {
                        Name = "Label",
                        ConstValue = Dictionary.Text("Person_sId_150519_132646")
                    });

                    pagePlicscomVersion.PageElements.Add(plicscomVersionLabel);

                    // The element's ID equals the parameter name, and that ID is what the check
                    // above looks for. Format 4 is given to both read-only text fields.
                    var plicscomVersionParameter = new PageElement
                    {
                        Editable = false,
                        Format = 4,
                        ID = PlicscomVersionParameter,
                        Type = PageElement.InputFieldType.Text
                    };
                    plicscomVersionParameter.PropertyList.Add(new ElementPropertyConst
                    {
                        Name = "Label",
                        ConstValue = Dictionary.Text("2223")
                    });
                    pagePlicscomVersion.PageElements.Add(plicscomVersionParameter);

                    // Added last, so the page order is: spacer, heading, version, serial number.
                    var plicscomSerialnumberParameter = new PageElement
                    {
                        Editable = false,
                        Format = 4,
                        ID = PlicscomSerialnumberParameter,
                        Type = PageElement.InputFieldType.Text
                    };
                    plicscomSerialnumberParameter.PropertyList.Add(new ElementPropertyConst
                    {
                        Name = "Label",
                        ConstValue = Dictionary.Text("1099")
                    });
                    pagePlicscomVersion.PageElements.Add(plicscomSerialnumberParameter);
                }
            }
        }

        /// <summary>
        /// Adapts the passed transaction, parameter and page lists for the App. It disables
        /// commands, sets download order, resets flags, attaches method hooks and changes pages.
        /// Each patch first looks up its target by name and does nothing when the target is
        /// missing, so device descriptions without a given entry pass through unchanged.
        /// </summary>
        private void SpecialP3ParameterPatchesForApp (Transactions transactionList, Parameters parameterList, Pages pages)
        {
            // Deactivation of transaction that aren't used in the App
            var removeTransactions = new string[] {
                "Level_SimulationHeight", "Level_SimulationLinPercent", "Level_SimulationPercent", "Level_SimulationPhysical", "Level_SimulationReliability",
                "Simulation_Temperature", "MainCurrentOutput_Simulation",
                "SecondCurrentOutput_Simulation", "FF_FB1_Simulate", "FF_FB2_Simulate", "FF_FB3_Simulate", "PA_FB1_Simulate", "PA_FB2_Simulate", "PA_FB3_Simulate",
                "SimulationPhysical", "Interface_SimulationLinPercent", "Interface_SimulationPercent", "Interface_SimulationPhysical", "Simulation_LayerThickness",
                "SimulationSensorPressureValue", "SimulationSensorStaticPressureValue", "SimulationSensorTemperatureValue", "Simulation_ElectronicTemperature",
                "SimulationDensityValue", "SimulationDifferentialPressure", "SimulationFlow", "SimulationLinPercent", "SimulationPercent"
            };
            // These transactions stay in the list. Only IsCommand is set to false, and names that
            // are not found are skipped.
            foreach (var name in removeTransactions)
            {
                var transaction = transactionList.Items.GetItemByName(name);
                if (transaction != null) transaction.IsCommand = false;
            }

            // Some parameters must be downloaded very first. Patch them to "-20" to be sure they are at the beginning of the param list.
            var param = parameterList.Items.GetItemByName("ApplicationConfigPressure_ActiveApplication");
            // DownloadOrder -20 is added only when the parameter has no DownloadOrder property. An
            // existing value, whatever it is, is left as it is.
            if (param != null)
            {
                var order = param.PropertyList.GetItemByName("DownloadOrder");
                if (order == null)
                {
                    param.PropertyList.Add(new ElementPropertyConst()
                    {
                        Name = "DownloadOrder",
                        ConstValue = "-20",
                        ReturnType = AttributeReturnTypes.tInt
                    });
                }
            }

            // Patch SimulationHeight to occur last. Patch to DownloadOrder=20 (is also after SimulationWantedPercent which in an INIT var).
            param = parameterList.Items.GetItemByName("Sensorlength_ResetValueBehaelterhoehe");
            // Same pattern with DownloadOrder 20. With the -20 above, the two parameters sit at
            // opposite ends of the download order.
            if (param != null)
            {
                var order = param.PropertyList.GetItemByName("DownloadOrder");
                if (order == null)
                {
                    param.PropertyList.Add(new ElementPropertyConst()
                    {
                        Name = "DownloadOrder",
                        ConstValue = "20",
                        ReturnType = AttributeReturnTypes.tInt
                    });
                }
            }


            // PA_PB_DeviceAddress_Data hasn't a Writeprotect and shows the address zero (which is wrong) after reading. Maybe can be removed with the next DD version update.
            param = parameterList.Items.GetItemByName("PA_PB_DeviceAddress_Data");
            // ReadOnly is set to "0" only when it exists as a constant property. If it is a method
            // property, the as-cast yields null and nothing changes.
            if (param != null)
            {
                var writeProtect = param.PropertyList.GetItemByName("ReadOnly") as ElementPropertyConst;
                if (writeProtect != null)
                {
                    writeProtect.ConstValue = "0";
                }
            }

            // No need to write date and time automatically
            List<string> realTimeClockParameters = new List<string>() { "RealTimeClockTime", "RealTimeClockDate" };
            // Each clock parameter gets a DownloadException method property that calls
            // DownloadRealTimeClock. A parameter that already has any DownloadException property,
            // constant or method, is not touched.
            foreach (var paraName in realTimeClockParameters)
            {
                param = parameterList.Items.GetItemByName(paraName);
                if (param != null)
                {
                    var property = param.PropertyList.GetItemByName("DownloadException");
                    if (property == null)
                    {
                        param.PropertyList.Add(new ElementPropertyMethod()
                        {
                            Name = "DownloadException",
                            Function = "DownloadRealTimeClock",
                            ReturnType = AttributeReturnTypes.tBool
                        });
                    }
                }
            }

            // DeviceRev doesn't write back
            param = parameterList.Items.GetItemByName("DeviceRev");
            // Sets UploadException to "0", but only when it is a constant property.
            if (param != null)
            {
                var readThreadException = param.PropertyList.GetItemByName("UploadException") as ElementPropertyConst;
                if (readThreadException != null)
                {
                    readThreadException.ConstValue = "0";
                }
            }

            // HartAddress has no write protect
            param = parameterList.Items.GetItemByName("HartAddress");
            // The three HartAddress patches are independent. The DownloadException and ReadOnly
            // constants are set to "0" when present, and a PostEditAction calling
            // PostEditHartAddress is added when no method-typed PostEditAction exists.
            if (param != null)
            {
                var disableDownload = param.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
                if (disableDownload != null)
                {
                    disableDownload.ConstValue = "0";
                }

                var writeProtect = param.PropertyList.GetItemByName("ReadOnly") as ElementPropertyConst;
                if (writeProtect != null)
                {
                    writeProtect.ConstValue = "0";
                }

                var postEditAction = param.PropertyList.GetItemByName("PostEditAction") as ElementPropertyMethod;
                if (postEditAction == null)
                {
                    postEditAction = new ElementPropertyMethod
                    {
                        Name = "PostEditAction",
                        Function = "PostEditHartAddress",
                        ReturnType = AttributeReturnTypes.tUndefined
                    };
                    param.PropertyList.Add(postEditAction);
                }
            }

            // LoopCurrentMode shall communicate
            param = parameterList.Items.GetItemByName("LoopCurrentMode");
            // Sets both the DownloadException and ReadOnly constants of LoopCurrentMode to "0",
            // each only when it is present as a constant property.
            if (param != null)
            {
                var disableDownload = param.PropertyList.GetItemByName("DownloadException") as ElementPropertyConst;
                if (disableDownload != null)
                {
                    disableDownload.ConstValue = "0";
                }
                var writeProtect = param.PropertyList.GetItemByName("ReadOnly") as ElementPropertyConst;
                if (writeProtect != null)
                {
                    writeProtect.ConstValue = "0";
                }
            }

            // SIL class "ParameterizationState_SIL_Active" has dymanic assignment (not avalible in App). Correct the dym var assignment so it won't call the dené method
            param = parameterList.Items.GetItemByName("ParameterizationState_SIL_Active");
            // Overwrites the Dynamic constant with "0"; a method-typed Dynamic property is left as
            // it is.
            if (param != null)
            {
                var dynTest = param.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                if (dynTest != null)
                {
                    dynTest.ConstValue = "0";
                }
            }

            // SIL class "ApprovalSil" has dymanic assignment (not avalible in App). Correct the dym var assignment so it won't call the dené method
            param = parameterList.Items.GetItemByName("ApprovalSil");
            // Same Dynamic change as above, plus the UploadException constant is reset to "0",
            // each applied only when present as a constant property.
            if (param != null)
            {
                var dynTest = param.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                if (dynTest != null)
                {
                    dynTest.ConstValue = "0";
                }
                var readThreadException = param.PropertyList.GetItemByName("UploadException") as ElementPropertyConst;
                if (readThreadException != null)
                {
                    readThreadException.ConstValue = "0";
                }
            }

            // Laboratory puffer refesh can come too early (see M49)
            var labTransaction = transactionList.Items.GetItemByName("ApplicationLaboratory") as VvoG3Transaction;
            // The flag is set only when the transaction is a VvoG3Transaction. A transaction of
            // another type with this name is left unchanged.
            if(labTransaction != null)
            {
                labTransaction.CommunicateSeparately = true;
            }

            // Add documentationKey
            var devMemoryPage = pages.getPageByName("DeviceMemory");
            // Adds the DocumentationPage constant "90_D" to the DeviceMemory page only when the
            // page has no property of that name.
            if (devMemoryPage != null)
            {
                var docuKey = devMemoryPage.PropertyList.GetItemByName("DocumentationPage") as ElementPropertyConst;
                if (docuKey == null)
                {
                    devMemoryPage.PropertyList.Add(new ElementPropertyConst()
                    {
                        Name = "DocumentationPage",
                        ConstValue = "90_D",
                        ReturnType = AttributeReturnTypes.tBool
                    });
                }
            }

            // The remaining patches run only when Context.DeviceTypeId passes IsPuls6x of this
            // class or P3Functions.IsPuls2x. The deviceTypeId argument is not consulted here.
            if (IsPuls6x(Context.DeviceTypeId) || P3Functions.IsPuls2x(Context.DeviceTypeId))
            {

                Page page;
                // Linearization: Add Variables to UsedVariables without creating new instance data variables
                page = pages.getPageByName("Linearization");
                if (page != null)
                {
                    string[] variableNames = {        // the InstanceVariables must already be created within the method for the Qh tables
                          "Level_Scaling_MaxScaledValue"
                        , "Level_Scaling_MinScaledValue"
                        , "Level_Scaling_ScalingUnit"
                    };
                    // Names already present in UsedVariables are skipped, so repeated runs add no
                    // duplicates. DoNotCreateWhenNotExisting means no instance data variable is
                    // created here for a name that lacks one.
                    foreach (var name in variableNames)
                    {
                        UsedVariable var = page.UsedVariables.FirstOrDefault(i => i.Name == name);
                        if (var == null)
                        {
                            page.UsedVariables.Add(new UsedVariable(name, UsedVariable.enCreationType.DoNotCreateWhenNotExisting));
                        }
                    }
                }

                // LinAssist - remove parameter "ActualDistance" from display which is a duplication of "ActualDistanceOffset" on page Linearization/DiagnosisParameter
                // Empty
                page = pages.getPageByName("LinAssist_EmptyDistance");
                // Only the first element with ID "LinAssist_ActualDistance" is removed. Any
                // further element with the same ID would stay.
                if (page != null)
                {
                    var element = page.PageElements.FirstOrDefault(i => i.ID == "LinAssist_ActualDistance");
                    if (element != null)
                    {
                        page.PageElements.Remove(element);
                    }
                }
                // Empty for Puls2x
                page = pages.getPageByName("LinAssist_EmptyDistanceFlowQh");
                // The same removal for the Qh page variant. The two pages are checked separately,
                // so either one, both or neither may be present.
                if (page != null)
                {
                    var element = page.PageElements.FirstOrDefault(i => i.ID == "LinAssist_ActualDistance");
                    if (element != null)
                    {
                        page.PageElements.Remove(element);
                    }
                }

            }
        }
    }
}
