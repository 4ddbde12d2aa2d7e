/*
 * Holds parameters, most mapped through Column attributes: version and progressive values, hub
 * user, password and type, and flags that switch document-handling options. VersioneApplicazione
 * and the nested SPInfo and LicenzaGestionale objects carry no Column attribute, so their values
 * are not declared for any column. SPInfo groups string properties whose names start with SP, and
 * LicenzaGestionaleInfo groups licence identity fields.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Servizi;

namespace Pellarex.Servizi
{
    public class ParametriTelematicoDigitale
    {
        [Column("VersioneTelematico")]
        public string VersioneTelematico { get; set; }
        /// <summary>
        /// NrIdDocPage is a short, so the column value must fit in -32768 to 32767.
        /// </summary>
        [Column("NrIdDocPage")]
        public short NrIdDocPage { get; set; }
        [Column("UltimoProgressivo")]
        public string UltimoProgressivo { get; set; }
        public string VersioneApplicazione { get; set; }
        [Column("UsaSPPersonalizzate")]
        public bool UsaSPPersonalizzate { get; set; }
        /// <summary>
        /// UtenteHub and PasswordHub read columns whose names differ from the property names; keep
        /// the Column strings when renaming.
        /// </summary>
        [Column("UtenteAruba")]
        public string UtenteHub { get; set; }
        [Column("PasswordAruba")]
        public string PasswordHub { get; set; }
        /// <summary>
        /// TipoHub is read into the TipoHub enum from Pellarex.Enum.
        /// </summary>
        [Column("TipoHub")]
        public TipoHub TipoHub { get; set; }
        [Column("IncludiAutofatture")]
        public bool IncludiAutofatture { get; set; }
        [Column("IncludiAutofattureEsterometro")]
        public bool IncludiAutofattureEsterometro { get; set; }
        [Column("DuplicaDatiAnagrafici")]
        public bool DuplicaDatiAnagrafici { get; set; }
        [Column("AllegaInAutomatico")]
        public bool AllegaInAutomatico { get; set; }
        [Column("NonConsiderareDocEsclusiEsterometro")]
        public bool NonConsiderareDocEsclusiEsterometro { get; set; }
        [Column("CompilaDataImpegnoFirma")]
        public bool CompilaDataImpegnoFirma { get; set; }
        [Column("CompilaVP3DataIva")]
        public bool CompilaVP3DataIva { get; set; }
        [Column("AbilitaFornitore")]
        public bool AbilitaFornitore { get; set; }
        /// <summary>
        /// DimensioneMaxAllegato is an int; no unit is stated here.
        /// </summary>
        [Column("DimensioneMaxAllegato")]
        public int DimensioneMaxAllegato { get; set; }
        /// <summary>
        /// ConsideraFlagScadenzeInFattura is read as an int, not a bool like the neighbouring
        /// flags.
        /// </summary>
        [Column("ConsideraFlagScadenzeInFattura")]
        public int ConsideraFlagScadenzeInFattura { get; set; }
        [Column("TipoDocFattureDDT")]
        public string TipoDocFattureDDT { get; set; }
        [Column("RiferimentoTesto")]
        public string RiferimentoTesto { get; set; }
        [Column("TipoDato")]
        public string TipoDato { get; set; }
        [Column("DescrizioneRigaNota")]
        public string DescrizioneRigaNota { get; set; }
        [Column("PosizioneRiferimento")]
        public string PosizioneRiferimento { get; set; }
        [Column("IdAnagraficaAziendale")]
        public int IdAnagraficaAziendale { get; set; }
        /// <summary>
        /// SPInfo and LicenzaGestionale have no Column attribute and no initializer, so they are
        /// null until assigned.
        /// </summary>
        public SPInfo SPInfo { get; set; }
        public LicenzaGestionaleInfo LicenzaGestionale { get; set; }
    }

    /// <summary>
    /// Twenty-six string properties, none with a Column attribute; the Autofattura and SanMarino
    /// groups have parallel members (base, IdPrimaNota, Dati, Cliente, Fornitori, ScadenzeIva).
    /// </summary>
    public class SPInfo
    {
        public string SPDatiAzienda { get; set; }
        public string SPDatiClienti { get; set; }
        public string SPDatiFattura { get; set; }
        public string SPDatiScadenzeIva { get; set; }
        public string SPDatiRiferimentiDoc { get; set; }
        public string SPDatiLiquidazioneIva { get; set; }
        public string SPDatiAziendaFattureCorrispettivi { get; set; }
        public string SPDatiFattureCorrispettiviEsterometro { get; set; }
        public string SPDatiFattureCorrispettivi { get; set; }
        public string SPDatiAziendaCertificazioneUnica { get; set; }
        public string SPDatiPercipientiCertificazioneUnica { get; set; }
        public string SPDocumentiEmessi { get; set; }
        public string SPDocumentiEmessiIdDoc { get; set; }
        public string SPDocumentiImportati { get; set; }
        public string SPAutofattura { get; set; }
        public string SPAutofatturaIdPrimaNota { get; set; }
        public string SPDatiAutofattura { get; set; }
        public string SPDatiClienteAutofattura { get; set; }
        public string SPDatiScadenzeIvaAutofatture { get; set; }
        public string SPDatiFornitoriAutofattura { get; set; }
        public string SPFRSanMarino { get; set; }
        public string SPFRSanMarinoIdPrimaNota { get; set; }
        public string SPDatiSanMarino { get; set; }
        public string SPDatiClienteSanMarino { get; set; }
        public string SPDatiFornitoriSanMarino { get; set; }
        public string SPDatiScadenzeIvaSanMarino { get; set; }
    }

    /// <summary>
    /// Licence identity values with no Column attributes; PartitaIVA here is capitalised
    /// differently from AziendaInfo.PartitaIva.
    /// </summary>
    public class LicenzaGestionaleInfo
    {
        public int IdAttivazione { get; set; }
        public string NomeProdotto { get; set; }
        public string Versione { get; set; }
        public string LicenzaUso { get; set; }
        public string PartitaIVA { get; set; }
    }
}
