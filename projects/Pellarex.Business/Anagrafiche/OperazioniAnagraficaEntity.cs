/*
 * Modal entity that carries an anagrafica id, an account code, a deletion flag and an action
 * string. Each is a change-notifying property tagged as a parameter of the Read group.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContractAttribute(Namespace = "http://www.gestionale.example/entity")]
    public class OperazioniAnagraficaEntity : AbstractModalEntity
    {
        /// <summary>
        /// The backing fields start at 0, false and null, and the empty constructor leaves them
        /// there until the properties are set.
        /// </summary>
        private int mIdAnagrafica;
        private bool mCancellaConto;
        private string mConto;
        private string mAction;

        /// <summary>
        /// Every property here has Group = "Read" in its DataParameterAttribute, with a Name equal
        /// to the property name. Each setter raises PropertyChanging, stores the value, then raises
        /// PropertyChanged, and does so only when the value differs; assigning the same id again
        /// fires nothing.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// se true allora cancella il conto contabile
        /// </summary>
        
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "CancellaConto")]
        public bool CancellaConto
        {
            get
            {
                return mCancellaConto;
            }
            set
            {
                if (mCancellaConto != value)
                {
                    RaiseNotifyPropertyChanging("CancellaConto");
                    mCancellaConto = value;
                    RaiseNotifyPropertyChanged("CancellaConto");
                }
            }
        }

        /// <summary>
        /// The setter itself does not enforce StringLenAttribute(20) and stores a string of any
        /// length. Strings are compared by content, so an equal string from a different instance
        /// raises no events.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "Conto")]
        [StringLenAttribute(20)]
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
        /// Action is a free string with no length attribute. Null and empty count as different
        /// values, so switching between them raises both events.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "Action")]
        public string Action
        {
            get
            {
                return mAction;
            }
            set
            {
                if (mAction != value)
                {
                    RaiseNotifyPropertyChanging("Action");
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }

        public OperazioniAnagraficaEntity()
        {
        }
    }
}
