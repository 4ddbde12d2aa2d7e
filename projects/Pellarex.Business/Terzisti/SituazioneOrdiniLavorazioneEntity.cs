/*
 * Holds the filters for a report on the state of work orders, plus the data passed into and out of
 * a recalculation of a finished product's unit value. TipoReport picks the report variant. Each
 * filter property raises a changing event before and a changed event after any real change of
 * value. Many filters carry DataParameter attributes that tie them either to a table field with a
 * comparison operator or to a named formula parameter. OnIsValid tidies incomplete ranges before
 * it checks their order, so it can change the entity while validating it. The recalculation
 * classes are plain serializable carriers: a finished product with its component lines goes in,
 * and per-row unit quantities and values come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Report filter entity. It builds on CategorieArticoliRptEntity, whose own validation runs
    /// first in OnIsValid.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneOrdiniLavorazioneEntity : CategorieArticoliRptEntity
    {
        /// <summary>
        /// Every member has an explicit number, so adding or reordering members leaves the stored
        /// and serialized values of the existing ones unchanged.
        /// </summary>
        public enum TipoReportSituazioneOrdiniLavorazione
        {
            ProdottiFinitiDaRicevere = 0,
            ProdottiFinitiDaRiceverePerTerzista = 1,
            MateriePrimeDaConsegnare = 2,
            PrevistaConsegnaProdottiFiniti = 3,
            SituazioneOrdiniTerzista = 4
        }

        public SituazioneOrdiniLavorazioneEntity()
        { }

        /// <summary>
        /// Runs the base checks first, then normalizes the article and date ranges, then reports
        /// inverted ranges as errors. Normalizing goes through the public setters, so the property
        /// change events fire during validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // A lone upper article bound becomes the lower bound, and the upper bound is cleared.
            // Example: ArticoloDa "  " with ArticoloA "X01" ends as ArticoloDa "X01" with
            // ArticoloA null. A Da that holds only whitespace counts as empty here.
            if (string.IsNullOrWhiteSpace(ArticoloDa) && !string.IsNullOrWhiteSpace(ArticoloA))
            {
                ArticoloDa = ArticoloA;
                ArticoloA = null;
            }

            //DATA DOC
            if (DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA))
                DataDocumentoDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            else if (!DBHelper.IsNullDate(DataDocumentoDa) && DBHelper.IsNullDate(DataDocumentoA))
                DataDocumentoA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);

            // Only compared once both bounds are set, which the fill-in above ensures whenever
            // either one was given. CompareTo returning 1 means Da is strictly later, so equal
            // dates pass. A lone Da is paired with the end of the application date's month, so a
            // Da that falls after that month is reported as an error even though the user gave no
            // A.
            if ((!DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA)) && DataDocumentoDa.CompareTo(DataDocumentoA) == 1)
                messageList.Add(new MessageItem("La Data Documento Da deve essere precedente alla Data Documento A", -1, MessageType.Error, nameof(DataDocumentoDa)));

            //DATA PRESCONS
            if (DBHelper.IsNullDate(DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaA))
                DataPresuntaConsegnaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            else if (!DBHelper.IsNullDate(DataPresuntaConsegnaDa) && DBHelper.IsNullDate(DataPresuntaConsegnaA))
                DataPresuntaConsegnaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);

            // Same fill-in and order check as the document dates, applied to the presumed delivery
            // range. These two properties are virtual, so an override in a subclass changes what
            // this check reads and writes.
            if ((!DBHelper.IsNullDate(DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaA)) && DataPresuntaConsegnaDa.CompareTo(DataPresuntaConsegnaA) == 1)
                messageList.Add(new MessageItem("La Data Presunta Consegna Da deve essere precedente alla Data Presunta Consegna A", -1, MessageType.Error, nameof(DataPresuntaConsegnaDa)));
        }

        [System.Runtime.Serialization.DataMember]
        public TipoReportSituazioneOrdiniLavorazione TipoReport
        {
            get { return mTipoReport; }
            // The equality guard means assigning the current value again raises no events.
            // Changing is raised before the field is stored and Changed after it, so listeners see
            // the old value and then the new one.
            set { if (mTipoReport != value) { RaiseNotifyPropertyChanging(nameof(TipoReport)); mTipoReport = value; RaiseNotifyPropertyChanged(nameof(TipoReport)); } }
        }

        /// <summary>
        /// A new entity starts on the first report variant, value 0.
        /// </summary>
        TipoReportSituazioneOrdiniLavorazione mTipoReport = TipoReportSituazioneOrdiniLavorazione.ProdottiFinitiDaRicevere;

        #region SELEZIONI RECORD
        /// <summary>
        /// Carries no DataParameter attribute, unlike Descrizione, so this class maps no field to
        /// it. The StringLen cap is 50 characters, matching ArticoloA.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set { if (mArticoloDa != value) { RaiseNotifyPropertyChanging(nameof(ArticoloDa)); mArticoloDa = value; RaiseNotifyPropertyChanged(nameof(ArticoloDa)); } }
        }

        string mArticoloDa = null;

        [System.Runtime.Serialization.DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set { if (mArticoloA != value) { RaiseNotifyPropertyChanging(nameof(ArticoloA)); mArticoloA = value; RaiseNotifyPropertyChanged(nameof(ArticoloA)); } }
        }

        string mArticoloA = null;

        /// <summary>
        /// Matches MAGAnagraficaArticoli.Descrizione with the Like operator, and has a much longer
        /// cap of 1024 characters than the article codes.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging(nameof(Descrizione)); mDescrizione = value; RaiseNotifyPropertyChanged(nameof(Descrizione)); } }
        }

        string mDescrizione = null;

        /// <summary>
        /// Lower bound on PASDocTeste.DataDocumento using GreatEqual. Together with
        /// DataDocumentoA's LessEqual, the range includes both end dates.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataDocumentoDa", TableName = "PASDocTeste", FieldName = "DataDocumento", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataDocumentoDa
        {
            get { return mDataDocumentoDa; }
            set { if (mDataDocumentoDa != value) { RaiseNotifyPropertyChanging(nameof(DataDocumentoDa)); mDataDocumentoDa = value; RaiseNotifyPropertyChanged(nameof(DataDocumentoDa)); } }
        }

        DateTime mDataDocumentoDa;

        /// <summary>
        /// Upper bound on the same PASDocTeste.DataDocumento field, using LessEqual.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "RecordSelections", Name = "DataDocumentoA", TableName = "PASDocTeste", FieldName = "DataDocumento", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataDocumentoA
        {
            get { return mDataDocumentoA; }
            set { if (mDataDocumentoA != value) { RaiseNotifyPropertyChanging(nameof(DataDocumentoA)); mDataDocumentoA = value; RaiseNotifyPropertyChanged(nameof(DataDocumentoA)); } }
        }

        DateTime mDataDocumentoA;

        /// <summary>
        /// The two attributes hand this one value to two formula parameters under different names.
        /// Unlike the document dates it names no table field, and DynamicDateValues.None gives it
        /// no automatic starting date.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Formulas", Name = "DataPresuntaConsDa", IgnoreIfDefault = true)]
        [DataParameter(Group = "Formulas", Name = "DataPresuntaConsegnaRichDa", IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaDa
        {
            get { return mDataPresuntaConsegnaDa; }
            set { if (mDataPresuntaConsegnaDa != value) { RaiseNotifyPropertyChanging(nameof(DataPresuntaConsegnaDa)); mDataPresuntaConsegnaDa = value; RaiseNotifyPropertyChanged(nameof(DataPresuntaConsegnaDa)); } }
        }

        DateTime mDataPresuntaConsegnaDa;

        /// <summary>
        /// Upper end of the presumed delivery range, also handed to two formula parameters.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Formulas", Name = "DataPresuntaConsA", IgnoreIfDefault = true)]
        [DataParameter(Group = "Formulas", Name = "DataPresuntaConsegnaRichA", IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataPresuntaConsegnaA
        {
            get { return mDataPresuntaConsegnaA; }
            set { if (mDataPresuntaConsegnaA != value) { RaiseNotifyPropertyChanging(nameof(DataPresuntaConsegnaA)); mDataPresuntaConsegnaA = value; RaiseNotifyPropertyChanged(nameof(DataPresuntaConsegnaA)); } }
        }

        DateTime mDataPresuntaConsegnaA;

        /// <summary>
        /// Overrides the base IdAnagrafica so that it filters PASDocTeste.IdAnagrafica with Equal.
        /// IgnoreIfDefault marks the value 0 to be ignored.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", TableName = "PASDocTeste", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging(nameof(IdAnagrafica)); mIdAnagrafica = value; RaiseNotifyPropertyChanged(nameof(IdAnagrafica)); } }
        }

        int mIdAnagrafica;

        /// <summary>
        /// Exact match on PASDocTeste.CodClasse, with codes limited to 10 characters.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "RecordSelections", Name = "ClasseOrdine", TableName = "PASDocTeste", FieldName = "CodClasse", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string ClasseOrdine
        {
            get { return mClasseOrdine; }
            set { if (mClasseOrdine != value) { RaiseNotifyPropertyChanging(nameof(ClasseOrdine)); mClasseOrdine = value; RaiseNotifyPropertyChanged(nameof(ClasseOrdine)); } }
        }

        string mClasseOrdine;

        /// <summary>
        /// Exact match on PASDocTeste.StatoOrdine. Because IgnoreIfDefault is set, a state of 0 is
        /// marked to be ignored, so 0 cannot be used as an actual state filter through this
        /// attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "RecordSelections", Name = "StatoOrdine", TableName = "PASDocTeste", FieldName = "StatoOrdine", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public short StatoOrdine
        {
            get { return mStatoOrdine; }
            set { if (mStatoOrdine != value) { RaiseNotifyPropertyChanging(nameof(StatoOrdine)); mStatoOrdine = value; RaiseNotifyPropertyChanged(nameof(StatoOrdine)); } }
        }

        short mStatoOrdine;

        /// <summary>
        /// A flag passed as a formula parameter. It is the only DataParameter in this class that
        /// does not set IgnoreIfDefault.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Formulas", Name = "DescrizioneDocumento")]
        public bool DescrizioneDocumento
        {
            get { return mDescrizioneDocumento; }
            set { if (mDescrizioneDocumento != value) { RaiseNotifyPropertyChanging(nameof(DescrizioneDocumento)); mDescrizioneDocumento = value; RaiseNotifyPropertyChanged(nameof(DescrizioneDocumento)); } }
        }

        bool mDescrizioneDocumento;

        /// <summary>
        /// Sottocommessa, Commessa and StatoDocumento have no DataParameter attribute in this
        /// class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set { if (mSottocommessa != value) { RaiseNotifyPropertyChanging(nameof(Sottocommessa)); mSottocommessa = value; RaiseNotifyPropertyChanged(nameof(Sottocommessa)); } }
        }

        string mSottocommessa;

        [System.Runtime.Serialization.DataMember]
        public string Commessa
        {
            get { return mCommessa; }
            set { if (mCommessa != value) { RaiseNotifyPropertyChanging(nameof(Commessa)); mCommessa = value; RaiseNotifyPropertyChanged(nameof(Commessa)); } }
        }

        string mCommessa;

        /// <summary>
        /// Takes its input mapping from a source property that has the same name as itself.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleAnalitica")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging(nameof(CausaleAnalitica)); mCausaleAnalitica = value; RaiseNotifyPropertyChanged(nameof(CausaleAnalitica)); } }
        }

        string mCausaleAnalitica;

        [System.Runtime.Serialization.DataMember]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
            set { if (mStatoDocumento != value) { RaiseNotifyPropertyChanging(nameof(StatoDocumento)); mStatoDocumento = value; RaiseNotifyPropertyChanged(nameof(StatoDocumento)); } }
        }

        int mStatoDocumento;
        #endregion
    }

    #region RICALCOLO DEI PRODOTTI FINITI
    /// <summary>
    /// Input for recalculating the value of one finished product row. It uses auto-properties, so
    /// unlike the report entity it raises no change events.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RicalcoloProdottoFinitoParamEntity : GenericParamEntity
    {
        public RicalcoloProdottoFinitoParamEntity()
        { }

        [System.Runtime.Serialization.DataMember]
        public int IdRigaProdottoFinito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Enum.TipoValorizzazioneProdottoFinitoSemilavorati CriterioValorizzazioneProdottoFinito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ProdottoFinito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int IdRevisioneDistintaBase { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until the caller assigns a list.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<ElementoProdottoFinito> ElementiProdottoFinito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Deposito { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTime DataRegistrazione { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool ConsideraDateValidita { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool ConsideraPercentualiDiScarto { get; set; }
    }

    /// <summary>
    /// One component line of the finished product. It holds the quantity and unit value per unit of
    /// product, the kind of row, the kind of bill-of-materials link, the valuation criterion and
    /// the revision to use.
    /// </summary>
    public class ElementoProdottoFinito
    {
        [System.Runtime.Serialization.DataMember]
        public int IdRigaElemento { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string CodiceElemento { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Deposito { get; set; }
        [System.Runtime.Serialization.DataMember]
        public decimal QuantitaUnitaria { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Enum.TipoRigaDocumento TipoRiga { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Enum.TipoRigaLegameDistintaBase TipoRigaLegameDistintaBase { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Enum.TipoValorizzazioneProdottoFinitoSemilavorati CriterioValorizzazioneElemento { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int IdRevisione { get; set; }
        [System.Runtime.Serialization.DataMember]
        public decimal ValoreUnitario { get; set; }
    }

    /// <summary>
    /// Result of the recalculation, with one entry per row.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RicalcoloProdottoFinitoResult : EntityDataInfoBase
    {
        public RicalcoloProdottoFinitoResult()
        {
            // Lets code that builds a result add rows without checking for null.
            // DataContractSerializer does not run constructors, so a received result's list comes
            // only from the serialized data.
            ValoriUnitariRighe = new List<ValoreUnitarioRiga>();
        }

        [System.Runtime.Serialization.DataMember]
        public List<ValoreUnitarioRiga> ValoriUnitariRighe { get; set; }
    }

    /// <summary>
    /// Output for one row. It repeats the row's link kind and row kind from ElementoProdottoFinito
    /// next to the unit quantity and unit value that were worked out.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ValoreUnitarioRiga
    {
        [System.Runtime.Serialization.DataMember]
        public int IdRiga { get; set; }
        [System.Runtime.Serialization.DataMember]
        public decimal QuantitaUnitaria { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Enum.TipoRigaLegameDistintaBase TipoRigaLegameDistintaBase { get; set; }
        [System.Runtime.Serialization.DataMember]
        public Enum.TipoRigaDocumento TipoRiga { get; set; }
        [System.Runtime.Serialization.DataMember]
        public decimal ValoreUnitario { get; set; }
    }

    #endregion
}
