/*
 * Holds one modulo record as a serializable data contract whose fields map to store columns by
 * name, together with three collections of child rows and a validation routine. Each column-backed
 * setter compares the new value with the stored one and, only on a change, raises a "changing"
 * notification, assigns, then raises a "changed" notification. OnIsValid reads TipoModulo to pick
 * which child collection and which scalar fields to check. It appends one MessageItem per failed
 * rule to the caller's list instead of stopping at the first failure, so a caller sees every
 * problem in one pass.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    /// <summary>
    /// The contract namespace is part of the serialized type's identity, so clients that share this
    /// contract must use the same namespace string to exchange instances.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ModuloEntity : AbstractCardEntity
    {
        #region Constructors

        /// <summary>
        /// Leaves every field at its default: ints 0, bools false, strings null, DateTimes
        /// DateTime.MinValue, and the three row collections null until a caller assigns them.
        /// </summary>
        public ModuloEntity() { }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Backing field read and written only through IdModulo, so every change goes through the
        /// notification sequence in the setter.
        /// </summary>
        private int mIdModulo;
        /// <summary>
        /// DataMember includes the value in serialization, and Column ties it to the store column
        /// of the same name; the string passed to the notifications must match the property name
        /// literally.
        /// </summary>
        [DataMember]
        [Column(Name = "IdModulo")]
        public int IdModulo
        {
            get
            {
                return this.mIdModulo;
            }
            set
            {
                // The equality guard makes reassigning the current value a no-op, so neither
                // notification fires and listeners see no change.
                if (this.mIdModulo != value)
                {
                    // "Changing" is raised while the field still holds the old value, and
                    // "changed" after assignment, so listeners can read both states in order.
                    RaiseNotifyPropertyChanging("IdModulo");
                    this.mIdModulo = value;
                    RaiseNotifyPropertyChanged("IdModulo");
                }
            }
        }

        /// <summary>
        /// Same guarded notify-assign-notify pattern as IdModulo, keyed by the name "IdRevisione".
        /// </summary>
        private int mIdRevisione;
        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get
            {
                return this.mIdRevisione;
            }
            set
            {
                if (this.mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// NoTemplate and Required both apply here. String != compares text, not references, so an
        /// equal string in a different instance raises nothing, while null and "" count as
        /// different values.
        /// </summary>
        private string mCodModulo;
        [DataMember]
        [Column(Name = "CodModulo")]
        [NoTemplate]
        [Required]
        public string CodModulo
        {
            get
            {
                return this.mCodModulo;
            }
            set
            {
                if (this.mCodModulo != value)
                {
                    RaiseNotifyPropertyChanging("CodModulo");
                    this.mCodModulo = value;
                    RaiseNotifyPropertyChanged("CodModulo");
                }
            }
        }

        /// <summary>
        /// Required but without NoTemplate, unlike CodModulo; the setter compares text the same
        /// way.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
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
        /// The value chosen here selects the branch of OnIsValid, and TipoModulo.Nessuno is itself
        /// reported as an error.
        /// </summary>
        private TipoModulo mTipoModulo;
        [DataMember]
        [Column(Name = "TipoModulo")]
        public TipoModulo TipoModulo
        {
            get
            {
                return this.mTipoModulo;
            }
            set
            {
                // Enum values compare by their underlying number, so only a real change of type
                // raises the notifications.
                if (this.mTipoModulo != value)
                {
                    RaiseNotifyPropertyChanging("TipoModulo");
                    this.mTipoModulo = value;
                    RaiseNotifyPropertyChanged("TipoModulo");
                }
            }
        }

        /// <summary>
        /// For Questionario and Lotto this flag inverts the row-count rule: when true the matching
        /// collection must be empty, when false it must hold at least one row.
        /// </summary>
        private bool mSemplificato;
        [DataMember]
        [Column(Name = "Semplificato")]
        public bool Semplificato
        {
            get
            {
                return this.mSemplificato;
            }
            set
            {
                if (this.mSemplificato != value)
                {
                    RaiseNotifyPropertyChanging("Semplificato");
                    this.mSemplificato = value;
                    RaiseNotifyPropertyChanged("Semplificato");
                }
            }
        }

        /// <summary>
        /// Free-text field with the same ordinal text comparison as the other string setters;
        /// OnIsValid does not check it.
        /// </summary>
        private string mProcedimento;
        [DataMember]
        [Column(Name = "Procedimento")]
        public string Procedimento
        {
            get
            {
                return this.mProcedimento;
            }
            set
            {
                if (this.mProcedimento != value)
                {
                    RaiseNotifyPropertyChanging("Procedimento");
                    this.mProcedimento = value;
                    RaiseNotifyPropertyChanged("Procedimento");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so two values with the same ticks but a different Kind
        /// count as equal and raise no notification.
        /// </summary>
        private DateTime mDataEmissione;
        [DataMember]
        [Column(Name = "DataEmissione")]
        public DateTime DataEmissione
        {
            get
            {
                return this.mDataEmissione;
            }
            set
            {
                if (this.mDataEmissione != value)
                {
                    RaiseNotifyPropertyChanging("DataEmissione");
                    this.mDataEmissione = value;
                    RaiseNotifyPropertyChanged("DataEmissione");
                }
            }
        }

        /// <summary>
        /// Same tick-based comparison as DataEmissione; OnIsValid applies no ordering rule between
        /// the two dates.
        /// </summary>
        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return this.mFineValidita;
            }
            set
            {
                if (this.mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other ints; no rule in OnIsValid reads it.
        /// </summary>
        private int mPunteggioMassimo;
        [DataMember]
        [Column(Name = "PunteggioMassimo")]
        public int PunteggioMassimo
        {
            get
            {
                return this.mPunteggioMassimo;
            }
            set
            {
                if (this.mPunteggioMassimo != value)
                {
                    RaiseNotifyPropertyChanging("PunteggioMassimo");
                    this.mPunteggioMassimo = value;
                    RaiseNotifyPropertyChanged("PunteggioMassimo");
                }
            }
        }

        /// <summary>
        /// These four auto-properties have no Column attribute and no notifications; they are still
        /// serialized, but setting them raises no events.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool NuovaRevisione { get; set; }

        [DataMember]
        [NoTemplate]
        public bool UltimaRevisione { get; set; }

        [DataMember]
        [NoTemplate]
        public bool UnicaRevisione { get; set; }

        [DataMember]
        [NoTemplate]
        public bool IsDuplica { get; set; }

        /// <summary>
        /// Int column with the standard guarded setter; no range is enforced here.
        /// </summary>
        private int mMesiValidita;
        [DataMember]
        [Column(Name = "MesiValidita")]
        public int MesiValidita
        {
            get
            {
                return this.mMesiValidita;
            }
            set
            {
                if (this.mMesiValidita != value)
                {
                    RaiseNotifyPropertyChanging("MesiValidita");
                    this.mMesiValidita = value;
                    RaiseNotifyPropertyChanged("MesiValidita");
                }
            }
        }

        /// <summary>
        /// Bool column with the standard guarded setter; OnIsValid does not read it.
        /// </summary>
        private bool mCalcoloPunteggio;
        [DataMember]
        [Column(Name = "CalcoloPunteggio")]
        public bool CalcoloPunteggio
        {
            get
            {
                return this.mCalcoloPunteggio;
            }
            set
            {
                if (this.mCalcoloPunteggio != value)
                {
                    RaiseNotifyPropertyChanging("CalcoloPunteggio");
                    this.mCalcoloPunteggio = value;
                    RaiseNotifyPropertyChanged("CalcoloPunteggio");
                }
            }
        }

        /// <summary>
        /// For Lotto, OnIsValid requires this to be greater than or equal to PuntiMinGiallo.
        /// </summary>
        private int mPuntiMinVerde;
        [DataMember]
        [Column(Name = "PuntiMinVerde")]
        public int PuntiMinVerde
        {
            get
            {
                return this.mPuntiMinVerde;
            }
            set
            {
                if (this.mPuntiMinVerde != value)
                {
                    RaiseNotifyPropertyChanging("PuntiMinVerde");
                    this.mPuntiMinVerde = value;
                    RaiseNotifyPropertyChanged("PuntiMinVerde");
                }
            }
        }

        /// <summary>
        /// Compared against PuntiMinVerde in the Lotto branch; any failure message is attached to
        /// this property's name.
        /// </summary>
        private int mPuntiMinGiallo;
        [DataMember]
        [Column(Name = "PuntiMinGiallo")]
        public int PuntiMinGiallo
        {
            get
            {
                return this.mPuntiMinGiallo;
            }
            set
            {
                if (this.mPuntiMinGiallo != value)
                {
                    RaiseNotifyPropertyChanging("PuntiMinGiallo");
                    this.mPuntiMinGiallo = value;
                    RaiseNotifyPropertyChanged("PuntiMinGiallo");
                }
            }
        }

        /// <summary>
        /// Only the Questionario branch checks this value, and it rejects negatives; zero is
        /// allowed.
        /// </summary>
        private int mDecimaliMisure;
        [DataMember]
        [Column(Name = "DecimaliMisure")]
        public int DecimaliMisure
        {
            get
            {
                return this.mDecimaliMisure;
            }
            set
            {
                if (this.mDecimaliMisure != value)
                {
                    RaiseNotifyPropertyChanging("DecimaliMisure");
                    this.mDecimaliMisure = value;
                    RaiseNotifyPropertyChanged("DecimaliMisure");
                }
            }
        }

        /// <summary>
        /// Int column with the standard guarded setter; OnIsValid does not read it.
        /// </summary>
        private int mNrGialliAmmessi;
        [DataMember]
        [Column(Name = "NrGialliAmmessi")]
        public int NrGialliAmmessi
        {
            get
            {
                return this.mNrGialliAmmessi;
            }
            set
            {
                if (this.mNrGialliAmmessi != value)
                {
                    RaiseNotifyPropertyChanging("NrGialliAmmessi");
                    this.mNrGialliAmmessi = value;
                    RaiseNotifyPropertyChanged("NrGialliAmmessi");
                }
            }
        }

        /// <summary>
        /// Bool column with the standard guarded setter; OnIsValid does not read it.
        /// </summary>
        private bool mTestDistruttivo;
        [DataMember]
        [Column(Name = "TestDistruttivo")]
        public bool TestDistruttivo
        {
            get
            {
                return this.mTestDistruttivo;
            }
            set
            {
                if (this.mTestDistruttivo != value)
                {
                    RaiseNotifyPropertyChanging("TestDistruttivo");
                    this.mTestDistruttivo = value;
                    RaiseNotifyPropertyChanged("TestDistruttivo");
                }
            }
        }

        /// <summary>
        /// The three row collections carry no Column attribute and no notifications; OnIsValid
        /// reads only the one that matches TipoModulo.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaModuloListaAzioni> RigheModuloListaAzioni { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaModuloQuestionario> RigheModuloQuestionario { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaModuloCicloCollaudo> RigheModuloCicloCollaudo { get; set; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Each row rule uses FirstOrDefault, so at most one message is added per rule: if rows 2
        /// and 5 both break it, only whichever comes first in collection order is named. Every
        /// message carries -1 as its second argument.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // This message is added before the switch, and the switch has no case for Nessuno, so
            // this is the only type-specific message in that case.
            if (this.TipoModulo == TipoModulo.Nessuno)
                messageList.Add(new MessageItem("Impostare un Tipo Modulo", -1));

            // Values of TipoModulo without a case here add no further messages.
            switch (this.TipoModulo)
            {
                case TipoModulo.ListaAzioni:
                    // A row passes if at least one of the four GdS flags is true; a row with all
                    // four false is reported by its NrRiga.
                    RigaModuloListaAzioni rigaModuloListaAzioni = this.RigheModuloListaAzioni.FirstOrDefault(a => a.GdSFiduciaria == false && a.GdSRidotto == false && a.GdSOrdinario == false && a.GdSRinforzato == false);
                    if (rigaModuloListaAzioni != null)
                        messageList.Add(new MessageItem(string.Format("Impostare almeno un Grado di Severità sulla riga {0}", rigaModuloListaAzioni.NrRiga), -1));
                    break;

                case TipoModulo.Questionario:
                    // The row collection is scanned again for each rule, so a single row can
                    // appear in several messages.
                    RigaModuloQuestionario rigaModuloQuestionario = this.RigheModuloQuestionario.FirstOrDefault(a => a.TipoRisposta == TipoRisposta.Nessuno);
                    if (rigaModuloQuestionario != null)
                            messageList.Add(new MessageItem(string.Format("Impostare il Tipo Risposta sulla riga {0}", rigaModuloQuestionario.NrRiga), -1));

                    // Rows answered as Info must also declare a TipoDatoInfo; other answer types
                    // skip this check.
                    rigaModuloQuestionario = this.RigheModuloQuestionario.FirstOrDefault(a => a.TipoRisposta == TipoRisposta.Info && a.TipoDatoInfo == TipoDatoInfo.Nessuno);
                    if (rigaModuloQuestionario != null)
                        messageList.Add(new MessageItem(string.Format("Impostare il Tipo Dato sulla riga {0}", rigaModuloQuestionario.NrRiga), -1));

                    // Together with the next rule, the Semplificato flag decides whether the row
                    // list must be empty or not empty.
                    if(this.Semplificato && this.RigheModuloQuestionario.Count() > 0)
                        messageList.Add(new MessageItem("Modulo semplificato, non è possibile specificare righe", -1));

                    if (this.Semplificato == false && this.RigheModuloQuestionario.Count() == 0)
                        messageList.Add(new MessageItem("Specificare almeno una riga", -1));

                    // This branch checks the decimal count; the Lotto and ListaAzioni branches do
                    // not.
                    if (this.DecimaliMisure < 0)
                        messageList.Add(new MessageItem("Impostare un numero di decimali maggiore o uguale a zero", -1));

                    // Same four-flag rule as in ListaAzioni, applied here to questionnaire rows.
                    rigaModuloQuestionario = this.RigheModuloQuestionario.FirstOrDefault(a => a.GdSFiduciaria == false && a.GdSRidotto == false && a.GdSOrdinario == false && a.GdSRinforzato == false);
                    if (rigaModuloQuestionario != null)
                        messageList.Add(new MessageItem(string.Format("Impostare almeno un Grado di Severità sulla riga {0}", rigaModuloQuestionario.NrRiga), -1));

                    break;

                case TipoModulo.Lotto:
                    // With PuntiMinVerde 80 and PuntiMinGiallo 60 this passes; with 50 and 60 it
                    // adds a message bound to PuntiMinGiallo. Equal values pass.
                    if (this.PuntiMinVerde < this.PuntiMinGiallo)
                        messageList.Add(new MessageItem("Il punteggio minimo del semaforo giallo deve essere maggiore del punteggio minimo del semaforo verde", -1, "PuntiMinGiallo"));

                    // The same answer-type and data-type checks as in Questionario follow, here on
                    // the collaudo rows.
                    RigaModuloCicloCollaudo rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.TipoRisposta == TipoRisposta.Nessuno);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Impostare il Tipo Risposta sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.TipoRisposta == TipoRisposta.Info && a.TipoDatoInfo == TipoDatoInfo.Nessuno);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Impostare il Tipo Dato sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    // Each of the five value fields is checked separately for a negative value, so
                    // one row with several negatives can produce several messages.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreNominale < 0);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Valore negativo di Val.Nominale sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMinimoVerde < 0);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Valore negativo di Val.Min Verde sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMassimoVerde < 0);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Valore negativo di Val.Max Verde sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMinimoGiallo < 0);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Valore negativo di Val.Min Giallo sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMassimoGiallo < 0);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Valore negativo di Val.Max Giallo sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    // A maximum of 0 skips this rule; otherwise the maximum must be strictly
                    // greater than the minimum, so min 5 with max 5 is reported.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMassimoVerde > 0 && a.ValoreMassimoVerde <= a.ValoreMinimoVerde);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Impostare Val.Max Verde maggiore di Val.Min Verde sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    // Same rule for the yellow range: a maximum of 0 skips it, and equal bounds
                    // are reported.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMassimoGiallo > 0 && a.ValoreMassimoGiallo <= a.ValoreMinimoGiallo);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Impostare Val.Max Giallo maggiore di Val.Min Giallo sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));

                    // The bounds are inclusive: nominal 10 with green 8–12 passes, and 13 fails.
                    // Since only the nominal value needs to be above 0, nominal 3 with a green
                    // maximum of 0 is also reported.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreNominale > 0 && (a.ValoreNominale < a.ValoreMinimoVerde || a.ValoreNominale > a.ValoreMassimoVerde));
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Val.Nominale sulla riga {0} deve essere compreso tra il Val. Max e il Val. Min Verde", rigaModuloCicloCollaudo.NrRiga), -1));

                    // There is no above-zero guard here: green minimum 2 with yellow minimum 3
                    // fails, and any green maximum above a yellow maximum of 0 also fails.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.ValoreMinimoVerde < a.ValoreMinimoGiallo || a.ValoreMassimoVerde > a.ValoreMassimoGiallo);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("I valori Val.Min Verde e Val.Max Verde sulla riga {0} devono essere compresi tra il Val. Min e il Val. Max Giallo", rigaModuloCicloCollaudo.NrRiga), -1));

                    // The same Semplificato row-count pair as in Questionario, applied here to the
                    // collaudo rows.
                    if (this.Semplificato && this.RigheModuloCicloCollaudo.Count() > 0)
                        messageList.Add(new MessageItem("Modulo semplificato, non è possibile specificare righe", -1));

                    if (this.Semplificato == false && this.RigheModuloCicloCollaudo.Count() == 0)
                        messageList.Add(new MessageItem("Specificare almeno una riga", -1));

                    // The severity-flag rule runs last in this branch, after the count checks, and
                    // adds at most one message.
                    rigaModuloCicloCollaudo = this.RigheModuloCicloCollaudo.FirstOrDefault(a => a.GdSFiduciaria == false && a.GdSRidotto == false && a.GdSOrdinario == false && a.GdSRinforzato == false);
                    if (rigaModuloCicloCollaudo != null)
                        messageList.Add(new MessageItem(string.Format("Impostare almeno un Grado di Severità sulla riga {0}", rigaModuloCicloCollaudo.NrRiga), -1));
                    // Ends the Lotto branch; the method returns with every failed rule's message
                    // already added to the caller's list.
                    break;
            }
        }

        #endregion //Methods
    }
}
