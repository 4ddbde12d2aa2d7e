/*
 * Holds the inputs and result rows of one Articolo lookup as a serializable entity built on
 * AbstractModalEntity. The first few properties (Articolo, UnitaMisuraBase, Deposito,
 * DataCalcoloDisponibile, EscludiArticoliNonDisponibili) act as inputs. RigheArticoliEquivalenti
 * carries the rows and ArticoloSelezionato the pick. Every setter compares the new value with the
 * stored one and, only when they differ, raises RaiseNotifyPropertyChanging, stores the value,
 * then raises RaiseNotifyPropertyChanged. Listeners therefore see the old value during "changing"
 * and the new one during "changed". Validation adds no messages.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ArticoliEquivalentiModalEntity : AbstractModalEntity
    {
        #region constructor

        public ArticoliEquivalentiModalEntity()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// String != compares contents ordinally, so assigning an equal but separate string raises
        /// nothing, while null and "" count as different and do raise the pair.
        /// </summary>
        string mArticolo;
        [DataMember]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        string mUnitaMisuraBase;
        [DataMember]
        public string UnitaMisuraBase
        {
            get
            {
                return this.mUnitaMisuraBase;
            }
            set
            {
                if (this.mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        string mDeposito;
        [DataMember]
        public string Deposito
        {
            get
            {
                return this.mDeposito;
            }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so two values with the same ticks but different Kind
        /// are treated as equal and the assignment is dropped. Until set, the field is
        /// DateTime.MinValue. Only this property carries a Column mapping.
        /// </summary>
        DateTime mDataCalcoloDisponibile;
        [DataMember]
        [Column(Name = "DataCalcoloDisponibile")]
        public DateTime DataCalcoloDisponibile
        {
            get
            {
                return this.mDataCalcoloDisponibile;
            }
            set
            {
                if (this.mDataCalcoloDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCalcoloDisponibile");
                    this.mDataCalcoloDisponibile = value;
                    this.RaiseNotifyPropertyChanged("DataCalcoloDisponibile");
                }
            }
        }

        /// <summary>
        /// Defaults to false, and repeated assignments of the same flag raise no notifications.
        /// </summary>
        bool mEscludiArticoliNonDisponibili;
        [DataMember]
        public bool EscludiArticoliNonDisponibili
        {
            get
            {
                return this.mEscludiArticoliNonDisponibili;
            }
            set
            {
                if (this.mEscludiArticoliNonDisponibili != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiArticoliNonDisponibili");
                    this.mEscludiArticoliNonDisponibili = value;
                    this.RaiseNotifyPropertyChanged("EscludiArticoliNonDisponibili");
                }
            }
        }

        /// <summary>
        /// The comparison goes through TempTable's != operator; without an overload that is
        /// reference identity, so reassigning the same instance is silent even if its rows changed.
        /// </summary>
        TempTable mRigheArticoliEquivalenti;
        [DataMember]
        public TempTable RigheArticoliEquivalenti
        {
            get
            {
                return this.mRigheArticoliEquivalenti;
            }
            set
            {
                if (this.mRigheArticoliEquivalenti != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheArticoliEquivalenti");
                    this.mRigheArticoliEquivalenti = value;
                    this.RaiseNotifyPropertyChanged("RigheArticoliEquivalenti");
                }
            }
        }

        /// <summary>
        /// Starts as null until a caller assigns it; nothing here checks that it matches a row in
        /// RigheArticoliEquivalenti.
        /// </summary>
        string mArticoloSelezionato;
        [DataMember]
        public string ArticoloSelezionato
        {
            get
            {
                return this.mArticoloSelezionato;
            }
            set
            {
                if (this.mArticoloSelezionato != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloSelezionato");
                    this.mArticoloSelezionato = value;
                    this.RaiseNotifyPropertyChanged("ArticoloSelezionato");
                }
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// The override is empty, so it adds nothing to messageList and this entity imposes no
        /// field rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
    }
}
