/*
 * Represents one account row of an economic budget tree shown in sheets, stored as a
 * temporary-table item. Besides the account code, description, type and analytic-accounting flag,
 * each row carries its parent (Padre), its tree level and the login of the enabled user. It also
 * has an IsChecked flag for the selection column. Equality, hashing and ordering all key on
 * ContoContabile alone. As a result, two rows for the same account count as the same row in sets,
 * dictionaries and sorts, whatever their other fields hold.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity che rapppresenta una riga di bdg o bic economico, con in più diversi campi per gestire una visualizzazione a fogli.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaBudgetEconomicoTree : AbstractTempTableItem, IEquatable<RigaBudgetEconomicoTree>, IComparable<RigaBudgetEconomicoTree>
    {
        /// <summary>
        /// Backs IsChecked. The field name differs from the property, but the notifications use
        /// "IsChecked".
        /// </summary>
        private bool mIsSelected;
        private string mContoContabile;
        private string mDescrizione;
        private TipologiaContoAggregato mTipoConto;
        private bool mGeneraCdC;
        private string mPadre;
        private short mLivello;
        private string mOperatoreAbilitato;

        /// <summary>
        /// Campo di supporto per visualizzare il check mark nella colonna Scel.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "IsChecked")]
        public bool IsChecked
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsChecked");
                    mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Conto contabile.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodConto")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            // Changing the account on a row already held in a hash-based collection changes its
            // hash code, so the row can no longer be found there. Remove it first, change the
            // account, then add it back.
            set
            {
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Descrizione del conto.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// TipoConto takes members of TipologiaContoAggregato. The setter notifies only when a
        /// different member is assigned.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "TipoConto")]
        public TipologiaContoAggregato TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    this.RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        /// <summary>
        /// True: il conto movimenta la contabilità analitica, False: non la movimenta.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "GeneraMovCdc")]
        public bool GeneraCdC
        {
            get { return mGeneraCdC; }
            set
            {
                if (mGeneraCdC != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCdC");
                    mGeneraCdC = value;
                    this.RaiseNotifyPropertyChanged("GeneraCdC");
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "Padre")]
        public string Padre
        {
            get { return mPadre; }
            set
            {
                if (mPadre != value)
                {
                    this.RaiseNotifyPropertyChanging("Padre");
                    mPadre = value;
                    this.RaiseNotifyPropertyChanged("Padre");
                }
            }
        }

        /// <summary>
        /// Livello gerarchico dell'albero del piano dei conti.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "Livello")]
        public short Livello
        {
            get { return mLivello; }
            set
            {
                if (mLivello != value)
                {
                    this.RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    this.RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        /// <summary>
        /// Maps to column UtenteLogin rather than to a column named after the property.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "UtenteLogin")]
        public string OperatoreAbilitato
        {
            get { return mOperatoreAbilitato; }
            set
            {
                if (mOperatoreAbilitato != value)
                {
                    this.RaiseNotifyPropertyChanging("OperatoreAbilitato");
                    mOperatoreAbilitato = value;
                    this.RaiseNotifyPropertyChanged("OperatoreAbilitato");
                }
            }
        }

        /// <summary>
        /// A null account hashes to 0. Equal accounts always hash alike, which matches Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ContoContabile?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Ordering follows string.Compare on ContoContabile, which is culture-sensitive. A null
        /// account sorts first; other must be non-null. Equal accounts give 0 either way.
        /// </summary>
        public int CompareTo(RigaBudgetEconomicoTree other)
        {
            // Example: comparing "100" with "200" calls string.Compare("100", "200"), which is
            // negative, so "100" sorts first. Two rows with "100" take the first branch and get 0.
            return ContoContabile == other.ContoContabile ? string.Compare(other.ContoContabile, ContoContabile) : string.Compare(ContoContabile, other.ContoContabile);
        }

        /// <summary>
        /// Reads other.ContoContabile directly, so other must be non-null. Two rows whose accounts
        /// are both null are equal.
        /// </summary>
        public bool Equals(RigaBudgetEconomicoTree other)
        {
            return ContoContabile == other.ContoContabile;
        }
    }
}
