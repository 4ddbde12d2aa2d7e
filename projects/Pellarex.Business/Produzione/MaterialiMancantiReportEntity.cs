/*
 * Holds the parameters of a report whose layout is picked from ReportSources. Each editable value
 * sits in a private field behind a property whose setter raises the changing and changed
 * notifications only when the value differs, so assigning an equal value is silent. Attributes
 * sort the properties into record selections on table PRDDocTeste, location parameters and
 * formulas. FetchReportSource swaps the layout when the sort type changes, and SetEsercizio copies
 * one flag into a property outside the notification pattern.
 */
using System;

using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The contract namespace is part of the serialized names, so changing it stops payloads
    /// written under the old namespace from matching.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MaterialiMancantiReportEntity : CategorieArticoliRptEntity
    {
        /// <summary>
        /// Null until assigned, and null is the default the IgnoreIfDefault flag on the property
        /// refers to.
        /// </summary>
        private String mSottocommessa;
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                // String inequality is ordinal, so a value differing only in case still counts as
                // a change and raises both notifications.
                if (mSottocommessa != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners of the first still read the old value.
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Maps to CodCommessa of PRDDocTeste with the Like operator, as Sottocommessa does, unlike
        /// CausaleAnalitica below, which uses Equal.
        /// </summary>
        private String mCommessa;
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodCommessa", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// The only record selection here with Operator.Equal; it names the same table,
        /// PRDDocTeste, as the two above.
        /// </summary>
        private String mCausaleAnalitica;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCausaleAnaCom", TableName = "PRDDocTeste", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Capped at 50 characters and placed among the location parameters, so no table or field
        /// is named for it.
        /// </summary>
        private String mProdottoFinito;
        [DataMember]
        [StringLen(50)]
        [DataParameter(Group = "LocationParameters")]
        public string ProdottoFinito
        {
            get { return mProdottoFinito; }
            set
            {
                if (mProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// The Column attribute gives this property the name IdRevisioneDistinta, which differs
        /// from the property name; as an int it stays 0 until set.
        /// </summary>
        private int mIdRevisioneProdottoFinito;
        [DataMember]
        [Column(Name = "IdRevisioneDistinta")]
        [DataParameter(Group = "LocationParameters")]
        public int IdRevisioneProdottoFinito
        {
            get { return mIdRevisioneProdottoFinito; }
            set
            {
                if (mIdRevisioneProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito");
                    mIdRevisioneProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito");
                }
            }
        }

        private String mDeposito;
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Start of the registration-date range, whose DynamicDate default is the first day of the
        /// fiscal year; the field itself holds DateTime.MinValue until assigned.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfFiscalYear)]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                // DateTime inequality compares ticks only, so a value with equal ticks but a
                // different Kind counts as unchanged and raises no notification.
                if (mDataRegistrazioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// End of the range begun by DataRegistrazioneDa, defaulting to the fiscal year's last day;
        /// nothing in this class checks that the start does not fall after the end.
        /// </summary>
        private DateTime mDataRegistrazioneA;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Lower bound of the document-number range, at most 20 characters; like the upper bound
        /// and the article range, it carries no DataParameter and so sits in no parameter group.
        /// </summary>
        private String mNumeroDocumentoDa;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa
        {
            get { return mNumeroDocumentoDa; }
            set
            {
                if (mNumeroDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    mNumeroDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        private String mNumeroDocumentoA;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    mNumeroDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// The article range bounds share the 50-character limit of ProdottoFinito and are
        /// independent fields with no ordering check.
        /// </summary>
        private String mArticoloDa;
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        private String mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// The longest StringLen in the class, 1024 characters.
        /// </summary>
        private String mDescrizione;
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "LocationParameters")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// A plain int; no enum or range check restricts its values here.
        /// </summary>
        private int mTipoArticoloProduzione;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public int TipoArticoloProduzione
        {
            get { return mTipoArticoloProduzione; }
            set
            {
                if (mTipoArticoloProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    mTipoArticoloProduzione = value;
                    this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        private DateTime mDataCalcolo;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCalcolo
        {
            get { return mDataCalcolo; }
            set
            {
                if (mDataCalcolo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Besides being a parameter, a change to this value is the only one FetchReportSource acts
        /// on: 0 picks the order layout, any other value the article layout.
        /// </summary>
        private int mTipoOrdinamento;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public int TipoOrdinamento
        {
            get { return mTipoOrdinamento; }
            set
            {
                if (mTipoOrdinamento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOrdinamento");
                    mTipoOrdinamento = value;
                    this.RaiseNotifyPropertyChanged("TipoOrdinamento");
                }
            }
        }

        /// <summary>
        /// The only property here in the Formulas group, with its Name given explicitly.
        /// </summary>
        private bool mVisualizzazioneDettagli;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzazioneDettagli")]
        public bool VisualizzazioneDettagli
        {
            get { return mVisualizzazioneDettagli; }
            set
            {
                if (mVisualizzazioneDettagli != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzazioneDettagli");
                    mVisualizzazioneDettagli = value;
                    this.RaiseNotifyPropertyChanged("VisualizzazioneDettagli");
                }
            }
        }

        /// <summary>
        /// Like ConsideraDateValidita below, a location-parameter flag that is false until set.
        /// </summary>
        private bool mCalcolaDisponibileSuTuttiDepositi;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool CalcolaDisponibileSuTuttiDepositi
        {
            get { return mCalcolaDisponibileSuTuttiDepositi; }
            set
            {
                if (mCalcolaDisponibileSuTuttiDepositi != value)
                {
                    this.RaiseNotifyPropertyChanging("CalcolaDisponibileSuTuttiDepositi");
                    mCalcolaDisponibileSuTuttiDepositi = value;
                    this.RaiseNotifyPropertyChanged("CalcolaDisponibileSuTuttiDepositi");
                }
            }
        }

        private bool mConsideraDateValidita;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita
        {
            get { return mConsideraDateValidita; }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        /// <summary>
        /// Serialized but with no DataParameter, so unlike its neighbours it joins no parameter
        /// group.
        /// </summary>
        private bool mGestioneRevisioni;
        [DataMember]
        public bool GestioneRevisioni
        {
            get { return mGestioneRevisioni; }
            set
            {
                if (mGestioneRevisioni != value)
                {
                    this.RaiseNotifyPropertyChanging("GestioneRevisioni");
                    mGestioneRevisioni = value;
                    this.RaiseNotifyPropertyChanged("GestioneRevisioni");
                }
            }
        }

        /// <summary>
        /// An auto-property with no backing field or notifications, so setting it, through
        /// SetEsercizio too, raises no change events; it also carries NoTemplate.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// Reads one flag from the given fiscal year; a null esercizio throws
        /// NullReferenceException at the read below.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            // The bool is copied by value, so later changes on the Esercizio are not seen until
            // this method runs again.
            MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        /// <summary>
        /// Adds nothing to messageList, so this class brings no checks of its own, not even on the
        /// date or number ranges.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) { }

        /// <summary>
        /// Takes a property name and sets the selected layout; any name other than TipoOrdinamento
        /// returns leaving the current selection unchanged.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "TipoOrdinamento")
            {
                // Example: TipoOrdinamento 0 selects MaterialiMancantiOrdine and returns early, so
                // the article assignment below is skipped; 1, 2 or -1 all reach
                // MaterialiMancantiArticolo.
                if (TipoOrdinamento == 0)
                {
                    this.ReportSources.SelectedItem = this.ReportSources["MaterialiMancantiOrdine"];
                    return;
                }
                this.ReportSources.SelectedItem = this.ReportSources["MaterialiMancantiArticolo"];
            }
        }
    }
}
