/*
 * Holds the print options of a DistintaBase structure report: a DistintaBaseDa to DistintaBaseA
 * code range, a revision choice, explosion controls and flags for which rows and details to show.
 * Every option property except the last two stores into a private field. When the new value
 * differs, it raises a changing notification, assigns, then raises a changed notification. Before
 * saving, OnIsValid runs the base checks and then adds messages when ConsideraRevisioni is set but
 * the starting code or revision id is unset. Attributes on each property carry serialization,
 * length, input-mapping and parameter-group metadata.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// DistintaBaseStrutturaReportEntity, nessuna descrizione disponibile.
    /// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DistintaBaseStrutturaReportEntity : Common.InvioMailBaseReportEntity
    {

        #region Private fields

        /// <summary>
        /// Backing fields for the notifying properties below. None is initialised, so a new
        /// instance starts with null strings, zero numbers, false flags, DateTime.MinValue and the
        /// zero value of the TipoStampaSinteticaDettagliata enum.
        /// </summary>
        private string mDistintaBaseDa;
		private string mDistintaBaseA;
		private bool mConsideraRevisioni;
		private int mIdRevisione;
		private decimal mQuantitaBase;
		private bool mConsideraPercentualiDiScarto;
		private bool mStopEsplosione;
		private bool mConsideraLivelli;
		private int mLivelloDiEsplosione;
		private bool mConsideraDateValidita;
		private DateTime mDataElaborazione;
		private bool mSemilavorati;
		private bool mMateriePrime;
		private bool mServizi;
		private bool mCosti;
		private bool mNote;
		private bool mFasi;
		private bool mEsplodiDistintaGhost;
		private Enum.TipoStampaSinteticaDettagliata mTipoStampa;
		private bool mVisualizzaArticoliEquivalenti;
        #endregion

        #region Constructors and destructor
        /// <summary>
        /// Initializes a new instance of DistintaBaseStrutturaReportEntity.
        /// </summary>
        public DistintaBaseStrutturaReportEntity()
        {
        }
        #endregion

        #region On functions For Validate and Set

        /// <summary>
        /// Gestisce la validazione dell'entità prima del salvataggio su database.
        /// </summary>
        /// <param name="messageList">Lista dei messaggi di errore presenti in entità.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the two added here in
            // messageList.
            base.OnIsValid(messageList);
            // Both checks are gated on ConsideraRevisioni: when it is false nothing is added,
            // whatever DistintaBaseDa and IdRevisione hold. A null, empty or whitespace-only code
            // such as "  " counts as unset.
            if (ConsideraRevisioni && string.IsNullOrWhiteSpace(DistintaBaseDa))
            {
                // The message is tied to DistintaBaseDa through nameof, so renaming the property
                // keeps the link. The range end DistintaBaseA is never checked.
                messageList.Add(new MessageItem("Impostare una Distinta Base", -1, nameof(DistintaBaseDa)));
            }
            // Zero, the default of an untouched int, counts as no revision, while a negative id
            // passes. Example: ConsideraRevisioni true, DistintaBaseDa "" and IdRevisione 0 adds
            // two messages.
            if (ConsideraRevisioni && IdRevisione == 0)
            {
                // Each failing check adds its own item, so a caller receives both problems at once
                // rather than only the first.
                messageList.Add(new MessageItem("Impostare una Revisione", -1, nameof(IdRevisione)));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// DistintaBaseDa.
        /// </summary>
        [DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CodiceDistinta")]
        public string DistintaBaseDa
        {
            // Returns the field as stored: null until set, which OnIsValid treats the same as an
            // empty code.
            get { return mDistintaBaseDa; }
            set
            {
                // String != compares contents, so assigning an equal string built elsewhere raises
                // no notifications, while going from null to "" does count as a change.
                if (mDistintaBaseDa != value)
                {
                    // Changing is raised while the old value is still stored and changed only
                    // after the new one is in place. Every setter in this class keeps this order.
                    RaiseNotifyPropertyChanging(nameof(DistintaBaseDa));
                    mDistintaBaseDa = value;
                    RaiseNotifyPropertyChanged(nameof(DistintaBaseDa));
                }
            }
        }
        #region Propprietà di Summary

		/// <summary>
		/// DistintaBaseA.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CodiceDistinta")]
        public string DistintaBaseA
        {
            // Carries the same SourcePropertyName, CodiceDistinta, and the same 50-character
            // StringLen as DistintaBaseDa, so both ends of the range are declared alike.
            get { return mDistintaBaseA; }
            set
            {
                if (mDistintaBaseA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DistintaBaseA));
                    mDistintaBaseA = value;
                    RaiseNotifyPropertyChanged(nameof(DistintaBaseA));
                }
            }
        }
        #endregion

        #region Opzioni/Parametri di stampa
		/// <summary>
		/// ConsideraRevisioni.
		/// </summary>
		[DataMember]
        public bool ConsideraRevisioni
        {
            // Has no DataParameter tag, unlike most options, yet it is the only switch that
            // activates the checks in OnIsValid.
            get { return mConsideraRevisioni; }
            set
            {
                if (mConsideraRevisioni != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConsideraRevisioni));
                    mConsideraRevisioni = value;
                    RaiseNotifyPropertyChanged(nameof(ConsideraRevisioni));
                }
            }
        }

        /// <summary>
        /// Revisione.
        /// </summary>
        [DataMember]
		[MapInputProperty(SourcePropertyName = "IdRevisione")]
		[DataParameter(Group = "LocationParameters")]
        public int IdRevisione
        {
            // Tagged for the LocationParameters group. It is required to be non-zero only when
            // ConsideraRevisioni is true, otherwise any value is kept.
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRevisione));
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged(nameof(IdRevisione));
                }
            }
        }
        
        

        /// <summary>
        /// QuantitaBase.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters", Name = "QtaDistinta")]
		[DataParameter(Group = "Formulas", Name = "QtaDistinta")]
	    public decimal QuantitaBase
        {
            // Tagged with the same parameter name QtaDistinta in two groups, LocationParameters
            // and Formulas.
            get { return mQuantitaBase; }
            set
            {
                // Decimal equality ignores scale: going from 1.0m to 1.00m compares equal, so no
                // notification is raised even though the stored representation would differ.
                if (mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaBase));
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaBase));
                }
            }
        }
        

        /// <summary>
        /// ConsideraPercentualiDiScarto.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool ConsideraPercentualiDiScarto
        {
            // Tagged for LocationParameters with no explicit Name, unlike QuantitaBase and
            // LivelloDiEsplosione.
            get { return mConsideraPercentualiDiScarto; }
            set
            {
                if (mConsideraPercentualiDiScarto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConsideraPercentualiDiScarto));
                    mConsideraPercentualiDiScarto = value;
                    RaiseNotifyPropertyChanged(nameof(ConsideraPercentualiDiScarto));
                }
            }
        }

        /// <summary>
        /// StopEsplosione.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool StopEsplosione
        {
            // Independent of ConsideraLivelli and LivelloDiEsplosione here. OnIsValid rejects no
            // combination of the three.
            get { return mStopEsplosione; }
            set
            {
                if (mStopEsplosione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StopEsplosione));
                    mStopEsplosione = value;
                    RaiseNotifyPropertyChanged(nameof(StopEsplosione));
                }
            }
        }

        /// <summary>
        /// ConsideraLivelli.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool ConsideraLivelli
        {
            get { return mConsideraLivelli; }
            set
            {
                if (mConsideraLivelli != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConsideraLivelli));
                    mConsideraLivelli = value;
                    RaiseNotifyPropertyChanged(nameof(ConsideraLivelli));
                }
            }
        }

        /// <summary>
        /// LivelloDiEsplosione.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters", Name = "LivelloDiEsplosione")]
	    public int LivelloDiEsplosione
        {
            // No range is enforced: zero and negative levels are stored as given, and the value is
            // kept even when ConsideraLivelli is false.
            get { return mLivelloDiEsplosione; }
            set
            {
                if (mLivelloDiEsplosione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LivelloDiEsplosione));
                    mLivelloDiEsplosione = value;
                    RaiseNotifyPropertyChanged(nameof(LivelloDiEsplosione));
                }
            }
        }

        /// <summary>
        /// ConsideraDateValidita.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool ConsideraDateValidita
        {
            // Does not require DataElaborazione to be set, and OnIsValid checks neither of them.
            get { return mConsideraDateValidita; }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConsideraDateValidita));
                    mConsideraDateValidita = value;
                    RaiseNotifyPropertyChanged(nameof(ConsideraDateValidita));
                }
            }
        }

        /// <summary>
        /// DataElaborazione.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
	    public DateTime DataElaborazione
        {
            get { return mDataElaborazione; }
            set
            {
                // DateTime != compares ticks only, so a value differing just in Kind raises no
                // notification. An unset value is DateTime.MinValue.
                if (mDataElaborazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataElaborazione));
                    mDataElaborazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataElaborazione));
                }
            }
        }
        #endregion

        #region Opzioni di visualizzazione dati
		/// <summary>
		/// Semilavorati.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public bool Semilavorati
        {
            // This flag and MateriePrime, Servizi, Costi and Note are independent of each other.
            // All of them false is accepted by OnIsValid.
            get { return mSemilavorati; }
            set
            {
                if (mSemilavorati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Semilavorati));
                    mSemilavorati = value;
                    RaiseNotifyPropertyChanged(nameof(Semilavorati));
                }
            }
        }

        /// <summary>
        /// MateriePrime.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool MateriePrime
        {
            get { return mMateriePrime; }
            set
            {
                if (mMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MateriePrime));
                    mMateriePrime = value;
                    RaiseNotifyPropertyChanged(nameof(MateriePrime));
                }
            }
        }

        /// <summary>
        /// Servizi.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool Servizi
        {
            get { return mServizi; }
            set
            {
                if (mServizi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Servizi));
                    mServizi = value;
                    RaiseNotifyPropertyChanged(nameof(Servizi));
                }
            }
        }

        /// <summary>
        /// Costi.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool Costi
        {
            get { return mCosti; }
            set
            {
                if (mCosti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Costi));
                    mCosti = value;
                    RaiseNotifyPropertyChanged(nameof(Costi));
                }
            }
        }

        /// <summary>
        /// Note.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Note));
                    mNote = value;
                    RaiseNotifyPropertyChanged(nameof(Note));
                }
            }
        }
      
        /// <summary>
        /// Fasi.
        /// </summary>
        [DataMember]
		[DataParameter(Group = "Formulas", Name = "Fasi")]
        [DataParameter(Group = "LocationParameters")]
        public bool Fasi
        {
            // Tagged for Formulas under the explicit name Fasi and also for LocationParameters.
            get { return mFasi; }
            set
            {
                if (mFasi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Fasi));
                    mFasi = value;
                    RaiseNotifyPropertyChanged(nameof(Fasi));
                }
            }
        }
        
		/// <summary>
		/// EsplodiDistintaGhost.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
        public bool EsplodiDistintaGhost
        {
            // Tagged for LocationParameters only, and has no effect on validation here.
            get { return mEsplodiDistintaGhost; }
            set
            {
                if (mEsplodiDistintaGhost != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsplodiDistintaGhost));
                    mEsplodiDistintaGhost = value;
                    RaiseNotifyPropertyChanged(nameof(EsplodiDistintaGhost));
                }
            }
        }
        /// <summary>
		/// TipoStampa.
		/// </summary>
		[DataMember]
        public Enum.TipoStampaSinteticaDettagliata TipoStampa
        {
            // Enum comparison uses the underlying value, so a value not defined in
            // TipoStampaSinteticaDettagliata is stored without error. It has no DataParameter tag.
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoStampa));
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged(nameof(TipoStampa));
                }
            }
        }
        /// <summary>
        /// VisualizzaArticoliEquivalenti.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "ArticoliEquivalenti")]
        public bool VisualizzaArticoliEquivalenti
        {
            // Tagged only for the Formulas group, as ArticoliEquivalenti, and not for
            // LocationParameters.
            get { return mVisualizzaArticoliEquivalenti; }
            set
            {
                if (mVisualizzaArticoliEquivalenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(VisualizzaArticoliEquivalenti));
                    mVisualizzaArticoliEquivalenti = value;
                    RaiseNotifyPropertyChanged(nameof(VisualizzaArticoliEquivalenti));
                }
            }
        }
        #endregion

        #region GestioniProduzione

        /// <summary>
        /// GestioneRevisioni and TipoDistinta are auto-properties: setting them raises no change
        /// notifications, and OnIsValid does not read them.
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni { get; set; }

        /// <summary>
        /// TipoDistinta.
        /// </summary>
        [DataMember]
        public Enum.TipoDistintaBase TipoDistinta { get; set; }

        #endregion
        #endregion
    }
}
