/// <summary>
/// Declares enumerations used as option and category selectors, with no behaviour of their own;
/// TipologiaOperazione sits in the global namespace while all the others are in
/// Pellarex.Contabilita. Values are implicit from 0 unless assigned, and every explicit assignment
/// continues the implicit numbering, so each enum has distinct, gap-free values from 0 and its
/// first member is the default.
/// </summary>
public enum TipologiaOperazione
{
    NonIndicato,
    DocumentiApertiDaChiudere,
    DocumentiChiusiDaAprireoModificare,
    Maturazione,
    APagare
}

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Normale and ControRegistroRettificheRateiRisconti are pinned to 3 and 4, the same as their
    /// implicit positions; a member inserted before Normale would also get 3, and C# allows that
    /// duplicate without error.
    /// </summary>
    public enum TipoContabilizzazioneRR
    {
        RateiRisconti,
        Anticipi,
        Posticipi,
        Normale = 3,
        ControRegistroRettificheRateiRisconti = 4,
    }

    public enum OpzioniStampa
    {
        TuttiIDocumenti,
        DataRegistrazioneFuoriPeriodo,
        DataRegistrazioneDentroPeriodo
    }

    /// <summary>
    /// Simulazione and Definitiva are 0 and 1 here as in TipoElaborazioneBollati and
    /// TipoElaborazioneRegistroIvaAlMargine, so a numeric cast between these enums maps those two
    /// members to each other.
    /// </summary>
    public enum TipoElaborazione
    {
        Simulazione,
        Definitiva,
        Trimestrale_in_prova,
        Trimestrale_liquidato
    }

    public enum TipoElaborazioneBollati
    {
        Simulazione,
        Definitiva
    }

    public enum TipoElaborazioneRegistroIvaAlMargine
    {
        Simulazione,
        Definitiva
    }


    public enum TipoAnalisiRitardo
    {
        RitardoIncassi,
        RitardoPagamenti
    }
    public enum TipoStampaPeriodoCompetenza
    {
        RateiRisconti_AnticipiPosticipi,
        Risconti_Anticipi,
        Ratei_Posticipi
    }

    public enum TipoImportazioneBilancio
    {
        NuovoSchema,
        ModificaSchema
    }

    public enum TipoStampaBilancio
    {
        NonDefinito,
        SoloStruttura,
        DettaglioContiCollegati,
        DettaglioContiNonCollegatiEsercizioCorrente,
        DettaglioContiNonCollegatiEsercizioPrecedente,
        RigheDisattiveConContiCollegati,
        /// <summary>
        /// RigheDisattiveConContiCollegati is implicitly 5, so the explicit run from 6 to 11
        /// continues without gaps.
        /// </summary>
        BilancioOfficial = 6,
        BilancioConto = 7,
        BilancioPC = 8,
        PianoConti = 9,
        Report = 10,
        Entrambi = 11
    }
    public enum TipoStampaIva
    {
        VersamentiEffettuati,
        LiquidazioniEffettuate,
        RiepilogoAnnualePerAliquota,
        DatiDichiarazioneAnnuale,
        Multi,
        Ufficio,
        Intermediario
    }
    public enum TipoRataChiusuraParziale
    {
        ParteChiusa,
        ParteScaduta,
        ParteNonScaduta
    }

    /// <summary>
    /// Tipo di registrazioni con cui effettuare il filtro per infragruppo
    /// </summary>
    public enum TipoRegistrazioniInfragruppo
    {
        /// <summary>
        /// Tutte le registrazioni
        /// </summary>
        Tutte,
        SoloInfragruppo,
        NoInfragruppo,
        Separate = 3,
    }

    /// <summary>
    /// Aperto o chiuso di un documento
    /// </summary>
    public enum StatoPagamentoCruscottoDoc
    {
        Tutti,
        Aperto,
        ParzialmenteAperto
    }
    public enum TipoDocCruscottoDoc
    {
        Tutti,
        Fattura,
        NotaDiCredito
    }
    /// <summary>
    /// Attiva o Passiva doc Cruscotto
    /// </summary>
    public enum TipoAnalisiCruscottoDoc
    {
        Passiva,
        Attiva

    }
    /// <summary>
    /// Member names are short codes; ToString and Enum.Parse use exactly these texts, e.g.
    /// TipoCodCausaleCruscottoDoc.FR becomes "FR".
    /// </summary>
    public enum TipoCodCausaleCruscottoDoc
    {
        FE,
        NE,
        FR,
        NR
    }

    public enum TipoSaldo
    {
        Nessuno,
        Credito,
        Debito
    }
    #region Conto
    /// <summary>
    /// Nessuno is 0 and thus the value of an uninitialized Livello.
    /// </summary>
    public enum Livello
    {
        Nessuno,
        Mastro,
        Gruppo,
        SottoConto
    }
    #endregion Conto

    public enum TipoAnalisiRiferimentiXML
    {
        Attiva,
        Passiva,
        Entrambi = 2,
    }

    public enum TipoDocRiferimentiXML
    {
        Tutti,
        Fattura,
        NotaDiCredito,
        Autofattura,
        Integrazione,
        DocumentoCliente,
        DocumentoVendita
    }


}
