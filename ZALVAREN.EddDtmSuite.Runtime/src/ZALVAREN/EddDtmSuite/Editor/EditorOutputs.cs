using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Editor
{
	/// <summary>
	/// Summary for EditorOutputs.
	/// </summary>
	public class KnownProperties
	{
		/// <summary>
		/// A list of known properties for this DTM.
		/// </summary>
		[XmlArrayItem(typeof(KnownProperty))]
		public KnownPropertyCollection Items;
		/// <summary>
		/// Constructor
		/// </summary>
		public KnownProperties()
		{
			// Items is created here so the filter methods can enumerate it before anything is
			// added.
			Items = new KnownPropertyCollection();
		}
		/// <summary>
		/// Get a list of known properties which could be used within an parameter.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForParameter()
		{
			// Each filter builds a new collection in Items order, so adding to or removing from
			// the result leaves Items unchanged.
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInParameter == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}

      /// <summary>
      /// Get a list of known properties which could be used within an transaction.
      /// </summary>
      /// <returns></returns>
      public KnownPropertyCollection GetPropertiesForTransaction()
      {
         KnownPropertyCollection targetCollection = new KnownPropertyCollection();
         foreach (KnownProperty knownProperty in this.Items)
         {
            if (knownProperty.UsableInTransaction == true)
            {
               targetCollection.Add(knownProperty);
            }
         }
         return targetCollection;
      }
      /// <summary>
      /// Get a list of known properties which could be used within a page.
      /// </summary>
      /// <returns></returns>
      public KnownPropertyCollection GetPropertiesForPages()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInPage == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within a page element.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForPageElements()
		{
			// This filters on UsableInEditField, which new properties have set to true.
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInEditField == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within the tree node.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForTreeNode()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInTreeNode == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within an enumeration.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForEnumeration()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInEnumeration == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within an parameter exception.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForDeviceExceptions()
		{//UsableForParameterExceptions
			// This filters on UsableForParameterExceptions, which new properties have set to
			// false.
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableForParameterExceptions == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within an enumeration condition.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForEnumerationConditions()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInEnumerationCondition == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties for device support functions.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForDeviceSupport()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				// Properties are selected by name, not by a flag. The name must end with
				// "devicesupport" but not start with it, ignoring case, so "DeviceSupport" alone
				// is excluded. The single & evaluates both tests, and a null Name throws.
				if (knownProperty.Name.ToLower().EndsWith("devicesupport")
             & !knownProperty.Name.ToLower().StartsWith("devicesupport"))
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
		/// <summary>
		/// Get a list of known properties which could be used within a wizard.
		/// </summary>
		/// <returns></returns>
		public KnownPropertyCollection GetPropertiesForWizard()
		{
			KnownPropertyCollection targetCollection = new KnownPropertyCollection();
			foreach (KnownProperty knownProperty in this.Items)
			{
				if (knownProperty.UsableInWizard == true)
				{
					targetCollection.Add(knownProperty);
				}
			}
			return targetCollection;
		}
	}
	/// <summary>
	/// This class is used for the list of known properties for the editor.
	/// </summary>
	public class KnownProperty
	{
		/// <summary>
		/// XmlSerializer writes enum member names, so renaming a member breaks existing XML.
		/// </summary>
		public enum AttributeReturnTypes
		{
			tUndefined,
			tInt,
			tDouble,
			tString,
			tBool
		}
      /// <summary>
      /// Constructor.
      /// </summary>
      public KnownProperty()
      {
         // XmlSerializer calls this constructor and sets only the attributes present, so a missing
         // attribute keeps the value set here. Attribute names come from the property names, so
         // renaming a property changes the XML.
         name = "";
         description = "";
         mustBeFunction = false;
         usableInParameter = true;
         usableInTransaction = false;
         usableInPage = true;
         usableInEditField = true;
         usableInTreeNode = true;
         usableForParameterExceptions = false;
         usableInEnumeration = false;
         usableInEnumerationCondition = false;
         usableInWizard = false;
         mandatory = false;
         defaultValue = "";
         returnType = AttributeReturnTypes.tString;
      }

      /// <summary>
      /// Get the name of the known property.
      /// </summary>
      [XmlAttribute]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// Get the description of the known property.
		/// </summary>
		[XmlAttribute]
		public string Description
		{
			get { return description; }
			set { description = value; }
		}
		/// <summary>
		/// Get whether the function must exist or else the editor runs into an error.
		/// </summary>
		[XmlAttribute]
		public bool MustBeFunction
		{
			get { return mustBeFunction; }
			set { mustBeFunction = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a parameter.
		/// </summary>
		[XmlAttribute]
		public bool UsableInParameter
		{
			get { return usableInParameter; }
			set { usableInParameter = value; }
		}
      /// <summary>
      /// Get whether this attribute could be used within a transaction.
      /// </summary>
      [XmlAttribute]
      public bool UsableInTransaction
      {
         get { return usableInTransaction; }
         set { usableInTransaction = value; }
      }
      /// <summary>
      /// Get whether this attribute could be used for parameter exceptions.
      /// </summary>
      [XmlAttribute]
		public bool UsableForParameterExceptions
		{
			get { return usableForParameterExceptions; }
			set { usableForParameterExceptions = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a page.
		/// </summary>
		[XmlAttribute]
		public bool UsableInPage
		{
			get { return usableInPage; }
			set { usableInPage = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a edit field.
		/// </summary>
		[XmlAttribute]
		public bool UsableInEditField
		{
			get { return usableInEditField; }
			set { usableInEditField = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a tree node.
		/// </summary>
		[XmlAttribute]
		public bool UsableInTreeNode
		{
			get { return usableInTreeNode; }
			set { usableInTreeNode = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within an enumeration.
		/// </summary>
		[XmlAttribute]
		public bool UsableInEnumeration
		{
			get { return usableInEnumeration; }
			set { usableInEnumeration = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a enumeration condition.
		/// </summary>
		[XmlAttribute]
		public bool UsableInEnumerationCondition
		{
			get { return usableInEnumerationCondition; }
			set { usableInEnumerationCondition = value; }
		}
		/// <summary>
		/// Get whether this attribute could be used within a wizard.
		/// </summary>
		[XmlAttribute]
		public bool UsableInWizard
		{
			get { return usableInWizard; }
			set { usableInWizard = value; }
		}
		/// <summary>
		/// Get the return type of this attribute if it is a function.
		/// </summary>
		[XmlAttribute]
		public AttributeReturnTypes ReturnType
		{
			get { return returnType; }
			set { returnType = value; }
		}
		/// <summary>
		/// Get the default value of this known attribute.
		/// </summary>
		[XmlAttribute]
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}
		/// <summary>
		/// Get whether the attribute must exist or else the editor runs into an error.
		/// </summary>
		[XmlAttribute]
		public bool Mandatory
		{
			get { return mandatory; }
			set { mandatory = value; }
		}

		#region private data members
      /// <summary>
      /// Variable for name.
      /// </summary>
      private string name;
		/// <summary>
		/// Variable for description.
		/// </summary>
		private string description;
		/// <summary>
		/// Variable for mustBeFunction.
		/// </summary>
		private bool mustBeFunction;
		/// <summary>
		/// Variable for usableInParameter.
		/// </summary>
		private bool usableInParameter;
      /// <summary>
      /// Variable for usableInTransaction.
      /// </summary>
      private bool usableInTransaction;
      /// <summary>
      /// Variable for usableInPage.
      /// </summary>
      private bool usableInPage;
		/// <summary>
		/// Variable for usableInEditField.
		/// </summary>
		private bool usableInEditField;
		/// <summary>
		/// Variable for usableInTreeNode.
		/// </summary>
		private bool usableInTreeNode;
		/// <summary>
		/// Variable for usableForParameterExceptions.
		/// </summary>
		private bool usableForParameterExceptions;
		/// <summary>
		/// Variable for usableInEnumeration.
		/// </summary>
		private bool usableInEnumeration;
		/// <summary>
		/// Variable for usableInEnumerationCondition.
		/// </summary>
		private bool usableInEnumerationCondition;
		/// <summary>
		/// Variable for usableInWizard.
		/// </summary>
		private bool usableInWizard;
		/// <summary>
		/// Variable for mandatory.
		/// </summary>
		private bool mandatory;
		/// <summary>
		/// Variable for default value.
		/// </summary>
		private string defaultValue;
		/// <summary>
		/// Variable for returnType.
		/// </summary>
		private AttributeReturnTypes returnType;
		#endregion
	}
	/// <summary>
	/// A property collection for KnownProperty.
	/// </summary>
	public class KnownPropertyCollection : CollectionBase<KnownProperty>
	{
		/// <summary>
		/// Get a known Property within the current collection through the name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public KnownProperty GetItemByName(string name)
		{
			// Returns the first case-sensitive exact name match, or null when none matches.
			for (int i = 0; i < this.List.Count; i++)
			{
				if (List[i].Name == name)
				{
					return List[i];
				}
			}
			return null;
		}
	}
}
