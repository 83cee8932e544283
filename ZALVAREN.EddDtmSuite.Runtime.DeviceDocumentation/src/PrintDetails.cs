/*
 * Holds header data for one printout as string and bool properties backed by private fields.
 * Setters store values unchanged, with no validation or change notification.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public class PrintDetails
    {
        private string sDeviceName;

        private string sDeviceTag;

        private string sSerialNr;

        private string sRecordDtmVersion;

        private string sRecordStartAt;

        private string sRecordEndAt;

        private string sHeadline;

        private string sHeadlineDescription;

        private bool bPrintDeviceData;

        private string sDocumentType;

        /// <summary>
        /// Strings start empty rather than null, so any text property can be read before it is set.
        /// PrintDeviceData alone defaults to true.
        /// </summary>
        public PrintDetails()
        {
            this.sDeviceName = string.Empty;
            this.sDeviceTag = string.Empty;
            this.sSerialNr = string.Empty;
            this.sRecordDtmVersion = string.Empty;
            this.sRecordStartAt = string.Empty;
            this.sRecordEndAt = string.Empty;
            this.sHeadline = string.Empty;
            this.sHeadlineDescription = string.Empty;
            this.bPrintDeviceData = true;
            this.sDocumentType = string.Empty;
        }

        /// <summary>
        /// Setters accept null, so the empty-string default from the constructor holds only until a
        /// caller assigns null.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this.sDeviceName;
            }

            set
            {
                this.sDeviceName = value;
            }
        }

        public string DeviceTag
        {
            get
            {
                return this.sDeviceTag;
            }

            set
            {
                this.sDeviceTag = value;
            }
        }

        public string SerialNr
        {
            get
            {
                return this.sSerialNr;
            }

            set
            {
                this.sSerialNr = value;
            }
        }

        public string RecordDtmVersion
        {
            get
            {
                return this.sRecordDtmVersion;
            }

            set
            {
                this.sRecordDtmVersion = value;
            }
        }

        /// <summary>
        /// Record start and end are kept as text, and no date parsing or ordering check happens
        /// here.
        /// </summary>
        public string RecordStartAt
        {
            get
            {
                return this.sRecordStartAt;
            }

            set
            {
                this.sRecordStartAt = value;
            }
        }

        public string RecordEndAt
        {
            get
            {
                return this.sRecordEndAt;
            }

            set
            {
                this.sRecordEndAt = value;
            }
        }

        public string Headline
        {
            get
            {
                return this.sHeadline;
            }

            set
            {
                this.sHeadline = value;
            }
        }

        public string HeadlineDescription
        {
            get
            {
                return this.sHeadlineDescription;
            }

            set
            {
                this.sHeadlineDescription = value;
            }
        }

        public bool PrintDeviceData
        {
            get
            {
                return this.bPrintDeviceData;
            }

            set
            {
                this.bPrintDeviceData = value;
            }
        }

        /// <summary>
        /// This is a free-form string rather than the DocumentType flags enum. The SIL verification
        /// path stores the text SilDocumentation, which matches that enum member's name.
        /// </summary>
        public string DocumentType
        {
            get
            {
                return this.sDocumentType;
            }

            set
            {
                this.sDocumentType = value;
            }
        }
    }
}
