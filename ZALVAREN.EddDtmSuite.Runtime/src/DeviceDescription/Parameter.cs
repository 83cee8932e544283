/*
 * Describes one device parameter for XML storage: name, data type, version range, import option,
 * dependencies and a list of named properties of several kinds. Flags such as UsedByEdd and
 * UsedByDtm and values such as TransactionName are entries in PropertyList. They are read through
 * the GetPropertyValue overloads, which differ in how much evaluation context they pass to the
 * property. GetVvoDataType derives a VvoTransaction data type either from DtmDataType or from a
 * named transaction's content. CheckVersion tests a numeric version against the from/to range, and
 * CompareTo tests field-by-field equality with another parameter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {

    public partial class Parameter
        {
        /// <summary>
        /// Serialized through the ImportOption attribute; a new parameter starts as NotImportable.
        /// </summary>
        public enum ImportableStates { NotImportable, Importable, Conditional };

        string name;
        string description;
        bool valid;
        string fromVersion;
        string toVersion;
        string deviceTypes;
        /// <summary>
        /// Defaults to Ascii. When no transaction is named, GetVvoDataType maps only Int and Real
        /// to other VVO types.
        /// </summary>
        InstanceVariables.InstanceDataTypes dtmDataType;
        ImportableStates importOption;
        string note;

        /// <summary>
        /// CompareTo compares these entries by position, so the same dependencies in a different
        /// order make two parameters unequal.
        /// </summary>
        [XmlArrayItem(typeof(Dependency))]
        public DependencyCollection versionDependency;

        /// <summary>
        /// The four XmlArrayItem types let the serializer keep each property's concrete kind. The
        /// accessors below cast entries back with 'as', so an entry's kind decides which accessor
        /// can see it.
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        /// <summary>
        /// CheckVersion skips a "*" bound, so a new parameter fits every version; valid starts
        /// false and the property list starts empty.
        /// </summary>
        public Parameter()
            {
            name = "";
            description = "";
            fromVersion = "*";
            toVersion = "*";
            deviceTypes = "*";
            dtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            valid = false;
            this.PropertyList = new ElementProperties();
            this.versionDependency = new DependencyCollection();
            importOption = ImportableStates.NotImportable;
            note = "";
            }

        [XmlAttribute()]
        public string Name
            {
            get { return name; }
            // Surrounding whitespace is removed on every assignment, including during XML
            // deserialization. Assigning null throws.
            set { name = value.Trim(); }
            }

        [XmlAttribute()]
        public string Description
            {
            get { return description; }
            set { description = value; }
            }

        [XmlAttribute()]
        public bool Valid
            {
            get { return valid; }
            set { valid = value; }
            }

        [XmlAttribute()]
        public InstanceVariables.InstanceDataTypes DtmDataType
            {
            get { return dtmDataType; }
            set { dtmDataType = value; }
            }

        [XmlIgnore()]
        public string TransactionName
            {
            get
                {
                // Uses the context-free overload: a const property yields its value, a method
                // property its Function text and a reference property its VariableReference. The
                // cast throws if that result is not a string; a missing property gives "".
                return (string)GetPropertyValue("TransactionName", "");
                }
            }

        [XmlAttribute()]
        public string FromVersion
            {
            get { return fromVersion; }
            set { fromVersion = value; }
            }

        [XmlAttribute()]
        public string ToVersion
            {
            get { return toVersion; }
            set { toVersion = value; }
            }

        [XmlAttribute()]
        public string DeviceTypes
            {
            get { return deviceTypes; }
            set { deviceTypes = value; }
            }

        [XmlIgnore()]
        public bool UsedByEdd
            {
            get
                {
                // A missing entry, or an entry under this name that is not an
                // ElementPropertyConst, reads as false. Otherwise ConstValue goes through
                // Convert.ToBoolean, which throws on text other than true/false.
                ElementPropertyConst p = this.PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if (p != null)
                    return Convert.ToBoolean(p.ConstValue);
                else
                    return false;
                }
            set
                {
                // Updates an existing const entry in place. Otherwise a new tBool const entry
                // named "UsedByEdd" is appended, holding "True" or "False" from bool.ToString(),
                // which the getter reads back.
                ElementPropertyConst p = this.PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if (p != null)
                    p.ConstValue = value.ToString();
                else
                    {
                    p = new ElementPropertyConst();
                    p.Name = "UsedByEdd";
                    p.ReturnType = AttributeReturnTypes.tBool;
                    p.ConstValue = value.ToString();
                    this.PropertyList.Add(p);
                    }
                }
            }

        [XmlIgnore()]
        public bool UsedByDtm
            {
            get
                {
                // Same read and write pattern as UsedByEdd, under the key "UsedByDtm".
                ElementPropertyConst p = this.PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if (p != null)
                    return Convert.ToBoolean(p.ConstValue);
                else
                    return false;
                }
            set
                {
                ElementPropertyConst p = this.PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if (p != null)
                    p.ConstValue = value.ToString();
                else
                    {
                    p = new ElementPropertyConst();
                    p.Name = "UsedByDtm";
                    p.ReturnType = AttributeReturnTypes.tBool;
                    p.ConstValue = value.ToString();
                    this.PropertyList.Add(p);
                    }
                }
            }

        [XmlAttribute()]
        public string Note
            {
            get { return note; }
            set { note = value; }
            }

        [XmlAttribute()]
        public ImportableStates ImportOption
            {
            get { return importOption; }
            set { importOption = value; }
            }

        /// <summary>
        /// get property value
        /// </summary>
        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, object defaultReturn)
            {
            // A missing entry and a null evaluation result both fall back to defaultReturn. No
            // parameter list is passed to the property.
            ElementProperty p = this.PropertyList.GetItemByName(name);
            if (p == null)
                return defaultReturn;

            object obj = p.GetValue(context, deviceData, dictionary, blockType, blockNo, null);
            if (obj == null)
                return defaultReturn;

            return obj;
            }

        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, object defaultReturn, Parameters parameterList)
            {
            ElementProperty p = this.PropertyList.GetItemByName(name);
            if (p == null)
                return defaultReturn;

            // Unlike the overload above, a null result from GetValue is returned as null; only a
            // missing property gives defaultReturn. The parameter list is forwarded to the
            // property.
            return p.GetValue(context, deviceData, dictionary, blockType, blockNo, parameterList);
            
            }

        public object GetPropertyValue(string name, object defaultReturn)
            {
            ElementProperty p = this.PropertyList.GetItemByName(name);
            if (p == null)
                return defaultReturn;

            // Needs no device context. Const entries are evaluated with null context, empty block
            // type and block 0. Method and reference entries come back as their raw Function or
            // VariableReference text without evaluation, and any other property kind yields
            // defaultReturn.
            if (p is ElementPropertyConst)
                {
                return p.GetValue(null, null, null, "", 0, null);
                }
            else if (p is ElementPropertyMethod)
                {
                return ((ElementPropertyMethod)p).Function;
                }
            else if (p is ElementPropertyReference)
                {
                return ((ElementPropertyReference)p).VariableReference;
                }
            return defaultReturn;
            }

        public object GetPropertyValue(string name, object defaultReturn, string blockType, DtmMethodArgument arg)
            {
            ElementProperty p = this.PropertyList.GetItemByName(name);
            if (p == null)
                return defaultReturn;

            object obj;
            // Method properties are evaluated with the whole argument. Other kinds get the
            // argument's context, variables, dictionary and block number plus the given blockType,
            // so arg is dereferenced and must not be null there. A null result falls back to
            // defaultReturn.
            if (p is ElementPropertyMethod)
                obj = ((ElementPropertyMethod)p).GetValue(arg);
            else
                obj = p.GetValue(arg.Context, arg.Variables, arg.Dictionary, blockType, arg.BlockNo, null);

            if (obj == null)
                return defaultReturn;

            return obj;
            }

        public VvoTransaction.VVODataTypes GetVvoDataType(Transactions transactionList)
            {
            // ASCII is the result whenever nothing more specific is found.
            VvoTransaction.VVODataTypes retType = VvoTransaction.VVODataTypes.ASCII;
            string tName = (string)GetPropertyValue("TransactionName", string.Empty);
            // Without a TransactionName property the type follows DtmDataType: Int gives LONG,
            // Real gives FLOAT, anything else ASCII.
            if (tName == string.Empty)
                {
                switch (dtmDataType)
                    {
                    case InstanceVariables.InstanceDataTypes.Int:
                        retType = VvoTransaction.VVODataTypes.LONG;
                        break;
                    case InstanceVariables.InstanceDataTypes.Real:
                        retType = VvoTransaction.VVODataTypes.FLOAT;
                        break;
                    default:
                        retType = VvoTransaction.VVODataTypes.ASCII;
                        break;
                    }
                }
            else
                {
                // If the named transaction is not found, the result stays ASCII. Otherwise the
                // first content entry naming this parameter supplies the type, and no match also
                // leaves ASCII.
                Transaction t = transactionList.Items.GetItemByName(tName);
                if (t != null)
                    {
                    foreach (TransactionContent tc in t.Content)
                        {
                        // Strips an array suffix before comparing, so "Level[3]" compares as
                        // "Level". Because the test is > 0, a '[' at position 0 is not treated as
                        // a suffix. The comparison with name is case-sensitive.
                        int idxIndexBegin = tc.ParameterName.IndexOf('[');
                        string tParamName = idxIndexBegin > 0 ? tc.ParameterName.Substring(0, idxIndexBegin) /* Parameter ist Array */
                                                              : tc.ParameterName; /* Parameter ist einfach vorhanden */
                        if (tParamName == name)
                            {
                            retType = tc.DataType;
                            break;
                            }
                        }
                    }
                }
            return retType;
            }

        public string EnumerationName
            {
            get
                {
                // Returns the Function text of a method property named "ListFunction". Gives null
                // when there is none or the entry is another kind.
                ElementPropertyMethod p = this.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                if (p == null)
                    return null;
                else
                    return p.Function;
                }
            }

        /// <summary>
        /// Equality test, not an ordering. It returns true only when name, description, valid flag,
        /// data type, dependencies, import option, note and every property entry match. The
        /// parameter's own FromVersion, ToVersion and DeviceTypes are not part of it, and obj must
        /// not be null.
        /// </summary>
        public bool CompareTo(Parameter obj)
            {
            if (this.name != obj.Name)
                return false;

            if (this.description != obj.Description)
                return false;

            // Booleans and enums are compared through their ToString text, which gives the same
            // outcome as comparing the values.
            if (this.valid.ToString() != obj.Valid.ToString())
                return false;

            if (this.dtmDataType.ToString() != obj.DtmDataType.ToString())
                return false;

            if (this.versionDependency.Count != obj.versionDependency.Count)
                return false;

            // Dependencies are compared pairwise by index on all four attributes.
            for (int i = 0; i < this.versionDependency.Count; i++)
                {
                if (this.versionDependency[i].Name != obj.versionDependency[i].Name)
                    return false;
                if (this.versionDependency[i].FromVersion != obj.versionDependency[i].FromVersion)
                    return false;
                if (this.versionDependency[i].ToVersion != obj.versionDependency[i].ToVersion)
                    return false;
                if (this.versionDependency[i].DeviceTypes != obj.versionDependency[i].DeviceTypes)
                    return false;
                }
            if (importOption.ToString() != obj.importOption.ToString())
                return false;

            if (note != obj.note)
                return false;

            // Differing property counts end the comparison before any pairing.
            if (this.PropertyList.Count != obj.PropertyList.Count)
                return false;

            // Entries are paired by index, and both in a pair must be the same kind: const,
            // reference or method. Each kind then compares its name, return type text and its own
            // value field.
            for (int i = 0; i < this.PropertyList.Count; i++)
                {
                ElementPropertyConst p1 = this.PropertyList[i] as ElementPropertyConst;
                ElementPropertyConst p2 = obj.PropertyList[i] as ElementPropertyConst;
                if ((p1 != null) && (p2 != null))
                    {
                    if (p1.Name != p2.Name)
                        return false;
                    if (p1.ReturnType.ToString() != p2.ReturnType.ToString())
                        return false;
                    if (p1.ConstValue != p2.ConstValue)
                        return false;
                    }
                else
                    {
                    ElementPropertyReference p1_ = this.PropertyList[i] as ElementPropertyReference;
                    ElementPropertyReference p2_ = obj.PropertyList[i] as ElementPropertyReference;
                    if ((p1_ != null) && (p2_ != null))
                        {
                        if (p1_.Name != p2_.Name)
                            return false;
                        if (p1_.ReturnType.ToString() != p2_.ReturnType.ToString())
                            return false;
                        if (p1_.VariableReference != p2_.VariableReference)
                            return false;
                        }
                    else
                        {
                        ElementPropertyMethod p1__ = this.PropertyList[i] as ElementPropertyMethod;
                        ElementPropertyMethod p2__ = obj.PropertyList[i] as ElementPropertyMethod;
                        if ((p1__ != null) && (p2__ != null))
                            {
                            if (p1__.Name != p2__.Name)
                                return false;
                            if (p1__.ReturnType.ToString() != p2__.ReturnType.ToString())
                                return false;
                            if (p1__.Function != p2__.Function)
                                return false;
                            }
                        else
                            {
                            // A pair of different kinds, or a kind other than these three, makes
                            // the parameters unequal.
                            return false;
                            }
                        }
                    }
                }
            return true;
            }

        public bool CompareNames(Parameter obj)
            {
            // Exact, case-sensitive comparison, unlike ParameterCollection.GetItemByName, which
            // ignores case.
            if (this.name != obj.Name)
                return false;
            else
                return true;
            }

        /// <summary>
        /// Überprüft, ob der zu überprüfende Parameter an eine Version gepaßt werden kann
        /// </summary>
        public bool CheckVersion(int version)
            {
            // Parameter an Version paßbar ??
            bool check = true;
            // fromVersion is an inclusive lower bound and toVersion an exclusive upper bound. With
            // "3" and "5", versions 3 and 4 pass while 2 and 5 fail. A bound other than "*" must
            // parse as an int, or int.Parse throws.
            if (fromVersion != "*")
                {
                if (version < int.Parse(fromVersion))
                    check = false;
                }
            if (toVersion != "*")
                {
                if (version >= int.Parse(toVersion))
                    check = false;
                }
            return check;
            }
        }
    }
