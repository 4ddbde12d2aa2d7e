/*
 * Abstract base for chart-of-accounts entities holding account code, description, account type,
 * end-of-validity date and the DF and AGO fields, each mapped to a column and serialized.
 * Subclasses supply SincronizzaCampi and HasSottoconti, and call VerificaTipoPadre from their own
 * validation to check where the account sits under its parent. Company parameters reach the entity
 * through two setters: one stores the analytic parameters object, and the other copies two
 * accounting flags. Several further flags are serialized without a column.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class PianoDeiContiEntity : AbstractCardEntity
    {

        #region Entity
        /// <summary>
        /// Campo : CodConto
        /// </summary>
        private string mConto;
        /// <summary>
        /// Required with the title Codice Conto. The property is Conto but the column is CodConto,
        /// which is also the key VerificaTipoPadre uses for its messages.
        /// </summary>
        [DataMember]
        [Required(Title = "Codice Conto")]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get
            {
                return mConto;
            }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        /// <summary>
        /// Campo : Descrizione
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo : TipoConto
        /// </summary>
        private TipoConto mTipoConto;
        [DataMember]
        [Column(Name = "TipoConto")]
        public TipoConto TipoConto
        {
            get
            {
                return mTipoConto;
            }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        /// <summary>
        /// Campo : FineValidita
        /// </summary>
        private DateTime mFineValidita;
        /// <summary>
        /// DateTime cannot be null, so an unset end of validity is DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return mFineValidita;
            }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// Campo : VoceFinanziariaDF
        /// </summary>
        private string mVoceFinanziariaDF;
        [DataMember]
        [Column(Name = "VoceFinanziariaDF")]
        public string VoceFinanziariaDF
        {
            get
            {
                return mVoceFinanziariaDF;
            }
            set
            {
                if (mVoceFinanziariaDF != value)
                {
                    RaiseNotifyPropertyChanging("VoceFinanziariaDF");
                    mVoceFinanziariaDF = value;
                    RaiseNotifyPropertyChanged("VoceFinanziariaDF");
                }
            }
        }

        /// <summary>
        /// Campo : EscludiDF
        /// </summary>
        private bool mEscludiDF;
        [DataMember]
        [Column(Name = "EscludiDF")]
        public bool EscludiDF
        {
            get
            {
                return mEscludiDF;
            }
            set
            {
                if (mEscludiDF != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDF");
                    mEscludiDF = value;
                    RaiseNotifyPropertyChanged("EscludiDF");
                }
            }
        }

        /// <summary>
        /// Campo : ContoAGO
        /// </summary>
        private string mContoAGO;
        [DataMember]
        [Column(Name = "ContoAGO")]
        public string ContoAGO
        {
            get
            {
                return mContoAGO;
            }
            set
            {
                if (mContoAGO != value)
                {
                    RaiseNotifyPropertyChanging("ContoAGO");
                    mContoAGO = value;
                    RaiseNotifyPropertyChanged("ContoAGO");
                }
            }
        }
        #endregion

        /// <summary>
        /// Has no DataMember attribute, so data-contract serialization does not carry it. The
        /// analytic subclass replaces it with a new list on each SetPianoDeiContiAnalitico call.
        /// </summary>
        public MessageList MessaggiErroreConto { get; set; }

        #region Campi non mappati per DB


        /// <summary>
        /// Read by the analytic subclass's SincronizzaCampi: when true, the description and end
        /// date are not overwritten from the source object.
        /// </summary>
        [DataMember]
        public bool Duplicato { get; set; }

        [DataMember]
        public bool GestisciPrimeNoteInfragruppo { get; set; }

        [DataMember]
        public bool ContoMovimentato { get; set; }

        [DataMember]
        public bool AggiornaFigli { get; set; }

        [DataMember]
        public bool BloccoCodConto { get; set; }


        /// <summary>
        /// The setter is private, so this changes only through SetParametriAziendaAnalitca.
        /// </summary>
        [DataMember]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; private set; }

        #endregion
        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Metodo che applica i valori di default all'entity per la sua creazione ex novo
        /// </summary>
        public virtual void ApplicaDefaultNuovo()
        {
            // New accounts start as Mastro, the one type VerificaTipoPadre lets through without a
            // parent.
            this.TipoConto = TipoConto.Mastro;
        }
        /// <summary>
        /// Stores the reference as given, replacing any earlier one.
        /// </summary>
        public void SetParametriAziendaAnalitca(ParametriAziendaAnalitica parametriAziendaAnaliticaEDI)
        {
            this.ParametriAziendaAnaliticaEDI = parametriAziendaAnaliticaEDI;
        }

        /// <summary>
        /// Copies the two flags instead of keeping the parameters object, so later changes to that
        /// object are not seen here. A null argument throws NullReferenceException on the first
        /// member access.
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili parametriAziendaContabiliEDI)
        {
            this.GestisciPrimeNoteInfragruppo = parametriAziendaContabiliEDI.GestisciPrimeNoteInfragruppo;
            this.BloccoCodConto = parametriAziendaContabiliEDI.BloccoCodConto;
        }

        /// <summary>
        /// Implemented by subclasses to copy fields from their source object; the analytic subclass
        /// calls it from SetPianoDeiContiAnalitico.
        /// </summary>
        protected abstract void SincronizzaCampi();

        /// <summary>
        /// Only non-Mastro accounts are checked. A blank parent code adds the missing-parent error.
        /// Otherwise, a parent of type Normale adds an error naming that code, since a Normale
        /// account cannot have a lower level. For example, a non-Mastro account under a Normale
        /// parent fails, while one under a parent of any other type passes. Errors go to the list
        /// passed in, so each caller chooses whether they become validation messages or
        /// MessaggiErroreConto.
        /// </summary>
        protected void VerificaTipoPadre(MessageList messageList, string codiceContoPadre, TipoConto tipoContoPadre)
        {
            // Se non sono il conto principale
            if (TipoConto != TipoConto.Mastro)
            {
                // Se non ho un conto padre
                if (String.IsNullOrWhiteSpace(codiceContoPadre))
                {
                    messageList.Add(new MessageItem("Non è presente il conto padre", -1, "CodConto"));
                }
                else
                {
                    // Se il conto padre è un sottoconto messaggio di errore
                    if (tipoContoPadre == TipoConto.Normale)
                        messageList.Add(new MessageItem("Il conto {0} è definito come un sottoconto. Non è possibile inserire un livello inferiore.", -1, "CodConto", codiceContoPadre));
                }
            }
        }

        /// <summary>
        /// Implemented by subclasses; the analytic one answers from its stored source object.
        /// </summary>
        public abstract bool HasSottoconti();
    }

}
