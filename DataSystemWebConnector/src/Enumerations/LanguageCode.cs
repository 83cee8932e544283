/*
 * Two-letter language codes whose names are written into request paths.
 */
namespace DataSystemWebConnector.Enumerations
{
    public enum LanguageCode
    {
        de,
        en,
        es,
        fr,
        it,
        nl,
        pt,
        ru,
        tr,
        zh
    }
}
