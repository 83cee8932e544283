namespace Zalvaren.App.Core.Enums
{
    /// <summary>
    /// Permission codes assigned by the web portal. The numbers must match the portal exactly and
    /// must never be renumbered. Unknown codes received from the portal simply have no name here.
    /// </summary>
    public enum WebPolicy
    {
        /// <summary>
        /// Shared permission - allowEditSiteConfiguration
        /// </summary>
        defAllowEditSiteConfiguration = 1000,

        /// <summary>
        /// Shared permission - allowEditAccount
        /// </summary>
        defAllowEditAccount = 1001,

        /// <summary>
        /// Shared permission - allowEditProduct
        /// </summary>
        defAllowEditProduct = 1002,

        /// <summary>
        /// Shared permission - allowImpersonateAccount
        /// </summary>
        defAllowImpersonateAccount = 1003,

        /// <summary>
        /// Shared permission - allowEditPermissionGroup
        /// </summary>
        defAllowEditPermissionGroup = 1004,

        /// <summary>
        /// Shared permission - activateFeatureSavedProducts
        /// </summary>
        defActivateFeatureSavedProducts = 1005,

        /// <summary>
        /// Shared permission - allowViewPriceInformation
        /// </summary>
        pcAllowViewPriceInformation = 1006,

        /// <summary>
        /// Shared permission - allowViewManufactureDateInformation
        /// </summary>
        pcAllowViewManufactureTimeInformation = 1007,

        /// <summary>
        /// Shared permission - activateFeatureProjects
        /// </summary>
        defActivateFeatureMyProjects = 1008,

        /// <summary>
        /// Shared permission - allowEditProjects
        /// </summary>
        defAllowEditMyProjects = 1009,

        /// <summary>
        /// Shared permission - allowEditSettings
        /// </summary>
        defAllowEditMySettings = 1010,

        /// <summary>
        /// Shared permission - allowChangeOwnPassword
        /// </summary>
        defAllowChangeOwnPassword = 1011,

        /// <summary>
        /// Shared permission - allowViewProductConfigurationApp
        /// </summary>
        defAllowViewLog = 1013,

        /// <summary>
        /// Shared permission - allowViewProductConfiguration
        /// </summary>
        defAllowProductConfiguration = 1014,

        /// <summary>
        /// Shared permission - allowViewProductWeight
        /// </summary>
        pcAllowViewProductWeight = 1015,

        /// <summary>
        /// Shared permission - allowViewProductContentWorldwide
        /// </summary>
        defAmericasAccessModeInternational = 1016,

        /// <summary>
        /// Shared permission - allowViewProductContentNational
        /// </summary>
        defAmericasAccessModeNational = 1017,

        /// <summary>
        /// Shared permission - allowViewProductContentInternalOnly
        /// </summary>
        defAmericasAccessModeInternal = 1018,

        /// <summary>
        /// Shared permission - allowViewProceedings
        /// </summary>
        defAllowViewProceedings = 1019,

        /// <summary>
        /// Shared permission - activateFeatureSearchSerialNumber
        /// </summary>
        defActivateFeatureSearchSerialNumber = 1020,

        /// <summary>
        /// Shared permission - allowViewNetPriceInformation
        /// </summary>
        pcAllowViewNetPriceInformation = 1021,

        /// <summary>
        /// Shared permission - allowRegister
        /// </summary>
        defAllowRegister = 1023,

        /// <summary>
        /// Shared permission - allowManualDiscount
        /// </summary>
        defAllowManualDiscount = 1025,

        /// <summary>
        /// Shared permission - allowAllDocumentsInSnSearch
        /// </summary>
        defAllowAllDocumentsInSnSearch = 1026,

        /// <summary>
        /// Shared permission - allowEditLanguage
        /// </summary>
        defAllowEditLanguage = 1027,

        /// <summary>
        /// Shared permission - allowChangeLanguage
        /// </summary>
        defAllowChangeLanguage = 1028,

        /// <summary>
        /// Shared permission - allowPasswordRecovery
        /// </summary>
        defAllowPasswordRecovery = 1029,

        /// <summary>
        /// Shared permission - allowViewManufactureDateInformationDateOnly
        /// </summary>
        pcAllowViewManufactureTimeInformationDateOnly = 1030,

        /// <summary>
        /// Shared permission - allowViewListPriceInformation
        /// </summary>
        pcAllowViewListPriceInformation = 1031,

        /// <summary>
        /// Shared permission - allowDownloadConfigurationXml
        /// </summary>
        defAllowDownloadConfigurationXml = 1032,

        /// <summary>
        /// Shared permission - allowUseBasket
        /// </summary>
        defAllowUseBasket = 1033,

        /// <summary>
        /// Shared permission - allowHidePersonalDiscount
        /// </summary>
        defAllowHidePersonalDiscount = 1034,

        /// <summary>
        /// Shared permission - allowViewDrawing3D
        /// </summary>
        pcAllowGenerateDrawings = 1035,

        /// <summary>
        /// Shared permission - allowViewOemContentVeldazo
        /// </summary>
        defContentOemVeldazo = 1036,

        /// <summary>
        /// Shared permission - allowViewOemContentNormelio
        /// </summary>
        defContentOemNormelio = 1037,

        /// <summary>
        /// Shared permission - allowViewOemContentMibedor
        /// </summary>
        defContentOemMibedor = 1038,

        /// <summary>
        /// Shared permission - allowViewOemContentBelnetor
        /// </summary>
        defContentOemBelnetor = 1039,

        /// <summary>
        /// Shared permission - allowViewOemContentLorrivan
        /// </summary>
        defContentOemLorrivan = 1040,

        /// <summary>
        /// Shared permission - allowViewOemContentQuatevo
        /// </summary>
        defContentOemQuatevo = 1041,

        /// <summary>
        /// Shared permission - allowViewOemContentTorsavex
        /// </summary>
        defContentOemTorsavex = 1042,

        /// <summary>
        /// Shared permission - allowViewOemContentJaldeto
        /// </summary>
        defContentOemJaldeto = 1043,

        /// <summary>
        /// Shared permission - allowViewOemContentMba
        /// </summary>
        defContentOemMba = 1044,

        /// <summary>
        /// Shared permission - allowViewOemContentSick
        /// </summary>
        defContentOemSick = 1045,

        /// <summary>
        /// Shared permission - allowViewOemContentSiemens
        /// </summary>
        defContentOemSiemens = 1046,

        /// <summary>
        /// Shared permission - allowViewOemContentZenririx
        /// </summary>
        defContentOemZenririx = 1047,

        /// <summary>
        /// Shared permission - allowViewOemContentSelreno
        /// </summary>
        defContentOemSelreno = 1048,

        /// <summary>
        /// Shared permission - allowViewOemContentWelbetor
        /// </summary>
        defContentOemWelbetor = 1049,

        /// <summary>
        /// Shared permission - allowViewZalvarenSubsidiaryContent
        /// </summary>
        defContentZalvarenSubsidiary = 1050,

        /// <summary>
        /// Shared permission - allowViewZalvarenAgencyContent
        /// </summary>
        defContentZalvarenAgency = 1051,

        /// <summary>
        /// Gets the definition for policy Issan3 Rep: allow to view US REP content
        /// </summary>
        defContentUsRep = 1052,

        /// <summary>
        /// Gets the definition for policy ELearning: allow to view E-Learning content
        /// </summary>
        defContentELearning = 1053,

        /// <summary>
        /// Shared permission - allowViewOemContentSyvono
        /// </summary>
        defContentOemSyvono = 1054,

        /// <summary>
        /// Shared permission - defContentOemObmevo
        /// </summary>
        defContentOemObmevo = 1055,

        /// <summary>
        /// Shared permission - defContentOemTalvalor
        /// </summary>
        defContentOemTalvalor = 1056,

        /// <summary>
        /// Shared permission - defContentOemFenlerexEcoclean
        /// </summary>
        defContentOemFenlerexEcoclean = 1057,

        /// <summary>
        /// Shared permission - defContentOemMhQuavetix
        /// </summary>
        defContentOemMhQuavetix = 1058,

        /// <summary>
        /// Shared permission - defContentOemNov
        /// </summary>
        defContentOemNov = 1059,

        /// <summary>
        /// Shared permission - defContentOemSwr
        /// </summary>
        defContentOemSwr = 1060,

        /// <summary>
        /// Shared permission - defContentOem
        /// </summary>
        defContentOem = 1061,

        /// <summary>
        /// Shared permission - defIsSupervisor
        /// </summary>
        defIsSupervisor = 1062,

        /// <summary>
        /// Shared permission - defIsSubAdmin
        /// </summary>
        defIsSubAdmin = 1063,

        /// <summary>
        /// Shared permission - defAllowRequestWebOffer
        /// </summary>
        defAllowRequestWebOffer = 1064,

        /// <summary>
        /// Shared permission - allowBulkDownload
        /// </summary>
        defAllowBulkDownload = 1065,

        /// <summary>
        /// Shared permission - defAllowViewOwnProceedings
        /// </summary>
        defAllowViewOwnProceedings = 1066,

        /// <summary>
        /// Shared permission - defAllowViewOrderedProducts
        /// </summary>
        defAllowViewOrderedProducts = 1068,

        /// <summary>
        /// Shared permission - defAllowViewCommission
        /// </summary>
        defAllowViewCommission = 1069,

        /// <summary>
        /// Shared permission - activateFeatureWebShop
        /// </summary>
        defAllowWebShop = 1070,

        /// <summary>
        /// Gets the definition for policy ELearningReps: allow to view E-Learning Representative content
        /// </summary>
        defContentELearningReps = 1071,

        /// <summary>
        /// Gets the definition for policy ELearningUSReps: allow to view US E-Learning Representative content
        /// </summary>
        defContentELearningUsReps = 1072,

        /// <summary>
        /// Shared permission - allowWebsiteDevelopment
        /// </summary>
        defAllowWebsiteDevelopment = 1073,

        /// <summary>
        /// Gets the definition for policy defContentService: allow to view Service content
        /// </summary>
        defContentService = 1074,

        /// <summary>
        /// Shared permission - defAllowViewGlobalContracts
        /// </summary>
        defAllowViewGlobalContracts = 1075,

        /// <summary>
        /// Shared permission - defAllowViewEndCustomer
        /// </summary>
        defAllowViewEndCustomer = 1076,

        /// <summary>
        /// Zalvaren Data System - Service functions
        /// </summary>
        vdsAllowDataSystemService = 1077,

        /// <summary>
        /// Shared permission - allowIntranetAccess
        /// </summary>
        defAllowIntranetAccess = 1078,

        /// <summary>
        /// Shared permission - allowMerchandiseShop
        /// </summary>
        defAllowMerchandiseShop = 1080,

        /// <summary>
        /// Zalvaren Data System - Cloud functions (Premium)
        /// </summary>
        vdsAllowCloudFunctionPremium = 1081,

        /// <summary>
        /// Zalvaren Data System - Cloud functions (Full version)
        /// </summary>
        vdsAllowCloudFunctionFull = 1082,

        /// <summary>
        /// Zalvaren Data System - Admin functions
        /// </summary>
        vdsAllowDataSystemAdmin = 1083,

        /// <summary>
        /// Shared permission - allowViewModelcode
        /// </summary>
        defAllowViewModelcode = 1084,

        /// <summary>
        /// Shared permission - myvAllowViewPricesInMyZalvarenProducts
        /// </summary>
        myvAllowViewPricesInMyZalvarenProducts = 1085,

        /// <summary>
        /// Shared permission - ssiCanUseSourceSize
        /// </summary>
        ssiCanUseSourceSize = 1086,

        /// <summary>
        /// Zalvaren Data System - allow zalvaren support access
        /// </summary>
        vdsAllowDataSystemZalvarenSupportAccess = 1087,

        /// <summary>
        /// Zalvaren Data System - allow cloud access
        /// </summary>
        vdsAllowDataSystemCloudAccess = 1088,

        /// <summary>
        /// Names the backup and documentation jobs use for the data system policies above.
        /// </summary>
        DataSystemCloudAccessAllowed = vdsAllowDataSystemCloudAccess,
        BackupLesen_Policy = vdsAllowDataSystemCloudAccess,
        FeatureDataSystemService = vdsAllowDataSystemService,
        VDSWeb = vdsAllowDataSystemService,
    }
}
