using System.Xml.Serialization;

// Diese Klasse verwaltet die herstellerspezifischen Informationen, in der Regel sind diese nur
// für das GUI relevant.

namespace ZALVAREN.EddDtmSuite.Runtime

{
    public class VendorInfo
    {
        string shortName;
        string fullName;
        string address;
        string bitmap;
        string menuWebLinkLabelId;
        string menuWebLinkDe;
        string menuWebLinkEn;
        string mailAddress;
        bool webDeviceDoku;
        string collectionName;
        string homepage;
        bool hardwareExchangeFunction;
        bool showServiceLogin;
        bool keyStorage;
        string copyright;

        /// <summary>
        /// Every field gets a non-null default, so a new or partly deserialized object hands out no
        /// null strings until a caller sets one. All four feature switches start true.
        /// </summary>
        public VendorInfo()
        {
            shortName = "Nordvale";
            fullName = "Nordvale Instruments KG";
            // Lines are separated by \n. When written as an attribute they are stored as character
            // references, while literal line breaks in a hand-edited attribute read back as spaces
            // because of XML attribute normalization.
            address = "Nordvale Instruments KG\nMusterweg 1\n00000 Musterstadt\nTel. 00000 00-0\nFax 00000 00-201";
            bitmap = "Nordvale.png";
            homepage = "http://www.nordvale.example/";
            menuWebLinkLabelId = "151";
            menuWebLinkDe = "http://www.nordvale.example/de/Software_DTM_Newsletterformular_DTM.aspx";
            menuWebLinkEn = "http://www.nordvale.example/en/Software_DTM_Newsletterformular_DTM.aspx";
            webDeviceDoku = true;
            mailAddress = "info@nordvale.example";
            collectionName = "Nordvale DTM Collection";
            hardwareExchangeFunction = true;
            showServiceLogin = true;
            keyStorage = true;
            copyright = "© 2008-2010 Nordvale Instruments KG";
        }

        /// <summary>
        /// Each property marked XmlAttribute maps to an attribute with the same name, and a null
        /// value is left out when writing.
        /// </summary>
        [XmlAttribute]
        public string ShortName
        {
            get
            {
                return shortName;
            }
            set
            {
                shortName = value;
            }
        }

        [XmlAttribute]
        public string FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                fullName = value;
            }
        }

        [XmlAttribute]
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        [XmlAttribute]
        public string Bitmap
        {
            get
            {
                return bitmap;
            }
            set
            {
                bitmap = value;
            }
        }

        [XmlAttribute]
        public string Homepage
        {
            get
            {
                return homepage;
            }
            set
            {
                homepage = value;
            }
        }

        /// <summary>
        /// Kept as a string, so any text is accepted here and no numeric check is made.
        /// </summary>
        [XmlAttribute]
        public string MenuWebLinkLabelId
        {
            get { return menuWebLinkLabelId; }
            set { menuWebLinkLabelId = value; }
        }

        /// <summary>
        /// The two link properties exist side by side, and nothing in this class chooses between
        /// them.
        /// </summary>
        [XmlAttribute]
        public string MenuWebLinkDe
        {
            get { return menuWebLinkDe; }
            set { menuWebLinkDe = value; }
        }

        [XmlAttribute]
        public string MenuWebLinkEn
        {
            get { return menuWebLinkEn; }
            set { menuWebLinkEn = value; }
        }

        /// <summary>
        /// Boolean attributes are written as "true" or "false", and "1" or "0" are also accepted on
        /// read, not the "True" that bool.ToString gives.
        /// </summary>
        [XmlAttribute]
        public bool WebDeviceDoku
        {
            get
            {
                return webDeviceDoku;
            }
            set
            {
                webDeviceDoku = value;
            }
        }

        [XmlAttribute]
        public string MailAddress
        {
            get
            {
                return mailAddress;
            }
            set
            {
                mailAddress = value;
            }
        }

        [XmlAttribute]
        public string CollectionName
        {
            get
            {
                return collectionName;
            }
            set
            {
                collectionName = value;
            }
        }


        [XmlAttribute]
        public bool HardwareExchangeFunction
        {
            get
            {
                return hardwareExchangeFunction;
            }
            set
            {
                hardwareExchangeFunction = value;
            }
        }


        [XmlAttribute]
        public bool ShowServiceLogin
        { 
            get { return showServiceLogin; }
            set { showServiceLogin = value; }
        }

        [XmlAttribute]
        public bool KeyStorage
        {
            get
            {
                return keyStorage;
            }
            set
            {
                keyStorage = value;
            }
        }

        [XmlAttribute]
        public string Copyright
        {
            get
            {
                return copyright;
            }
            set
            {
                copyright = value;
            }
        }		
	}
}
