namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The texts a SIL device shows for verifying its parameters; GetSilText gives none by default.
    /// </summary>
    public class VerifyTexte
    {
    }
}
