namespace Norvolix.Net
{
    /// <summary>
    /// Who may see a document. Several spellings of one value are aliases. Wire names:
    /// private, collection, public.
    /// </summary>
    public enum AccessTypes
    {
        Private = 0,
        PRIVATE = Private,
        COLLECTION = 1,
        UrlOnly = COLLECTION,
        Public = 2
    }

    /// <summary>
    /// Which pages of a document for sale the preview shows. Persisted as int; -1 is cast for
    /// "nothing chosen or mixed".
    /// </summary>
    public enum PageRestrictionTypes
    {
        None = 0,
        DontRestrictPages = None,
        RestrictToMaxPages = 1,
        RestrictFirstPages = RestrictToMaxPages,
        CustomTillPageN = RestrictToMaxPages,
        RestrictToMaxPercentage = 2,
        RestrictPercent = RestrictToMaxPercentage,
        CustomOnlyPageSet = RestrictToMaxPercentage,
        RestrictToPageRange = 3,
        RestrictExactPages = RestrictToPageRange,
        CustomPageRange = RestrictToPageRange
    }

    /// <summary>
    /// What buyers of a document may download. Persisted as int; -1 means mixed.
    /// </summary>
    public enum DownloadAndDRMTypes
    {
        Default = 0,
        Pdf = 1,
        PdfAndOriginal = 2,
        AdeDrm = 3,
        NotDownloadable = 4
    }
}
