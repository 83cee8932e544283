/*
 * Adjusts a loaded set of device transactions and parameters so they match particular device types
 * and platforms. It renames which parameter a transaction content reads into, changes data types,
 * lengths and property values, and removes or adds transactions and parameters. Items are looked
 * up by name, by content parameter name or by index, and most corrections are skipped when the
 * looked-up item is missing. The authentication transactions, the bar graph dummy parameters and
 * the echo curve data entry are added without any such lookup. GetEchoCurveReadTransaction finds
 * the echo curve transaction both before and after AddSpecialP3Transactions has renamed its first
 * content.
 */
using System;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
	public partial class DeviceDataModel : IDiagnosis
	{
		/// <summary>
		/// Drops the three bar graph display transactions, then gives each of six DisplayViewAb
		/// transactions its own string dummy parameter, linked both ways: the transaction's last
		/// content points at the parameter, and the parameter's TransactionName property points
		/// back at the transaction.
		/// </summary>
		private void CorrectMetTransactions(Transactions transactionList, Parameters parameterList)
		{
			Transaction transaction;
			// Runs for i = 1, 2 and 3, giving DisplayView1BarGraph to DisplayView3BarGraph; names
			// that are not found are skipped.
			for (int i = 1; i <= 3; i++)
			{
				transaction = transactionList.Items.GetItemByName("DisplayView" + i + "BarGraph");
				if (transaction != null)
				{
					transactionList.Items.Remove(transaction);
				}
			}

			int[] array = new int[] { 19, 20, 22, 23, 25, 26 };
			foreach (int j in array)
			{
				// For j = 19 the name is DisplayViewBarGraph_Dummy19, and it is paired with the
				// transaction DisplayViewAb19.
				string text = "DisplayViewBarGraph_Dummy" + j;
				transaction = transactionList.Items.GetItemByName("DisplayViewAb" + j);
				if (transaction != null)
				{
					// Only the last content entry is redirected. Last throws on an empty Content
					// array, so a found transaction needs at least one entry.
					TransactionContent transactionContent = transaction.Content.Last();
					transactionContent.ParameterName = text;
				}

				// The parameter is created for every j, whether or not the matching transaction
				// was found.
				Parameter parameter = new Parameter
				{
					Name = text,
					DtmDataType = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataTypes.String,
					PropertyList =
					{
						new ElementPropertyConst
						{
							Name = "Default",
							ConstValue = "0"
						},
						new ElementPropertyConst
						{
							Name = "TransactionName",
							ConstValue = "DisplayViewAb" + j
						}
					}
				};
				ParameterList.Items.Add(parameter);
			}
		}

		private void P2ParameterCorrections(Transactions transactionList, Parameters parameterList, string deviceTypeId, string plattform)
		{
			Transaction transaction = transactionList.Items.GetItemByName("TemperatureWell");
			Transaction transaction2 = transactionList.Items.GetItemByName("Temperature");
			// Both temperature transactions must exist. For device type "51150" the first content
			// of Temperature is pointed at TemperatureBar; for any other type the first content of
			// TemperatureWell is pointed at the parameter of the same name.
			if (transaction != null && transaction2 != null)
			{
				if (deviceTypeId == "51150")
				{
					transaction2.Content[0].ParameterName = "TemperatureBar";
				}
				else
				{
					transaction.Content[0].ParameterName = "TemperatureWell";
				}
			}

			Transaction transaction3 = transactionList.Items.GetItemByName("WeighCalibrationPointDate");
			if (transaction3 != null)
			{
				// The calibration date is read as an octet string of six bytes.
				transaction3.Content[0].DataType = VvoTransaction.VVODataTypes.OctetString;
				transaction3.Content[0].ArrayLength = 6;
			}

			Parameter parameter = parameterList.Items.GetItemByName("HartAddress");
			// The pattern match also fails when ReadOnly exists but is not an
			// ElementPropertyConst, and the property is then left in place.
			if (parameter != null && parameter.PropertyList.GetItemByName("ReadOnly") is ElementPropertyConst elementPropertyConst)
			{
				parameter.PropertyList.Remove(elementPropertyConst);
			}

			if (IsMetV2(Context.DeviceTypeId) || IsDis82(Context.DeviceTypeId))
			{
				// Both the parameter and an ElementPropertyConst named UploadException must exist
				// before the value is set to "0".
				if (parameterList.Items.GetItemByName("ChangeCounterSb") is Parameter parameter2 && parameter2.PropertyList.GetItemByName("UploadException") is ElementPropertyConst elementPropertyConst2)
				{
					elementPropertyConst2.ConstValue = "0";
				}
			}

			if (IsProtrac(Context.DeviceTypeId))
			{
				// Runs through parts 1 to 16 of the linearization comment and marks each one it
				// finds as not a command.
				for (int i = 1; i <= 16; i++)
				{
					transaction3 = transactionList.Items.GetItemByName("LinearizationComment_part" + i);
					if (transaction3 != null)
					{
						transaction3.IsCommand = false;
					}
				}
			}

			// The tooltip change applies only when the platform string is exactly "P2". An
			// existing TooltipId constant is overwritten; otherwise a new string constant is
			// added.
			if (plattform == "P2")
			{
				Parameter parameter3 = parameterList.Items.GetItemByName("ApprovalSil");
				if (parameter3 != null)
				{
					if (parameter3.PropertyList.GetItemByName("TooltipId") is ElementPropertyConst attribute)
					{
						attribute.ConstValue = "AuthorX_sId_230606_134120";
					}
					else
					{
						parameter3.PropertyList.Add(new ElementPropertyConst
						{
							Name = "TooltipId",
							ReturnType = AttributeReturnTypes.tString,
							ConstValue = "AuthorX_sId_230606_134120"
						});
					}
				}
			}
		}

		/// <summary>
		/// Appends twelve fixed transactions for authentication, advertising decryption and BLE
		/// encryption. There is no check for existing entries, so a second call adds them again.
		/// Each content's parameter name is the transaction name followed by a field name, and for
		/// octet strings ArrayLength gives the byte count.
		/// </summary>
		private void AddAuthenticationTransactions(Transactions transactionList)
		{
			VvoG3Transaction vvoG3Transaction = new VvoG3Transaction
			{
				Index = 50,
				Name = "AuthenticationState",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[5]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationState.TimeAvailability",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					},
					new TransactionContent
					{
						ParameterName = "AuthenticationState.TimeToNextAuthentication",
						DataType = VvoTransaction.VVODataTypes.Unsigned32
					},
					new TransactionContent
					{
						ParameterName = "AuthenticationState.UsernameNecessary",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					},
					new TransactionContent
					{
						ParameterName = "AuthenticationState.AuthenticationRequired",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					},
					new TransactionContent
					{
						ParameterName = "AuthenticationState.AccessCodeFormat",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 51,
				Name = "AuthenticationInit",
				Handling = Transaction.HandlingType.Write,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationInit.RandomNumberGui",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 28
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 52,
				Name = "AuthenticationGetRandomNumber",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationGetRandomNumber.RandomNumberDevice",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 28
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 53,
				Name = "AuthenticationEvaluate",
				Handling = Transaction.HandlingType.Write,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationEvaluate.HashPinGui",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 32
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			// Index 55 is added before index 54, so list order follows the Add calls, not the
			// indices.
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 55,
				Name = "AuthenticationEmergencyEvaluate",
				Handling = Transaction.HandlingType.Write,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationEmergencyEvaluate.HashPinGui",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 32
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 54,
				Name = "AuthenticationResult",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[2]
				{
					new TransactionContent
					{
						ParameterName = "AuthenticationResult.AuthenticationResult",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					},
					new TransactionContent
					{
						ParameterName = "AuthenticationResult.Reason",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 57,
				Name = "AdvertisingDecryptionDataRequest",
				Handling = Transaction.HandlingType.Write,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AdvertisingDecryptionDataRequest.Request",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 58,
				Name = "AdvertisingDecryptionDataRequestStatus",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "AdvertisingDecryptionDataRequestStatus.Status",
						DataType = VvoTransaction.VVODataTypes.BooleanT
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 59,
				Name = "AdvertisingDecryptionData",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[2]
				{
					new TransactionContent
					{
						ParameterName = "AdvertisingDecryptionData.InitialValue",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 16
					},
					new TransactionContent
					{
						ParameterName = "AdvertisingDecryptionData.DecryptionData",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 32
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 73,
				Name = "BleEncryptionDataRequest",
				Handling = Transaction.HandlingType.Write,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						ParameterName = "BleEncryptionDataRequest.DecryptionRandomNumber",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 8
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 74,
				Name = "BleEncryptionDataRequestStatus",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[1]
				{
					new TransactionContent
					{
						// ArrayLength is set to 0 here, unlike the other boolean entries, which
						// leave it at its default.
						ParameterName = "BleEncryptionDataRequestStatus.Status",
						DataType = VvoTransaction.VVODataTypes.BooleanT,
						ArrayLength = 0
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
			vvoG3Transaction = new VvoG3Transaction
			{
				Index = 75,
				Name = "BleEncryptionData",
				Handling = Transaction.HandlingType.Read,
				Content = new TransactionContent[2]
				{
					new TransactionContent
					{
						ParameterName = "BleEncryptionData.InitialValue",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 16
					},
					new TransactionContent
					{
						ParameterName = "BleEncryptionData.EncryptionData",
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ArrayLength = 32
					}
				}
			};
			transactionList.Items.Add(vvoG3Transaction);
		}

		/// <summary>
		/// Links the _BluetoothPin parameter and the BluetoothAccessCode transaction in both
		/// directions, and does nothing if the parameter is missing.
		/// </summary>
		private void ConfigAccessProtectionParameters(Transactions transactionList, Parameters parameterList)
		{
			string str = "_BluetoothPin";
			Parameter parameter = parameterList.Items.GetItemByName(str);
			if (parameter != null)
			{
				string propname = "TransactionName";
				string accessCode = "BluetoothAccessCode";
				// The property is matched by name with FirstOrDefault. If the match is not an
				// ElementPropertyConst, a second property with the same name is added.
				if (parameter.PropertyList.FirstOrDefault((ElementProperty p) => p.Name == propname) is ElementPropertyConst elementPropertyConst)
				{
					elementPropertyConst.ConstValue = accessCode;
				}
				else
				{
					parameter.PropertyList.Add(new ElementPropertyConst
					{
						Name = propname,
						ReturnType = AttributeReturnTypes.tString,
						ConstValue = accessCode
					});
				}

				Transaction transaction = transactionList.Items.GetItemByName("BluetoothAccessCode");
				if (transaction != null)
				{
					// Guards against a transaction with no content before its first entry is
					// redirected.
					if (transaction.Content.Length != 0)
					{
						transaction.Content[0].ParameterName = "_BluetoothPin";
					}
				}
			}
		}
		private void AddHartParameters(Transactions TransactionList, Parameters ParameterList)
		{
			// Find ResetConfigurationChangedFlag
			VvoG3Transaction vvoG3Transaction = null;
			// Stops at the first VvoG3Transaction whose Index is 60038. A non-VvoG3 item makes the
			// as cast null.
			foreach (Transaction Item in TransactionList.Items)
			{
				vvoG3Transaction = Item as VvoG3Transaction;
				if (vvoG3Transaction != null)
				{
					if (vvoG3Transaction.Index == 60038)
					{
						break;
					}

					// Clears the variable after a non-matching VvoG3Transaction, so it is null
					// after the loop unless a match caused the break.
					vvoG3Transaction = null;
				}
			}

			if (vvoG3Transaction != null)
			{
				// Handling becomes ReadWrite whenever the transaction is found, even if the
				// parameter below already exists.
				vvoG3Transaction.Handling = Transaction.HandlingType.ReadWrite;
				// The parameter is created and linked to the first content only once. If it
				// already exists, the content's parameter name is not touched.
				if (ParameterList.Items.GetItemByName("HART_ResetConfigurationChangedFlag_ConfigurationChangeCounter") == null)
				{
					Parameter parameter = new Parameter
					{
						Name = "HART_ResetConfigurationChangedFlag_ConfigurationChangeCounter",
						DtmDataType = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataTypes.Integer
					};
					vvoG3Transaction.Content[0].ParameterName = parameter.Name;
					ParameterList.Items.Add(parameter);
				}
			}
		}

		/// <summary>
		/// Turns the echo curve read transaction, found in the model's TransactionList, into two
		/// entries: the original first content, renamed to the packet number, followed by a 32-byte
		/// octet string holding the data.
		/// </summary>
		private void AddSpecialP3Transactions()
		{
			VvoG3Transaction echoCurveReadTransaction = GetEchoCurveReadTransaction(TransactionList);

			if (echoCurveReadTransaction != null)
			{
				TransactionContent transactionContent = echoCurveReadTransaction.Content[0];
				transactionContent.ParameterName = "EchoCurveRead_PacketNumber";
				// Replacing the array drops any content after the first. A second call finds the
				// transaction by its renamed content and rebuilds the same two entries, keeping
				// the existing first one.
				echoCurveReadTransaction.Content = new TransactionContent[2]
				{
					transactionContent,
					new TransactionContent
					{
						Version = 1,
						DataType = VvoTransaction.VVODataTypes.OctetString,
						ParameterName = "EchoCurveRead_Data",
						ArrayLength = 32
					}
				};
			}
		}

		/// <summary>
		/// Returns the Echo curve read transaction.
		/// </summary>
		internal static VvoG3Transaction GetEchoCurveReadTransaction(Transactions TransactionList)
		{
			// Tries the renamed content name first, then the original PacketNumber name, so the
			// lookup succeeds before and after AddSpecialP3Transactions.
			Transaction transaction = TransactionList.GetItemForContent("EchoCurveRead_PacketNumber");

			if (transaction == null)
			{
				transaction = TransactionList.GetItemForContent("PacketNumber");
			}

			// Returns null when no transaction is found or when the one found is not a
			// VvoG3Transaction.
			return transaction as VvoG3Transaction;
		}
	}
}
