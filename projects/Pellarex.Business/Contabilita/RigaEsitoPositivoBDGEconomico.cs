/*
 * Describes one positive outcome of a procedure that generates economic budget allocations: the id
 * of the budget produced, its description and its budget type. The three properties are
 * DataContract members mapped to columns of the same name. Each one raises its changing and
 * changed notifications only when its setter receives a value different from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Rappresenta l'esito positivo di uno store procedure o di una procedura che genera Stanziamenti di Budget Economico
    /// </summary>
    [DataContract]
    public class RigaEsitoPositivoBDGEconomico : AbstractTempTableItem
    {
        #region Fields 
        /// <summary>
        /// Id of the budget created by the procedure. Like any int field, it is 0 until assigned.
        /// </summary>
        private int mIdBudget;
        private string mDescrizione;
        /// <summary>
        /// Starts at the enum's zero value until set. The setter compares enum values, so
        /// reassigning the same type raises no notification.
        /// </summary>
        private TipoBudgetEconomico mTipoBudget;
        #endregion

        /// <summary>
        /// Ottiene o imposta IdBudget
        /// </summary>
        [DataMember]
        [Column(Name = "IdBudget")]
        public int IdBudget
        {
            get { return this.mIdBudget; }
            set
            {
                if (this.mIdBudget != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBudget");
                    this.mIdBudget = value;
                    this.RaiseNotifyPropertyChanged("IdBudget");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                // Compares string contents. Setting null where an empty string is stored, or the
                // reverse, counts as a change and notifies.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta TipoBudget
        /// </summary>
        [DataMember]
        [Column(Name = "TipoBudget")]
        public TipoBudgetEconomico TipoBudget
        {
            get { return this.mTipoBudget; }
            set
            {
                if (this.mTipoBudget != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoBudget");
                    this.mTipoBudget = value;
                    this.RaiseNotifyPropertyChanged("TipoBudget");
                }
            }
        }
    }
}
