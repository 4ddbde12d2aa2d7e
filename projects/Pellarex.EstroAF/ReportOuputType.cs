namespace Pellarex.EstroAF
{
    /// <summary>
    /// No member has value 2, so casting 2 gives an unnamed value.
    /// </summary>
    public enum ReportOuputType
    {
        /// <summary>
        /// Default
        /// </summary>
        PdfFormat = 0,
        NativeReport = 1,
       
        MsExcel = 3,
        MsWord = 4,

        /// <summary>
        /// Formato Xml esportazione txt
        /// </summary>
        Xml = 5,

        /// <summary>
        /// Visualizzazione nel viewer web
        /// </summary>
        Html = 6,
        RTF = 7,
        TIF = 8
    }
}
