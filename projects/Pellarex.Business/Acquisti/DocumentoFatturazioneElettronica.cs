using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Carries one received electronic invoice through import: supplier, numbering, payment data,
    /// files and target document properties. The KnownType lets the serializer send a
    /// FornitoreResult through the ControparteResult-typed member.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    [KnownType(typeof(FornitoreResult))]
    public class DocumentoFatturazioneElettronica : EntityDataInfoBase
    {


        /// <summary>
        /// All members start at their defaults: zero ids and counts, false flags, null references.
        /// </summary>
        public DocumentoFatturazioneElettronica()
        {
        }

        /// <summary>
        /// Indica il fornitore a cui associare il documento passivo
        /// </summary>
        [DataMember]
        public Common.ControparteResult FornitoreResult { get; set; }

        /// <summary>
        /// Indica la numerazione del documento elettronico da importare
        /// </summary>
        [DataMember]
        public Common.NumerazioneDocumento NumerazioneDocumento { get; set; }

        /// <summary>
        /// Indica il nr rate presenti nel documenti FE (piano di pagamenti)
        /// </summary>
        [DataMember]
        public int NrRate { get; set; }

        /// <summary>
        /// Indica se gli importi e i termini di pagamenti risultano definiti nel fornitore.
        /// </summary>
        [DataMember]
        public bool ScadenzeDefinite { get; set; }

        /// <summary>
        /// Indica il pagamento letto dal documento FE
        /// </summary>
        [DataMember]
        public string CodPagamento { get; set; }

        /// <summary>
        /// Indica l'id anagrafica delk fornitore a cui associare il documento passivo
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Indica le proprietà del documento che si deve generare dall'import del documento elettronico.
        /// </summary>
        [DataMember]
        public string CodProprieta { get; set; }

        /// <summary>
        /// Indica se il documento in corso è fattura accompagnatoria
        /// </summary>
        [DataMember]
        public bool Accompagnatoria { get; set; }

        /// <summary>
        /// Indica le proprietà del documento che si deve generare dall'import del documento elettronico.
        /// </summary>
        [DataMember]
        public ProprietaDocumentoAcquisto ProprietaDocumentoEDI { get; set; }

        [DataMember]
        public CausaliMagazzino CausaleMagazzinoEDI { get; set; }

        /// <summary>
        /// Indica la data di registrazione da utilizzare per la registrazione del documento
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        /// <summary>
        /// Separate from DataRegistrazione. DateTime is non-nullable, so an unset value is
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime DataDocumento { get; set; }

        /// <summary>
        /// A plain string here, not the TipologiaDocumento enum the entities use.
        /// </summary>
        [DataMember]
        public string TipoDocumento { get; set; }

        /// <summary>
        /// Indica se il fornitore è percipiente
        /// </summary>
        [DataMember]
        public bool Percipiente { get; set; }

        /// <summary>
        /// Indica la lista dei messaggi di avviso
        /// </summary>
        [DataMember]
        public Pellarex.EstroAF.MessageList MessaggiAvviso { get; set; }

        /// <summary>
        /// Indica se l'isStatoFiletto allegato è recuperato
        /// </summary>
        [DataMember]
        public bool AllegatoPresente { get; set; }

        /// <summary>
        /// Indica l'id del file associato al documento
        /// </summary>
        [DataMember]
        public int IdFile { get; set; }

        /// <summary>
        /// Indica il nome del file xml di cui di vuole importare il documento elettronico
        /// </summary>
        [DataMember]
        public string NomeFileXml { get; set; }

        /// <summary>
        /// Indica il nome del file allegato associato al file xml
        /// </summary>
        [DataMember]
        public string NomeFileAllegato { get; set; }

        /// <summary>
        /// Nothing here ties this to NomeFileXml or IdFile; callers keep them consistent.
        /// </summary>
        [DataMember]
        public Pellarex.Common.XmlFatturazioneElettronica XmlFatturazioneElettronica { get; set; }
    }
}
