/*
 * Stores the budget-economic parameters linked to a parameter record: company identity strings, a
 * set of blocking and aggregation flags, two default codes and an analysis display mode. Each
 * setter compares the new value with the stored one. Only on a change does it raise a changing
 * notification before the write and a changed notification after it. Every property carries
 * DataMember for data-contract serialization and a Column name; two of those column names differ
 * from their property names. OnIsValid adds no messages, so any combination of values passes this
 * check.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriBDGEconomicoEntity : AbstractCardEntity
    {
        #region Variabili
        /// <summary>
        /// Fields start at their language defaults until a setter assigns them: 0 for the id, null
        /// for the strings, false for each flag and 0 for the enum.
        /// </summary>
        private int mIdParametri;
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private bool mAggregaPNBudgetEconomico;
        private bool mControlloBDGEconomicoBloccanteOrdini;
        private bool mControlloBDGEconomicoBloccantePrimeNote;
        /// <summary>
        /// Both default fields hold codes as plain strings; nothing in this class checks their
        /// format or content.
        /// </summary>
        private string mTipoRettificaDefault;
        private string mClasseContrattiFornitoreDefault;
        private bool mBloccaIntegrazioneBDGDefinitivo;
        private bool mAnaliticaBloccanteInCompilazioneBudget;
        /// <summary>
        /// An unset entity holds the enum value 0, which may or may not be a named member.
        /// </summary>
        private TipoVisualizzazioneAnalitica mTipoVisualizzazioneAnalitica;
        private bool mSforamentoBudgetBloccante;
        private bool mDisabilitaControlliAlSalvataggio;
        private bool mConsideraProvvisorie;
        #endregion

        #region Costruttori

        /// <summary>
        /// No setup is done here, so a new instance keeps every field at its default.
        /// </summary>
        public ParametriBDGEconomicoEntity()
        {
        }

        #endregion

        #region Metodi protetti

        /// <summary>
        /// No checks: any mix of flags, including all blocking flags set together, adds nothing to
        /// messageList here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion

        #region Proprietà pubbliche

        /// <summary>
        /// Maps to the column of the same name; assigning the current value, for example 3 over 3,
        /// raises neither notification.
        /// </summary>
        [DataMember, Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        /// <summary>
        /// String equality is by content, so assigning the same text again is silent, while a
        /// change from null to an empty string does notify.
        /// </summary>
        [DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    // Notification names are literals matching the property name; if a property is
                    // renamed without updating both strings, listeners still receive the old name.
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember, Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember, Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember, Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        /// <summary>
        /// Starts as false, so a first assignment of false raises no notification.
        /// </summary>
        [DataMember, Column(Name = "AggregaPNBudgetEconomico")]
        public bool AggregaPNBudgetEconomico
        {
            get { return mAggregaPNBudgetEconomico; }
            set
            {
                if (mAggregaPNBudgetEconomico != value)
                {
                    RaiseNotifyPropertyChanging("AggregaPNBudgetEconomico");
                    mAggregaPNBudgetEconomico = value;
                    RaiseNotifyPropertyChanged("AggregaPNBudgetEconomico");
                }
            }
        }

        /// <summary>
        /// Independent of ControlloBDGEconomicoBloccantePrimeNote below; no code here keeps the two
        /// flags in step.
        /// </summary>
        [DataMember, Column(Name = "ControlloBDGEconomicoBloccanteOrdini")]
        public bool ControlloBDGEconomicoBloccanteOrdini
        {
            get { return mControlloBDGEconomicoBloccanteOrdini; }
            set
            {
                if (mControlloBDGEconomicoBloccanteOrdini != value)
                {
                    RaiseNotifyPropertyChanging("ControlloBDGEconomicoBloccanteOrdini");
                    mControlloBDGEconomicoBloccanteOrdini = value;
                    RaiseNotifyPropertyChanged("ControlloBDGEconomicoBloccanteOrdini");
                }
            }
        }

        [DataMember, Column(Name = "ControlloBDGEconomicoBloccantePrimeNote")]
        public bool ControlloBDGEconomicoBloccantePrimeNote
        {
            get { return mControlloBDGEconomicoBloccantePrimeNote; }
            set
            {
                if (mControlloBDGEconomicoBloccantePrimeNote != value)
                {
                    RaiseNotifyPropertyChanging("ControlloBDGEconomicoBloccantePrimeNote");
                    mControlloBDGEconomicoBloccantePrimeNote = value;
                    RaiseNotifyPropertyChanged("ControlloBDGEconomicoBloccantePrimeNote");
                }
            }
        }

        /// <summary>
        /// The property and its notifications use TipoRettificaDefault, but the column is
        /// CodTipoRettificaDefault, so any column-name lookup must use the Cod form.
        /// </summary>
        [DataMember, Column(Name = "CodTipoRettificaDefault")]
        public string TipoRettificaDefault
        {
            get { return mTipoRettificaDefault; }
            set
            {
                if (mTipoRettificaDefault != value)
                {
                    RaiseNotifyPropertyChanging("TipoRettificaDefault");
                    mTipoRettificaDefault = value;
                    RaiseNotifyPropertyChanged("TipoRettificaDefault");
                }
            }
        }

        /// <summary>
        /// The column is CodClasseContrattiFornitoreDefault, which differs from the property and
        /// notification name ClasseContrattiFornitoreDefault.
        /// </summary>
        [DataMember, Column(Name = "CodClasseContrattiFornitoreDefault")]
        public string ClasseContrattiFornitoreDefault
        {
            get { return mClasseContrattiFornitoreDefault; }
            set
            {
                if (mClasseContrattiFornitoreDefault != value)
                {
                    RaiseNotifyPropertyChanging("ClasseContrattiFornitoreDefault");
                    mClasseContrattiFornitoreDefault = value;
                    RaiseNotifyPropertyChanged("ClasseContrattiFornitoreDefault");
                }
            }
        }

        /// <summary>
        /// Independent of the other blocking flags; setting it to true changes nothing else in this
        /// class.
        /// </summary>
        [DataMember, Column(Name = "BloccaIntegrazioneBDGDefinitivo")]
        public bool BloccaIntegrazioneBDGDefinitivo
        {
            get { return mBloccaIntegrazioneBDGDefinitivo; }
            set
            {
                if (mBloccaIntegrazioneBDGDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("BloccaIntegrazioneBDGDefinitivo");
                    mBloccaIntegrazioneBDGDefinitivo = value;
                    RaiseNotifyPropertyChanged("BloccaIntegrazioneBDGDefinitivo");
                }
            }
        }

        [DataMember, Column(Name = "AnaliticaBloccanteInCompilazioneBudget")]
        public bool AnaliticaBloccanteInCompilazioneBudget
        {
            get { return mAnaliticaBloccanteInCompilazioneBudget; }
            set
            {
                if (mAnaliticaBloccanteInCompilazioneBudget != value)
                {
                    RaiseNotifyPropertyChanging("AnaliticaBloccanteInCompilazioneBudget");
                    mAnaliticaBloccanteInCompilazioneBudget = value;
                    RaiseNotifyPropertyChanged("AnaliticaBloccanteInCompilazioneBudget");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number, so assigning the current member again
        /// raises no notification.
        /// </summary>
        [DataMember, Column(Name = "TipoVisualizzazioneAnalitica")]
        public TipoVisualizzazioneAnalitica TipoVisualizzazioneAnalitica
        {
            get { return mTipoVisualizzazioneAnalitica; }
            set
            {
                if (mTipoVisualizzazioneAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("TipoVisualizzazioneAnalitica");
                    mTipoVisualizzazioneAnalitica = value;
                    RaiseNotifyPropertyChanged("TipoVisualizzazioneAnalitica");
                }
            }
        }

        /// <summary>
        /// Stored like the other flags; no code in this class reads it or ties it to
        /// ControlloBDGEconomicoBloccanteOrdini.
        /// </summary>
        [DataMember, Column(Name = "SforamentoBudgetBloccante")]
        public bool SforamentoBudgetBloccante
        {
            get { return mSforamentoBudgetBloccante; }
            set
            {
                if (mSforamentoBudgetBloccante != value)
                {
                    RaiseNotifyPropertyChanging("SforamentoBudgetBloccante");
                    mSforamentoBudgetBloccante = value;
                    RaiseNotifyPropertyChanged("SforamentoBudgetBloccante");
                }
            }
        }

        /// <summary>
        /// OnIsValid above does not read this flag, and no other code in this class does either.
        /// </summary>
        [DataMember, Column(Name = "DisabilitaControlliAlSalvataggio")]
        public bool DisabilitaControlliAlSalvataggio
        {
            get { return mDisabilitaControlliAlSalvataggio; }
            set
            {
                if (mDisabilitaControlliAlSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("DisabilitaControlliAlSalvataggio");
                    mDisabilitaControlliAlSalvataggio = value;
                    RaiseNotifyPropertyChanged("DisabilitaControlliAlSalvataggio");
                }
            }
        }

        /// <summary>
        /// Starts as false and maps to the column of the same name; only a change to true raises
        /// the two notifications.
        /// </summary>
        [DataMember, Column(Name = "ConsideraProvvisorie")]
        public bool ConsideraProvvisorie
        {
            get { return mConsideraProvvisorie; }
            set
            {
                if (mConsideraProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraProvvisorie");
                    mConsideraProvvisorie = value;
                    RaiseNotifyPropertyChanged("ConsideraProvvisorie");
                }
            }
        }

#endregion

    }
}
