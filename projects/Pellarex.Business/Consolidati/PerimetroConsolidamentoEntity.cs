/*
 * Represents one company within the consolidation scope as a serialisable entity whose properties
 * map to storage columns and raise Changing before and Changed after each write that alters a
 * value. OnIsValid adds no checks, so validation rests on the Required attributes and the base
 * class. SetDivisaBase is the one operation, and it fills the currency code from the current user
 * context.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    #region PerimetroConsolidamentoCollection

    /// <summary>
    /// Company inside the consolidation scope, with its type, method, currency and end of validity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PerimetroConsolidamentoEntity : AbstractCardEntity
    {
        #region register properties
        private Enum.TipologiaAzienda mTipoAzienda;
        [DataMember]
        [Required]
        [Column(Name = "TipoAzienda")]
        public Enum.TipologiaAzienda TipoAzienda
        {
            get { return this.mTipoAzienda; }
            // Events fire only on a real change: Changing before the write, Changed after.
            set { if (this.mTipoAzienda != value) { this.RaiseNotifyPropertyChanging("TipoAzienda"); this.mTipoAzienda = value; this.RaiseNotifyPropertyChanged("TipoAzienda"); } }

        }

        private Enum.MetodoConsolidamento mMetodo;
        [DataMember]
        [Required]
        [Column(Name = "Metodo")]
        public Enum.MetodoConsolidamento Metodo
        {
            get { return Enum.MetodoConsolidamento.Integrale; }
            set { if (this.mMetodo != value) { this.RaiseNotifyPropertyChanging("Metodo"); this.mMetodo = value; this.RaiseNotifyPropertyChanged("Metodo"); } }

        }

        private decimal mPercentualePossesso;
        [DataMember]
        [Column(Name = "PercentualePossesso")]
        public decimal PercentualePossesso
        {
            get { return 100; }
            set { if (this.mPercentualePossesso != value) { this.RaiseNotifyPropertyChanging("PercentualePossesso"); this.mPercentualePossesso = value; this.RaiseNotifyPropertyChanged("PercentualePossesso"); } }

        }

        /// <summary>
        /// Unlike the codes and the description, this date is not Required, so it may stay at the
        /// default DateTime when no end of validity is entered.
        /// </summary>
        private DateTime mFineValidita;
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return this.mFineValidita; }
            set { if (this.mFineValidita != value) { this.RaiseNotifyPropertyChanging("FineValidita"); this.mFineValidita = value; this.RaiseNotifyPropertyChanged("FineValidita"); } }

        }

        private string mCodAzienda;
        [DataMember]
        [Required]
        [Column(Name = "CodAzienda")]
        public string CodiceAzienda
        {
            get { return this.mCodAzienda; }
            // Change events carry the property name CodiceAzienda, not the field and column name
            // CodAzienda, so listeners must match on the property name.
            set { if (this.mCodAzienda != value) { this.RaiseNotifyPropertyChanging("CodiceAzienda"); this.mCodAzienda = value; this.RaiseNotifyPropertyChanged("CodiceAzienda"); } }

        }

        private string mDescrizione;
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }

        }

        private string mCodDivisa;
        [DataMember]
        [Required]
        [Column(Name = "CodDivisa")]
        public string CodiceDivisa
        {
            get { return this.mCodDivisa; }
            // As with CodiceAzienda, events report CodiceDivisa while the column is CodDivisa.
            // SetDivisaBase writes through this setter, so its update is notified like any other
            // edit.
            set { if (this.mCodDivisa != value) { this.RaiseNotifyPropertyChanging("CodiceDivisa"); this.mCodDivisa = value; this.RaiseNotifyPropertyChanged("CodiceDivisa"); } }

        }
        #endregion

        #region events & constructors

        /// <summary>
        /// Adds no cross-field checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion

        /// <summary>
        /// Overwrites any existing code with the base currency of the current user context.
        /// </summary>
        public void SetDivisaBase()
        {
            // The code is read from UserContext.Current at call time, so a call under another
            // context gives that context's base currency. If the code is already equal, no events
            // are raised.
            this.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
        }

    }
    #endregion

}
