/*
 * Carries the settings and outcome of a two-step wizard run over one exercise (esercizio). It
 * holds the exercise number, five flags telling whether the current and previous exercise and
 * their warehouses are closed or temporary, a warehouse-update switch, a valuation type, a
 * cost-preservation switch and two result tables. Every property except CodiceEsercizio raises a
 * changing notification, stores the value and raises a changed notification, and does this only
 * when the new value differs. OnIsValid checks the flags only while CurrentState is "Filtri", the
 * first of the two states listed by GetEntityStates.
 */
using EntityLib = Pellarex.Common;
using FrameworkCore = Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Classe di tipo Entity relativa all'oggetto AggiornamentoEsercizioTemporaneo
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class AggiornamentoEsercizioTemporaneoEntity :  FrameworkCore.AbstractWizardEntity
    {
        /// <summary>
        /// Chains to the base constructor. All backing fields keep their defaults, so the flags
        /// start false, Esercizio starts at 0 and the two result tables start null.
        /// </summary>
        public AggiornamentoEsercizioTemporaneoEntity()
            : base()
        {
        }

        #region Private Variabiles	
		short mEsercizio;
		bool mEsercizioTemporaneo;
		bool mEsercizioChiuso;
		bool mMagazzinoChiuso;
		bool mEsercizioPrecedenteChiuso;
		bool mMagazzinoPrecedenteChiuso;
		bool mAggiornaMagazzino;
		/// <summary>
		/// Holds the enum's zero value until it is assigned.
		/// </summary>
		TipoValorizzazioneMagazzino mTipoValorizzazione;
		bool mPreservaCostiEsercizioPrecedente;
		FrameworkCore.TempTable mEsito;
		FrameworkCore.TempTable1N mEsitoNegativo;
        #endregion
        #region Proprietà

		/// <summary>
		/// This auto-property raises no change notifications, unlike every other property here. It
		/// is also separate from Esercizio, which has its own backing field.
		/// </summary>
		[DataMember]
		public short CodiceEsercizio { get; set; }
        [DataMember]
        public short Esercizio
        {
            get
            {
                return mEsercizio;
            }
            set
            {
                // Assigning the value already held raises neither notification, so listeners see
                // only real changes.
                if (mEsercizio != value)
                {
                    // Changing is raised before the field is written and Changed after it.
                    // Handlers of the first notification still read the old value.
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio=value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        [DataMember]
        public bool EsercizioTemporaneo
        {
            get
            {
                return mEsercizioTemporaneo;
            }
            set
            {
                // Same guard and notification order as Esercizio. This flag and the four
                // closed-state flags below are the values read by OnIsValid.
                if (mEsercizioTemporaneo != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioTemporaneo");
                    mEsercizioTemporaneo=value;
                    RaiseNotifyPropertyChanged("EsercizioTemporaneo");
                }
            }
        }
        [DataMember]
        public bool EsercizioChiuso
        {
            get
            {
                return mEsercizioChiuso;
            }
            set
            {
                if (mEsercizioChiuso != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioChiuso");
                    mEsercizioChiuso=value;
                    RaiseNotifyPropertyChanged("EsercizioChiuso");
                }
            }
        }
        [DataMember]
        public bool MagazzinoChiuso
        {
            get
            {
                return mMagazzinoChiuso;
            }
            set
            {
                if (mMagazzinoChiuso != value)
                {
                    RaiseNotifyPropertyChanging("MagazzinoChiuso");
                    mMagazzinoChiuso=value;
                    RaiseNotifyPropertyChanged("MagazzinoChiuso");
                }
            }
        }
        [DataMember]
        public bool EsercizioPrecedenteChiuso
        {
            get
            {
                return mEsercizioPrecedenteChiuso;
            }
            set
            {
                if (mEsercizioPrecedenteChiuso != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioPrecedenteChiuso");
                    mEsercizioPrecedenteChiuso=value;
                    RaiseNotifyPropertyChanged("EsercizioPrecedenteChiuso");
                }
            }
        }
        [DataMember]
        public bool MagazzinoPrecedenteChiuso
        {
            get
            {
                return mMagazzinoPrecedenteChiuso;
            }
            set
            {
                if (mMagazzinoPrecedenteChiuso != value)
                {
                    RaiseNotifyPropertyChanging("MagazzinoPrecedenteChiuso");
                    mMagazzinoPrecedenteChiuso=value;
                    RaiseNotifyPropertyChanged("MagazzinoPrecedenteChiuso");
                }
            }
        }
        /// <summary>
        /// OnIsValid does not read this flag.
        /// </summary>
        [DataMember]
        public bool AggiornaMagazzino
        {
            get
            {
                return mAggiornaMagazzino;
            }
            set
            {
                if (mAggiornaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaMagazzino");
                    mAggiornaMagazzino=value;
                    RaiseNotifyPropertyChanged("AggiornaMagazzino");
                }
            }
        }
        [DataMember]
        public TipoValorizzazioneMagazzino TipoValorizzazione
        {
            get
            {
                return mTipoValorizzazione;
            }
            set
            {
                // The enum comparison is on the underlying values, so re-selecting the same
                // valuation type raises nothing.
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione=value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }
        /// <summary>
        /// OnIsValid does not read this flag either.
        /// </summary>
        [DataMember]
        public bool PreservaCostiEsercizioPrecedente
        {
            get
            {
                return mPreservaCostiEsercizioPrecedente;
            }
            set
            {
                if (mPreservaCostiEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("PreservaCostiEsercizioPrecedente");
                    mPreservaCostiEsercizioPrecedente=value;
                    RaiseNotifyPropertyChanged("PreservaCostiEsercizioPrecedente");
                }
            }
        }
        [DataMember]
        public FrameworkCore.TempTable Esito
        {
            get
            {
                return mEsito;
            }
            set
            {
                // The comparison uses the != operator of TempTable, so assigning the table already
                // held raises no notification.
                if (mEsito != value)
                {
                    RaiseNotifyPropertyChanging("Esito");
                    mEsito=value;
                    RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
        [DataMember]
        public FrameworkCore.TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
            set
            {
                // Same guard and notification pattern as Esito, applied to the TempTable1N result.
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo=value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #endregion
        protected override void OnIsValid(FrameworkCore.MessageList messageList)
        {
            // Base validation runs first, so any messages it adds come before the ones added here.
            base.OnIsValid(messageList);
            // This is an exact, case-sensitive string match. In the "Esito" state, or any other
            // state, this method adds nothing beyond what the base adds.
            if(CurrentState == "Filtri")
            {
				// The five checks are independent and all run, so several messages can accumulate.
				// For example, EsercizioChiuso true with EsercizioTemporaneo false yields two
				// messages. All flags false except EsercizioTemporaneo true yields none.
				if (EsercizioChiuso)
				{
					messageList.Add(new FrameworkCore.MessageItem("L'esercizio corrente è chiuso", -1));
				}

				// This is the only inverted check: its message is added when the flag is false.
				if (!EsercizioTemporaneo)
				{
					messageList.Add(new FrameworkCore.MessageItem("L'esercizio corrente non è temporaneo", -1));
				}

				if (MagazzinoChiuso)
				{
					messageList.Add(new FrameworkCore.MessageItem("Il magazzino dell'esercizio corrente è chiuso", -1));
				}

				if (EsercizioPrecedenteChiuso)
				{
					messageList.Add(new FrameworkCore.MessageItem("L'esercizio precedente è chiuso", -1));
				}

				if (MagazzinoPrecedenteChiuso)
				{
					messageList.Add(new FrameworkCore.MessageItem("Il magazzino dell'esercizio precedente è chiuso", -1));
				}

            }
        }

        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, in the order "Filtri", "Esito". The "Filtri"
            // literal in OnIsValid must keep the same spelling as the entry here, or its checks
            // stop matching.
            return new List<string>(new string[]{"Filtri","Esito"});
        }
	}
}
