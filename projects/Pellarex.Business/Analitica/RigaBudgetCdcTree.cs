/*
 * Describes one node of a budget's account tree. It carries the budget, cost-centre and sub-centre
 * codes, its own code, a parent code and a level, and its setters use the same compare-then-notify
 * pattern as the budget rows. Equals, GetHashCode and CompareTo read only CodTree, so list lookups
 * and removals, hash sets and sorts treat two rows with equal codes as one node whatever their
 * other fields hold. Padre and Livello are plain stored values, and no member here checks them
 * against other rows.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Node of a budget's account tree. Equality, hashing and ordering use CodTree alone.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaBudgetCdcTree : AbstractTempTableItem, IEquatable<RigaBudgetCdcTree>, IComparable<RigaBudgetCdcTree>
    {
        #region Public Property

        /// <summary>
        /// The property is IsChecked but the field is mIsSelected. The event names must stay
        /// "IsChecked", or bindings to this property stop updating.
        /// </summary>
        [DataMember]
        [Column(Name = "IsChecked")]
        public Boolean IsChecked
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    RaiseNotifyPropertyChanging("IsChecked");
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        [Column(Name = "CodBudget")]
        [DataMember]
        public String CodBudget
        {
            get { return mCodBudget; }
            set
            {
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCdc")]
        public String CodCdc
        {
            get { return mCodCdc; }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodCdc");
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged("CodCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCdc")]
        public String DescrizioneCdc
        {
            get { return mDescrizioneCdc; }
            set
            {
                if (mDescrizioneCdc != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCdc");
                    mDescrizioneCdc = value;
                    RaiseNotifyPropertyChanged("DescrizioneCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodTree")]
        public String CodTree
        {
            get { return mCodTree; }
            set
            {
                // This setter does not re-sort any list holding the row, so changing CodTree after
                // a sort leaves that list out of order until it is sorted again.
                if (mCodTree != value)
                {
                    RaiseNotifyPropertyChanging("CodTree");
                    mCodTree = value;
                    RaiseNotifyPropertyChanged("CodTree");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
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

        [DataMember]
        [Column(Name = "Padre")]
        public String Padre
        {
            // Stored as given: nothing checks that a row with this CodTree exists, that it differs
            // from this row's own CodTree, or that Livello agrees with it.
            get { return mPadre; }
            set
            {
                if (mPadre != value)
                {
                    RaiseNotifyPropertyChanging("Padre");
                    mPadre = value;
                    RaiseNotifyPropertyChanged("Padre");
                }
            }
        }

        /// <summary>
        /// Int16 limits the level to -32768 through 32767, and no setter requires it to be
        /// positive.
        /// </summary>
        [DataMember]
        [Column(Name = "Livello")]
        public Int16 Livello
        {
            get { return mLivello; }
            set
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public String CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCdc");
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneSottoCdc")]
        public String DescrizioneSottoCdc
        {
            get { return mDescrizioneSottoCdc; }
            set
            {
                if (mDescrizioneSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCdc");
                    mDescrizioneSottoCdc = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCdc");
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Hashes CodTree only, to match Equals, and a null CodTree hashes to 0. If CodTree changes
        /// while the row sits in a hash set or dictionary key, the row stays filed under the old
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Example: two rows with CodTree "A01" and different CodCdc hash alike and are equal,
            // so a HashSet keeps only the first one added; two rows with a null CodTree both hash
            // to 0 and are also equal.
            return this.CodTree?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Orders by CodTree with String.Compare, which is culture-sensitive rather than ordinal.
        /// Equal codes return 0 from either branch.
        /// </summary>
        public int CompareTo(RigaBudgetCdcTree other)
        {
            // other must not be null, because its CodTree is read before any comparison and a null
            // argument throws NullReferenceException.
            if (this.CodTree == other.CodTree)
            {
                return String.Compare(other.CodTree, this.CodTree);
            }
            else
            {
                // Codes compare character by character, not as numbers, so "10" sorts before "9"
                // and equal-length codes line up numerically only when they are zero-padded.
                return String.Compare(this.CodTree, other.CodTree);
            }
        }

        #endregion

        #region Public Methods CompareTo
        /// <summary>
        /// Two rows with the same CodTree are equal even when CodBudget, CodCdc or IsChecked
        /// differ. Collections that use EqualityComparer&lt;T&gt;.Default pick up this overload, as
        /// List.Contains and List.Remove do.
        /// </summary>
        public Boolean Equals(RigaBudgetCdcTree other)
        {
            // String == is ordinal, so "a01" and "A01" are different nodes here. A null other
            // throws NullReferenceException when its CodTree is read.
            return this.CodTree == other.CodTree;
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// mIsSelected is the store behind IsChecked, and no member exposes it under its own name.
        /// </summary>
        private Boolean mIsSelected;
        private String mCodBudget;
        private String mCodCdc;
        private String mDescrizioneCdc;
        private String mCodTree;
        private String mDescrizione;
        private String mPadre;
        private Int16 mLivello;
        private String mCodSottoCdc;
        private String mDescrizioneSottoCdc;

        #endregion
    }
}
