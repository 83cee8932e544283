/*
 * Each constant's value is its own name, through nameof. So appresources.Kopf_sId_171018_20 is the
 * string "Kopf_sId_171018_20", and renaming a constant also changes the resource key it stands
 * for.
 */
namespace Zalvaren.App.View.Core.Resources.Resources
{
    /// <summary>
    /// Names of the app text resources, for the localization manager to look up.
    /// </summary>
    public static class appresources
    {
        /// <summary>
        /// Being const, these values are compiled into the assemblies that use them, so a renamed
        /// id reaches those assemblies only once they are rebuilt.
        /// </summary>
        public const string DammR_sId_220628_081755 = nameof(DammR_sId_220628_081755);
        public const string KopfL_sId_220706_163245 = nameof(KopfL_sId_220706_163245);
        public const string KopfL_sId_220706_163302 = nameof(KopfL_sId_220706_163302);
        public const string KopfL_sId_220706_163345 = nameof(KopfL_sId_220706_163345);
        public const string KopfL_sId_220721_122818 = nameof(KopfL_sId_220721_122818);
        public const string Kopf_sId_171018_20 = nameof(Kopf_sId_171018_20);
        public const string Kopf_sId_171018_22 = nameof(Kopf_sId_171018_22);
        public const string Kopf_sId_171018_27 = nameof(Kopf_sId_171018_27);
        public const string axel_sId_181112_183419 = nameof(axel_sId_181112_183419);
        public const string axel_sId_200703_120245 = nameof(axel_sId_200703_120245);
        public const string axel_sId_98 = nameof(axel_sId_98);
    }
}
