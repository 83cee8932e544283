/*
 * Exposes named string fields, each built once during static initialization by passing an integer
 * code point to char.ConvertFromUtf32 through FromCode. Several names share one code point, and
 * two take the placeholder field's value, so those fields hold equal strings. Initializers run top
 * to bottom when the class is first touched, so the placeholder must be declared before the fields
 * that copy it.
 */
namespace Zalvaren.App.View.Core.Styles
{
    public static class JalvaVioIcon
    {
        /// <summary>
        /// ConvertFromUtf32 throws ArgumentOutOfRangeException for values above the Unicode range
        /// or inside the surrogate range; thrown here, it would surface as a
        /// TypeInitializationException on first use of the class. Every code below lies between
        /// 57343 and 65536, so each field holds a one-char string.
        /// </summary>
        static string FromCode(int charCode)
        {
            return char.ConvertFromUtf32(charCode);
        }

        /// <summary>
        /// Static initializers run in textual order, so this must stay above Empty and Modified;
        /// declared below them, both would read it before it is set and stay null.
        /// </summary>
        static string __TODO__ = FromCode(59735);

        /// <summary>
        /// Empty and Modified both copy this placeholder, so they reference the same string object.
        /// </summary>
        public static string Empty = __TODO__; // leer

        /// <summary>
        /// The main menu codes are not in declaration order; each entry names its own code, so
        /// reordering these lines changes nothing.
        /// </summary>
        public static string MainMenuWelcome = FromCode(59752); // startmenu_Welcome
        public static string MainMenuSetupAndDiagnosis = FromCode(59747); // main_setup_and_diagnosis_V2
        public static string MainMenuOrientationHelp = FromCode(59746); // OrientationAids_V2
        public static string MainMenuNFCActivation = FromCode(59750); // NFC Activation V2
        public static string MainMenuConfigurator = FromCode(59748); // main_configurator_V2_1_2
        public static string MainMenuDocumentation = FromCode(59751); // startmenu_Documentation
        public static string MainMenuContact = FromCode(59749); // main_contact_V2

        public static string CloudSynchronisation = FromCode(59770); // Clouad sync icon

        public static string ServiceLogin = FromCode(59777); // User icon

        /// <summary>
        /// Remarks and Info share 59740 and hold equal strings; changing the code on one field
        /// leaves the other as it is.
        /// </summary>
        public static string Remarks = FromCode(59740); // Notes icon

        public static string TermsOfUse = FromCode(59722); // logo1
        public static string ContactPhone = FromCode(59708); // contact_phone
        public static string ContactMail = FromCode(59707); // contact_mail
        public static string ContactWeb = FromCode(59709); // contact_web
        public static string Setup = FromCode(59711); // setup
        public static string Diagnosis = FromCode(59718); // diagnosis
        public static string BackupAndRestore = FromCode(59696); // backup and restore
        public static string ReportsAndDocumentation = FromCode(59743); // reports and documentation

        public static string Play = FromCode(59763); // play icon

        public static string Phone = FromCode(59745); // phone icon

        public static string Info = FromCode(59740); // information icon

        public static string Report = FromCode(59743); // report icon

        public static string Refresh = FromCode(59773); // refresh icon

        public static string Barcode = FromCode(59666); // barcode icon

        public static string Trashcan = FromCode(59669); // delete icon

        /// <summary>
        /// Close uses the same code as Error, 59797, so both render alike.
        /// </summary>
        public static string Close = FromCode(59797); // delete button

        public static string Cloud = FromCode(59705); // cloud icon

        public static string PhoneAndCloud = FromCode(59706); // phone and cloud icon

        public static string Share = FromCode(59799); // share icon

        public static string Documentation = FromCode(59722); // Dokumentation

        public static string DeviceAndProofTest = FromCode(59807); // Gerätetest-/Nachweise

        public static string PdfDocument = FromCode(59800); // document pdf icon

        public static string Bullet = FromCode(59734); // bullet icon

        public static string RotateLeft = FromCode(59805);

        public static string CheckList = FromCode(59741);

        public static string Security = FromCode(59808);

        public static string ServiceRecording = FromCode(59815);
        /// <summary>
        /// ServiceRecordingActive shares 59769 with RadioButtonSelected rather than sitting next to
        /// ServiceRecording's 59815.
        /// </summary>
        public static string ServiceRecordingActive = FromCode(59769);

        /// <summary>
        /// The signal categories run from 59704 for Best down to 59700 for None, one code per step.
        /// </summary>
        public static string RssiCategoryBest = FromCode(59704); // rssi_category_best
        public static string RssiCategoryGood = FromCode(59703); // rssi_category_good
        public static string RssiCategoryMiddle = FromCode(59702); // rssi_category_middle
        public static string RssiCategoryWeak = FromCode(59701); // rssi_category_weak
        public static string RssiCategoryNone = FromCode(59700); // rssi_category_none

        // Table Icons
        public static string TableRowAdd = FromCode(59654); // Tabllen-Neu-Icon
        /// <summary>
        /// The table row codes run consecutively from 59654 for TableRowAdd to 59663 for TableRow.
        /// </summary>
        public static string TableRowCheck = FromCode(59655); // Tabllen-Check-Icon
        public static string TableRowDelete = FromCode(59656); // Tabllen-Lösch-Icon
        public static string TableRowEdit = FromCode(59657); // Tabllen-Bearbeitungs-Icon
        public static string TableRowEditDelta = FromCode(59658); // Tabllen-Verschiedenes-Icon
        public static string TableRowInfo = FromCode(59659); // Tabllen-Info-Icon
        public static string TableRowStart = FromCode(59660); // Tabllen-Play-Icon
        public static string TableRowStop = FromCode(59661); // Tabllen-Stop-Icon
        public static string TableRowMail = FromCode(59662); // Tabllen-Mail-Icon
        public static string TableRow = FromCode(59663); // Tabellearbeitung-Icon

        public static string Check = FromCode(59742);

        public static string Warning = FromCode(59798);
        public static string Error = FromCode(59797);

        public static string Modified = __TODO__; // modified item

        public static string CloseSearch = FromCode(59675);

        // RadioButton Icons
        public static string RadioButtonSelected = FromCode(59769);
        public static string RadioButtonUnselected = FromCode(59768);

        // Navigation Icons
        public static string Next = FromCode(59731); // next icon

        /// <summary>
        /// Back and Back_iOS share 59694 while Back_Android takes the next code, 59695, so Back
        /// renders the same as the iOS variant.
        /// </summary>
        public static string Back = FromCode(59694); // back icon
        public static string Back_iOS = FromCode(59694); // back icon
        public static string Back_Android = FromCode(59695); // back icon

        // Directional Icons
        public static string ArrowDown = FromCode(59688); // arrow down
        /// <summary>
        /// The arrow codes run from 59688 to 59691 in the order Down, Left, Right, Up;
        /// DisclosureIndicator further down reuses Next's code 59731.
        /// </summary>
        public static string ArrowLeft = FromCode(59689); // arrow left
        public static string ArrowRight = FromCode(59690); // arrow right
        public static string ArrowUp = FromCode(59691); // arrow up

        // Misc
        public static string DisclosureIndicator = FromCode(59731);
    }
}
