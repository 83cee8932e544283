/*
 * Bundles everything a DTM method call needs into one object. It holds the instance variables,
 * context, text provider, block number, parameter list and page id, together with per-call
 * settings: the cause, the value to check, the old value for post-edit, assistant mode, an output
 * parameter and the max-enum-list flag. The constructors take growing sets of these references.
 * Anything not passed stays null, 0, "" or false. Variables, Context and PageId can only be set
 * through a constructor; the other settings have setters so a caller can adjust the object before
 * invoking a method. GenerateMaxEnumList is read by SelectionListItemCollection.Add to skip
 * visibility delegates.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Argumentklasse für Methodendefinition
    /// </summary>
    public class DtmMethodArgument
    {
        /// <summary>
        /// undefined is the first member and therefore the default value 0 of a MethodCause field.
        /// The trailing comment on the third line describes UserInput, not postLoad.
        /// </summary>
        public enum MethodCause
        {
            undefined, //Default
            postEdit, //Klasse wird von der "PostEdit()"-Methode verwendet
            postLoad, UserInput // the user entered the value on a device screen
        }
        
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep wizardData;
        private DtmContext context;
        private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parameterList;
        private int blockNo;
        /// <summary>
        /// Set only by the six-argument constructor; in every other case it stays null.
        /// </summary>
        private String pageId;
        private MethodCause cause;
        /// <summary>
        /// No constructor assigns this field, so it is null until ValueToCheck is set.
        /// </summary>
        private String valueToCheck;
        private String postEditOldValue;
        private bool assistantMode;
        private String outParameter;
        private bool generateMaxEnumList;

        /// <summary>
        /// Every reference is null and wizardData is never assigned here, so a method that reads
        /// Variables or Context from this instance gets null.
        /// </summary>
        public DtmMethodArgument()
        {
            this.variables = null;
            this.context = null;
            this.dictionary = null;
            this.parameterList = null;
            this.blockNo = 0;
            this.cause = MethodCause.undefined;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        /// <summary>
        /// cause is not assigned here; it keeps the default undefined.
        /// </summary>
        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            this.variables = variables;
            this.context = null;
            this.dictionary = null;
            this.parameterList = null;
            this.blockNo = 0;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        /// <summary>
        /// Forwards to the three-argument constructor with no text provider.
        /// </summary>
        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, DtmContext context)
            : this(variables, context, null)
        {
        }

        /// <summary>
        /// blockNo starts at 0, and parameterList and pageId stay null.
        /// </summary>
        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
        {
            this.variables = variables;
            this.context = context;
            this.blockNo = 0;
            this.dictionary = dictionary;
            this.parameterList = null;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, int blockNo)
        {
            this.variables = variables;
            this.context = context;
            this.blockNo = blockNo;
            this.dictionary = dictionary;
            this.parameterList = null;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        /// <summary>
        /// The same as the four-argument form, adding the parameter list; pageId still stays null.
        /// </summary>
        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, int blockNo, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parameterList)
        {
            this.variables = variables;
            this.context = context;
            this.blockNo = blockNo;
            this.dictionary = dictionary;
            this.parameterList = parameterList;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        /// <summary>
        /// The only constructor that sets pageId.
        /// </summary>
        public DtmMethodArgument(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, DtmContext context, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, int blockNo, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parameterList, String pageId)
        {
            this.variables = variables;
            this.context = context;
            this.blockNo = blockNo;
            this.dictionary = dictionary;
            this.parameterList = parameterList;
            this.pageId = pageId;
            this.postEditOldValue = "";
            this.assistantMode = false;
            this.outParameter = "";
            this.generateMaxEnumList = false;
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public DtmMethodArgument.MethodCause Cause
        {
            get { return this.cause; }
            set { this.cause = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables Variables
        {
            get { return this.variables; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.AssiStep WizardData
        {
            get { return this.wizardData; }
            set { this.wizardData = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public DtmContext Context
        {
            get { return this.context; }
        }
    
        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider Dictionary
        {
            get { return this.dictionary; }
            set { this.dictionary = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public int BlockNo
        {
            get { return this.blockNo; }
            set { this.blockNo = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters ParameterList
        {
            get { return this.parameterList; }
            set { this.parameterList = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public String ValueToCheck
        {
            get { return this.valueToCheck; }
            set { this.valueToCheck = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public String PostEditOldValue
        {
            get { return this.postEditOldValue; }
            set { this.postEditOldValue = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public bool AssistantMode
        {
            get { return this.assistantMode; }
            set { this.assistantMode = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public String OutParameter
        {
            get { return this.outParameter; }
            set { this.outParameter = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public bool GenerateMaxEnumList
        {
            // When true, SelectionListItemCollection.Add skips its visibility delegate, so every
            // item keeps Visible true and a full list results.
            get { return this.generateMaxEnumList; }
            set { this.generateMaxEnumList = value; }
        }

        /// <summary>
        /// Property der Argumentklasse
        /// </summary>
        public String PageId
        {
            // Read-only; this is null unless the six-argument constructor supplied a page id.
            get { return this.pageId; }
        }
    }
}
