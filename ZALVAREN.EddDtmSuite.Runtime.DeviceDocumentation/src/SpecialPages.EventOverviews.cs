/*
 * Builds an event-history table on a documentation page from an EventHistory. Each method first
 * adds a last-update parameter, then creates a "Parameter" element that wraps a "Table" with six
 * "Column" elements. Each event item becomes six strings, inserted into parallel ArrayLists so the
 * rows are ordered newest first. The lists are then turned into numbered row parameters under each
 * column, and the tree is attached to parentPage. The P+3 method picks its function set from the
 * context namespace and handles status, parameter and security items; the ProTrac method always
 * uses ProTracFunctions and handles only status and parameter items. Both increment the shared
 * iErrorOverviewCounter so each table gets a distinct name.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
	public partial class SpecialPages
	{
		#region member operations

		/// <summary>
		/// Generate event history page for P+3 pages
		/// </summary>
		/// <param name = "tableHeadline">headline of the table</param>
		protected void GenerateEventOverviewP3(EventHistory evh, string tableHeadline, SXmlElement parentPage)
		{
			#region last update time for event list

			// A LastUpdate of 0 counts as never updated, and "--" is shown instead of the
			// formatted time; either way the lastUpdate parameter is added to the page before the
			// table.
			if (evh.LastUpdate != 0)
				AddParameter("lastUpdate", dictionary.Text("devA_sId_340"), evh.LastUpdateString, parentPage);
			else
				AddParameter("lastUpdate", dictionary.Text("devA_sId_340"), "--", parentPage);

			#endregion last update time for event list

			#region table for event list

			SXmlElement table = new SXmlElement("Parameter");

			// Post-increment: the name uses the counter's current value, for example
			// ErrorOverview0 when the counter is 0, and leaves it at 1 for the next table built by
			// either method.
			Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++, table);
			Documentation.AddAttribute("Text", tableHeadline, table);
			Documentation.AddAttribute("Visible", true.ToString(), table);
			Documentation.AddAttribute("Synchronized", true.ToString(), table);

			// Inner table element; the columns below are filled with rows in the second loop and
			// attached to it only after all rows exist.
			SXmlElement ddtTable = new SXmlElement("Table");
			Documentation.AddAttribute("Name", "EchoDataTable", ddtTable);
			Documentation.AddAttribute("Visible", true.ToString(), ddtTable);

			// The column elements are created first so the row loop can append one Parameter per
			// event to each of them.
			SXmlElement ddtColumnStatusId = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "StatusId", ddtColumnStatusId);
			// message: state
			Documentation.AddAttribute("Text", dictionary.Text("3606"), ddtColumnStatusId);

			SXmlElement ddtColumnTime = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "DateTime", ddtColumnTime);
			// message: time
			Documentation.AddAttribute("Text", dictionary.Text("devB_sId_137"), ddtColumnTime);

			SXmlElement ddtColumnZust = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "Zustand", ddtColumnZust);
			// message: status
			Documentation.AddAttribute("Text", dictionary.Text("3854"), ddtColumnZust);

			SXmlElement ddtColumnType = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "EventType", ddtColumnType);
			// message: event type
			Documentation.AddAttribute("Text", dictionary.Text("6435"), ddtColumnType);

			SXmlElement ddtColumnDescr = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "EventDescr", ddtColumnDescr);
			// message: event description
			Documentation.AddAttribute("Text", dictionary.Text("devC_sId_181"), ddtColumnDescr);

			SXmlElement ddtColumnStatusExt = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "StatusExt", ddtColumnStatusExt);
			Documentation.AddAttribute("Text", dictionary.Text("devB_sId_434"), ddtColumnStatusExt);

			// The function set is resolved from the context namespace; the concrete type
			// (P3Functions or ProTracFunctions) decides how parameter items are labelled further
			// down.
			DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			// One method argument is built once and passed to every lookup in the loop, so all
			// rows are resolved against the same device data, dictionary and parameter list.
			DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			// The transaction list and unit list are created once per table and shared by all
			// parameter-item lookups in this call.
			Transactions transactionList = new Transactions();
			UnitList unitList = new UnitList(3);

			// These lists must stay aligned: the entries at index k in all seven lists belong to
			// the same event. sortDateList holds DateTime values and only steers where each new
			// row is inserted.
			ArrayList statusIdList = new ArrayList();
			ArrayList dateTimeList = new ArrayList();
			ArrayList zustandList = new ArrayList();
			ArrayList eventTypeList = new ArrayList();
			ArrayList eventDescrList = new ArrayList();
			ArrayList statusExtList = new ArrayList();
			ArrayList sortDateList = new ArrayList();

			// The three type tests are separate ifs; an item that matches none of them adds no
			// row, so the row count can be smaller than evh.Count.
			for (int i = 0; i < evh.Count; i++)
			{
				// Status items keep "OK" unless the device NAMUR text below is non-empty.
				string statusId = "OK";
				if (evh[i] is EventHistoryStatusItem)
				{
					EventHistoryStatusItem ehsi = evh[i] as EventHistoryStatusItem;
					// Non-empty NAMUR text for the device status replaces the default "OK" in the
					// first column.
					string statusText = functions.NamurStatusText(methodArgument, ehsi.DeviceNamur.ToString());
					if (statusText != "")
						statusId = statusText;

					// The event's NAMUR text, when present, is appended in parentheses, so a
					// description "D" with NAMUR text "N" becomes "D (N)".
					string eventDescr = functions.GetStatusId(methodArgument, ehsi.EventZalvarenCode, ehsi.EventNamur);
					string namurText = functions.NamurStatusText(methodArgument, ehsi.EventNamur.ToString());
					if (namurText != "")
						eventDescr += " (" + namurText + ")";

					// Insertion sort, newest first: the new row goes before the first stored date
					// that is earlier than its own, or at the end if none is. Example: stored
					// [10:00, 08:00] and new 09:00 gives index 1 and [10:00, 09:00, 08:00].
					// Because the comparison is strict, equal timestamps keep their input order.
					int newIndex = sortDateList.Count;
					for (int j = 0; j < sortDateList.Count; j++)
					{
						if ((DateTime)sortDateList[j] < ehsi.EventDateTime)
						{
							newIndex = j;
							break;
						}
					}
					// The date is inserted first, and then the same index is used for all six
					// value lists; skipping any one of these inserts would shift every later row
					// in that column.
					sortDateList.Insert(newIndex, ehsi.EventDateTime);

					statusIdList.Insert(newIndex, statusId);
					dateTimeList.Insert(newIndex, ehsi.EventDateTimeString);
					eventTypeList.Insert(newIndex, ehsi.EventTypeString(methodArgument));
					eventDescrList.Insert(newIndex, eventDescr);
					zustandList.Insert(newIndex, functions.GetStatusText(methodArgument, ehsi.EventZalvarenCode));
					// The extended-status column receives the service code as its plain ToString
					// text.
					statusExtList.Insert(newIndex, ehsi.EventZalvarenService.ToString());
				}
				if (evh[i] is EventHistoryParameterItem)
				{
					EventHistoryParameterItem ehpi = evh[i] as EventHistoryParameterItem;
					// Parameter items use fixed dictionary texts for the status and event type
					// instead of device data.
					statusId = dictionary.Text("devB_sId_30");
					string eventType = dictionary.Text("devB_sId_487");
					string parameterName = "";
					// BusId selects the dictionary text for the device area that the parameter
					// belongs to; several ids share one text, and an unlisted id leaves the text
					// empty.
					switch (ehpi.BusId)
					{
						// Haupt-Elektronik
						case 1:
						case 6:
						case 14:
							parameterName = methodArgument.Dictionary.Text("devB_sId_484");
							break;
						// Sensor
						case 2:
						case 3:
						case 4:
						case 7:
						case 9:
						case 10:
						case 11:
						case 15:
							parameterName = methodArgument.Dictionary.Text("devB_sId_483");
							break;
						// Interface
						case 5:
							parameterName = methodArgument.Dictionary.Text("devB_sId_485");
							break;
						// HMI
						case 8:
							parameterName = methodArgument.Dictionary.Text("devB_sId_486");
							break;
                        // TID-Channel
                        case 12:
                            parameterName = methodArgument.Dictionary.Text("DevC_sId_160629_081810");
                            break;
						case 13:
                        case 16:
                            parameterName = methodArgument.Dictionary.Text("DevD_sId_210225_160614");
							break;
						case 17:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_220321_091504");
							break;
						case 18:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_220428_120206");
							break;
						case 19:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_221213_151831");
							break;
						default:
							parameterName = "";
							break;
					}
					string name = "";
					string data = "";

					// Label and value lookup depend on the concrete function set: P3Functions is
					// keyed by SubIndex and ProTracFunctions by Vvo2Index. If the set is neither
					// type, name and data stay empty strings.
					if (functions is P3Functions)
                    {
						name = (functions as P3Functions).GetEventListParameterLabel(methodArgument, ehpi.Index, ehpi.SubIndex, transactionList, labelsList);
						data = (functions as P3Functions).GetEventListParameterValue(methodArgument, ehpi, transactionList, labelsList, enumList, unitList);
					}
					else if (functions is ProTracFunctions)
					{
						name = (functions as ProTracFunctions).GetEventListParameterLabel(methodArgument, ehpi.Index, ehpi.Vvo2Index, transactionList, labelsList);
						data = (functions as ProTracFunctions).GetEventListParameterValue(methodArgument, ehpi, transactionList, labelsList, enumList, unitList);
					}

					// The same newest-first insertion as for status items, so status, parameter
					// and security rows end up interleaved in a single time order.
					int newIndex = sortDateList.Count;
					for (int j = 0; j < sortDateList.Count; j++)
					{
						if ((DateTime)sortDateList[j] < ehpi.EventDateTime)
						{
							newIndex = j;
							break;
						}
					}
					sortDateList.Insert(newIndex, ehpi.EventDateTime);
					
					statusIdList.Insert(newIndex, statusId);
					dateTimeList.Insert(newIndex, ehpi.EventDateTimeString);
					eventTypeList.Insert(newIndex, eventType);
					eventDescrList.Insert(newIndex, parameterName);
					zustandList.Insert(newIndex, name);
					statusExtList.Insert(newIndex, data);
				}
				// Security items carry no event type, so that slot is an empty string; the
				// description slot holds who changed the item.
				if (evh[i] is EventHistorySecurityItem)
                {
					EventHistorySecurityItem ehsei = evh[i] as EventHistorySecurityItem;
					statusId = dictionary.Text("DevD_sId_211124_142605");
					string eventType = "";
					string parameterName = ehsei.EventItemChangedBy(methodArgument);
					string name = ehsei.GetEventType(methodArgument);
					string data = ehsei.GetEventState(methodArgument);

					// The same newest-first position search keeps security rows in the shared time
					// order.
					int newIndex = sortDateList.Count;
					for (int j = 0; j < sortDateList.Count; j++)
					{
						if ((DateTime)sortDateList[j] < ehsei.EventDateTime)
						{
							newIndex = j;
							break;
						}
					}
					sortDateList.Insert(newIndex, ehsei.EventDateTime);
					
					statusIdList.Insert(newIndex, statusId);
					dateTimeList.Insert(newIndex, ehsei.EventDateTimeString);
					eventTypeList.Insert(newIndex, eventType);
					eventDescrList.Insert(newIndex, parameterName);
					zustandList.Insert(newIndex, name);
					statusExtList.Insert(newIndex, data);
				}
			}

			// One row per stored event. Row numbers are 1-based and appear both in the Name suffix
			// and in Text; for example, the third row gets Name "StatusId3" and Text "3".
			for (int i = 0; i < sortDateList.Count; i++)
			{
				SXmlElement ddtParameter;

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "StatusId" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				// The cast to string holds because every value inserted into these lists above is
				// a string.
				Documentation.AddAttribute("Value", (string)statusIdList[i], ddtParameter);
				ddtColumnStatusId.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "DateTime" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)dateTimeList[i], ddtParameter);
				ddtColumnTime.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "Zust" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)eventTypeList[i], ddtParameter);
				ddtColumnZust.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "EventType" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)eventDescrList[i], ddtParameter);
				ddtColumnType.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "EventDescr" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)zustandList[i], ddtParameter);
				ddtColumnDescr.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "StatusExt" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)statusExtList[i], ddtParameter);
				ddtColumnStatusExt.AddElement(ddtParameter);
			}

			// The columns are appended in a fixed order that sets the column order of the
			// generated table.
			ddtTable.AddElement(ddtColumnStatusId);
			ddtTable.AddElement(ddtColumnTime);
			ddtTable.AddElement(ddtColumnZust);
			ddtTable.AddElement(ddtColumnType);
			ddtTable.AddElement(ddtColumnDescr);
			ddtTable.AddElement(ddtColumnStatusExt);

			table.AddElement(ddtTable);

			// The table is added after the lastUpdate parameter, so the page shows the update time
			// above the table.
			parentPage.AddElement(table);

			#endregion table for event list
		}


		/// <summary>
		/// Generate event history page for ProTrac pages
		/// </summary>
		/// <param name="tableHeadline">headline of the table</param>
		protected void GenerateEventOverviewProTrac(EventHistory evh, string tableHeadline, SXmlElement parentPage)
		{
			#region last update time for event list

			// Same handling as the P+3 method: a LastUpdate of 0 is shown as "--".
			if (evh.LastUpdate != 0)
				AddParameter("lastUpdate", dictionary.Text("devA_sId_340"), evh.LastUpdateString, parentPage);
			else
				AddParameter("lastUpdate", dictionary.Text("devA_sId_340"), "--", parentPage);

			#endregion last update time for event list

			#region table for event list

			SXmlElement table = new SXmlElement("Parameter");

			// Shares the post-incremented counter with the P+3 method, so tables from both methods
			// still get distinct names.
			Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++, table);
			Documentation.AddAttribute("Text", tableHeadline, table);
			Documentation.AddAttribute("Visible", true.ToString(), table);
			Documentation.AddAttribute("Synchronized", true.ToString(), table);

			SXmlElement ddtTable = new SXmlElement("Table");
			Documentation.AddAttribute("Name", "EchoDataTable", ddtTable);
			Documentation.AddAttribute("Visible", true.ToString(), ddtTable);

			SXmlElement ddtColumnStatusId = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "StatusId", ddtColumnStatusId);
			// message: state
			Documentation.AddAttribute("Text", dictionary.Text("3606"), ddtColumnStatusId);

			SXmlElement ddtColumnTime = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "DateTime", ddtColumnTime);
			// message: time
			Documentation.AddAttribute("Text", dictionary.Text("devB_sId_137"), ddtColumnTime);

			SXmlElement ddtColumnZust = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "Zustand", ddtColumnZust);
			// message: status
			Documentation.AddAttribute("Text", dictionary.Text("3854"), ddtColumnZust);

			SXmlElement ddtColumnType = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "EventType", ddtColumnType);
			// message: event type
			Documentation.AddAttribute("Text", dictionary.Text("6435"), ddtColumnType);

			SXmlElement ddtColumnDescr = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "EventDescr", ddtColumnDescr);
			// message: event description
			Documentation.AddAttribute("Text", dictionary.Text("devC_sId_181"), ddtColumnDescr);

			SXmlElement ddtColumnStatusExt = new SXmlElement("Column");
			Documentation.AddAttribute("Name", "StatusExt", ddtColumnStatusExt);
			Documentation.AddAttribute("Text", dictionary.Text("devB_sId_434"), ddtColumnStatusExt);

			// Created directly rather than resolved from the context namespace, so ProTrac label
			// and value lookups are always used here.
			ProTracFunctions functions = new ProTracFunctions();
			// As in the P+3 method, one argument, transaction list and unit list are shared by
			// every lookup for this table.
			DtmMethodArgument methodArgument = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			Transactions transactionList = new Transactions();
			UnitList unitList = new UnitList(3);

			ArrayList statusIdList = new ArrayList();
			ArrayList dateTimeList = new ArrayList();
			ArrayList zustandList = new ArrayList();
			ArrayList eventTypeList = new ArrayList();
			ArrayList eventDescrList = new ArrayList();
			ArrayList statusExtList = new ArrayList();
			ArrayList sortDateList = new ArrayList();

			// Only status and parameter items are matched below; security items and any other type
			// produce no row in this table.
			for (int i = 0; i < evh.Count; i++)
			{
				string statusId = "OK";
				if (evh[i] is EventHistoryStatusItem)
				{
					EventHistoryStatusItem ehsi = evh[i] as EventHistoryStatusItem;
					string statusText = functions.NamurStatusText(methodArgument, ehsi.DeviceNamur.ToString());
					if (statusText != "")
						statusId = statusText;

					string eventDescr = functions.GetStatusId(methodArgument, ehsi.EventZalvarenCode, ehsi.EventNamur);
					string namurText = functions.NamurStatusText(methodArgument, ehsi.EventNamur.ToString());
					if (namurText != "")
						eventDescr += " (" + namurText + ")";

					// Newest-first insertion: the new row goes before the first stored date
					// earlier than its own, and ties keep their input order.
					int newIndex = sortDateList.Count;
					for (int j = 0; j < sortDateList.Count; j++)
					{
						if ((DateTime)sortDateList[j] < ehsi.EventDateTime)
						{
							newIndex = j;
							break;
						}
					}
					sortDateList.Insert(newIndex, ehsi.EventDateTime);

					statusIdList.Insert(newIndex, statusId);
					dateTimeList.Insert(newIndex, ehsi.EventDateTimeString);
					eventTypeList.Insert(newIndex, ehsi.EventTypeString(methodArgument));
					eventDescrList.Insert(newIndex, eventDescr);
					zustandList.Insert(newIndex, functions.GetStatusText(methodArgument, ehsi.EventZalvarenCode));
					statusExtList.Insert(newIndex, ehsi.EventZalvarenService.ToString());
				}
				if (evh[i] is EventHistoryParameterItem)
				{
					EventHistoryParameterItem ehpi = evh[i] as EventHistoryParameterItem;
					statusId = dictionary.Text("devB_sId_30");
					string eventType = dictionary.Text("devB_sId_487");
					string parameterName = "";
					// The same BusId-to-area mapping as in the P+3 method; an unlisted id gives an
					// empty description.
					switch (ehpi.BusId)
					{
						// Haupt-Elektronik
						case 1:
						case 6:
						case 14:
							parameterName = methodArgument.Dictionary.Text("devB_sId_484");
							break;
						// Sensor
						case 2:
						case 3:
						case 4:
						case 7:
						case 9:
						case 10:
						case 11:
						case 15:
							parameterName = methodArgument.Dictionary.Text("devB_sId_483");
							break;
						// Interface
						case 5:
							parameterName = methodArgument.Dictionary.Text("devB_sId_485");
							break;
						// HMI
						case 8:
							parameterName = methodArgument.Dictionary.Text("devB_sId_486");
							break;
                        // TID-Channel
                        case 12:
                            parameterName = methodArgument.Dictionary.Text("DevC_sId_160629_081810");
                            break;
						case 13:
                        case 16:
                            parameterName = methodArgument.Dictionary.Text("DevD_sId_210225_160614");
							break;
						case 17:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_220321_091504");
							break;
						case 18:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_220428_120206");
							break;
						case 19:
							parameterName = methodArgument.Dictionary.Text("DevD_sId_221213_151831");
							break;
						default:
							parameterName = "";
							break;
					}

					string name = "";
					string data = "";

					// The ProTrac lookup uses Vvo2Index instead of SubIndex to find the parameter
					// label.
					name = functions.GetEventListParameterLabel(methodArgument, ehpi.Index, ehpi.Vvo2Index, transactionList, labelsList);
					data = functions.GetEventListParameterValue(methodArgument, ehpi, transactionList, labelsList, enumList, unitList);

					// The position search runs over every row already stored, so the total cost
					// grows with the square of the number of events.
					int newIndex = sortDateList.Count;
					for (int j = 0; j < sortDateList.Count; j++)
					{
						if ((DateTime)sortDateList[j] < ehpi.EventDateTime)
						{
							newIndex = j;
							break;
						}
					}
					// The date and the six values are inserted at the same index to keep the
					// parallel lists aligned.
					sortDateList.Insert(newIndex, ehpi.EventDateTime);

					statusIdList.Insert(newIndex, statusId);
					dateTimeList.Insert(newIndex, ehpi.EventDateTimeString);
					eventTypeList.Insert(newIndex, eventType);
					eventDescrList.Insert(newIndex, parameterName);
					zustandList.Insert(newIndex, name);
					statusExtList.Insert(newIndex, data);
				}
			}

			// The rows are written from the sorted lists with 1-based numbering, the same way as
			// in the P+3 method.
			for (int i = 0; i < sortDateList.Count; i++)
			{
				SXmlElement ddtParameter;

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "StatusId" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)statusIdList[i], ddtParameter);
				ddtColumnStatusId.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "DateTime" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)dateTimeList[i], ddtParameter);
				ddtColumnTime.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "Zust" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)eventTypeList[i], ddtParameter);
				ddtColumnZust.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "EventType" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)eventDescrList[i], ddtParameter);
				ddtColumnType.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "EventDescr" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)zustandList[i], ddtParameter);
				ddtColumnDescr.AddElement(ddtParameter);

				ddtParameter = new SXmlElement("Parameter");
				Documentation.AddAttribute("Name", "StatusExt" + (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Text", (i + 1).ToString(), ddtParameter);
				Documentation.AddAttribute("Value", (string)statusExtList[i], ddtParameter);
				ddtColumnStatusExt.AddElement(ddtParameter);
			}

			// Fixed column order, identical to the P+3 table.
			ddtTable.AddElement(ddtColumnStatusId);
			ddtTable.AddElement(ddtColumnTime);
			ddtTable.AddElement(ddtColumnZust);
			ddtTable.AddElement(ddtColumnType);
			ddtTable.AddElement(ddtColumnDescr);
			ddtTable.AddElement(ddtColumnStatusExt);

			table.AddElement(ddtTable);

			// The finished table follows the lastUpdate parameter on the page.
			parentPage.AddElement(table);

			#endregion table for event list
		}


		#endregion member operations
	}
}
