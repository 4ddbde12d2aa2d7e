/*
 * Holds the input and results of a multi-step wizard for closing one fiscal year and opening the
 * next: two year codes, the competence and registration dates, ledgers, posting reasons and
 * comments for the opening and closing entries, and the tables the steps fill in. Every property
 * setter compares the new value with the stored one and raises a changing and a changed
 * notification only when they differ. GetEntityStates lists the three wizard states, and OnIsValid
 * adds field-level messages only while CurrentState is the first of them. The Esito table and most
 * scalar fields are data members, so they travel when the entity is serialized.
 */
using EntityLib = Pellarex.Common;
using FrameworkCore = Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Classe di tipo Entity relativa all'oggetto ChiusureContabili
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class ChiusureContabiliEntity : FrameworkCore.AbstractWizardEntity
	{
        /// <summary>
        /// Starts with WarningBloccanti true rather than the bool default of false. The setter
        /// therefore raises its notifications during construction, because the value changes from
        /// false to true.
        /// </summary>
        public ChiusureContabiliEntity() : base()
        {
            WarningBloccanti = true;
        }

		#region Private Variabiles
		/// <summary>
		/// Backing fields are read and written only through their properties here. Until assigned
		/// they hold the language defaults: 0 for the short year codes, DateTime.MinValue for
		/// dates, null for strings, tables and Esercizio objects, and false for the flags. For
		/// example, EsercizioChiusura reads 0 before anyone sets it.
		/// </summary>
		short mEsercizioChiusura;
        short mEsercizioApertura;
        /// <summary>
        /// The four DateTime fields start at DateTime.MinValue. Whether OnIsValid treats that as an
        /// empty date depends on what DBHelper.IsNullDate returns for it.
        /// </summary>
        DateTime mDataCompetenzaApertura;
        DateTime mDataRegistrazioneApertura;
        string mSezionaleContabileApertura;
        string mCausaleAperturaContiPatrimoniali;
        string mCommentoAperturaContiPatrimoniali;
        string mCausaleRisultatoEsercizioPrec;
        string mCommentoRisultatoEsercizioPrec;
        DateTime mDataCompetenzaChiusura;
        DateTime mDataRegistrazioneChiusura;
        string mSezionaleContabileChiusura;
        string mCausaleChiusuraContiEconomici;
        string mCommentoChiusuraContiEconomici;
        string mCausaleRisultatoEsercizio;
        string mCommentoRisultatoEsercizio;
        string mCausaleChiusuraContiPatrimoniali;
        string mCommentoChiusuraContiPatrimoniali;
        /// <summary>
        /// No table field is created in this class. Each stays null until a caller assigns a table
        /// through its property.
        /// </summary>
        FrameworkCore.TempTable mSimulazione;
        FrameworkCore.TempTable mListaControllo;
        FrameworkCore.TempTable mEsito;
        FrameworkCore.TempTable1N mEsitoNegativo;
        /// <summary>
        /// This is the only field the constructor changes from its default, through
        /// WarningBloccanti.
        /// </summary>
        bool mWarningBloccanti;
        bool mSaldiInDivisa;
        string mProprieta;
        /// <summary>
        /// These references are independent of the short codes held in mEsercizioApertura and
        /// mEsercizioChiusura.
        /// </summary>
        EntityLib.Esercizio mEsercizioAperturaEDI;
        EntityLib.Esercizio mEsercizioChiusuraEDI;
		#endregion

		#region Public Properties
		/// <summary>
		/// Required only through the attribute. Nothing in this class relates it to
		/// EsercizioApertura, so the order of the two years is not checked here.
		/// </summary>
		[DataMember]
        [FrameworkCore.Required(Title="Codice Esercizio Chiusura")]
        public short EsercizioChiusura
        {
            get
            {
                return mEsercizioChiusura;
            }
            // Setter pattern shared by every property. The equality test comes first, so assigning
            // 5 twice raises one changing/changed pair, not two. Changing is raised while the
            // field still holds the old value and Changed after it holds the new one, so handlers
            // can compare the two. Moving the assignment outside the pair would break that
            // contract.
            set
            {
                if (mEsercizioChiusura != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioChiusura");
                    mEsercizioChiusura = value;
                    RaiseNotifyPropertyChanged("EsercizioChiusura");
                }
            }
        }
        /// <summary>
        /// Required only through the attribute, like EsercizioChiusura. OnIsValid adds no message
        /// of its own for either year code, and 0, the short default, is never checked explicitly.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required(Title="Codice Esercizio Apertura")]
        public short EsercizioApertura
        {
            get
            {
                return mEsercizioApertura;
            }
            set
            {
                if (mEsercizioApertura != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioApertura");
                    mEsercizioApertura = value;
                    RaiseNotifyPropertyChanged("EsercizioApertura");
                }
            }
        }
        /// <summary>
        /// Competence date of the opening entries. Unlike the registration dates, OnIsValid does
        /// not check it, so an unset value passes the explicit checks.
        /// </summary>
        [DataMember]
        public DateTime DataCompetenzaApertura
        {
            get
            {
                return mDataCompetenzaApertura;
            }
            set
            {
                if (mDataCompetenzaApertura != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaApertura");
                    mDataCompetenzaApertura = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaApertura");
                }
            }
        }
        /// <summary>
        /// Unlike the competence date above, this date is checked in OnIsValid during the Filtri
        /// state. IsNullDate decides whether its current value counts as missing.
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazioneApertura
        {
            get
            {
                return mDataRegistrazioneApertura;
            }
            set
            {
                if (mDataRegistrazioneApertura != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneApertura");
                    mDataRegistrazioneApertura = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneApertura");
                }
            }
        }
        /// <summary>
        /// Required by the attribute and again in OnIsValid. That check also rejects text made only
        /// of whitespace and reports the error against this property name.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string SezionaleContabileApertura
        {
            get
            {
                return mSezionaleContabileApertura;
            }
            set
            {
                // For strings, != compares the text, so assigning an equal string held in a
                // different instance raises nothing. Going from null to "" still counts as a
                // change, and so does going from "A" to "a".
                if (mSezionaleContabileApertura != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleContabileApertura");
                    mSezionaleContabileApertura = value;
                    RaiseNotifyPropertyChanged("SezionaleContabileApertura");
                }
            }
        }
        /// <summary>
        /// Marked required by the attribute and checked again by OnIsValid with IsNullOrWhiteSpace.
        /// A value such as "  " passes a plain null check but still produces the Filtri message.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string CausaleAperturaContiPatrimoniali
        {
            get
            {
                return mCausaleAperturaContiPatrimoniali;
            }
            set
            {
                if (mCausaleAperturaContiPatrimoniali != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAperturaContiPatrimoniali");
                    mCausaleAperturaContiPatrimoniali = value;
                    RaiseNotifyPropertyChanged("CausaleAperturaContiPatrimoniali");
                }
            }
        }
        /// <summary>
        /// Optional comment capped at 50 characters through StringLen. All four Commento properties
        /// share this limit, and OnIsValid never requires them.
        /// </summary>
        [DataMember]
        [FrameworkCore.StringLen(50)]
        public string CommentoAperturaContiPatrimoniali
        {
            get
            {
                return mCommentoAperturaContiPatrimoniali;
            }
            // The setter does not enforce the 50-character cap from StringLen. A longer string is
            // stored and notified as is, and any rejection happens wherever the framework
            // evaluates the attribute.
            set
            {
                if (mCommentoAperturaContiPatrimoniali != value)
                {
                    RaiseNotifyPropertyChanging("CommentoAperturaContiPatrimoniali");
                    mCommentoAperturaContiPatrimoniali = value;
                    RaiseNotifyPropertyChanged("CommentoAperturaContiPatrimoniali");
                }
            }
        }
        /// <summary>
        /// This is the posting reason on the opening side that OnIsValid names as the result of the
        /// previous year. Its comment partner below is optional.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string CausaleRisultatoEsercizioPrec
        {
            get
            {
                return mCausaleRisultatoEsercizioPrec;
            }
            set
            {
                if (mCausaleRisultatoEsercizioPrec != value)
                {
                    RaiseNotifyPropertyChanging("CausaleRisultatoEsercizioPrec");
                    mCausaleRisultatoEsercizioPrec = value;
                    RaiseNotifyPropertyChanged("CausaleRisultatoEsercizioPrec");
                }
            }
        }
        [DataMember]
        [FrameworkCore.StringLen(50)]
        public string CommentoRisultatoEsercizioPrec
        {
            get
            {
                return mCommentoRisultatoEsercizioPrec;
            }
            set
            {
                if (mCommentoRisultatoEsercizioPrec != value)
                {
                    RaiseNotifyPropertyChanging("CommentoRisultatoEsercizioPrec");
                    mCommentoRisultatoEsercizioPrec = value;
                    RaiseNotifyPropertyChanged("CommentoRisultatoEsercizioPrec");
                }
            }
        }
        /// <summary>
        /// Like DataCompetenzaApertura, this closing competence date is never checked in OnIsValid.
        /// Only DataRegistrazioneChiusura is.
        /// </summary>
        [DataMember]
        public DateTime DataCompetenzaChiusura
        {
            get
            {
                return mDataCompetenzaChiusura;
            }
            set
            {
                if (mDataCompetenzaChiusura != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaChiusura");
                    mDataCompetenzaChiusura = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaChiusura");
                }
            }
        }
        /// <summary>
        /// This closing registration date is checked in the Filtri state through IsNullDate, so an
        /// unset value adds a message tied to this property name.
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazioneChiusura
        {
            get
            {
                return mDataRegistrazioneChiusura;
            }
            set
            {
                if (mDataRegistrazioneChiusura != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneChiusura");
                    mDataRegistrazioneChiusura = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneChiusura");
                }
            }
        }
        /// <summary>
        /// This is the closing-side counterpart of SezionaleContabileApertura, with the same
        /// attribute and the same whitespace check in OnIsValid.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string SezionaleContabileChiusura
        {
            get
            {
                return mSezionaleContabileChiusura;
            }
            set
            {
                if (mSezionaleContabileChiusura != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleContabileChiusura");
                    mSezionaleContabileChiusura = value;
                    RaiseNotifyPropertyChanged("SezionaleContabileChiusura");
                }
            }
        }
        /// <summary>
        /// This is one of the five required Causale fields. Whitespace-only text fails OnIsValid,
        /// and the message carries this property name.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string CausaleChiusuraContiEconomici
        {
            get
            {
                return mCausaleChiusuraContiEconomici;
            }
            set
            {
                if (mCausaleChiusuraContiEconomici != value)
                {
                    RaiseNotifyPropertyChanging("CausaleChiusuraContiEconomici");
                    mCausaleChiusuraContiEconomici = value;
                    RaiseNotifyPropertyChanged("CausaleChiusuraContiEconomici");
                }
            }
        }
        [DataMember]
        [FrameworkCore.StringLen(50)]
        public string CommentoChiusuraContiEconomici
        {
            get
            {
                return mCommentoChiusuraContiEconomici;
            }
            set
            {
                if (mCommentoChiusuraContiEconomici != value)
                {
                    RaiseNotifyPropertyChanging("CommentoChiusuraContiEconomici");
                    mCommentoChiusuraContiEconomici = value;
                    RaiseNotifyPropertyChanged("CommentoChiusuraContiEconomici");
                }
            }
        }
        /// <summary>
        /// Required for the current year's result, as opposed to CausaleRisultatoEsercizioPrec.
        /// Each of the two has its own message in OnIsValid.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string CausaleRisultatoEsercizio
        {
            get
            {
                return mCausaleRisultatoEsercizio;
            }
            set
            {
                if (mCausaleRisultatoEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("CausaleRisultatoEsercizio");
                    mCausaleRisultatoEsercizio = value;
                    RaiseNotifyPropertyChanged("CausaleRisultatoEsercizio");
                }
            }
        }
        [DataMember]
        [FrameworkCore.StringLen(50)]
        public string CommentoRisultatoEsercizio
        {
            get
            {
                return mCommentoRisultatoEsercizio;
            }
            set
            {
                if (mCommentoRisultatoEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("CommentoRisultatoEsercizio");
                    mCommentoRisultatoEsercizio = value;
                    RaiseNotifyPropertyChanged("CommentoRisultatoEsercizio");
                }
            }
        }
        /// <summary>
        /// This is the last of the five Causale fields checked in Filtri. OnIsValid tests it
        /// second, right after the opening one, not in declaration order.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string CausaleChiusuraContiPatrimoniali
        {
            get
            {
                return mCausaleChiusuraContiPatrimoniali;
            }
            set
            {
                if (mCausaleChiusuraContiPatrimoniali != value)
                {
                    RaiseNotifyPropertyChanging("CausaleChiusuraContiPatrimoniali");
                    mCausaleChiusuraContiPatrimoniali = value;
                    RaiseNotifyPropertyChanged("CausaleChiusuraContiPatrimoniali");
                }
            }
        }
        [DataMember]
        [FrameworkCore.StringLen(50)]
        public string CommentoChiusuraContiPatrimoniali
        {
            get
            {
                return mCommentoChiusuraContiPatrimoniali;
            }
            set
            {
                if (mCommentoChiusuraContiPatrimoniali != value)
                {
                    RaiseNotifyPropertyChanging("CommentoChiusuraContiPatrimoniali");
                    mCommentoChiusuraContiPatrimoniali = value;
                    RaiseNotifyPropertyChanged("CommentoChiusuraContiPatrimoniali");
                }
            }
        }

        /// <summary>
        /// Not marked DataMember, so neither Simulazione nor ListaControllo is carried when the
        /// entity is serialized. Only Esito and EsitoNegativo travel with it.
        /// </summary>
        public FrameworkCore.TempTable Simulazione
        {
            get
            {
                return mSimulazione;
            }
            set
            {
                // The setter only replaces the reference. Rows later added to or removed from the
                // same table go through the table itself and raise no notification from this
                // entity.
                if (mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

		/// <summary>
		/// The name matches the second wizard state, but nothing in this class ties this property
		/// to CurrentState or fills it.
		/// </summary>
		public FrameworkCore.TempTable ListaControllo
        {
            get
            {
                return mListaControllo;
            }
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        /// <summary>
        /// This table is a data member, unlike Simulazione and ListaControllo. Its name matches the
        /// third wizard state, but OnIsValid runs no checks for that state.
        /// </summary>
        [DataMember]
        public FrameworkCore.TempTable Esito
        {
            get
            {
                return mEsito;
            }
            set
            {
                if (mEsito != value)
                {
                    RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
        /// <summary>
        /// This is the only property typed as TempTable1N rather than TempTable. Like Esito, it is
        /// serialized and is replaced only as a whole reference.
        /// </summary>
        [DataMember]
        public FrameworkCore.TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        /// <summary>
        /// DataContractSerializer does not run constructors. A deserialized instance therefore gets
        /// its value from the data, or false if the member is absent, not the true set in the
        /// constructor.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }
            set
            {
                // The setter still guards with the equality test, so the constructor's assignment
                // raises notifications once. A later assignment of true raises nothing. Nothing in
                // this class reads the flag, and OnIsValid does not consult it.
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        [DataMember]
        public bool SaldiInDivisa
        {
            get
            {
                return mSaldiInDivisa;
            }
            set
            {
                // This flag starts false and has no validation here. Its value only travels
                // through serialization and notifications.
                if (mSaldiInDivisa != value)
                {
                    RaiseNotifyPropertyChanging("SaldiInDivisa");
                    mSaldiInDivisa = value;
                    RaiseNotifyPropertyChanged("SaldiInDivisa");
                }
            }
        }
        /// <summary>
        /// Required through the attribute and again in Filtri through IsNullOrWhiteSpace. OnIsValid
        /// checks it last.
        /// </summary>
        [DataMember]
        [FrameworkCore.Required]
        public string Proprieta
        {
            get
            {
                return mProprieta;
            }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        /// <summary>
        /// Full Esercizio objects kept alongside the short year codes. Nothing in this class keeps
        /// them in step with EsercizioApertura and EsercizioChiusura.
        /// </summary>
        [DataMember]
        public EntityLib.Esercizio EsercizioAperturaEDI
        {
            get
            {
                return mEsercizioAperturaEDI;
            }
            set
            {
                // For these Esercizio objects, != uses the equality the Esercizio type defines.
                // Changing fields inside the same object never reaches this setter.
                if (mEsercizioAperturaEDI != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioAperturaEDI");
                    mEsercizioAperturaEDI = value;
                    RaiseNotifyPropertyChanged("EsercizioAperturaEDI");
                }
            }
        }
        
        /// <summary>
        /// This is the closing-side twin of EsercizioAperturaEDI, with the same serialization and
        /// no link to the EsercizioChiusura short code.
        /// </summary>
        [DataMember]
        public EntityLib.Esercizio EsercizioChiusuraEDI
        {
            get
            {
                return mEsercizioChiusuraEDI;
            }
            set
            {
                if (mEsercizioChiusuraEDI != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioChiusuraEDI");
                    mEsercizioChiusuraEDI = value;
                    RaiseNotifyPropertyChanged("EsercizioChiusuraEDI");
                }
            }
        }

		#endregion
            
        /// <summary>
        /// Three states in order. CurrentState is compared with string literals using ordinal,
        /// case-sensitive equality, so any literal in OnIsValid must match one of these exactly for
        /// its checks to run.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller that changes the returned list does
            // not affect later calls. The positions run 0 for Filtri, 1 for ListaControllo and 2
            // for Esito.
            return new List<string>(new string[] { "Filtri", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Base checks run first. Each explicit check below adds one message and passes the
        /// property name, so the message can be tied to that field.
        /// </summary>
        protected override void OnIsValid(FrameworkCore.MessageList messageList)
        {
            // Base checks run before the explicit ones, so any messages the base adds come first
            // in messageList. Dropping this call would silently skip them.
            base.OnIsValid(messageList);
            // The literal must equal the state name exactly. In the ListaControllo or Esito state,
            // or with a differently cased "filtri", nothing below runs and only base messages
            // remain. For example, an entity with every field empty in the Esito state gets no
            // message from this block.
            if (CurrentState == "Filtri")
            {
                // DateTime is a value type and cannot be null, so an unset date is detected
                // through DBHelper.IsNullDate. Only the two registration dates are checked.
                if (FrameworkCore.DBHelper.IsNullDate(this.DataRegistrazioneApertura))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Data Registrazione Apertura", -1, "DataRegistrazioneApertura"));

                // Each check is independent, with no early return, so every failing field is
                // reported in one pass. With all string fields null, the string checks add eight
                // messages, plus one for each date that IsNullDate treats as empty, up to ten in
                // total.
                if (FrameworkCore.DBHelper.IsNullDate(this.DataRegistrazioneChiusura))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Data Registrazione Chiusura", -1, "DataRegistrazioneChiusura"));

                // IsNullOrWhiteSpace rejects null, empty and blank text such as "   " alike.
                if (string.IsNullOrWhiteSpace(this.SezionaleContabileApertura))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare il Sezionale Contabile Apertura", -1, "SezionaleContabileApertura"));

                // The two Sezionale checks mirror the two date checks, opening first and then
                // closing.
                if (string.IsNullOrWhiteSpace(this.SezionaleContabileChiusura))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare il Sezionale Contabile Chiusura", -1, "SezionaleContabileChiusura"));

                // All five Causale fields are required, while the matching Commento fields are
                // never checked and may stay null.
                if (string.IsNullOrWhiteSpace(this.CausaleAperturaContiPatrimoniali))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Causale Apertura per i Conti Patrimoniali", -1, "CausaleAperturaContiPatrimoniali"));

                if (string.IsNullOrWhiteSpace(this.CausaleChiusuraContiPatrimoniali))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Causale Chiusura per i Conti Patrimoniali", -1, "CausaleChiusuraContiPatrimoniali"));

                // This message is tied to CausaleChiusuraContiEconomici. The other Causale checks
                // are closing patrimonial before this one and the two result reasons after it.
                if (string.IsNullOrWhiteSpace(this.CausaleChiusuraContiEconomici))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Causale Chiusura per i Conti Economici", -1, "CausaleChiusuraContiEconomici"));

                // This previous-year result reason is checked before the current-year one. Each is
                // reported on its own property name, so a form can mark both fields at once.
                if (string.IsNullOrWhiteSpace(this.CausaleRisultatoEsercizioPrec))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Causale per il Risultato dell'esercizio Precedente", -1, "CausaleRisultatoEsercizioPrec"));

                if (string.IsNullOrWhiteSpace(this.CausaleRisultatoEsercizio))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Causale per il Risultato dell'esercizio", -1, "CausaleRisultatoEsercizio"));

                // Required as well by the attribute. The message refers to the Prima Nota
                // Contabile.
                if (string.IsNullOrWhiteSpace(this.Proprieta))
                    messageList.Add(new FrameworkCore.MessageItem("Compilare la Proprietà per la Prima Nota Contabile", -1, "Proprieta"));
            }
        }
    }
}
