namespace Pellarex.Solleciti
{
    /// <summary>
    /// Values are explicit because they are stored or sent as integers; renumbering changes the
    /// meaning of saved settings.
    /// </summary>
    public enum TipoVisualizzazioneGenerazioneSolleciti : int
    {
        /// <summary>
        /// Clienti in alto e rate sotto (tipo classico)
        /// </summary>
        ClientiRate = 0,
        /// <summary>
        /// Rate in alto 
        /// </summary>
        RateClienti = 1
    }

    public enum TipoStampaSolleciti : int
    {
        LetteraSollecito = 0,
        ElencoSolleciti = 1
    }

    public enum TipoOperazioneSolleciti : int
    {
        /// <summary>
        /// Tutte le scadenze
        /// </summary>
        Tutti = 0,
        /// <summary>
        /// Solo le scadenze di clienti ai quali non è mai stato mandato un sollecito
        /// </summary>
        ClientiNonSollecitati = 1,
        /// <summary>
        /// Solamente scadenze di clienti ai quali è stato mandato almeno un sollecito
        /// </summary>
        ClientiSollecitati = 2,
        /// <summary>
        /// Solamente scadenze sulle quali non è mai stato mandato un sollecito
        /// </summary>
        ScadenzeNonSollecitate = 3,
        /// <summary>
        /// Filtro per Tipo sollecito (s1 o s2)
        /// </summary>
        TipoSollecito = 4
    }

    /// <summary>
    /// Numbering differs from TipoOperazioneSolleciti: ScadenzeNonSollecitate is 1 here but 3
    /// there, so never cast between the two enums.
    /// </summary>
    public enum TipoOperazioneClientiSollecitati : int
    {
        Tutti = 0,
        ScadenzeNonSollecitate = 1,
        ScadenzeSollecitate = 2,
        SolleciatoDalLivello = 3,
        Specificato = 4
    }
}
