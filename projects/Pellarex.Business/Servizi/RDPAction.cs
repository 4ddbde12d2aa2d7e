namespace Pellarex.Servizi
{
    /// <summary>
    /// Actions the online services web method ExecuteAction routes by its Action parameter. The
    /// values follow the order of its switch.
    /// </summary>
    public enum RDPAction
    {
        CalcolaDisponbile = 0,
        Save = 1,
        SetUserPassword = 2,
        SendRefreshPasswordLink = 3,
        GenerateNewPassword = 4,
        InvioMailOrdine = 5,
        SaveSOLParametri = 6,
        SaveSOLFiltriAvanzati = 7,
        SaveSOLProfili = 8,
        UpdateNota = 9,
        UpdateAnniBI = 10,
        AllegaPdfDocumento = 11,
        LeggiPdfDocumento = 12,
        LeggiEMailTemplate = 13,
        InvioMail = 14,
        GeneraTimeLineEvent = 15,
    }
}
