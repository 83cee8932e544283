namespace Zalvaren.App.Core.Helper
{
    using System.Runtime.Serialization;
    using Zalvaren.App.Core.CrossPlatformPlugins;

    /// <summary>
    /// Rebranding data. With [DataContract], only [DataMember] members are serialized, under their
    /// given Name, so those names must stay fixed for existing data to load. An array member
    /// missing from the data stays null.
    /// </summary>
    [DataContract]
    public class PrivateLabelerData
    {
        /// <summary>
        /// Ausrichthilfe - Ansicht an / ab
        /// </summary>
        [DataMember(Name = "MenuAusrichthilfeVisible")]
        public bool MenuAusrichthilfeVisible { get; set; }

        /// <summary>
        /// Kontakt (nur als Menue) an / ab
        /// </summary>
        [DataMember(Name = "MenuContactVisible")]
        public bool MenuContactVisible { get; set; }

        /// <summary>
        /// WebSiteUrl
        /// </summary>
        [DataMember(Name = "WebSiteUrl")]
        public string WebSiteUrl { get; set; }

        /// <summary>
        /// ContactEmail
        /// </summary>
        [DataMember(Name = "ContactEmail")]
        public string ContactEmail { get; set; }

        /// <summary>
        /// ContactPhone
        /// </summary>
        [DataMember(Name = "ContactPhone")]
        public string ContactPhone { get; set; }

        /// <summary>
        /// LogIn für Service einschalten
        /// </summary>
        [DataMember(Name = "ServiceLoginVisible")]
        public bool ServiceLoginVisible { get; set; }

        /// <summary>
        /// Passwort 1
        /// </summary>
        [DataMember(Name = "ServiceLoginPassword1")]
        public string ServiceLoginPassword1 { get; set; }

        /// <summary>
        /// Passwort 2
        /// </summary>
        [DataMember(Name = "ServiceLoginPassword2")]
        public string ServiceLoginPassword2 { get; set; }

        /// <summary>
        /// Regular expression pattern kept as plain text; nothing in this type compiles or checks
        /// it.
        /// </summary>
        [DataMember(Name = "ManufacturerIdRegEx")]
        public string ManufacturerIdRegEx { get; set; }

        /// <summary>
        /// Demo Devices 
        /// </summary>
        [DataMember(Name = "DemoDeviceTypes")]
        public PrivateLabelerDemoDeviceType[] DemoDeviceTypes { get; set; }
    }

    /// <summary>
    /// One demo device entry. Ids are long, so values beyond int range still fit. A member missing
    /// from the data stays 0 or false.
    /// </summary>
    [DataContract]
    public class PrivateLabelerDemoDeviceType
    {
        /// <summary>
        /// Name
        /// </summary>
        [DataMember(Name = "DeviceName")]
        public string DeviceName { get; set; }

        /// <summary>
        /// DTM Id
        /// </summary>
        [DataMember(Name = "DtmId")]
        public long DtmId { get; set; }

        /// <summary>
        /// Hersteller Id
        /// </summary>
        [DataMember(Name = "ManufacturerId")]
        public long ManufacturerId { get; set; }

        /// <summary>
        /// DeviceTypeId
        /// </summary>
        [DataMember(Name = "DeviceTypeId")]
        public long DeviceTypeId { get; set; }

        /// <summary>
        /// ViaPlicscom3
        /// </summary>
        [DataMember(Name="ViaPlicscom3")]
        public bool ViaPlicscom3 { get; set; }
    }
}
