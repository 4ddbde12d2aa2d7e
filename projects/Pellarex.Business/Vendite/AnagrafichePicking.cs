/*
 * Plain data carrier for a counterpart record in a picking temporary table: auto-properties only,
 * each marked for data-contract serialization and tied to a column, with no validation or change
 * notification. Several properties are named differently from their columns (Nazione, Lingua,
 * Divisa, Categoria), so the two names must be kept apart when editing.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagrafichePicking : AbstractTempTableItem
    {
        #region Colonne Base

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2 { get; set; }

        /// <summary>
        /// Property Nazione sits on column CodNazione; Lingua, Divisa and Categoria below follow
        /// the same pattern of a shorter property name over a Cod-prefixed column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione { get; set; }

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono { get; set; }

        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2 { get; set; }

        [DataMember]
        [Column(Name = "Portatile")]
        public string Portatile { get; set; }

        [DataMember]
        [Column(Name = "Fax")]
        public string Fax { get; set; }

        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail { get; set; }

        [DataMember]
        [Column(Name = "Internet")]
        public string Internet { get; set; }

        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva { get; set; }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta { get; set; }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; set; }

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get; set; }

        [DataMember]
        [Column(Name = "Localita")]
        public string Localita { get; set; }

        [DataMember]
        [Column(Name = "CodLingua")]
        public string Lingua { get; set; }

        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa { get; set; }

        /// <summary>
        /// TipoAnagrafica, IdAgente and the other int columns read 0 when unset, and nothing here
        /// restricts their range.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public int TipoAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdAgente")]
        public int IdAgente { get; set; }

        /// <summary>
        /// The setter is protected, so code outside this class and its subclasses cannot assign
        /// Categoria; DataContractSerializer can still fill it during deserialization because it
        /// sets non-public setters.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatCliente")]
        public string Categoria { get; protected set; }

        [DataMember]
        [Column(Name = "CassaCorrispettivi")]
        public int CassaCorrispettivi { get; set; }

        [DataMember]
        [Column(Name = "TipoUltimoSollecito")]
        public int TipoUltimoSollecito { get; set; }
        #endregion
    }
}
