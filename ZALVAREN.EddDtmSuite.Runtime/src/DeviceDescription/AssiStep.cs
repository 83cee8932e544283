/*
 * Holds the state of one step in an assistant sequence: its name and number, what it shows (either
 * a control string or a Page), the block and item numbers it belongs to, and flags for being the
 * last step and for holding valid data. The four constructors differ only in which of control,
 * page, block number and item number they take, and every other field gets the same defaults:
 * LastStep false, DataValid true and empty strings. The public fields and ApplicationSpecificData
 * are set by no constructor and keep their type defaults until a caller fills them.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    //================================================
    // Class AssiStep
    //================================================
    public class AssiStep
    {
        #region ### Public Data Members ###

        public string BlockType;
        public int MeasurementLoopNo;
        public string Clipboard;
        public bool JumpOver;
		#endregion

		#region ### Constructor ###

		/// <summary>
		/// Builds a step driven by a control string; page stays null, so PageName cannot be read on
		/// such a step.
		/// </summary>
		public AssiStep(string name, int no, string control)
		{
            this.name = name;
            this.control = control;
			this.no = no;
			this.lastStep = false;
            this.page = null;
            this.blockNo = "";
            this.itemNo = "";
            this.dataValid = true;
		}

        public AssiStep(string name, int no, Page pg)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page  = pg;
            this.blockNo = "";
            this.itemNo = "";
            this.dataValid = true;
        }

        public AssiStep(string name, int no, Page pg, string blockNo)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page = pg;
            this.blockNo = blockNo;
            this.itemNo = "";
            this.dataValid = true;
        }

        public AssiStep(string name, int no, Page pg, string blockNo, string itemNo)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page = pg;
            this.blockNo = blockNo;
			this.itemNo = itemNo;
            this.dataValid = true;
        }
		#endregion 
		
		#region ### Members ###
		
        private string name;
        private string control;
        private Page page;
		private int no;
		private bool lastStep;
        private string blockNo;
        private bool dataValid;
        private string itemNo;
		#endregion
		
		#region ### Element Properties ###

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

		public string Control
		{
			get { return this.control; }
            set { this.control = value; }
		}

        /// <summary>
        /// Reads the name straight from the Page given to a page-based constructor; with no setter,
        /// the page cannot be swapped after construction.
        /// </summary>
        public string PageName 
        {
            get { return this.page.Name; }
        }

		public int No
		{
			get { return this.no; }
			set { this.no = value; }
		}

		public bool LastStep
		{
			get { return this.lastStep; }
			set { this.lastStep = value; }
		}

        public string BlockNo 
        {
            get { return this.blockNo; }
            set { this.blockNo = value; }
        }

        public bool DataValid
        {
            get { return this.dataValid; }
            set { this.dataValid = value; }
        }

        public string ItemNo
        {
            get { return this.itemNo; }
            set { this.itemNo = value; }
        }

        /// <summary>
        /// Carries any caller object alongside the step; nothing in this class reads it.
        /// </summary>
        public object ApplicationSpecificData
        {
            get;
            set;
        }

		#endregion
	}
}
