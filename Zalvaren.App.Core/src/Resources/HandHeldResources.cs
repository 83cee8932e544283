namespace Zalvaren.App.Core.Resources.Resources
{
    /// <summary>
    /// Names of the hand-held text resources, for the localization manager to look up.
    /// </summary>
    public static class HandHeldResources
    {
        public const string roland_sId_130411_135016 = nameof(roland_sId_130411_135016);
    }
}
