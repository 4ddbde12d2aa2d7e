/*
 * Declares five parameter entities, each derived from GenericParamEntity and holding only public
 * auto-properties, which carry lookup and filter values through data-contract serialization. Every
 * property is marked DataMember, so all of them are written and read under the shared contract
 * namespace. No class holds logic, and each constructor only chains to the base constructor. An
 * instance therefore starts with whatever GenericParamEntity sets plus the language defaults: null
 * strings, zero numbers and enums, false flags and DateTime.MinValue dates.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The Namespace is part of the serialized contract name and is the same string on every entity
    /// in these files, so changing it here alone changes only this type's contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Chains to the base constructor and sets nothing more. DataContractSerializer does not
        /// run constructors when it deserializes, so any initialization added here would not apply
        /// to received instances.
        /// </summary>
        public AnagraficaParamEntity() : base()
        {

        }

        #region Property

        /// <summary>
        /// Enum member: if left unset it holds the enum's zero value and is serialized as such.
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public string CodiceFiscale { get; set; }

        [DataMember]
        public string PartitaIva { get; set; }

        /// <summary>
        /// An unset int is 0, and the receiver cannot tell it apart from an explicit 0.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public string VecchioCodice { get; set; }

        [DataMember]
        public string RagioneSociale { get; set; }

        #endregion
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiCespitiParamEntity : GenericParamEntity
    {
        public DatiCespitiParamEntity() : base()
        {

        }
        #region Property

        [DataMember]
        public string AnagraficaCespite { get; set; }

        [DataMember]
        public string Descrizione { get; set; }

        [DataMember]
        public string Categoria { get; set; }

        [DataMember]
        public string Classe { get; set; }

        [DataMember]
        public string Sottoclasse { get; set; }

        [DataMember]
        public string CodiceCespite { get; set; }

        /// <summary>
        /// Decimal amounts and percentages are stored as given, with no range or sign check.
        /// </summary>
        [DataMember]
        public decimal CostoStorico { get; set; }

        [DataMember]
        public decimal PercentualeCivilistica { get; set; }

        [DataMember]
        public decimal PercentualeFiscale { get; set; }

        [DataMember]
        public decimal PercentualeDeducibile { get; set; }

        [DataMember]
        public int QuantitaAcquisto { get; set; }

        [DataMember]
        public bool AbilitaAmmortamentoCivilistico { get; set; }

        [DataMember]
        public bool ManutenzioneOrdinaria { get; set; }

        /// <summary>
        /// DateTime is non-nullable, so an unset date is still emitted, as DateTime.MinValue,
        /// rather than left out.
        /// </summary>
        [DataMember]
        public DateTime DataInizioVitaUtile { get; set; }

        [DataMember]
        public DateTime DataFineVitaUtile { get; set; }

        /// <summary>
        /// A short holds -32768 to 32767, so a larger duration cannot be stored here.
        /// </summary>
        [DataMember]
        public short DurataVitaUtile { get; set; }

        [DataMember]
        public DateTime DataAcquisizione { get; set; }

        [DataMember]
        public bool DatiAnagraficiNonModificabili { get; set; }

        [DataMember]
        public short DurataConcessione { get; set; }

        [DataMember]
        public decimal ContributoConcedente { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoAmmortamentoFiscaleFinanziario TipoAmmortamento { get; set; }

        [DataMember]
        public bool AmmortamentoEffettuato { get; set; }

        [DataMember]
        public string CentroDiCosto { get; set; }

        [DataMember]
        public string Sottocentro { get; set; }

        [DataMember]
        public string Proprieta { get; set; }

        [DataMember]
        public string CausaleCespite { get; set; }

        [DataMember]
        public int IdDoc { get; set; }

        /// <summary>
        /// IdDoc and this state travel together; when unset they are 0 and the enum's zero value.
        /// </summary>
        [DataMember]
        public CardEntityState EntityStateDocChiamante { get; set; }

        #endregion
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NavigazioneParamEntity : GenericParamEntity
    {
        public NavigazioneParamEntity() : base()
        {

        }

        #region Property

        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public bool Dettagli { get; set; }

        #endregion
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DocumentoGenericoParamEntity : GenericParamEntity
    {
        public DocumentoGenericoParamEntity() : base()
        {

        }
        #region Property

        /// <summary>
        /// This TipoDocumento/IdDocumento pair repeats the one on NavigazioneParamEntity, but the
        /// two classes are separate contracts with no shared base beyond GenericParamEntity.
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        /// <summary>
        /// A bool flag that defaults to false when the caller does not set it.
        /// </summary>
        [DataMember]
        public bool Duplicati { get; set; }

        [DataMember]
        public DateTime Data { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public string CodiceNumerazione { get; set; }

        [DataMember]
        public string NumeroDocumento { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoRegistro TipoRegistro { get; set; }

        #endregion
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DescrizioniLinguaParamEntity : GenericParamEntity
    {
        public DescrizioniLinguaParamEntity() : base()
        {

        }

        #region Property

        /// <summary>
        /// Both strings start as null, not empty, unless the caller assigns them.
        /// </summary>
        [DataMember]
        public string Prodotto { get; set; }

        [DataMember]
        public string Lingua { get; set; }

        #endregion
    }
}
