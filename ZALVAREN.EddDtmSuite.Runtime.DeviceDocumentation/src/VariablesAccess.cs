using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Text;

using DeviceDescription = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Variables = ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Static access to device data. SetEnv must run before any other member, and the values it
    /// sets are shared by every caller.
    /// </summary>
    public class VariablesAccess
    {
        private static DtmContext context;
        private static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        private static TextProvider dictionary;
        private static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters paramList;

        public static void SetEnv(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables dev, 
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters para, DtmContext cont, TextProvider dict)
        {
            context = cont;
            devData = dev;
            dictionary = dict;
            paramList = para;
        }

        /// <summary>
        /// Same result as GetText, but any exception, including one from calling it before SetEnv,
        /// gives an empty string instead.
        /// </summary>
        public static string GetName(string id)
        {
            string retval = "";
            try
            {
                DeviceDescription.Parameter para = paramList.Items.GetItemByName(id);
                if (null != para)
                {
                    // A LabelId is translated through the dictionary; if there is none, the raw
                    // Label property is used.
                    string labelid = (string)para.GetPropertyValue("LabelId", "");
                    if (labelid != "")
                        retval = dictionary.Text(labelid);
                    else
                        retval = (string)para.GetPropertyValue("Label", "");
                }
            }
            catch { }
            return retval;
        }

        /// <summary>
        /// Unlike GetName, this lets exceptions reach the caller.
        /// </summary>
        public static string GetText(string id)
        {
            string retval = "";
            DeviceDescription.Parameter para = paramList.Items.GetItemByName(id);
            if (null != para)
            {
                string labelid = (string)para.GetPropertyValue("LabelId", "");
                if (labelid != "")
                    retval = dictionary.Text(labelid);
                else
                    retval = (string)para.GetPropertyValue("Label", "");
            }

            return retval;
        }


        /// <summary>
        /// Holt den Integer-Wert der ersten INT-Instance der Variablen, kein Enum-Wert für Selektionsvariablen!
        /// Wird verwendet, um formatierte Erweiterte Parameter wie März-Schalter zu realisieren.
        /// </summary>
        public static int GetIntValue(string id)
        {
            // -1 means no block number is given, so the lookup is done by id alone.
            return GetIntValue(id, -1);
        }

        /// <summary>
        /// Holt den Integer-Wert der definierten INT-Instance der Variablen, kein Enum-Wert für Selektionsvariablen!
        /// Wird verwendet, um formatierte Erweiterte Parameter wie März-Schalter zu realisieren.
        /// </summary>
        public static int GetIntValue(string id, int BlockNo)
        {
            // A missing variable gives 0, which cannot be told apart from a real zero value.
            int retval = 0;
            Variables.InstanceVariable var = GetInstanceVariable(id, BlockNo);
            if (null != var)
                retval = var.ValueInt;
            return retval;
        }

        /// <summary>
        /// Holt den Double-Wert der ersten Double-Instance der Variablen, kein Enum-Wert für Selektionsvariablen!
        /// Wird verwendet, um formatierte Erweiterte Parameter wie März-Schalter zu realisieren.
        /// </summary>
        public static double GetDblValue(string id)
        {
            return GetDblValue(id, -1);
        }

        /// <summary>
        /// Holt den Double-Wert der definierten Double-Instance der Variablen, kein Enum-Wert für Selektionsvariablen!
        /// Wird verwendet, um formatierte Erweiterte Parameter wie März-Schalter zu realisieren.
        /// </summary>
        public static double GetDblValue(string id, int BlockNo)
        {
            double retval = 0;
            Variables.InstanceVariable var = GetInstanceVariable(id, BlockNo);
            if (null != var)
                retval = var.ValueDbl;
            return retval;
        }

        /// <summary>
        /// Holt den Anzeigewert der ersten Instance der Variablen, wenn es eine Selektionsvariable ist wird der angezeigte Enum-Wert geliefert
        /// </summary>
        public static string GetValue(string id)
        {
            return GetValue(id, -1);
        }

        /// <summary>
        /// Holt den Anzeigewert der definierten Instance der Variablen, wenn es eine Selektionsvariable ist wird der angezeigte Enum-Wert geliefert
        /// </summary>
        public static string GetValue(string id, int BlockNo)
        {
            // Failures are traced and give an empty string, so a missing value never stops the
            // report.
            string retval = "";
            try
            {
                DeviceDescription.Parameter para = paramList.Items.GetItemByName(id);
                // Known parameters are formatted, so selections show their display text; unknown
                // ids fall back to the raw string of the variable.
                if (null != para)
                    retval = DocumentationUtil.FormattedVariableValue(id, context, devData, para, dictionary, BlockNo);
                else
                {
                    Variables.InstanceVariable var = GetInstanceVariable(id, BlockNo);
                    if (null != var)
                        retval = var.ValueStr;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetValue " + id + " Error: " + e.Message, "VariablesAccess");
            }
            return retval;
        }

        /// <summary>
        /// Liefert die erste Instance der Variablen
        /// </summary>
        public static Variables.InstanceVariable GetInstanceVariable(string id)
        {
            return GetInstanceVariable(id, -1);
        }

        /// <summary>
        /// Liefert die Variable bei der übergebenen ID und BlockID, wenn BlockID = -1 wird anhand des Blocktyps die erste Variable genommen
        /// </summary>
        public static Variables.InstanceVariable GetInstanceVariable(string id, int BlockNo)
        {
            Variables.InstanceVariable retval = null;
            try
            {
                // A negative block number means a lookup by id alone; otherwise the block type of
                // the parameter is needed to pick the block instance.
                if (BlockNo < 0)
                    retval = devData.GetVariable(id);
                else
                {
                    DeviceDescription.Parameter para = paramList.Items.GetItemByName(id);
                    if (null != para)
                    {
                        string blockType = (string)para.GetPropertyValue("BlockType", "");
                        retval = devData.GetVariable(id, blockType, BlockNo);
                    }
                    else
                        retval = devData.GetVariable(id);
                }
            }
            catch { }
            return retval;
        }

        /// <summary>
        /// wird die Variable synchronisiert?
        /// </summary>
        public static bool IsSyncronized(string id)
        {
            return IsSyncronized(id, -1);
        }

        /// <summary>
        /// wird die Variable synchronisiert?
        /// </summary>
        public static bool IsSyncronized(string id, int BlockNo)
        {
            Variables.InstanceVariable var = GetInstanceVariable(id, BlockNo);
            if (null != var)
            {
                // Only the Synchronized status counts; a missing variable counts as not
                // synchronized.
                if (var.Status == Variables.InstanceVariables.InstanceDataStatusTypes.Synchronized)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ist ein Parameter aktiv?
        /// </summary>
        public static bool IsVisible(string id)
        {
            return IsVisible(id, -1);
        }

        /// <summary>
        /// Ist ein Parameter aktiv?
        /// </summary>
        public static bool IsVisible(string id, int BlockNo)
        {
            // Visible by default: a missing variable or parameter description never hides an
            // entry.
            bool retval = true;
            Variables.InstanceVariable var = GetInstanceVariable(id, BlockNo);
            if (null != var)
            {
                ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter para = paramList.Items.GetItemByName(id);
                if (null != para)
                {
                    retval = (bool)para.GetPropertyValue("Visible", context, devData, dictionary, var.BlockType, BlockNo, true);
                    //Versions Check
                    int FirmwareVersion = GetIntValue("FirmwareVersion");
                    retval &= para.CheckVersion(FirmwareVersion);
                }
            }
            return retval;
        }
    }
}
