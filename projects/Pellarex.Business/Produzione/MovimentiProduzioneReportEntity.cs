/*
 * Holds the filter parameters of production movement reports as serializable, change-notifying
 * properties. MovimentiProduzioneReportEntity keeps a registration date range and an order number
 * range. MovimentiAvanzamentoFasiReportEntity adds text and enum filters on documents, phases,
 * feedback reasons and phase progress rows. Every setter here compares the new value with its
 * backing field and raises the Changing and Changed events around the write only when they differ.
 * Neither class adds validation rules, so any values are accepted together.
 */
using System;

using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Base for movement reports. The date range defaults to the fiscal year. Neither the dates nor
    /// the order bounds carry a DataParameter.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiProduzioneReportEntity : CategorieArticoliRptEntity
    {
        /// <summary>
        /// Until a setter runs, the field holds DateTime.MinValue. Any default tied to the fiscal
        /// year comes from whatever reads the DynamicDate attribute, not from this field.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfFiscalYear)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                // DateTime equality compares only ticks and ignores Kind, so assigning the same
                // instant as Local after it was Utc raises no events and keeps the old Kind.
                if (mDataRegistrazioneDa != value)
                {
                    // The name strings must match the property name exactly. Listeners that check
                    // the name would miss a change raised under a misspelled one.
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// No code here ties this bound to DataRegistrazioneDa, so an end earlier than the start is
        /// stored as given.
        /// </summary>
        private DateTime mDataRegistrazioneA;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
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
        /// The order number bounds are strings of up to 20 characters, not numbers.
        /// </summary>
        private String mNrOrdineDa;
        [DataMember]
        [StringLen(20)]
        public string NrOrdineDa
        {
            get { return mNrOrdineDa; }
            set
            {
                // String inequality compares by value, so null and the empty string differ.
                // Clearing the box from null to "" raises both events once.
                if (mNrOrdineDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NrOrdineDa");
                    mNrOrdineDa = value;
                    this.RaiseNotifyPropertyChanged("NrOrdineDa");
                }
            }
        }

        /// <summary>
        /// The bounds are held as text, so "10" and "010" are different values to the setter even
        /// if they name the same order.
        /// </summary>
        private String mNrOrdineA;
        [DataMember]
        [StringLen(20)]
        public string NrOrdineA
        {
            get { return mNrOrdineA; }
            set
            {
                if (mNrOrdineA != value)
                {
                    this.RaiseNotifyPropertyChanging("NrOrdineA");
                    mNrOrdineA = value;
                    this.RaiseNotifyPropertyChanged("NrOrdineA");
                }
            }
        }

        /// <summary>
        /// With no messages added, the base accepts reversed ranges, for example NrOrdineDa "900"
        /// with NrOrdineA "100".
        /// </summary>
        protected override void OnIsValid(MessageList messageList) { }
    }

    /// <summary>
    /// Adds job and work-phase filters to the inherited date and order ranges. Commessa,
    /// Sottocommessa and CausaleAnalitica repeat those of MaterialiMancantiReportEntity because the
    /// two classes have different bases.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiAvanzamentoFasiReportEntity : MovimentiProduzioneReportEntity
    {
        /// <summary>
        /// Sottocommessa and Commessa go to RecordSelections with the Like operator on PRDDocTeste,
        /// while CausaleAnalitica below uses Equal on the same table.
        /// </summary>
        private String mSottocommessa;
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocTeste", FieldName = "CodSottoCommessa", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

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
        /// Filters PRDDocTeste.CodCausaleAnaCom by exact code.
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
        /// Two DataParameter attributes send the phase both as a report parameter and as an exact
        /// filter on PRDDocFasi.CodFase. C# allows this only because the attribute permits multiple
        /// use.
        /// </summary>
        private String mCodiceFase;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocFasi", FieldName = "CodFase", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CodiceFase
        {
            get { return mCodiceFase; }
            set
            {
                // One assignment raises a single Changing/Changed pair, even though the value
                // feeds both a location parameter and a phase record selection.
                if (mCodiceFase != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    this.RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// The backing field name differs from the property name. The event strings must use the
        /// property name.
        /// </summary>
        private String mCausale;
        /// <summary>
        /// This filter targets PRDCausaliFeedBack. The record selections of this class therefore
        /// span PRDDocTeste, PRDDocFasi, PRDCausaliFeedBack and PRDDocAvanzamentoFasi.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDCausaliFeedBack", FieldName = "CodCausale", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CausaleAvanzamento
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAvanzamento");
                    mCausale = value;
                    this.RaiseNotifyPropertyChanged("CausaleAvanzamento");
                }
            }
        }

        /// <summary>
        /// CentroLavoro, Macchinario and Operaio each filter PRDDocAvanzamentoFasi by exact code.
        /// </summary>
        private String mCentroLavoro;
        /// <summary>
        /// Like the phase and reason codes, this is limited to 10 characters by StringLen.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocAvanzamentoFasi", FieldName = "CodCentro", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CentroLavoro
        {
            get { return mCentroLavoro; }
            set
            {
                if (mCentroLavoro != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroLavoro");
                    mCentroLavoro = value;
                    this.RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }
        }

        /// <summary>
        /// The field is named mCodMacchinario but the property is Macchinario. The event strings
        /// use Macchinario, and the selection targets the column CodMacchina.
        /// </summary>
        private String mCodMacchinario;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocAvanzamentoFasi", FieldName = "CodMacchina", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string Macchinario
        {
            get { return mCodMacchinario; }
            set
            {
                if (mCodMacchinario != value)
                {
                    this.RaiseNotifyPropertyChanging("Macchinario");
                    mCodMacchinario = value;
                    this.RaiseNotifyPropertyChanged("Macchinario");
                }
            }
        }

        /// <summary>
        /// The field mCodOperaio backs the property Operaio. The record selection uses
        /// PRDDocAvanzamentoFasi.CodOperaio with exact matching.
        /// </summary>
        private String mCodOperaio;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocAvanzamentoFasi", FieldName = "CodOperaio", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string Operaio
        {
            get { return mCodOperaio; }
            set
            {
                if (mCodOperaio != value)
                {
                    this.RaiseNotifyPropertyChanging("Operaio");
                    mCodOperaio = value;
                    this.RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        /// <summary>
        /// The enum value is matched exactly against PRDDocFasi.TipoRiga.
        /// </summary>
        private Pellarex.Enum.TipoFaseProduzione mTipoFase;
        /// <summary>
        /// The field starts at the enum value whose underlying number is 0, whether or not
        /// TipoFaseProduzione names a member with that value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "RecordSelections", TableName = "PRDDocFasi", FieldName = "TipoRiga", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public Pellarex.Enum.TipoFaseProduzione TipoFase
        {
            get { return mTipoFase; }
            set
            {
                // Enum inequality compares the underlying numbers, so setting the value it already
                // holds raises no events.
                if (mTipoFase != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    this.RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }
                        
        /// <summary>
        /// No rules are added, so any filter combination is accepted.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) { }

    }
}
