/*
 * Defines row shapes whose properties are tied to result columns through EstroAF Column
 * attributes: command-line operation outcomes, sent document ids, extracted and imported
 * documents, and attachment data. Several classes derive from AbstractUpdatableEntity or
 * AbstractBindableEntity, while DocumentiInviati, DatiAllegatiDocumento and
 * InfoContenutoAllegatoDocumento derive from nothing. Properties without a Column attribute, such
 * as IsSelected and NomeAllegato, name no column. The same column name is read into different .NET
 * types in different classes, so a change to one class does not carry over to its look-alikes.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Esito is a bool here and IdDoc a string, while the notification and received-invoice results
    /// below read Esito as an int.
    /// </summary>
    public class CommandLineResult : AbstractUpdatableEntity
    {
        [Column("NomeFileXml")]
        public string NomeFileXml { get; set; }
        [Column("IDDoc")]
        public string IDDoc { get; set; }
        [Column("Esito")]
        public bool Esito { get; set; }
        [Column("MsgError")]
        public string MsgError { get; set; }
    }

    /// <summary>
    /// Esito is an int here, not the bool used by CommandLineResult.
    /// </summary>
    public class CommandLineNotificationResult : AbstractUpdatableEntity
    {
        [Column("CodTipoRicevuta")]
        public string CodTipoRicevuta { get; set; }
        [Column("CodOperazione")]
        public string CodOperazione { get; set; }
        [Column("DataInserimento")]
        public DateTime DataInserimento { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
        [Column("Esito")]
        public int Esito { get; set; }
    }

    /// <summary>
    /// Has the same columns as CommandLineNotificationResult except CodTipoRicevuta.
    /// </summary>
    public class CommandLineFattureRicevuteResult : AbstractUpdatableEntity
    {
        [Column("CodOperazione")]
        public string CodOperazione { get; set; }
        [Column("DataInserimento")]
        public DateTime DataInserimento { get; set; }
        [Column("Descrizione")]
        public string Descrizione { get; set; }
        [Column("Esito")]
        public int Esito { get; set; }
    }
    /// <summary>
    /// Carries only IdDoc, as a string, whereas DocumentoEstratto, DocumentoEstrattoImportato and
    /// DatiAllegatiDocumento read IdDoc as an int.
    /// </summary>
    public class DocumentiInviati
    {
        [Column("IdDoc")]
        public string IdDoc { get; set; }
    }

    public class DocumentoEstratto : AbstractBindableEntity
    {

        /// <summary>
        /// IsSelected has no Column attribute, so no column name is declared for it.
        /// </summary>
        public Boolean IsSelected { get; set; }
        [Column("RagioneSociale")]
        public string RagioneSociale { get; set; }
        [Column("NumeroDocumento")]
        public string NumeroDocumento { get; set; }
        [Column("DataDocumento")]
        public DateTime DataDocumento { get; set; }
        [Column("TotDocumento")]
        public Decimal TotDocumento { get; set; }
        /// <summary>
        /// The property StatoDocumento is bound to the StatoDocPA column. DatiAllegatiDocumento
        /// reads the same column name into Pellarex.Enum.StatoDocumentoPA instead, so the two enum
        /// types must stay value-compatible.
        /// </summary>
        [Column("StatoDocPA")]
        public StatoDocumento StatoDocumento { get; set; }
        [Column("TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }
        [Column("TipoCliente")]
        public string TipoCliente { get; set; }
        [Column("TotDaPagare")]
        public decimal TotDaPagare { get; set; }
        [Column("Sezionale")]
        public string Sezionale { get; set; }
        [Column("TipoDocumentoPA")]
        public string TipoDocumentoPA { get; set; }
        [Column("CodiceDestinatario")]
        public string CodiceDestinatario { get; set; }


        /// <summary>
        /// RiferimentoTipoDocumento is read into the TipoDatoCorrelato enum, while the matching
        /// number stays a string and the date a DateTime.
        /// </summary>
        [Column("RiferimentoTipoDocumento")]
        public TipoDatoCorrelato RiferimentoTipoDocumento { get; set; }
        [Column("RiferimentoNumeroDocumento")]
        public string RiferimentoNumeroDocumento { get; set; }
        [Column("RiferimentoDataDocumento")]
        public DateTime RiferimentoDataDocumento { get; set; }     
        [Column("IdDoc")]
        public int IdDoc { get; set; }
        [Column("IdAnagrafica")]
        public int IdAnagrafica { get; set; }
        [Column("PathAllegato")]
        public string PathAllegato { get; set; }
        [Column("AllegatoPresente")]
        public Boolean AllegatoPresente { get; set; }
        /// <summary>
        /// NomeAllegato has no Column attribute, unlike PathAllegato and AllegatoPresente above it.
        /// </summary>
        public string NomeAllegato { get; set; }
        /// <summary>
        /// The column name is spelled NomeFileXML here but NomeFileXml in CommandLineResult.
        /// </summary>
        [Column("NomeFileXML")]
        public string NomeFileXML { get; set; }
    }

    /// <summary>
    /// Unlike DocumentoEstratto, TipoDocumento here is a plain string, and the state comes from a
    /// column named StatoDocumento into StatoDocumentoImportato rather than from StatoDocPA.
    /// </summary>
    public class DocumentoEstrattoImportato : AbstractUpdatableEntity
    {
        /// <summary>
        /// IsSelected again has no Column attribute.
        /// </summary>
        public Boolean IsSelected { get; set; }
        [Column("IdFile")]
        public int IdFile { get; set; }
        [Column("NomeFile")]
        public string NomeFile { get; set; }
        [Column("NomeFileAssegnato")]
        public string NomeFileAssegnato { get; set; }
        [Column("RagioneSociale")]
        public string RagioneSociale { get; set; }
        [Column("NumeroDocumento")]
        public string NumeroDocumento { get; set; }
        [Column("DataDocumento")]
        public DateTime DataDocumento { get; set; }
        [Column("TotDocumento")]
        public Decimal TotDocumento { get; set; }
        [Column("TipoDocumento")]
        public string TipoDocumento { get; set; }
        [Column("Contenuto")]
        public string Contenuto { get; set; }
        [Column("DataImportazione")]
        public DateTime DataImportazione { get; set; }
        [Column("AllegatoPresente")]
        public Boolean AllegatoPresente { get; set; }
        [Column("Attachment")]
        public string Attachment { get; set; }
        [Column("PartitaIva")]
        public string PartitaIva { get; set; }
        [Column("StatoDocumento")]
        public StatoDocumentoImportato StatoDocumento { get; set; }
        [Column("TipoCliente")]
        public string TipoCliente { get; set; }
        [Column("IdTrasmissione")]
        public string IdTrasmissione { get; set; }
        /// <summary>
        /// Four separate string columns: XMLRicevuta and EsitoRicevuta, plus their PA-suffixed
        /// counterparts.
        /// </summary>
        [Column("XMLRicevuta")]
        public string XMLRicevuta { get; set; }
        [Column("XMLRicevutaPA")]
        public string XMLRicevutaPA { get; set; }
        [Column("EsitoRicevuta")]
        public string EsitoRicevuta { get; set; }
        [Column("EsitoRicevutaPA")]
        public string EsitoRicevutaPA { get; set; }
        [Column("SoggettoEmittente")]
        public string SoggettoEmittente { get; set; }
        [Column("ContoTerzi")]
        public bool ContoTerzi { get; set; }
        [Column("IdDoc")]
        public int IdDoc { get; set; }
    }

    /// <summary>
    /// A narrower view of a document row holding only id, number, date, type and state.
    /// </summary>
    public class DatiAllegatiDocumento
    {
        [Column("IdDoc")]
        public int IdDoc { get; set; }
        [Column("NumeroDocumento")]
        public string NumeroDocumento { get; set; }
        [Column("DataDocumento")]
        public DateTime DataDocumento { get; set; }
        [Column("TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }
        [Column("StatoDocPA")]
        public Pellarex.Enum.StatoDocumentoPA StatoDocumento { get; set; }
    }

    /// <summary>
    /// Has no Column attributes, so none of its four strings is tied to a column name.
    /// </summary>
    public class InfoContenutoAllegatoDocumento
    {
        public string NomeAllegato { get; set; }
        public string Estensione { get; set; }
        public string ContenutoBase64 { get; set; }
        public string WarningContenuto { get; set; }
    }
}
