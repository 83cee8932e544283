namespace BackupStorage.Enums
{
    /// <summary>
    /// Two-letter language of the backup service; the name is sent as it is.
    /// </summary>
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
