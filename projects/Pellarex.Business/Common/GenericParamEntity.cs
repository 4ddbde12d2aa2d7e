/*
 * Defines two parameter bags that derive from GenericParamEntity and travel as data contracts.
 * Unlike the column-mapped entities, every property has a public setter and no Column attribute,
 * so any code can fill them in. ProdottiParamEntity names a product, a validity date, an article
 * type and up to five variants. RigaDocumentoBaseParamEntity carries one document row: its import
 * file and schema, article, deposit, quantities and movement details.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ProdottiParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Leaves every member at its default: strings null, DataValidita at DateTime.MinValue and
        /// TipoArticolo at the enum's zero value.
        /// </summary>
        public ProdottiParamEntity()
        {
        }

        #region Proprieta'

        [DataMember]
        public string Prodotto { get; set; }

        [DataMember]
        public DateTime DataValidita { get; set; }

        [DataMember]
        public TipoArticolo TipoArticolo { get; set; }

        [DataMember]
        public string ProdottoBaseVariante { get; set; }

        [DataMember]
        public string Variante1 { get; set; }

        [DataMember]
        public string Variante2 { get; set; }

        [DataMember]
        public string Variante3 { get; set; }

        [DataMember]
        public string Variante4 { get; set; }

        [DataMember]
        public string Variante5 { get; set; }

        #endregion
    }

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDocumentoBaseParamEntity : GenericParamEntity
    {
        /// <summary>
        /// CalcolaDisponibile is the only member given a non-default value. Every other bool starts
        /// false, every decimal 0 and DettagliMovimentazioneRiga null. DataContractSerializer skips
        /// constructors, so after deserialization the flag holds the transmitted value instead.
        /// </summary>
        public RigaDocumentoBaseParamEntity()
        {
            CalcolaDisponibile = true;
        }

        #region Proprieta'

        [DataMember]
        public string File { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public TipoEstensioneFileImportazione TipoFile { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione { get; set; }

        [DataMember]
        public TipoImportazione TipoImportazione { get; set; }

        [DataMember]
        public string SchemaImportazione { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public bool GestioneRevisioni { get; set; }

        [DataMember]
        public int IdRevisione { get; set; }

        [DataMember]
        public string Deposito { get; set; }

        [DataMember]
        public String Descrizione { get; set; }

        [DataMember]
        public decimal Quantita { get; set; }

        /// <summary>
        /// FattoreConversione defaults to 0, not 1, so a caller that leaves it unset passes a zero
        /// factor.
        /// </summary>
        [DataMember]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        public decimal ValoreUnitario { get; set; }

        [DataMember]
        public bool CalcolaDisponibile { get; set; }

        [DataMember]
        public bool Note { get; set; }

        [DataMember]
        public bool ConsideraDateValidita { get; set; }

        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneRiga { get; set; }

        #endregion
    }
}
