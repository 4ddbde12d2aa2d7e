namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    /// <summary>
    /// Sales-side company settings layered on ParametriAziendaConti. Every property has a protected
    /// setter, so outside this class hierarchy the values are read-only once filled. The Column
    /// names often differ from the property names (CodContoAcc for ContoSpeseAccessorie,
    /// VenNumeroSconti for NumeroScontiVendita), so search by the column name when tracing where a
    /// value is read. No DataMember has an explicit Name, so each property name is also its
    /// serialized name, and renaming a property changes the data contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[]
        {
            "PianoDeiConti",
        })]
    public class ParametriAziendaVendite : ParametriAziendaConti
    {
        // Passes the base currency straight to ParametriAziendaConti. This class adds no currency
        // handling of its own.
        public ParametriAziendaVendite(Valuta valutaBase) : base(valutaBase)
        {
        }

        // Leaves every setting at its type default: null account and VAT codes, false flags, and
        // zero for the ratio, percentages, precision and discount count.
        public ParametriAziendaVendite()
        {
        }

        #region Speseaccessorie

        #region Proprietà

        // There is one account code for each kind of accessory expense: accessory, packing,
        // collection, shipping and sundry. Each has a VAT code of the same kind in the group
        // below.
        [DataMember]
        [Column(Name = "CodContoAcc")]
        public string ContoSpeseAccessorie { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoImballo")]
        public string ContoSpeseImballo { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoIncasso")]
        public string ContoSpeseIncasso { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoSped")]
        public string ContoSpeseSpedizione { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoVarie")]
        public string ContoSpeseVarie { get; protected set; }

        // VAT codes are held as code strings, not as rates. The stamp-duty (bolli) VAT code has no
        // matching expense account in this group.
        [DataMember]
        [Column(Name = "CodIvaAcc")]
        public string AliquotaIvaSpeseAccessorie { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaBolli")]
        public string AliquotaIvaSpeseBolli { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaImballo")]
        public string AliquotaIvaSpeseImballo { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaIncasso")]
        public string AliquotaIvaSpeseIncasso { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaSped")]
        public string AliquotaIvaSpeseSpedizione { get; protected set; }

        [DataMember]
        [Column(Name = "CodIvaVarie")]
        public string AliquotaIvaSpeseVarie { get; protected set; }
        #endregion

        #endregion

        #region Sconti

        // This is Int16, not int. Changing the type also changes the serialized member type.
        [DataMember]
        [Column(Name = "VenNumeroSconti")]
        public Int16 NumeroScontiVendita { get; protected set; }
        #endregion

        #region Documenti

        [DataMember]
        [Column(Name = "PrecompilaDataTrasp")]
        public bool PrecompilaDataTrasporto { get; protected set; }

        #endregion

        #region Valori Bollati

        // The stamp-value flag and its account are kept side by side, and nothing in this class
        // ties one to the other.
        [DataMember]
        [Column(Name = "UsaCassaValoriBollati")]
        public bool UsaCassaValoriBollati { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoValoriBollati")]
        public string ContoCassaValoriBollati { get; protected set; }

        #endregion

        #region Conai

        [DataMember]
        [Column(Name = "CodContoConai")]
        public string ContoConai { get; protected set; }

        #endregion

        #region UtilizzaQuantitàAssegnata

        /// <summary>
        /// Gestione Clienti - Parametri Azienda - Vendite - Utilizza quantità assegnata
        /// </summary>
        [DataMember]
        [Column(Name = "UtilizzaQtaAssegnata")]
        public bool UtilizzaQtaAssegnata { get; protected set; }

        #endregion

        #region VisualizzaCastellettoIva
        /// <summary>
        /// Visualizza castelleto IVA per aliquota
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaCastellettoIva")]
        public bool VisualizzaCastellettoIva { get; protected set; }
        #endregion

        #region Rapporto Kg.
        /// <summary>
        /// Rapporto Netto / Lordo
        /// </summary>
        [DataMember]
        [Column(Name = "RapportoPesoKG")]
        public decimal RapportoPesoKG { get; protected set; }
        #endregion

        #region Default Materiale Conai
        /// <summary>
        /// Default Materiale CONAI
        /// </summary>
        [DataMember]
        [Column(Name = "CodMaterialeConaiDefault")]
        public string MaterialeConaiDefault { get; protected set; }
        #endregion

        #region ImportaFlagNoStampaNoteVendite PAR814
        /// <summary>
        /// VENDITE - Abilita l'import in fattura dei dati corrispondenti ai CheckboxPropStampa
        /// associati alle note di testata e di piede (flag "Non stampare") - indicare un valore "SI" o "NO"
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaImpPropNote")]
        public bool ImportaFlagNoStampaNoteVendite { get; protected set; }
        #endregion

        #region NoScontoSuOmaggio PAR_816

        /// <summary>
        /// Non applica sconti in vendita sugli articoli omaggio.
        /// </summary>
        [DataMember]
        [Column(Name = "NoScontoSuOmaggio")]
        public bool NoScontoSuOmaggio { get; protected set; }

        #endregion

        #region GeneraCommentoAutomatico PAR_826

        /// <summary>
        /// Genera in fattura di vendita il commento automatico di aggiornamento della causale di magazzino.
        /// </summary>
        [DataMember]
        [Column(Name = "VenGeneraCommentoAutomatico")]
        public bool GeneraCommentoAutomatico { get; protected set; }

        #endregion

        #region PrecisionePercentualeProvvigione
        /// <summary>
        /// INFORMAZIONI GENERALI - Precisione provvigionale
        /// </summary>
        [DataMember]
        [Column(Name = "PrecPercentualeProvvigione")]
        public int PrecisionePercentualeProvvigione { get; protected set; }
        #endregion

        #region ContoPagamentiAnticipati

        /// <summary>
        /// Conto utilizzato nel caso di incasso prima della generazione fattura
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoPagAnticipati")]
        public string ContoPagamentiAnticipati { get; protected set; }

        #endregion

        #region RITENUTA PAR_829

        /// <summary>
        /// Soggetto a Ritenuta
        /// </summary>
        [DataMember]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva { get; protected set; }

        /// <summary>
        /// Percentuale ritenuta acconto
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRitenutaAccontoAttiva")]
        public decimal PercentualeRitenutaAccontoAttiva { get; protected set; }

        /// <summary>
        /// Conto contabile di riporto ritenuta acconto da accertare
        /// </summary>
        [DataMember]
        [Column(Name = "CodRitenutaAccontoAttivaDaAccertare")]
        public string CodRitenutaAccontoAttivaDaAccertare { get; protected set; }

        /// <summary>
        /// Conto contabile di riporto acconto accertata
        /// </summary>
        [DataMember]
        [Column(Name = "CodRitenutaAccontoAttivaAccertata")]
        public string CodRitenutaAccontoAttivaAccertata { get; protected set; }

        #endregion

        /// <summary>
        /// Se valorizzato nuova riga quantità zero in fatturazione
        /// </summary>
        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroVend")]
        public bool NuovaRigaQtaZeroVendite { get; protected set; }
    }
}
