/*
 * Declares a wizard entity with a single required short Esercizio and Esito and EsitoNegativo
 * tables over the states Filtri and Esito. It also declares two AbstractTempTableItem row types:
 * one carries Esercizio with a description, the other Esercizio with an error type, an error id
 * and a message. Every setter raises changing, stores the field and raises changed, and only when
 * the value differs. Each row property carries a Column name equal to its property name.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PregressoAnaliticaEntity : AbstractWizardEntity
    {
        public PregressoAnaliticaEntity()
        {
        }

        /// <summary>
        /// Forwards to the base only and adds no checks on Esercizio.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Esercizio is a short, so it holds -32768 to 32767 and defaults to 0 on a new entity; the
        /// setter itself applies no range check.
        /// </summary>
        private short mEsercizio;
        [DataMember]
        [Required]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                // Assigning 0 to a new entity, or any value already held, raises no notifications.
                if (mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        private TempTable mEsito;
        [DataMember]
        public TempTable Esito
        {
            get { return mEsito; }
            set
            {
                // A reference check unless TempTable overloads !=; replacing the table notifies,
                // but editing its rows does not go through this setter.
                if (mEsito != value)
                {
                    this.RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    this.RaiseNotifyPropertyChanged("Esito");
                }
            }
        }

        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }


        /// <summary>
        /// Builds a new list on every call, so callers cannot change the state names seen by later
        /// calls.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Esito" };
        }

    }
    /// <summary>
    /// A row type pairing an Esercizio with a Descrizione string.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPregressoAnalitica : AbstractTempTableItem
    {
        private short mEsercizio;
        [DataMember]
        [Column(Name = "Esercizio")]
        public short Esercizio 
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Strings are compared by content: an equal string raises nothing, while null and
                // the empty string count as different values.
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
    /// <summary>
    /// An error row whose TipoErrore is a short, not the MessageType enum used by the DMS error
    /// row.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErroreEsitoNegativoPregressoAnalitica : AbstractTempTableItem
    {
        private short mEsercizio;
        [DataMember]
        [Column(Name = "Esercizio")]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        /// <summary>
        /// Stored as a raw short; this class attaches no meaning to particular values.
        /// </summary>
        private short mTipoErrore;
        [DataMember]
        [Column(Name = "TipoErrore")]
        public short TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                if (mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        /// <summary>
        /// The int id is compared by value, so reassigning the same id is a no-op.
        /// </summary>
        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
