/*
 * Holds one bank transaction reason record as a set of change-notifying properties, each marked
 * with DataMember and a Column name. Every setter follows the same pattern: compare with the
 * backing field, raise the changing notification, store the value, then raise the changed
 * notification, so listeners see the old value first and the new one after. The OnIsValid override
 * reads two pairs of properties, Effetto with TipoEffetto and ContropartitaAnagrafica with
 * IdTipologiaPagamento. It adds a message to the given list for each rule that fails, and it
 * neither throws nor changes any property.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// A bank transaction reason. It maps to a contra account, an accounting reason, optional
    /// effect data and a payment type.
    /// </summary>
    public class CausaliCBIEntity : AbstractCardEntity
    {
        /// <summary>
        /// The reason code itself has no length attribute, unlike Commento, and OnIsValid places no
        /// rule on it.
        /// </summary>
        [DataMember, Column(Name = "CodCausaleCBI")]
        public string CodCausaleCBI
        {
            get
            {
                return mCodCausaleCBI;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises nothing. Null
                // and an empty string count as different, so switching between them fires both
                // events.
                if (mCodCausaleCBI != value)
                {
                    // Changing is raised while the field still holds the old value. Moving this
                    // line after the assignment would let listeners read the new value too early.
                    RaiseNotifyPropertyChanging("CodCausaleCBI");
                    mCodCausaleCBI = value;
                    // Changed is raised last, once the field holds the new value, so a handler
                    // reading the property sees the update.
                    RaiseNotifyPropertyChanged("CodCausaleCBI");
                }
            }
        }
        /// <summary>
        /// Backing field; writing it directly skips both notifications.
        /// </summary>
        private string mCodCausaleCBI;

        [DataMember, Column(Name = "Descrizione")]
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
        private string mDescrizione;

        /// <summary>
        /// Contra account code stored as text. It is independent of ContropartitaAnagrafica, which
        /// is the flag the second validation rule reads.
        /// </summary>
        [DataMember, Column(Name = "CodContoContropartita")]
        public string CodContoContropartita
        {
            get
            {
                return mCodContoContropartita;
            }
            set
            {
                if (mCodContoContropartita != value)
                {
                    RaiseNotifyPropertyChanging("CodContoContropartita");
                    mCodContoContropartita = value;
                    RaiseNotifyPropertyChanged("CodContoContropartita");
                }
            }
        }
        private string mCodContoContropartita;

        /// <summary>
        /// OnIsValid checks neither this code nor CausaleContabileAssociazione below, so null or
        /// empty values pass validation.
        /// </summary>
        [DataMember, Column(Name = "CodCausale")]
        public String CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        private String mCodCausale;

        [DataMember, Column(Name = "CausaleContabileAssociazione")]
        public String CausaleContabileAssociazione
        {
            get
            {
                return mCausaleContabileAssociazione;
            }
            set
            {
                if (mCausaleContabileAssociazione != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabileAssociazione");
                    mCausaleContabileAssociazione = value;
                    RaiseNotifyPropertyChanged("CausaleContabileAssociazione");
                }
            }
        }
        private String mCausaleContabileAssociazione;

        /// <summary>
        /// Commento is declared with a 50-character limit. OnIsValid does not check the length
        /// itself.
        /// </summary>
        [DataMember, Column(Name = "Commento"), StringLen(50)]
        public string Commento
        {
            get
            {
                return mCommento;
            }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        private string mCommento;

        /// <summary>
        /// When true, the second rule in OnIsValid makes a payment type mandatory; when false,
        /// IdTipologiaPagamento may stay 0.
        /// </summary>
        [DataMember, Column(Name = "ContropartitaAnagrafica")]
        public Boolean ContropartitaAnagrafica
        {
            get
            {
                return mContropartitaAnagrafica;
            }
            set
            {
                if (mContropartitaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("ContropartitaAnagrafica");
                    mContropartitaAnagrafica = value;
                    RaiseNotifyPropertyChanged("ContropartitaAnagrafica");
                }
            }
        }
        /// <summary>
        /// Defaults to false, so a new instance passes the payment type rule until this flag is
        /// set.
        /// </summary>
        private bool mContropartitaAnagrafica;

        /// <summary>
        /// 0 stands for "no payment type chosen", as the second rule in OnIsValid shows.
        /// </summary>
        [DataMember, Column(Name = "IdTipologiaPagamento")]
        public short IdTipologiaPagamento
        {
            get
            {
                return mIdTipologiaPagamento;
            }
            set
            {
                // As with every setter here, events fire only when the value actually changes.
                if (mIdTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    mIdTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }
        }
        /// <summary>
        /// A new instance starts at 0, the value the second rule rejects once
        /// ContropartitaAnagrafica is true.
        /// </summary>
        private short mIdTipologiaPagamento;

        /// <summary>
        /// EscludiDaLettura, Predefinito and TipoRegistroIVA are stored and notified like the
        /// others, but OnIsValid does not read them.
        /// </summary>
        [DataMember, Column(Name = "EscludiDaLettura")]
		public  Boolean EscludiDaLettura
		{
            get
            {
                return mEscludiDaLettura;
            }
            set
            {
                if (mEscludiDaLettura != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaLettura");
                    mEscludiDaLettura = value;
                    RaiseNotifyPropertyChanged("EscludiDaLettura");
                }
            }
		}
        private bool mEscludiDaLettura;

        /// <summary>
        /// Effetto switches the first rule on: setting it to true while TipoEffetto stays at None
        /// produces the TipoEffetto message.
        /// </summary>
        [DataMember, Column(Name = "Effetto")]
        public Boolean Effetto
        {
            get
            {
                return mEffetto;
            }
            set
            {
                if (mEffetto != value)
                {
                    RaiseNotifyPropertyChanging("Effetto");
                    mEffetto = value;
                    RaiseNotifyPropertyChanged("Effetto");
                }
            }
        }
        /// <summary>
        /// Defaults to false, so the effect rule does not fire on a new instance.
        /// </summary>
        private bool mEffetto;

        /// <summary>
        /// NessunEffetto counts as "not set" whenever Effetto is true.
        /// </summary>
        [DataMember, Column(Name = "TipoEffetto")]
        public TipoCausaleCBIEffetto TipoEffetto
        {
            get
            {
                return mTipoEffetto;
            }
            set
            {
                if (mTipoEffetto != value)
                {
                    RaiseNotifyPropertyChanging("TipoEffetto");
                    mTipoEffetto = value;
                    RaiseNotifyPropertyChanged("TipoEffetto");
                }
            }
        }
        private TipoCausaleCBIEffetto mTipoEffetto;

        /// <summary>
        /// The property is named TipoRegistroIVA but maps to column "TipoRegIVA".
        /// </summary>
        [DataMember, Column(Name = "TipoRegIVA")]
        public TipoRegistro TipoRegistroIVA
        {
            get
            {
                return mTipoRegistroIVA;
            }
            set
            {
                if (mTipoRegistroIVA != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIVA");
                    mTipoRegistroIVA = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIVA");
                }
            }
        }
        private TipoRegistro mTipoRegistroIVA;

        [DataMember, Column(Name = "Predefinito")]
        public Boolean Predefinito
        {
            get
            {
                return mPredefinito;
            }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
        private bool mPredefinito;
        
        /// <summary>
        /// The two rules run independently, so both messages can appear at once. Each message names
        /// the property it concerns.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // If Effetto is true, a real effect type is required. If Effetto is false, TipoEffetto
            // is not checked, even when it holds a value.
            if (Effetto == true && TipoEffetto == TipoCausaleCBIEffetto.None)
            {
                // Example: Effetto = true with TipoEffetto = None adds this message, tagged with
                // "TipoEffetto". Setting Effetto back to false clears the condition without
                // touching TipoEffetto.
                messageList.Add(new MessageItem("Indicare il tipo effetto", -1, "TipoEffetto"));
            }

            // If ContropartitaAnagrafica is true, IdTipologiaPagamento must not be 0. Only 0 is
            // rejected, so a negative id passes this check.
            if (ContropartitaAnagrafica == true && IdTipologiaPagamento == 0)
            {
                // Example: ContropartitaAnagrafica = true with IdTipologiaPagamento = 0 adds this
                // message. If Effetto is also true and TipoEffetto is None, the list receives the
                // effect message first and this one second.
                messageList.Add(new MessageItem("Selezionare una Tipologia Pagamento", -1, "IdTipologiaPagamento"));
            }
        }
    }
}
