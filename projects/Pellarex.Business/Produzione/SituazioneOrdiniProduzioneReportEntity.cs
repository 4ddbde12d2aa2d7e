/*
 * Holds the filter criteria for a production order status report and picks which of three report
 * layouts is used. Each property setter compares the new value with the stored one and, only when
 * they differ, raises a changing notification, stores the value and raises a changed notification.
 * Attributes tie several properties to record-selection filters on the production header and row
 * tables and on the article table, and tie one property to a report formula and one to location
 * parameters. The other properties carry only length limits, column names or dynamic date
 * defaults. FetchReportSource reads TipoStampa and VisualizzazioneDipendenzeFasi to choose the
 * selected report source.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

using Pellarex.Enum;


namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneOrdiniProduzioneReportEntity : CategorieArticoliRptEntity
    {



        private string mSottocommessa;
        /// <summary>
        /// Filters PRDDocTeste.CodSottoCommessa with StartsWith and has IgnoreIfDefault set. Like
        /// every setter here, assigning the value already stored raises no notifications.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", IgnoreIfDefault = true, Operator = Operator.StartsWith)]
        public string Sottocommessa { get { return mSottocommessa; } set { if (mSottocommessa != value) { RaiseNotifyPropertyChanging("Sottocommessa"); mSottocommessa = value; RaiseNotifyPropertyChanged("Sottocommessa"); } } }

        private string mCommessa;
        /// <summary>
        /// Same settings as Sottocommessa, applied to PRDDocTeste.CodCommessa, so a partial code
        /// matches by prefix.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodCommessa", IgnoreIfDefault = true, Operator = Operator.StartsWith)]
        public string Commessa { get { return mCommessa; } set { if (mCommessa != value) { RaiseNotifyPropertyChanging("Commessa"); mCommessa = value; RaiseNotifyPropertyChanged("Commessa"); } } }

        private string mCausaleAnalitica;
        /// <summary>
        /// Uses an Equal match on the analytic reason code rather than a prefix match, so the whole
        /// code must be given.
        /// </summary>
        [DataMember]
        [DataParameter(TableName = "PRDDocTeste", FieldName = "CodCausaleAnaCom", Operator = Operator.Equal, Group = "RecordSelections", IgnoreIfDefault = true)]
        public string CausaleAnalitica { get { return mCausaleAnalitica; } set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging("CausaleAnalitica"); mCausaleAnalitica = value; RaiseNotifyPropertyChanged("CausaleAnalitica"); } } }

        private string mProdottoFinitoDa;
        /// <summary>
        /// Lower bound of the finished-product range, capped at 50 characters and paired with
        /// ProdottoFinitoA. It has no DataParameter, so it is not turned into a filter by
        /// attribute.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ProdottoFinitoDa { get { return mProdottoFinitoDa; } set { if (mProdottoFinitoDa != value) { RaiseNotifyPropertyChanging("ProdottoFinitoDa"); mProdottoFinitoDa = value; RaiseNotifyPropertyChanged("ProdottoFinitoDa"); } } }

        private string mProdottoFinitoA;
        [DataMember]
        [StringLen(50)]
        public string ProdottoFinitoA { get { return mProdottoFinitoA; } set { if (mProdottoFinitoA != value) { RaiseNotifyPropertyChanging("ProdottoFinitoA"); mProdottoFinitoA = value; RaiseNotifyPropertyChanged("ProdottoFinitoA"); } } }

        private bool mConsideraRevisioni;
        /// <summary>
        /// Carries the same Column name, GestioneRevisioni, as the GestioneRevisioni property
        /// further down.
        /// </summary>
        [DataMember]
        [Column(Name ="GestioneRevisioni")]
        public bool ConsideraRevisioni { get { return mConsideraRevisioni; } set { if (mConsideraRevisioni != value) { RaiseNotifyPropertyChanging("ConsideraRevisioni"); mConsideraRevisioni = value; RaiseNotifyPropertyChanged("ConsideraRevisioni"); } } }

        private int mIdRevisioneProdottoFinito;
        /// <summary>
        /// Maps to column IdRevisioneDistinta and filters PRDDocTeste with Equal. IgnoreIfDefault
        /// is set, and the default of this int is 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRevisioneDistinta")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "IdRevisioneDistinta", IgnoreIfDefault = true, Operator = Operator.Equal)]
        public int IdRevisioneProdottoFinito { get { return mIdRevisioneProdottoFinito; } set { if (mIdRevisioneProdottoFinito != value) { RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito"); mIdRevisioneProdottoFinito = value; RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito"); } } }

        private DateTime mDataRegistrazioneDa;
        /// <summary>
        /// The dynamic date default is the first day of the year. Together with DataRegistrazioneA,
        /// the preset range runs from the first day of the year to the application date.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataRegistrazioneDa { get { return mDataRegistrazioneDa; } set { if (mDataRegistrazioneDa != value) { RaiseNotifyPropertyChanging("DataRegistrazioneDa"); mDataRegistrazioneDa = value; RaiseNotifyPropertyChanged("DataRegistrazioneDa"); } } }

        private DateTime mDataRegistrazioneA;
        /// <summary>
        /// Upper bound of the registration date range, with the application date as its dynamic
        /// default.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazioneA { get { return mDataRegistrazioneA; } set { if (mDataRegistrazioneA != value) { RaiseNotifyPropertyChanging("DataRegistrazioneA"); mDataRegistrazioneA = value; RaiseNotifyPropertyChanged("DataRegistrazioneA"); } } }

        private string mNumeroDocumentoDa;
        /// <summary>
        /// Document number bounds are strings capped at 20 characters, so any comparison between
        /// them is on text, not on numbers.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa { get { return mNumeroDocumentoDa; } set { if (mNumeroDocumentoDa != value) { RaiseNotifyPropertyChanging("NumeroDocumentoDa"); mNumeroDocumentoDa = value; RaiseNotifyPropertyChanged("NumeroDocumentoDa"); } } }

        private string mNumeroDocumentoA;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA { get { return mNumeroDocumentoA; } set { if (mNumeroDocumentoA != value) { RaiseNotifyPropertyChanging("NumeroDocumentoA"); mNumeroDocumentoA = value; RaiseNotifyPropertyChanged("NumeroDocumentoA"); } } }

        private string mClasseOrdine;
        /// <summary>
        /// Exact match on PRDDocTeste.CodClasse, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [DataParameter(TableName = "PRDDocTeste", FieldName = "CodClasse", Operator = Operator.Equal, Group = "RecordSelections", IgnoreIfDefault = true)]
        public string ClasseOrdine { get { return mClasseOrdine; } set { if (mClasseOrdine != value) { RaiseNotifyPropertyChanging("ClasseOrdine"); mClasseOrdine = value; RaiseNotifyPropertyChanged("ClasseOrdine"); } } }

        private string mArticoloDa;
        /// <summary>
        /// Article range bounds are capped at 50 characters, the same as the finished-product
        /// bounds.
        /// </summary>
        [DataMember]
        [StringLen(50)]     
        public string ArticoloDa { get { return mArticoloDa; } set { if (mArticoloDa != value) { RaiseNotifyPropertyChanging("ArticoloDa"); mArticoloDa = value; RaiseNotifyPropertyChanged("ArticoloDa"); } } }

        private string mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA { get { return mArticoloA; } set { if (mArticoloA != value) { RaiseNotifyPropertyChanging("ArticoloA"); mArticoloA = value; RaiseNotifyPropertyChanged("ArticoloA"); } } }

        private string mDescrizione;
        /// <summary>
        /// Unlike the other selections, this one filters the row table PRDDocRighe, and it uses
        /// exact equality on a field of up to 1024 characters.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group="RecordSelections", TableName="PRDDocRighe", FieldName="Descrizione", Operator=Operator.Equal, IgnoreIfDefault=true)]
        public string Descrizione  { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        private int mTipoArticoloProduzione;
        /// <summary>
        /// Filters on the article table MAGAnagraficaArticoli rather than on the production
        /// documents.
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", TableName="MAGAnagraficaArticoli", FieldName="TipoArticoloProduzione", Operator=Operator.Equal, IgnoreIfDefault=true)]
        public int TipoArticoloProduzione  { get { return mTipoArticoloProduzione; } set { if (mTipoArticoloProduzione != value) { RaiseNotifyPropertyChanging("TipoArticoloProduzione"); mTipoArticoloProduzione = value; RaiseNotifyPropertyChanged("TipoArticoloProduzione"); } } }

        private StatoChiusuraDocumentoReport mStatoOrdine;
        /// <summary>
        /// Has no DataParameter attribute, so it is not mapped to a filter by attribute.
        /// </summary>
        [DataMember]
        public StatoChiusuraDocumentoReport StatoOrdine { get { return mStatoOrdine; } set { if (mStatoOrdine != value) { RaiseNotifyPropertyChanging("StatoOrdine"); mStatoOrdine = value; RaiseNotifyPropertyChanged("StatoOrdine"); } } }

        private int mPrelievoMateriali;
        [DataMember]
        public int PrelievoMateriali { get { return mPrelievoMateriali; } set { if (mPrelievoMateriali != value) { RaiseNotifyPropertyChanging("PrelievoMateriali"); mPrelievoMateriali = value; RaiseNotifyPropertyChanged("PrelievoMateriali"); } } }

        private TipoStampaSinteticaDettagliata mTipoStampa;
        /// <summary>
        /// Read by FetchReportSource; the Sintetica value overrides the phase dependency flag.
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa { get { return mTipoStampa; } set { if (mTipoStampa != value) { RaiseNotifyPropertyChanging("TipoStampa"); mTipoStampa = value; RaiseNotifyPropertyChanged("TipoStampa"); } } }


        private bool mVisualizzazioneDipendenzeFasi;
        /// <summary>
        /// Passed as a report formula named VisualizzazioneDipendenzeFasi. It also chooses between
        /// the two detailed layouts in FetchReportSource.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Formulas", Name="VisualizzazioneDipendenzeFasi")]
        public bool VisualizzazioneDipendenzeFasi { get { return mVisualizzazioneDipendenzeFasi; } set { if (mVisualizzazioneDipendenzeFasi != value) { RaiseNotifyPropertyChanging("VisualizzazioneDipendenzeFasi"); mVisualizzazioneDipendenzeFasi = value; RaiseNotifyPropertyChanged("VisualizzazioneDipendenzeFasi"); } } }

        private bool mConsideraDateValidita;
        /// <summary>
        /// Placed in the LocationParameters group with no table or field name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita { get { return mConsideraDateValidita; } set { if (mConsideraDateValidita != value) { RaiseNotifyPropertyChanging("ConsideraDateValidita"); mConsideraDateValidita = value; RaiseNotifyPropertyChanged("ConsideraDateValidita"); } } }

        private bool mGestioneRevisioni;
        /// <summary>
        /// Also carries Column name GestioneRevisioni, the same as ConsideraRevisioni.
        /// </summary>
        [DataMember]
        [Column(Name ="GestioneRevisioni")]
        public bool GestioneRevisioni { get { return mGestioneRevisioni; } set { if (mGestioneRevisioni != value) { RaiseNotifyPropertyChanging("GestioneRevisioni"); mGestioneRevisioni = value; RaiseNotifyPropertyChanged("GestioneRevisioni"); } } }


        /// <summary>
        /// Adds no messages of its own to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }


        /// <summary>
        /// Acts only when propertyName is TipoStampa or VisualizzazioneDipendenzeFasi; any other
        /// name leaves the current report source as it is.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "TipoStampa" || propertyName == "VisualizzazioneDipendenzeFasi")
            {
                // The summary check comes first, so with Sintetica the summary layout is chosen
                // whatever the flag holds. For example, TipoStampa = Sintetica with the flag true
                // still selects SituazioneOrdiniProduzioneSintetica.
                if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                {
                    // The early return keeps the later checks from replacing this choice.
                    ReportSources.SelectedItem = ReportSources["SituazioneOrdiniProduzioneSintetica"];
                    return;
                }

                // This point is reached only when the print type is not Sintetica. With the flag
                // false, the plain detailed layout is selected.
                if (VisualizzazioneDipendenzeFasi == false)
                {
                    ReportSources.SelectedItem = ReportSources["SituazioneOrdiniProduzioneDettagliata"];
                    return;
                }

                // Reached only when the print type is not Sintetica and the flag is true. For
                // example, Dettagliata with the flag true selects the detailed layout that shows
                // phase dependencies.
                ReportSources.SelectedItem = ReportSources["SituazioneOrdiniProduzioneDettagliataDipendenzaFasi"];
            }
        }
     
    }
}
