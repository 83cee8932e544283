namespace JalvaVio.App.Core
{
    using Xamarin.Forms;

    /// <summary>
    /// Manages Images for the <see cref="Image"/> View. Contains getters for all images and additional getters of type <see cref="ImageSource"/> for all images.
    /// </summary>
    public static class ImageManager
    {
        #region Public Properties

        /// <summary>
        /// Gets the ALH adjustment background.
        /// </summary>
        /// <value>The ALH adjustment background.</value>
        public static string ALHAdjustmentBg
        {
            get
            {
                // Each name string must match the embedded resource identifier exactly, including
                // case; renaming the property is harmless, but changing the string breaks the
                // lookup.
                return "ALHAdjustmentBg";
            }
        }

        /// <summary>
        /// Gets the ALH adjustment background as image source.
        /// </summary>
        /// <value>The ALH adjustment background as image source.</value>
        public static ImageSource ALHAdjustmentBgAsImageSource
        {
            get
            {
                // A new ImageSource is created on every read, so callers that need one shared
                // instance should cache it themselves.
                return ImageSource.FromResource(ALHAdjustmentBg);
            }
        }

        /// <summary>
        /// Gets the ALH arrow.
        /// </summary>
        /// <value>The ALH arrow.</value>
        public static string ALHArrow
        {
            get
            {
                return "ALHArrow";
            }
        }

        /// <summary>
        /// Gets the ALH arrow as image source.
        /// </summary>
        /// <value>The ALH arrow as image source.</value>
        public static ImageSource ALHArrowAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHArrow);
            }
        }

        /// <summary>
        /// Gets the ALH arrow down.
        /// </summary>
        /// <value>The ALH arrow down.</value>
        public static string ALHArrowDown
        {
            get
            {
                return "ALHArrowDown";
            }
        }

        /// <summary>
        /// Gets the ALH arrow down as image source.
        /// </summary>
        /// <value>The ALH arrow down as image source.</value>
        public static ImageSource ALHArrowDownAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHArrowDown);
            }
        }

        /// <summary>
        /// Gets the ALH arrow left.
        /// </summary>
        /// <value>The ALH arrow left.</value>
        public static string ALHArrowLeft
        {
            get
            {
                return "ALHArrowLeft";
            }
        }

        /// <summary>
        /// Gets the ALH arrow left as image source.
        /// </summary>
        /// <value>The ALH arrow left as image source.</value>
        public static ImageSource ALHArrowLeftAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHArrowLeft);
            }
        }

        /// <summary>
        /// Gets the ALH arrow right.
        /// </summary>
        /// <value>The ALH arrow right.</value>
        public static string ALHArrowRight
        {
            get
            {
                return "ALHArrowRight";
            }
        }

        /// <summary>
        /// Gets the ALH arrow right as image source.
        /// </summary>
        /// <value>The ALH arrow right as image source.</value>
        public static ImageSource ALHArrowRightAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHArrowRight);
            }
        }

        /// <summary>
        /// Gets the ALH arrow up.
        /// </summary>
        /// <value>The ALH arrow up.</value>
        public static string ALHArrowUp
        {
            get
            {
                return "ALHArrowUp";
            }
        }

        /// <summary>
        /// Gets the ALH arrow up as image source.
        /// </summary>
        /// <value>The ALH arrow up as image source.</value>
        public static ImageSource ALHArrowUpAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHArrowUp);
            }
        }

        /// <summary>
        /// Gets the ALH crosshair.
        /// </summary>
        /// <value>The ALH crosshair.</value>
        public static string ALHCrosshair
        {
            get
            {
                return "ALHCrosshair";
            }
        }

        /// <summary>
        /// Gets the ALH crosshair as image source.
        /// </summary>
        /// <value>The ALH crosshair as image source.</value>
        public static ImageSource ALHCrosshairAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ALHCrosshair);
            }
        }

        /// <summary>
        /// Gets the back.
        /// </summary>
        /// <value>The back.</value>
        public static string Back
        {
            get
            {
                return "Back";
            }
        }

        /// <summary>
        /// Gets the back as image source.
        /// </summary>
        /// <value>The back as image source.</value>
        public static ImageSource BackAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Back);
            }
        }

        /// <summary>
        /// Gets the camera.
        /// </summary>
        /// <value>The camera.</value>
        public static string camera
        {
            get
            {
                // The lowercase name matches a resource whose identifier is lowercase; resource
                // lookup is case-sensitive.
                return "camera";
            }
        }

        /// <summary>
        /// Gets the camera as image source.
        /// </summary>
        /// <value>The camera as image source.</value>
        public static ImageSource cameraAsImageSource
        {
            get
            {
                return ImageSource.FromResource(camera);
            }
        }

        /// <summary>
        /// Gets the camera icon small.
        /// </summary>
        /// <value>The camera icon small.</value>
        public static string CameraIconSmall
        {
            get
            {
                return "CameraIconSmall";
            }
        }

        /// <summary>
        /// Gets the camera icon small as image source.
        /// </summary>
        /// <value>The camera icon small as image source.</value>
        public static ImageSource CameraIconSmallAsImageSource
        {
            get
            {
                return ImageSource.FromResource(CameraIconSmall);
            }
        }

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <value>The certificate.</value>
        public static string Certificate
        {
            get
            {
                return "Certificate";
            }
        }

        /// <summary>
        /// Gets the certificate as image source.
        /// </summary>
        /// <value>The certificate as image source.</value>
        public static ImageSource CertificateAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Certificate);
            }
        }

        /// <summary>
        /// Gets the change camera.
        /// </summary>
        /// <value>The change camera.</value>
        public static string ChangeCamera
        {
            get
            {
                return "ChangeCamera";
            }
        }

        /// <summary>
        /// Gets the change camera as image source.
        /// </summary>
        /// <value>The change camera as image source.</value>
        public static ImageSource ChangeCameraAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ChangeCamera);
            }
        }

        /// <summary>
        /// Gets the checkmark.
        /// </summary>
        /// <value>The checkmark.</value>
        public static string Checkmark
        {
            get
            {
                return "Checkmark";
            }
        }

        /// <summary>
        /// Gets the checkmark as image source.
        /// </summary>
        /// <value>The checkmark as image source.</value>
        public static ImageSource CheckmarkAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Checkmark);
            }
        }

        /// <summary>
        /// Gets the contact mail.
        /// </summary>
        /// <value>The contact mail.</value>
        public static string ContactMail
        {
            get
            {
                return "ContactMail";
            }
        }

        /// <summary>
        /// Gets the contact mail as image source.
        /// </summary>
        /// <value>The contact mail as image source.</value>
        public static ImageSource ContactMailAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ContactMail);
            }
        }

        /// <summary>
        /// Gets the contact phone.
        /// </summary>
        /// <value>The contact phone.</value>
        public static string ContactPhone
        {
            get
            {
                return "ContactPhone";
            }
        }

        /// <summary>
        /// Gets the contact phone as image source.
        /// </summary>
        /// <value>The contact phone as image source.</value>
        public static ImageSource ContactPhoneAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ContactPhone);
            }
        }

        /// <summary>
        /// Gets the contact web.
        /// </summary>
        /// <value>The contact web.</value>
        public static string ContactWeb
        {
            get
            {
                return "ContactWeb";
            }
        }

        /// <summary>
        /// Gets the contact web as image source.
        /// </summary>
        /// <value>The contact web as image source.</value>
        public static ImageSource ContactWebAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ContactWeb);
            }
        }

        /// <summary>
        /// Gets the default portrait.
        /// </summary>
        /// <value>The default portrait.</value>
        public static string DefaultPortrait
        {
            get
            {
                // The identifier contains a hyphen while the property name does not, so the two
                // differ on purpose.
                return "Default-Portrait";
            }
        }

        /// <summary>
        /// Gets the default portrait as image source.
        /// </summary>
        /// <value>The default portrait as image source.</value>
        public static ImageSource DefaultPortraitAsImageSource
        {
            get
            {
                return ImageSource.FromResource(DefaultPortrait);
            }
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static string Default
        {
            get
            {
                return "Default";
            }
        }

        /// <summary>
        /// Gets the default as image source.
        /// </summary>
        /// <value>The default as image source.</value>
        public static ImageSource DefaultAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Default);
            }
        }

        /// <summary>
        /// Gets the diagnostics edit.
        /// </summary>
        /// <value>The diagnostics edit.</value>
        public static string DiagnosticsEdit
        {
            get
            {
                return "DiagnosticsEdit";
            }
        }

        /// <summary>
        /// Gets the diagnostics edit as image source.
        /// </summary>
        /// <value>The diagnostics edit as image source.</value>
        public static ImageSource DiagnosticsEditAsImageSource
        {
            get
            {
                return ImageSource.FromResource(DiagnosticsEdit);
            }
        }

        /// <summary>
        /// Gets the diagnostics error.
        /// </summary>
        /// <value>The diagnostics error.</value>
        public static string DiagnosticsError
        {
            get
            {
                return "DiagnosticsError";
            }
        }

        /// <summary>
        /// Gets the diagnostics error as image source.
        /// </summary>
        /// <value>The diagnostics error as image source.</value>
        public static ImageSource DiagnosticsErrorAsImageSource
        {
            get
            {
                return ImageSource.FromResource(DiagnosticsError);
            }
        }

        /// <summary>
        /// Gets the diagnostics success.
        /// </summary>
        /// <value>The diagnostics success.</value>
        public static string DiagnosticsSuccess
        {
            get
            {
                return "DiagnosticsSuccess";
            }
        }

        /// <summary>
        /// Gets the diagnostics success as image source.
        /// </summary>
        /// <value>The diagnostics success as image source.</value>
        public static ImageSource DiagnosticsSuccessAsImageSource
        {
            get
            {
                return ImageSource.FromResource(DiagnosticsSuccess);
            }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>The documentation.</value>
        public static string Documentation
        {
            get
            {
                return "Documentation";
            }
        }

        /// <summary>
        /// Gets the documentation as image source.
        /// </summary>
        /// <value>The documentation as image source.</value>
        public static ImageSource DocumentationAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Documentation);
            }
        }

        /// <summary>
        /// Gets the download blue.
        /// </summary>
        /// <value>The download blue.</value>
        public static string DownloadBlue
        {
            get
            {
                return "DownloadBlue";
            }
        }

        /// <summary>
        /// Gets the download blue as image source.
        /// </summary>
        /// <value>The download blue as image source.</value>
        public static ImageSource DownloadBlueAsImageSource
        {
            get
            {
                return ImageSource.FromResource(DownloadBlue);
            }
        }

        /// <summary>
        /// Gets the DTM.
        /// </summary>
        /// <value>The DTM.</value>
        public static string Dtm
        {
            get
            {
                return "Dtm";
            }
        }

        /// <summary>
        /// Gets the DTM as image source.
        /// </summary>
        /// <value>The DTM as image source.</value>
        public static ImageSource DtmAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Dtm);
            }
        }

        /// <summary>
        /// Gets the forward.
        /// </summary>
        /// <value>The forward.</value>
        public static string Forward
        {
            get
            {
                return "Forward";
            }
        }

        /// <summary>
        /// Gets the forward as image source.
        /// </summary>
        /// <value>The forward as image source.</value>
        public static ImageSource ForwardAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Forward);
            }
        }

        /// <summary>
        /// Gets the headset.
        /// </summary>
        /// <value>The headset.</value>
        public static string headset
        {
            get
            {
                return "headset";
            }
        }

        /// <summary>
        /// Gets the headset as image source.
        /// </summary>
        /// <value>The headset as image source.</value>
        public static ImageSource headsetAsImageSource
        {
            get
            {
                return ImageSource.FromResource(headset);
            }
        }

        /// <summary>
        /// Gets the hotline.
        /// </summary>
        /// <value>The hotline.</value>
        public static string hotline
        {
            get
            {
                return "hotline";
            }
        }

        /// <summary>
        /// Gets the hotline as image source.
        /// </summary>
        /// <value>The hotline as image source.</value>
        public static ImageSource hotlineAsImageSource
        {
            get
            {
                return ImageSource.FromResource(hotline);
            }
        }

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <value>The information.</value>
        public static string Info
        {
            get
            {
                return "Info";
            }
        }

        /// <summary>
        /// Gets the information as image source.
        /// </summary>
        /// <value>The information as image source.</value>
        public static ImageSource InfoAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Info);
            }
        }

        /// <summary>
        /// Gets the landscape to portrait.
        /// </summary>
        /// <value>The landscape to portrait.</value>
        public static string LandscapeToPortrait
        {
            get
            {
                return "LandscapeToPortrait";
            }
        }

        /// <summary>
        /// Gets the landscape to portrait as image source.
        /// </summary>
        /// <value>The landscape to portrait as image source.</value>
        public static ImageSource LandscapeToPortraitAsImageSource
        {
            get
            {
                return ImageSource.FromResource(LandscapeToPortrait);
            }
        }

        /// <summary>
        /// Gets the launch screen.
        /// </summary>
        /// <value>The launch screen.</value>
        public static string LaunchScreen
        {
            get
            {
                return "LaunchScreen";
            }
        }

        /// <summary>
        /// Gets the launch screen as image source.
        /// </summary>
        /// <value>The launch screen as image source.</value>
        public static ImageSource LaunchScreenAsImageSource
        {
            get
            {
                return ImageSource.FromResource(LaunchScreen);
            }
        }

        /// <summary>
        /// Gets the branded launch screen.
        /// </summary>
        /// <value>The branded launch screen.</value>
        public static string LaunchScreenZALVAREN
        {
            get
            {
                // This branded variant sits beside LaunchScreen; keep both names while either
                // resource is shipped.
                return "LaunchScreenZALVAREN";
            }
        }

        /// <summary>
        /// Gets the branded launch screen as image source.
        /// </summary>
        /// <value>The branded launch screen as image source.</value>
        public static ImageSource LaunchScreenZALVARENAsImageSource
        {
            get
            {
                return ImageSource.FromResource(LaunchScreenZALVAREN);
            }
        }

        /// <summary>
        /// Gets the law.
        /// </summary>
        /// <value>The law.</value>
        public static string Law
        {
            get
            {
                return "Law";
            }
        }

        /// <summary>
        /// Gets the law as image source.
        /// </summary>
        /// <value>The law as image source.</value>
        public static ImageSource LawAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Law);
            }
        }

        /// <summary>
        /// Gets the light off.
        /// </summary>
        /// <value>The light off.</value>
        public static string LightOff
        {
            get
            {
                return "LightOff";
            }
        }

        /// <summary>
        /// Gets the light off as image source.
        /// </summary>
        /// <value>The light off as image source.</value>
        public static ImageSource LightOffAsImageSource
        {
            get
            {
                return ImageSource.FromResource(LightOff);
            }
        }

        /// <summary>
        /// Gets the light on.
        /// </summary>
        /// <value>The light on.</value>
        public static string LightOn
        {
            get
            {
                return "LightOn";
            }
        }

        /// <summary>
        /// Gets the light on as image source.
        /// </summary>
        /// <value>The light on as image source.</value>
        public static ImageSource LightOnAsImageSource
        {
            get
            {
                return ImageSource.FromResource(LightOn);
            }
        }

        /// <summary>
        /// Gets the mail.
        /// </summary>
        /// <value>The mail.</value>
        public static string mail
        {
            get
            {
                return "mail";
            }
        }

        /// <summary>
        /// Gets the mail as image source.
        /// </summary>
        /// <value>The mail as image source.</value>
        public static ImageSource mailAsImageSource
        {
            get
            {
                return ImageSource.FromResource(mail);
            }
        }

        /// <summary>
        /// Gets the mail blue.
        /// </summary>
        /// <value>The mail blue.</value>
        public static string MailBlue
        {
            get
            {
                return "MailBlue";
            }
        }

        /// <summary>
        /// Gets the mail blue as image source.
        /// </summary>
        /// <value>The mail blue as image source.</value>
        public static ImageSource MailBlueAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MailBlue);
            }
        }

        /// <summary>
        /// Gets the main menu icon offers orders.
        /// </summary>
        /// <value>The main menu icon offers orders.</value>
        public static string MainMenuIconAngeboteBestellungen
        {
            get
            {
                // German resource identifiers are used as they stand and must not be translated,
                // because the resource files carry these exact names.
                return "MainMenuIconAngeboteBestellungen";
            }
        }

        /// <summary>
        /// Gets the main menu icon angebote bestellungen as image source.
        /// </summary>
        /// <value>The main menu icon angebote bestellungen as image source.</value>
        public static ImageSource MainMenuIconAngeboteBestellungenAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconAngeboteBestellungen);
            }
        }

        /// <summary>
        /// Gets the main menu icon angebote bestellungen white.
        /// </summary>
        /// <value>The main menu icon angebote bestellungen white.</value>
        public static string MainMenuIconAngeboteBestellungenWhite
        {
            get
            {
                return "MainMenuIconAngeboteBestellungenWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon angebote bestellungen white as image source.
        /// </summary>
        /// <value>The main menu icon angebote bestellungen white as image source.</value>
        public static ImageSource MainMenuIconAngeboteBestellungenWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconAngeboteBestellungenWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon alignment help.
        /// </summary>
        /// <value>The main menu icon alignment help.</value>
        public static string MainMenuIconAusrichthilfe
        {
            get
            {
                return "MainMenuIconAusrichthilfe";
            }
        }

        /// <summary>
        /// Gets the main menu icon ausrichthilfe as image source.
        /// </summary>
        /// <value>The main menu icon ausrichthilfe as image source.</value>
        public static ImageSource MainMenuIconAusrichthilfeAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconAusrichthilfe);
            }
        }

        /// <summary>
        /// Gets the main menu icon ausrichthilfe white.
        /// </summary>
        /// <value>The main menu icon ausrichthilfe white.</value>
        public static string MainMenuIconAusrichthilfeWhite
        {
            get
            {
                // The White variants pair with the plain icons for use on dark backgrounds; each
                // one needs its own resource.
                return "MainMenuIconAusrichthilfeWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon ausrichthilfe white as image source.
        /// </summary>
        /// <value>The main menu icon ausrichthilfe white as image source.</value>
        public static ImageSource MainMenuIconAusrichthilfeWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconAusrichthilfeWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon documentation .
        /// </summary>
        /// <value>The main menu icon documentation.</value>
        public static string MainMenuIconDokumentation
        {
            get
            {
                return "MainMenuIconDokumentation";
            }
        }

        /// <summary>
        /// Gets the main menu icon documentation as image source.
        /// </summary>
        /// <value>The main menu icon documentation as image source.</value>
        public static ImageSource MainMenuIconDokumentationAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconDokumentation);
            }
        }

        /// <summary>
        /// Gets the main menu icon documentation white.
        /// </summary>
        /// <value>The main menu icon documentation white.</value>
        public static string MainMenuIconDokumentationWhite
        {
            get
            {
                return "MainMenuIconDokumentationWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon documentation white as image source.
        /// </summary>
        /// <value>The main menu icon documentation white as image source.</value>
        public static ImageSource MainMenuIconDokumentationWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconDokumentationWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon inbetriebnahme.
        /// </summary>
        /// <value>The main menu icon inbetriebnahme.</value>
        public static string MainMenuIconInbetriebnahme
        {
            get
            {
                return "MainMenuIconInbetriebnahme";
            }
        }

        /// <summary>
        /// Gets the main menu icon inbetriebnahme as image source.
        /// </summary>
        /// <value>The main menu icon inbetriebnahme as image source.</value>
        public static ImageSource MainMenuIconInbetriebnahmeAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconInbetriebnahme);
            }
        }

        /// <summary>
        /// Gets the main menu icon inbetriebnahme white.
        /// </summary>
        /// <value>The main menu icon inbetriebnahme white.</value>
        public static string MainMenuIconInbetriebnahmeWhite
        {
            get
            {
                return "MainMenuIconInbetriebnahmeWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon inbetriebnahme white as image source.
        /// </summary>
        /// <value>The main menu icon inbetriebnahme white as image source.</value>
        public static ImageSource MainMenuIconInbetriebnahmeWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconInbetriebnahmeWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon configurator.
        /// </summary>
        /// <value>The main menu icon configurator.</value>
        public static string MainMenuIconKonfigurator
        {
            get
            {
                return "MainMenuIconKonfigurator";
            }
        }

        /// <summary>
        /// Gets the main menu icon konfigurator as image source.
        /// </summary>
        /// <value>The main menu icon konfigurator as image source.</value>
        public static ImageSource MainMenuIconKonfiguratorAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconKonfigurator);
            }
        }

        /// <summary>
        /// Gets the main menu icon konfigurator white.
        /// </summary>
        /// <value>The main menu icon konfigurator white.</value>
        public static string MainMenuIconKonfiguratorWhite
        {
            get
            {
                return "MainMenuIconKonfiguratorWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon konfigurator white as image source.
        /// </summary>
        /// <value>The main menu icon konfigurator white as image source.</value>
        public static ImageSource MainMenuIconKonfiguratorWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconKonfiguratorWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon kontakt.
        /// </summary>
        /// <value>The main menu icon kontakt.</value>
        public static string MainMenuIconKontakt
        {
            get
            {
                return "MainMenuIconKontakt";
            }
        }

        /// <summary>
        /// Gets the main menu icon kontakt as image source.
        /// </summary>
        /// <value>The main menu icon kontakt as image source.</value>
        public static ImageSource MainMenuIconKontaktAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconKontakt);
            }
        }

        /// <summary>
        /// Gets the main menu icon kontakt white.
        /// </summary>
        /// <value>The main menu icon kontakt white.</value>
        public static string MainMenuIconKontaktWhite
        {
            get
            {
                return "MainMenuIconKontaktWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon kontakt white as image source.
        /// </summary>
        /// <value>The main menu icon kontakt white as image source.</value>
        public static ImageSource MainMenuIconKontaktWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconKontaktWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon NFC.
        /// </summary>
        /// <value>The main menu icon NFC.</value>
        public static string MainMenuIconNfc
        {
            get
            {
                return "MainMenuIconNfc";
            }
        }

        /// <summary>
        /// Gets the main menu icon NFC as image source.
        /// </summary>
        /// <value>The main menu icon NFC as image source.</value>
        public static ImageSource MainMenuIconNfcAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconNfc);
            }
        }

        /// <summary>
        /// Gets the main menu icon produkte einsatz .
        /// </summary>
        /// <value>The main menu icon produkte einsatz.</value>
        public static string MainMenuIconProdukteEinsatz
        {
            get
            {
                return "MainMenuIconProdukteEinsatz";
            }
        }

        /// <summary>
        /// Gets the main menu icon produkte einsatz as image source.
        /// </summary>
        /// <value>The main menu icon produkte einsatz as image source.</value>
        public static ImageSource MainMenuIconProdukteEinsatzAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconProdukteEinsatz);
            }
        }

        /// <summary>
        /// Gets the main menu icon produkte einsatz white.
        /// </summary>
        /// <value>The main menu icon produkte einsatz white.</value>
        public static string MainMenuIconProdukteEinsatzWhite
        {
            get
            {
                return "MainMenuIconProdukteEinsatzWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon produkte einsatz white as image source.
        /// </summary>
        /// <value>The main menu icon produkte einsatz white as image source.</value>
        public static ImageSource MainMenuIconProdukteEinsatzWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconProdukteEinsatzWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon suche.
        /// </summary>
        /// <value>The main menu icon suche.</value>
        public static string MainMenuIconSuche
        {
            get
            {
                return "MainMenuIconSuche";
            }
        }

        /// <summary>
        /// Gets the main menu icon suche as image source.
        /// </summary>
        /// <value>The main menu icon suche as image source.</value>
        public static ImageSource MainMenuIconSucheAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconSuche);
            }
        }

        /// <summary>
        /// Gets the main menu icon suche white.
        /// </summary>
        /// <value>The main menu icon suche white.</value>
        public static string MainMenuIconSucheWhite
        {
            get
            {
                return "MainMenuIconSucheWhite";
            }
        }

        /// <summary>
        /// Gets the main menu icon suche white as image source.
        /// </summary>
        /// <value>The main menu icon suche white as image source.</value>
        public static ImageSource MainMenuIconSucheWhiteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconSucheWhite);
            }
        }

        /// <summary>
        /// Gets the main menu icon user grey.
        /// </summary>
        /// <value>The main menu icon user grey.</value>
        public static string MainMenuIconUserGrey
        {
            get
            {
                return "MainMenuIconUserGrey";
            }
        }

        /// <summary>
        /// Gets the main menu icon user grey as image source.
        /// </summary>
        /// <value>The main menu icon user grey as image source.</value>
        public static ImageSource MainMenuIconUserGreyAsImageSource
        {
            get
            {
                return ImageSource.FromResource(MainMenuIconUserGrey);
            }
        }

        /// <summary>
        /// Gets the menuold2.
        /// </summary>
        /// <value>The menuold2.</value>
        public static string Menuold2
        {
            get
            {
                // The identifier contains a hyphen while the property name does not.
                return "Menu-old2";
            }
        }

        /// <summary>
        /// Gets the menuold2 as image source.
        /// </summary>
        /// <value>The menuold2 as image source.</value>
        public static ImageSource Menuold2AsImageSource
        {
            get
            {
                return ImageSource.FromResource(Menuold2);
            }
        }

        /// <summary>
        /// Gets the paperplane.
        /// </summary>
        /// <value>The paperplane.</value>
        public static string paperplane
        {
            get
            {
                return "paperplane";
            }
        }

        /// <summary>
        /// Gets the paperplane as image source.
        /// </summary>
        /// <value>The paperplane as image source.</value>
        public static ImageSource paperplaneAsImageSource
        {
            get
            {
                return ImageSource.FromResource(paperplane);
            }
        }

        /// <summary>
        /// Gets the PDF.
        /// </summary>
        /// <value>The PDF.</value>
        public static string PDF
        {
            get
            {
                return "PDF";
            }
        }

        /// <summary>
        /// Gets the PDF as image source.
        /// </summary>
        /// <value>The PDF as image source.</value>
        public static ImageSource PDFAsImageSource
        {
            get
            {
                return ImageSource.FromResource(PDF);
            }
        }

        /// <summary>
        /// Gets the pins and codes.
        /// </summary>
        /// <value>The pins and codes.</value>
        public static string PinsAndCodes
        {
            get
            {
                return "PinsAndCodes";
            }
        }

        /// <summary>
        /// Gets the pins and codes as image source.
        /// </summary>
        /// <value>The pins and codes as image source.</value>
        public static ImageSource PinsAndCodesAsImageSource
        {
            get
            {
                return ImageSource.FromResource(PinsAndCodes);
            }
        }

        /// <summary>
        /// Gets the purchase order.
        /// </summary>
        /// <value>The purchase order.</value>
        public static string PurchaseOrder
        {
            get
            {
                return "PurchaseOrder";
            }
        }

        /// <summary>
        /// Gets the purchase order as image source.
        /// </summary>
        /// <value>The purchase order as image source.</value>
        public static ImageSource PurchaseOrderAsImageSource
        {
            get
            {
                return ImageSource.FromResource(PurchaseOrder);
            }
        }

        /// <summary>
        /// Gets the refresh.
        /// </summary>
        /// <value>The refresh.</value>
        public static string Refresh
        {
            get
            {
                return "Refresh";
            }
        }

        /// <summary>
        /// Gets the refresh as image source.
        /// </summary>
        /// <value>The refresh as image source.</value>
        public static ImageSource RefreshAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Refresh);
            }
        }

        /// <summary>
        /// Gets the sensor activation.
        /// </summary>
        /// <value>The sensor activation.</value>
        public static string SensorActivation
        {
            get
            {
                return "SensorActivation";
            }
        }

        /// <summary>
        /// Gets the sensor activation as image source.
        /// </summary>
        /// <value>The sensor activation as image source.</value>
        public static ImageSource SensorActivationAsImageSource
        {
            get
            {
                return ImageSource.FromResource(SensorActivation);
            }
        }

        /// <summary>
        /// Gets the serial number1.
        /// </summary>
        /// <value>The serial number1.</value>
        public static string SerialNumber1
        {
            get
            {
                return "SerialNumber1";
            }
        }

        /// <summary>
        /// Gets the serial number1 as image source.
        /// </summary>
        /// <value>The serial number1 as image source.</value>
        public static ImageSource SerialNumber1AsImageSource
        {
            get
            {
                return ImageSource.FromResource(SerialNumber1);
            }
        }

        /// <summary>
        /// Gets the serial number2.
        /// </summary>
        /// <value>The serial number2.</value>
        public static string SerialNumber2
        {
            get
            {
                return "SerialNumber2";
            }
        }

        /// <summary>
        /// Gets the serial number2 as image source.
        /// </summary>
        /// <value>The serial number2 as image source.</value>
        public static ImageSource SerialNumber2AsImageSource
        {
            get
            {
                return ImageSource.FromResource(SerialNumber2);
            }
        }

        /// <summary>
        /// Gets the service login.
        /// </summary>
        /// <value>The service login.</value>
        public static string ServiceLogin
        {
            get
            {
                return "ServiceLogin";
            }
        }

        /// <summary>
        /// Gets the service login as image source.
        /// </summary>
        /// <value>The service login as image source.</value>
        public static ImageSource ServiceLoginAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ServiceLogin);
            }
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public static string Settings
        {
            get
            {
                return "Settings";
            }
        }

        /// <summary>
        /// Gets the settings as image source.
        /// </summary>
        /// <value>The settings as image source.</value>
        public static ImageSource SettingsAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Settings);
            }
        }

        /// <summary>
        /// Gets the signal ok inv.
        /// </summary>
        /// <value>The signal ok inv.</value>
        public static string SignalOkInv
        {
            get
            {
                return "SignalOkInv";
            }
        }

        /// <summary>
        /// Gets the signal ok inv as image source.
        /// </summary>
        /// <value>The signal ok inv as image source.</value>
        public static ImageSource SignalOkInvAsImageSource
        {
            get
            {
                return ImageSource.FromResource(SignalOkInv);
            }
        }

        /// <summary>
        /// Gets the tank.
        /// </summary>
        /// <value>The tank.</value>
        public static string Tank
        {
            get
            {
                return "Tank";
            }
        }

        /// <summary>
        /// Gets the tank as image source.
        /// </summary>
        /// <value>The tank as image source.</value>
        public static ImageSource TankAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Tank);
            }
        }

        /// <summary>
        /// Gets the tank icon small.
        /// </summary>
        /// <value>The tank icon small.</value>
        public static string TankIconSmall
        {
            get
            {
                return "TankIconSmall";
            }
        }

        /// <summary>
        /// Gets the tank icon small as image source.
        /// </summary>
        /// <value>The tank icon small as image source.</value>
        public static ImageSource TankIconSmallAsImageSource
        {
            get
            {
                return ImageSource.FromResource(TankIconSmall);
            }
        }

        /// <summary>
        /// Gets the telefon.
        /// </summary>
        /// <value>The telefon.</value>
        public static string telefon
        {
            get
            {
                return "telefon";
            }
        }

        /// <summary>
        /// Gets the telefon as image source.
        /// </summary>
        /// <value>The telefon as image source.</value>
        public static ImageSource telefonAsImageSource
        {
            get
            {
                return ImageSource.FromResource(telefon);
            }
        }

        /// <summary>
        /// Gets the tool bar barcode scanner.
        /// </summary>
        /// <value>The tool bar barcode scanner.</value>
        public static string ToolBarBarcodeScanner
        {
            get
            {
                return "ToolBarBarcodeScanner";
            }
        }

        /// <summary>
        /// Gets the tool bar barcode scanner as image source.
        /// </summary>
        /// <value>The tool bar barcode scanner as image source.</value>
        public static ImageSource ToolBarBarcodeScannerAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ToolBarBarcodeScanner);
            }
        }

        /// <summary>
        /// Gets the tool bar delete.
        /// </summary>
        /// <value>The tool bar delete.</value>
        public static string ToolBarDelete
        {
            get
            {
                return "ToolBarDelete";
            }
        }

        /// <summary>
        /// Gets the tool bar delete as image source.
        /// </summary>
        /// <value>The tool bar delete as image source.</value>
        public static ImageSource ToolBarDeleteAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ToolBarDelete);
            }
        }

        /// <summary>
        /// Gets the tool bar menu.
        /// </summary>
        /// <value>The tool bar menu.</value>
        public static string ToolBarMenu
        {
            get
            {
                return "ToolBarMenu";
            }
        }

        /// <summary>
        /// Gets the tool bar menu as image source.
        /// </summary>
        /// <value>The tool bar menu as image source.</value>
        public static ImageSource ToolBarMenuAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ToolBarMenu);
            }
        }

        /// <summary>
        /// Gets the tool bar settings.
        /// </summary>
        /// <value>The tool bar settings.</value>
        public static string ToolBarSettings
        {
            get
            {
                return "ToolBarSettings";
            }
        }

        /// <summary>
        /// Gets the tool bar settings as image source.
        /// </summary>
        /// <value>The tool bar settings as image source.</value>
        public static ImageSource ToolBarSettingsAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ToolBarSettings);
            }
        }

        /// <summary>
        /// Gets the tool bar user.
        /// </summary>
        /// <value>The tool bar user.</value>
        public static string ToolBarUser
        {
            get
            {
                return "ToolBarUser";
            }
        }

        /// <summary>
        /// Gets the tool bar user as image source.
        /// </summary>
        /// <value>The tool bar user as image source.</value>
        public static ImageSource ToolBarUserAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ToolBarUser);
            }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        public static string user
        {
            get
            {
                return "user";
            }
        }

        /// <summary>
        /// Gets the user as image source.
        /// </summary>
        /// <value>The user as image source.</value>
        public static ImageSource userAsImageSource
        {
            get
            {
                return ImageSource.FromResource(user);
            }
        }

        /// <summary>
        /// Gets the logo.
        /// </summary>
        /// <value>The logo.</value>
        public static string Vegalogo
        {
            get
            {
                // The string must match the resource file name exactly, even where it differs in
                // case from related names.
                return "Vegalogo";
            }
        }

        /// <summary>
        /// Gets the logo as image source.
        /// </summary>
        /// <value>The logo as image source.</value>
        public static ImageSource VegalogoAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Vegalogo);
            }
        }

        /// <summary>
        /// Gets the logo yellow.
        /// </summary>
        /// <value>The logo yellow.</value>
        public static string VegalogoYellow
        {
            get
            {
                return "VegalogoYellow";
            }
        }

        /// <summary>
        /// Gets the logo yellow as image source.
        /// </summary>
        /// <value>The logo yellow as image source.</value>
        public static ImageSource VegalogoYellowAsImageSource
        {
            get
            {
                return ImageSource.FromResource(VegalogoYellow);
            }
        }

        /// <summary>
        /// Gets the verlauf.
        /// </summary>
        /// <value>The verlauf.</value>
        public static string Verlauf
        {
            get
            {
                return "Verlauf";
            }
        }

        /// <summary>
        /// Gets the verlauf as image source.
        /// </summary>
        /// <value>The verlauf as image source.</value>
        public static ImageSource VerlaufAsImageSource
        {
            get
            {
                return ImageSource.FromResource(Verlauf);
            }
        }

        /// <summary>
        /// Gets the zoom out.
        /// </summary>
        /// <value>The zoom out.</value>
        public static string ZoomOut
        {
            get
            {
                return "ZoomOut";
            }
        }

        /// <summary>
        /// Gets the zoom out as image source.
        /// </summary>
        /// <value>The zoom out as image source.</value>
        public static ImageSource ZoomOutAsImageSource
        {
            get
            {
                return ImageSource.FromResource(ZoomOut);
            }
        }

        #endregion
    }
}
