/*
 * Describes an authorization class as a persisted record: each database column sits in a private
 * field behind a property whose setter raises change notifications around a real change.
 * OnIsValid, overriding the AbstractCardEntity hook, checks thresholds, authorization-line flags
 * and the RigheUtenti rows, and adds each problem to the supplied MessageList instead of throwing.
 * Two mode flags steer it. When SoloGestioneScadenze or SoloGestioneDistintePagamenti is set, the
 * threshold and user-line checks are skipped, and the payment-batch mode requires
 * UtenteAutDistintaPagamenti instead. RigheUtenti, AbilitaScalata and AbilitaDistintaPagamenti are
 * serialized but have no Column mapping.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization; the Column
    /// attributes on the properties, not the field names, give the database column names.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ClasseAutorizzazioneEntity : AbstractCardEntity
    {
        #region Member

        /// <summary>
        /// Backing fields; they are written only through the matching property setters, so every
        /// change is announced.
        /// </summary>
        string mCodClasse;
        string mDescrizione;
        decimal mSogliaAutorizzazione;
        bool mSogliasuImponibile;
        decimal mSogliaSingolaScadenza;
        bool mLineaPersonalizzata;
        bool mLineaElencoUtenti;
        bool mLineaRespCommessa;
        bool mLineaRespCdc;
        bool mScalatasuPersonale;
        bool mSoloGestioneScadenze;
        bool mSoloGestioneDistintePagamenti;
        string mUtenteAutDistintaPagamenti;

        #endregion

        #region IsValid

        /// <summary>
        /// Runs only the checks that apply to the current mode and does not stop at the first
        /// problem, except inside the per-row loop, so one call can add several messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            //verifica prima di salvare che l'utente abbia inserito valori di soglia autorizzazione diversi da zero
            if (!(SoloGestioneScadenze || SoloGestioneDistintePagamenti))
            {
                // Zero counts as invalid too, so outside the two Solo modes the threshold must be
                // strictly positive.
                if (this.SogliaAutorizzazione <= 0)
                {
                    messageList.Add(new MessageItem("Inserire almeno un importo valido", -1, "Classe Autorizzazione"));
                }

                // At least one of the four line flags must be set; ScalatasuPersonale does not
                // count toward this rule.
                if (
                     !LineaPersonalizzata &&
                     !LineaElencoUtenti &&
                     !LineaRespCommessa &&
                     !LineaRespCdc
                   ) messageList.Add(new MessageItem("Inserire almeno una linea autorizzativa", -1, "Classe Autorizzazione"));

                // Counts rows that sign through the licensed signing module; it only grows when
                // the license check below passes.
                int numFirmatari = 0;
                if (LineaElencoUtenti)
                {
                    // A user list that is enabled but has no rows is reported here; the loop below
                    // then does nothing.
                    if (RigheUtenti.Count == 0)
                    {
                        messageList.Add(new MessageItem("Inserire almeno un utente", -1, "Classe Autorizzazione"));
                    }

                    // Rows are checked in order. The first failing rule adds one message and ends
                    // the loop, so later rows go unchecked and numFirmatari stops counting at that
                    // point.
                    foreach (RigaUtenti r in RigheUtenti)
                    {
                        // A non-mandatory row needs its own amount at least equal to the class
                        // threshold: with SogliaAutorizzazione 1000, a row at 500 fails here and a
                        // row at 1000 passes.
                        if (!r.AutorizzazioneObbligatoria && r.ImportoSogliaUtente < SogliaAutorizzazione)
                        {
                            messageList.Add(new MessageItem("Inserire un importo superiore alla soglia per autorizzazione per l'utente {0}", -1, MessageType.Error, r.UtenteAutorizzazione));
                            break;
                        }
                        // With a positive class threshold, a zero amount is already caught by the
                        // previous check, so this is reached only when the threshold is not
                        // positive: threshold 0 and amount 0 pass the first test (0 < 0 is false)
                        // and land here.
                        if (!r.AutorizzazioneObbligatoria && r.ImportoSogliaUtente == 0)
                        {
                            messageList.Add(new MessageItem("Inserire un importo soglia per l'utente {0}", -1, MessageType.Error, r.UtenteAutorizzazione));
                            break;
                        }
                        // A mandatory row must leave its amount at zero; the mandatory flag and a
                        // personal amount exclude each other.
                        if (r.AutorizzazioneObbligatoria && r.ImportoSogliaUtente != 0)
                        {
                            messageList.Add(new MessageItem("Non è possibile inserire un importo soglia per l'utente {0} poichè è obbligatorio", -1, MessageType.Error, r.UtenteAutorizzazione));
                            break;
                        }
                        // Signer checks apply only when the module is licensed; otherwise
                        // FirmaSignBook and TipoFirmatarioSignBook are ignored and numFirmatari
                        // stays 0.
                        if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.SignBook))
                        {
                            if (r.FirmaSignBook)
                            {
                                // A row flagged for signing needs a signer type other than
                                // Nessuno; only rows that pass this test are counted.
                                if (r.TipoFirmatarioSignBook == Enum.TipoFirmatarioSignBook.Nessuno)
                                {
                                    messageList.Add(new MessageItem("Inserire un tipo firmatario SignBook per l'utente {0}", -1, MessageType.Error, r.UtenteAutorizzazione));
                                    break;
                                }
                                else
                                    numFirmatari++;
                            }
                        }
                    }

                    // At most two signers are allowed: three flagged rows, each with a signer
                    // type, give numFirmatari 3 and this message.
                    if(numFirmatari > 2)
                    {
                        messageList.Add(new MessageItem("Numero firmatari errato, ricontrollare la linea autorizzativa (max. 2)", -1, "Classe Autorizzazione"));
                    }
                }

                //Controlla che non più utenti abbiano lo stesso utente autorizzazione
                RigheUtenti.CheckDuplicatedValueRule("UtenteAutorizzazione", new MessageItem("Utente autorizzazione duplicato", -1), messageList);
            }
            // Checked apart from the block above, so a class with both Solo flags set skips the
            // threshold checks but still needs the user here.
            if (this.SoloGestioneDistintePagamenti)
            {
                // Null and the empty string both count as missing; text made only of whitespace
                // passes.
                if (string.IsNullOrEmpty(this.UtenteAutDistintaPagamenti))
                    messageList.Add(new MessageItem("Inserire l'utente autorizzativo", -1, "Classe Autorizzazione"));
            }
        }

        #endregion

        #region Colonne del Database

        [DataMember]
        [Column(Name = "CodClasse")]
        public String CodClasse
        {
            get { return this.mCodClasse; }
            set
            {
                // Strings compare by content here, so assigning an equal string raises no events;
                // the changing notification fires before the field is written and the changed
                // notification after.
                if (this.mCodClasse != value)
                {
                    RaiseNotifyPropertyChanging("CodClasse");
                    this.mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }

        /// <summary>
        /// Required gives this field the title Descrizione as a mandatory value; OnIsValid itself
        /// does not check it.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public String Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Compared with each row's ImportoSogliaUtente during validation, and must be positive
        /// unless one of the Solo modes is set.
        /// </summary>
        [DataMember]
        [Column(Name = "SogliaAutorizzazione")]
        public decimal SogliaAutorizzazione
        {
            get { return this.mSogliaAutorizzazione; }
            set
            {
                // decimal equality ignores scale, so setting 1.00 when 1.0 is stored raises no
                // events and keeps the stored 1.0.
                if (this.mSogliaAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("SogliaAutorizzazione");
                    this.mSogliaAutorizzazione = value;
                    RaiseNotifyPropertyChanged("SogliaAutorizzazione");
                }
            }
        }

        /// <summary>
        /// Serialized and mapped, but no check in this class reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "SogliasuImponibile")]
        public Boolean SogliasuImponibile
        {
            get { return this.mSogliasuImponibile; }
            set
            {
                if (this.mSogliasuImponibile != value)
                {
                    RaiseNotifyPropertyChanging("SogliasuImponibile");
                    this.mSogliasuImponibile = value;
                    RaiseNotifyPropertyChanged("SogliasuImponibile");
                }
            }
        }

        /// <summary>
        /// OnIsValid does not read it, so any value, zero or negative included, passes validation.
        /// </summary>
        [DataMember]
        [Column(Name = "SogliaSingolaScadenza")]
        public decimal SogliaSingolaScadenza
        {
            get { return this.mSogliaSingolaScadenza; }
            set
            {
                if (this.mSogliaSingolaScadenza != value)
                {
                    RaiseNotifyPropertyChanging("SogliaSingolaScadenza");
                    this.mSogliaSingolaScadenza = value;
                    RaiseNotifyPropertyChanged("SogliaSingolaScadenza");
                }
            }
        }

        /// <summary>
        /// This flag and the next three together satisfy the at-least-one-line rule in OnIsValid.
        /// </summary>
        [DataMember]
        [Column(Name = "LineaPersonalizzata")]
        public Boolean LineaPersonalizzata
        {
            get { return this.mLineaPersonalizzata; }
            set
            {
                if (this.mLineaPersonalizzata != value)
                {
                    RaiseNotifyPropertyChanging("LineaPersonalizzata");
                    this.mLineaPersonalizzata = value;
                    RaiseNotifyPropertyChanged("LineaPersonalizzata");
                }
            }
        }

        /// <summary>
        /// Turns on the per-user checks over RigheUtenti, including the empty-list and signer-count
        /// rules.
        /// </summary>
        [DataMember]
        [Column(Name = "LineaElencoUtenti")]
        public Boolean LineaElencoUtenti
        {
            get { return this.mLineaElencoUtenti; }
            set
            {
                if (this.mLineaElencoUtenti != value)
                {
                    RaiseNotifyPropertyChanging("LineaElencoUtenti");
                    this.mLineaElencoUtenti = value;
                    RaiseNotifyPropertyChanged("LineaElencoUtenti");
                }
            }
        }

        [DataMember]
        [Column(Name = "LineaRespCommessa")]
        public Boolean LineaRespCommessa
        {
            get { return this.mLineaRespCommessa; }
            set
            {
                if (this.mLineaRespCommessa != value)
                {
                    RaiseNotifyPropertyChanging("LineaRespCommessa");
                    this.mLineaRespCommessa = value;
                    RaiseNotifyPropertyChanged("LineaRespCommessa");
                }
            }
        }

        [DataMember]
        [Column(Name = "LineaRespCdc")]
        public Boolean LineaRespCdc
        {
            get { return this.mLineaRespCdc; }
            set
            {
                if (this.mLineaRespCdc != value)
                {
                    RaiseNotifyPropertyChanging("LineaRespCdc");
                    this.mLineaRespCdc = value;
                    RaiseNotifyPropertyChanged("LineaRespCdc");
                }
            }
        }

        /// <summary>
        /// Not one of the line flags that the at-least-one-line rule looks at.
        /// </summary>
        [DataMember]
        [Column(Name = "ScalatasuPersonale")]
        public Boolean ScalatasuPersonale
        {
            get { return this.mScalatasuPersonale; }
            set
            {
                if (this.mScalatasuPersonale != value)
                {
                    RaiseNotifyPropertyChanging("ScalatasuPersonale");
                    this.mScalatasuPersonale = value;
                    RaiseNotifyPropertyChanged("ScalatasuPersonale");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid skips the threshold, line-flag, user-row and duplicate-user checks.
        /// </summary>
        [DataMember]
        [Column(Name = "SoloGestioneScadenze")]
        public Boolean SoloGestioneScadenze
        {
            get { return this.mSoloGestioneScadenze; }
            set
            {
                if (this.mSoloGestioneScadenze != value)
                {
                    RaiseNotifyPropertyChanging("SoloGestioneScadenze");
                    this.mSoloGestioneScadenze = value;
                    RaiseNotifyPropertyChanged("SoloGestioneScadenze");
                }
            }
        }

        /// <summary>
        /// When true, the same checks are skipped and UtenteAutDistintaPagamenti becomes required.
        /// </summary>
        [DataMember]
        [Column(Name = "SoloGestioneDistintePagamenti")]
        public Boolean SoloGestioneDistintePagamenti
        {
            get { return this.mSoloGestioneDistintePagamenti; }
            set
            {
                if (this.mSoloGestioneDistintePagamenti != value)
                {
                    RaiseNotifyPropertyChanging("SoloGestioneDistintePagamenti");
                    this.mSoloGestioneDistintePagamenti = value;
                    RaiseNotifyPropertyChanged("SoloGestioneDistintePagamenti");
                }
            }
        }

        /// <summary>
        /// Validated only when SoloGestioneDistintePagamenti is true.
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteAutDistintaPagamenti")]
        public String UtenteAutDistintaPagamenti
        {
            get { return this.mUtenteAutDistintaPagamenti; }
            set
            {
                if (this.mUtenteAutDistintaPagamenti != value)
                {
                    RaiseNotifyPropertyChanging("UtenteAutDistintaPagamenti");
                    this.mUtenteAutDistintaPagamenti = value;
                    RaiseNotifyPropertyChanged("UtenteAutDistintaPagamenti");
                }
            }
        }
        #endregion

        #region Proprieta NON a Database

        /// <summary>
        /// Not a mapped column of this record. OnIsValid reads it whenever neither Solo mode is
        /// set, because the duplicate-user rule runs on it even when LineaElencoUtenti is off.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaUtenti> RigheUtenti { get; set; }
        /// <summary>
        /// Serialized but neither mapped nor read in this class.
        /// </summary>
        [DataMember]
        public bool AbilitaScalata { get; set; }
        [DataMember]
        public bool AbilitaDistintaPagamenti { get; set; }

        #endregion

    }
}
