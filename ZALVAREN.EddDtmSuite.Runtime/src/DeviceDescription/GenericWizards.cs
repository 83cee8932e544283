/*
 * Models wizards as XML-serializable objects: a root holds named wizards, each wizard holds pages,
 * and each page lists the pages that may follow it, so the pages form a graph linked by page
 * names. Wizards and pages also carry a typed property list of constants, methods and variable
 * references; a constant named StartPage picks the page where CalculateMaxWizardSteps begins
 * walking that graph to find its longest path. CompareTo and Clone recurse down the same tree,
 * from wizard to pages to next-page links. The collections resolve names case-insensitively when
 * reading, while their indexer setters match names exactly.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    //================================================
    // Class GenericWizards
    //================================================
    public class GenericWizards
    {
        #region ### Constructor ###

        /// <summary>
        /// Items is a public field, so the serializer writes it directly; the constructor gives it
        /// an empty collection.
        /// </summary>
        public GenericWizards()
        {
            this.Items = new GenericWizardCollection();
        }
        #endregion

        #region ### Members ###

        [XmlArrayItem(typeof(GenericWizard))]
        public GenericWizardCollection Items;
        #endregion
    }


    //================================================
    // Class GenericWizard
    //================================================
    public class GenericWizard
    {
        #region ### Constructor ###

        /// <summary>
        /// Assigns through the property setters, so both collections start empty, and
        /// maxNumberOfSteps keeps the int default 0 until CalculateMaxWizardSteps runs.
        /// </summary>
        public GenericWizard()
        {
            this.name = string.Empty;
            this.description = string.Empty;
            this.configurationContext = null;
            this.MaxWizardSteps = 0;
            this.note = string.Empty;
            this.Items = new GenericWizardPageCollection();
            this.PropertyList = new ElementProperties();
        }
        #endregion

        #region ### Members ###

        private string name;
        private string description;
        private object configurationContext;
        private int maxWizardSteps;
        private string note;
        private GenericWizardPageCollection items;
        private ElementProperties propertyList;
        /// <summary>
        /// maxNumberOfSteps and recursiveDeep are working state for CalculateMaxWizardSteps and
        /// RecursiveFindWizardDeep; as private fields they are not serialized, and neither
        /// CompareTo nor Clone touches them.
        /// </summary>
        private int maxNumberOfSteps;
        private int recursiveDeep;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            // Trims the value, so a null name throws and surrounding spaces never reach the
            // case-insensitive lookups.
            set { this.name = value.Trim(); }
        }

        [XmlAttribute]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this run-time object out of XML; Clone passes the same reference to the
        /// copy.
        /// </summary>
        [XmlIgnore]
        public object ConfigurationContext
        {
            get { return this.configurationContext; }
            set { this.configurationContext = value; }
        }

        /// <summary>
        /// Stored and compared as given; CalculateMaxWizardSteps returns its own count without
        /// writing it here.
        /// </summary>
        [XmlAttribute]
        public int MaxWizardSteps
        {
            get { return this.maxWizardSteps; }
            set { this.maxWizardSteps = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        /// <summary>
        /// Pages are written as an XML array of GenericWizardPage elements.
        /// </summary>
        [XmlArrayItem(typeof(GenericWizardPage))]
        public GenericWizardPageCollection Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        [
        XmlArrayItem(typeof(ElementProperty)),
        XmlArrayItem(typeof(ElementPropertyConst)),
        XmlArrayItem(typeof(ElementPropertyMethod)),
        XmlArrayItem(typeof(ElementPropertyReference))
        ]
        public ElementProperties PropertyList
        {
            get { return this.propertyList; }
            set { this.propertyList = value; }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Checks name, description, step limit and note, then the property lists, then the pages,
        /// and stops at the first difference. obj and its lists must be non-null, and
        /// ConfigurationContext takes no part.
        /// </summary>
        public bool CompareTo(GenericWizard obj)
        {
            if (this.name != obj.Name)
            {
                return false;
            }

            if (this.description != obj.Description)
            {
                return false;
            }

            if (this.maxWizardSteps != obj.MaxWizardSteps)
            {
                return false;
            }

            if (this.note != obj.Note)
            {
                return false;
            }


            // Each property is looked up in obj by its name rather than by position, so the same
            // entries in another order still compare equal. Each pair must be of one kind
            // (constant, method or reference) with equal name, return type and payload; any other
            // pairing returns false.
            if (this.PropertyList.Count != obj.PropertyList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.PropertyList.Count; i++)
                {
                    ElementProperty epO = obj.PropertyList.GetItemByName(this.PropertyList[i].Name);
                    if (epO == null)
                    {
                        return false;
                    }

                    ElementPropertyConst epCO = epO as ElementPropertyConst;
                    ElementPropertyConst epCi = this.PropertyList[i] as ElementPropertyConst;
                    if (epCi == null || epCO == null)
                    {
                        ElementPropertyMethod epMO = epO as ElementPropertyMethod;
                        ElementPropertyMethod epMi = this.PropertyList[i] as ElementPropertyMethod;
                        if (epMi == null || epMO == null)
                        {
                            ElementPropertyReference epRO = epO as ElementPropertyReference;
                            ElementPropertyReference epRi = this.PropertyList[i] as ElementPropertyReference;
                            if (epRi == null || epRO == null)
                            {
                                return false;
                            }
                            else
                            {
                                if (epRi.Name != epRO.Name)
                                {
                                    return false;
                                }

                                if (epRi.ReturnType != epRO.ReturnType)
                                {
                                    return false;
                                }

                                if (epRi.VariableReference != epRO.VariableReference)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (epMi.Name != epMO.Name)
                            {
                                return false;
                            }

                            if (epMi.ReturnType != epMO.ReturnType)
                            {
                                return false;
                            }

                            if (epMi.Function != epMO.Function)
                            {
                                return false;
                            }

                        }
                    }
                    else
                    {
                        if (epCi.Name != epCO.Name)
                        {
                            return false;
                        }

                        if (epCi.ReturnType != epCO.ReturnType)
                        {
                            return false;
                        }

                        if (epCi.ConstValue != epCO.ConstValue)
                        {
                            return false;
                        }
                    }
                }
            }

            // Pages, unlike properties, must match in the same order, and with no null skip every
            // page on this side must be non-null.
            if (this.items.Count != obj.Items.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.items.Count; i++)
                {
                    if (!this.items[i].CompareTo(obj.Items[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a copy with new property entries and with pages cloned through
        /// GenericWizardPage.Clone, so edits to the copy's lists leave the source alone.
        /// ConfigurationContext is the same object in both, and the name passes through the
        /// trimming setter again.
        /// </summary>
        public GenericWizard Clone()
        {
            GenericWizard wizardPage = new GenericWizard();
            wizardPage.Name = this.name;
            wizardPage.Description = this.description;
            wizardPage.MaxWizardSteps = this.maxWizardSteps;
            wizardPage.ConfigurationContext = this.configurationContext;
            wizardPage.Note = this.note;

            // Each entry is rebuilt by kind: constant, method and reference entries are copied
            // with their name, return type and payload, and an entry of none of these kinds gets
            // no copy.
            foreach (ElementProperty ep in this.PropertyList)
            {
                ElementPropertyConst epCc = ep as ElementPropertyConst;
                if (epCc != null)
                {
                    ElementPropertyConst epC = new ElementPropertyConst();
                    epC.Name = epCc.Name;
                    epC.ReturnType = epCc.ReturnType;
                    epC.ConstValue = epCc.ConstValue;
                    wizardPage.PropertyList.Add(epC);
                }

                ElementPropertyMethod epMm = ep as ElementPropertyMethod;
                if (epMm != null)
                {
                    ElementPropertyMethod epM = new ElementPropertyMethod();
                    epM.Name = epMm.Name;
                    epM.ReturnType = epMm.ReturnType;
                    epM.Function = epMm.Function;
                    wizardPage.PropertyList.Add(epM);
                }

                ElementPropertyReference epRr = ep as ElementPropertyReference;
                if (epRr != null)
                {
                    ElementPropertyReference epR = new ElementPropertyReference();
                    epR.Name = epRr.Name;
                    epR.ReturnType = epRr.ReturnType;
                    epR.VariableReference = epRr.VariableReference;
                    wizardPage.PropertyList.Add(epR);
                }
            }

            foreach (GenericWizardPage wp in this.items)
            {
                // Each page is deep-copied through its own Clone, keeping page order.
                wizardPage.Items.Add(wp.Clone());
            }

            return wizardPage;
        }

        /// <summary>
        /// Returns each page's Page value, not its Name, in collection order; the array length
        /// equals the page count.
        /// </summary>
        public string[] GetWizardPageNames()
        {
            string[] names = new string[this.Items.Count];
            for (int i = 0; i < this.Items.Count; i++)
            {
                names[i] = this.Items[i].Page;
            }

            return names;
        }

        /// <summary>
        /// Finds the length of the longest path through the page graph from the start page,
        /// counting the start page as step 1. Example: StartPage names A, A links to B and B links
        /// to C; the recursion reaches depth 2 at C, so the result is 2 + 1 = 3. A link from a page
        /// to itself adds one step each time it is met instead of recursing. Without a constant
        /// StartPage property or a page of that name, nothing is reset and the value from the
        /// previous call, or 0, is returned.
        /// </summary>
        public int CalculateMaxWizardSteps()
        {
            ElementPropertyConst sp = this.propertyList.GetItemByName("StartPage") as ElementPropertyConst;
            if (sp != null)
            {
                // The start page is found case-insensitively by page Name, while the self-link
                // test below compares names exactly.
                GenericWizardPage wizardPage = this.Items.GetItemByName(sp.ConstValue);

                if (wizardPage != null)
                {
                    // Both are reset before the walk because they are fields that the recursion
                    // updates.
                    this.recursiveDeep = 0;
                    this.maxNumberOfSteps = 1;
                    foreach (NextWizardPage nextpage in wizardPage.NextWizardPages)
                    {
                        if (nextpage.Page != wizardPage.Name)
                        {
                            this.RecursiveFindWizardDeep(nextpage);
                            // Undoes the depth increment the recursive call made on entry, so each
                            // sibling branch starts from the same depth.
                            this.recursiveDeep--;
                        }
                        else
                        {
                            this.maxNumberOfSteps++;
                        }
                    }
                }
            }

            return this.maxNumberOfSteps;
        }

        /// <summary>
        /// Goes one level deeper, raises the maximum to depth plus one when this path is the
        /// longest so far, then follows the linked page's own links. A link to a name with no page
        /// still counts as a step. Visited pages are not tracked, so the graph must have no cycle
        /// through two or more pages, or the recursion never ends.
        /// </summary>
        private void RecursiveFindWizardDeep(NextWizardPage nextPage)
        {
            this.recursiveDeep++;
            if ((this.recursiveDeep + 1) > this.maxNumberOfSteps)
            {
                this.maxNumberOfSteps = this.recursiveDeep + 1;
            }
            // When no page has the linked name, the path ends at this step.
            GenericWizardPage preWp = this.Items.GetItemByName(nextPage.Page);
            if (preWp != null)
            {
                foreach (NextWizardPage nextpage in preWp.NextWizardPages)
                {
                    if (nextpage.Page != preWp.Name)
                    {
                        this.RecursiveFindWizardDeep(nextpage);
                        this.recursiveDeep--;
                    }
                    else
                    {
                        this.maxNumberOfSteps++;
                    }
                }
            }
        }
        #endregion
    }

    //================================================
    // Class GenericWizardPage
    //================================================
    public class GenericWizardPage
    {
        #region ### Constructor ###

        /// <summary>
        /// Name and page both start empty, so Name reads as empty until Page is set.
        /// </summary>
        public GenericWizardPage()
        {
            this.name = string.Empty;
            this.description = string.Empty;
            this.configurationContext = null;
            this.page = string.Empty;
            this.note = string.Empty;
            this.propertyList = new ElementProperties();
            this.nextWizardPages = new NextWizardPagesCollection();
        }
        #endregion

        #region ### Members ###


        private string name;
        private string page;
        private string description;
        private object configurationContext;
        private string note;
        private NextWizardPagesCollection nextWizardPages;
        private ElementProperties propertyList;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string Name
        {
            // An empty name falls back to the page value and stores it, so the first read after
            // Page is set fixes the name to that value; a name later set to empty falls back
            // again.
            get
            {
                if (this.name == string.Empty)
                {
                    this.name = page;
                }
                return this.name;
            }
            set
            {
                this.name = value.Trim();
            }
        }

        [XmlAttribute]
        public string Page
        {
            get { return this.page; }
            // Trims the value, so a null Page throws; the trimmed value is what Name falls back
            // to.
            set { this.page = value.Trim(); }
        }

        [XmlAttribute]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        [XmlIgnore]
        public object ConfigurationContext
        {
            get { return this.configurationContext; }
            set { this.configurationContext = value; }
        }

        [XmlAttribute]
        public string Note
        {
            get { return this.note; }
            set { this.note = value; }
        }

        [
        XmlArrayItem(typeof(ElementProperty)),
        XmlArrayItem(typeof(ElementPropertyConst)),
        XmlArrayItem(typeof(ElementPropertyMethod)),
        XmlArrayItem(typeof(ElementPropertyReference))
        ]
        public ElementProperties PropertyList
        {
            get { return this.propertyList; }
            set { this.propertyList = value; }
        }

        /// <summary>
        /// Has no XML marking, so the serializer writes it as a nested list of NextWizardPage
        /// elements.
        /// </summary>
        public NextWizardPagesCollection NextWizardPages
        {
            get { return this.nextWizardPages; }
            set { this.nextWizardPages = value; }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Follows the same scheme as the wizard comparison: scalars, then properties matched by
        /// name, then next-page links in order. Name goes through the getter on both sides, so an
        /// unnamed page compares by its Page value.
        /// </summary>
        public bool CompareTo(GenericWizardPage obj)
        {
            if (this.Name != obj.Name)
            {
                return false;
            }

            if (this.page != obj.Page)
            {
                return false;
            }

            if (this.description != obj.Description)
            {
                return false;
            }

            if (this.note != obj.Note)
            {
                return false;
            }

            if (this.PropertyList.Count != obj.PropertyList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.PropertyList.Count; i++)
                {
                    ElementProperty epO = obj.PropertyList.GetItemByName(this.PropertyList[i].Name);
                    if (epO == null)
                    {
                        return false;
                    }

                    ElementPropertyConst epCO = epO as ElementPropertyConst;
                    ElementPropertyConst epCi = this.PropertyList[i] as ElementPropertyConst;
                    if (epCi == null || epCO == null)
                    {
                        ElementPropertyMethod epMO = epO as ElementPropertyMethod;
                        ElementPropertyMethod epMi = this.PropertyList[i] as ElementPropertyMethod;
                        if (epMi == null || epMO == null)
                        {
                            ElementPropertyReference epRO = epO as ElementPropertyReference;
                            ElementPropertyReference epRi = this.PropertyList[i] as ElementPropertyReference;
                            if (epRi == null || epRO == null)
                            {
                                return false;
                            }
                            else
                            {
                                if (epRi.Name != epRO.Name)
                                {
                                    return false;
                                }

                                if (epRi.ReturnType != epRO.ReturnType)
                                {
                                    return false;
                                }

                                if (epRi.VariableReference != epRO.VariableReference)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (epMi.Name != epMO.Name)
                            {
                                return false;
                            }

                            if (epMi.ReturnType != epMO.ReturnType)
                            {
                                return false;
                            }

                            if (epMi.Function != epMO.Function)
                            {
                                return false;
                            }

                        }
                    }
                    else
                    {
                        if (epCi.Name != epCO.Name)
                        {
                            return false;
                        }

                        if (epCi.ReturnType != epCO.ReturnType)
                        {
                            return false;
                        }

                        if (epCi.ConstValue != epCO.ConstValue)
                        {
                            return false;
                        }
                    }
                }
            }

            if (this.nextWizardPages.Count != obj.NextWizardPages.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.nextWizardPages.Count; i++)
                {
                    if (!this.nextWizardPages[i].CompareTo(obj.NextWizardPages[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the raw name field, so an unnamed page yields an unnamed copy that falls back to
        /// Page in the same way. Property entries are rebuilt by kind and next-page links are
        /// cloned, so the copy's lists are independent of the source, while ConfigurationContext is
        /// shared.
        /// </summary>
        public GenericWizardPage Clone()
        {
            GenericWizardPage wizardPage = new GenericWizardPage();
            wizardPage.Name = this.name;
            wizardPage.Page = this.page;
            wizardPage.Description = this.description;
            wizardPage.ConfigurationContext = this.configurationContext;
            wizardPage.Note = this.note;

            foreach (ElementProperty ep in this.PropertyList)
            {
                ElementPropertyConst epCc = ep as ElementPropertyConst;
                if (epCc != null)
                {
                    ElementPropertyConst epC = new ElementPropertyConst();
                    epC.Name = epCc.Name;
                    epC.ReturnType = epCc.ReturnType;
                    epC.ConstValue = epCc.ConstValue;
                    wizardPage.PropertyList.Add(epC);
                }

                ElementPropertyMethod epMm = ep as ElementPropertyMethod;
                if (epMm != null)
                {
                    ElementPropertyMethod epM = new ElementPropertyMethod();
                    epM.Name = epMm.Name;
                    epM.ReturnType = epMm.ReturnType;
                    epM.Function = epMm.Function;
                    wizardPage.PropertyList.Add(epM);
                }

                ElementPropertyReference epRr = ep as ElementPropertyReference;
                if (epRr != null)
                {
                    ElementPropertyReference epR = new ElementPropertyReference();
                    epR.Name = epRr.Name;
                    epR.ReturnType = epRr.ReturnType;
                    epR.VariableReference = epRr.VariableReference;
                    wizardPage.PropertyList.Add(epR);
                }
            }

            foreach (NextWizardPage nwp in this.nextWizardPages)
            {
                wizardPage.NextWizardPages.Add(nwp.Clone());
            }

            return wizardPage;
        }
        #endregion
    }


    //================================================
    // Class NextWizardPage
    //================================================
    public class NextWizardPage
    {
        #region ### Constructor ###

        public NextWizardPage()
        {
            this.page = string.Empty;
            this.branchMethod = string.Empty;
        }
        #endregion

        #region ### Members ###

        private string page;
        private string branchMethod;
        #endregion

        #region ### Element Properties ###

        [XmlAttribute]
        public string Page
        {
            get { return this.page; }
            set { this.page = value.Trim(); }
        }
        #endregion

        #region ### Methods ###

        /// <summary>
        /// Two links are equal when they target the same page name, case included; nothing else is
        /// compared.
        /// </summary>
        public bool CompareTo(NextWizardPage obj)
        {
            if (this.page != obj.Page)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies only the target page name.
        /// </summary>
        public NextWizardPage Clone()
        {
            NextWizardPage nwp = new NextWizardPage();
            nwp.Page = this.page;

            return nwp;
        }
        #endregion
    }

    //================================================
    // Class AssistantSummaryItem
    //================================================
    public class AssistantSummaryItem
    {
        #region ### Enumerations ###

        public enum SummaryType
        {
            Value,
            Text,
            Caption
        }
        #endregion

        #region ### Constructor ###

        /// <summary>
        /// A new item is of type Value, with null label and value text.
        /// </summary>
        public AssistantSummaryItem()
        {
            this.ItemType = SummaryType.Value;
        }
        #endregion

        #region ### Members ###

        private string label;
        private string valueText;
        private SummaryType itemType;
        #endregion

        #region ### Element Properties ###

        public SummaryType ItemType
        {
            get { return this.itemType; }
            set { this.itemType = value; }
        }

        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        public string Value
        {
            get { return this.valueText; }
            set { this.valueText = value; }
        }
        #endregion
    }


    //================================================
    // Class GenericWizardCollection
    //================================================
    public class GenericWizardCollection : CollectionBase<GenericWizard>
    {
		#region ### Element Properties ###
		/// <summary>
		/// Reading goes through GetItemByName and ignores case, but writing matches Name exactly:
		/// it replaces the first wizard with that exact name or appends value. Example: with a
		/// wizard named "Setup", this["SETUP"] reads it, while assigning to this["SETUP"] appends a
		/// second entry.
		/// </summary>
		public GenericWizard this[string name]
		{
            get
            {
                return this.GetItemByName(name);
            }
            set
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    if (this.List[i].Name == name)
                    {
                        this.List[i] = value;
                        return;
                    }
                }
                this.List.Add(value);
            }
		}
	    #endregion

		#region ### Methods ###

        /// <summary>
        /// Compares upper-cased names, so "setup" finds "Setup"; returns the first match or null,
        /// and name must not be null.
        /// </summary>
        public GenericWizard GetItemByName(string name)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].Name.ToUpper() == name.ToUpper())
                {
                    return this.List[i];
                }
            }

            return null;
		}
		#endregion
	}

    //================================================
    // Class GenericWizardPageCollection
    //================================================
    public class GenericWizardPageCollection : CollectionBase<GenericWizardPage>
    {
		#region ### Element Properties ###
		/// <summary>
		/// Splits the same way as the wizard indexer: a case-insensitive read, and on write an
		/// exact-match replace or an append, keyed on each page's Name getter.
		/// </summary>
		public GenericWizardPage this[string name]
		{
            get
            {
                return this.GetItemByName(name);
            }
            set
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    if (this.List[i].Name == name)
                    {
                        this.List[i] = value;
                        return;
                    }
                }
                this.List.Add(value);
            }
		}
	    #endregion

		#region ### Methods ###

        /// <summary>
        /// Reads Name through its getter, so an unnamed page is found by its Page value.
        /// </summary>
        public GenericWizardPage GetItemByName(string name)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].Name.ToUpper() == name.ToUpper())
                {
                    return this.List[i];
                }
            }

            return null;
		}
		#endregion
	}

    //================================================
    // Class NextWizardPagesCollection
    //================================================
    public class NextWizardPagesCollection : CollectionBase<NextWizardPage>
    {
		#region ### Element Properties ###
		/// <summary>
		/// Keyed on each link's target page name, since links have no name of their own; writing
		/// replaces the first exact match or appends.
		/// </summary>
		public NextWizardPage this[string name]
		{
            get
            {
                return this.GetItemByName(name);
            }
            set
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    if (this.List[i].Page == name)
                    {
                        this.List[i] = value;
                        return;
                    }
                }
                this.List.Add(value);
            }
		}
	    #endregion

		#region ### Methods ###

        /// <summary>
        /// Compares upper-cased target page names; returns the first match or null.
        /// </summary>
        public NextWizardPage GetItemByName(string name)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].Page.ToUpper() == name.ToUpper())
                {
                    return this.List[i];
                }
            }

            return null;
		}
		#endregion
	}
}
