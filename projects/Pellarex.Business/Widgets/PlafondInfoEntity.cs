using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Widget informazioni per il plafond utilizzato
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class PlafondInfoEntity : AbstractWidgetEntity
    {
        #region Attributi
        /// <summary>
        /// Data in cui è stato utilizzato il plafond
        /// </summary>
        private DateTime mDataPlafond;
        /// <summary>
        /// Importo della registrazione
        /// </summary>
        private decimal mImportoRegistrazione;
        /// <summary>
        /// Importo della registrazione precedente
        /// </summary>
        private decimal mImportoRegistrazionePrecedente;
        /// <summary>
        /// Importo del plafond disponibile
        /// </summary>
        private decimal mPlafondDisponibile;
        /// <summary>
        /// Importo del plafond utilizzato
        /// </summary>
        private decimal mPlafondUtilizzato;
        /// <summary>
        /// Importo del plafond residuo
        /// </summary>
        private decimal mPlafondResiduo;
        #endregion

        #region Properties
        /// <summary>
        /// Data in cui è stato utilizzato il plafond
        /// </summary>
        [DataMember]
        public DateTime DataPlafond
        {
            get { return this.mDataPlafond; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a value that differs only
                // in Kind raises nothing and is not stored.
                if (this.mDataPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPlafond");
                    this.mDataPlafond = value;
                    this.RaiseNotifyPropertyChanged("DataPlafond");
                }
            }
        }
        /// <summary>
        /// Importo della registrazione
        /// </summary>
        [DataMember]
        public decimal ImportoRegistrazione
        {
            get { return this.mImportoRegistrazione; }
            set
            {
                // Decimal equality ignores scale. Assigning 250.0 over 250.00 raises nothing and
                // keeps the existing representation.
                if (this.mImportoRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoRegistrazione");
                    this.mImportoRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("ImportoRegistrazione");
                }
            }
        }
        /// <summary>
        /// Importo della registrazione precedente
        /// </summary>
        [DataMember]
        public decimal ImportoRegistrazionePrecedente
        {
            get { return this.mImportoRegistrazionePrecedente; }
            set
            {
                // Stored independently of ImportoRegistrazione. Setting a new amount does not
                // shift the current one into this field.
                if (this.mImportoRegistrazionePrecedente != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoRegistrazionePrecedente");
                    this.mImportoRegistrazionePrecedente = value;
                    this.RaiseNotifyPropertyChanged("ImportoRegistrazionePrecedente");
                }
            }
        }
        /// <summary>
        /// Importo del plafond disponibile
        /// </summary>
        [DataMember]
        public decimal PlafondDisponibile
        {
            get { return this.mPlafondDisponibile; }
            set
            {
                // No sign or range check is done, so negative amounts are stored as given.
                if (this.mPlafondDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("PlafondDisponibile");
                    this.mPlafondDisponibile = value;
                    this.RaiseNotifyPropertyChanged("PlafondDisponibile");
                }
            }
        }
        /// <summary>
        /// Importo del plafond utilizzato
        /// </summary>
        [DataMember]
        public decimal PlafondUtilizzato
        {
            get { return this.mPlafondUtilizzato; }
            set
            {
                if (this.mPlafondUtilizzato != value)
                {
                    // Changing fires first, so a handler can read the old used amount.
                    this.RaiseNotifyPropertyChanging("PlafondUtilizzato");
                    this.mPlafondUtilizzato = value;
                    this.RaiseNotifyPropertyChanged("PlafondUtilizzato");
                }
            }
        }
        /// <summary>
        /// Importo del plafond residuo
        /// </summary>
        [DataMember]
        public decimal PlafondResiduo
        {
            get { return this.mPlafondResiduo; }
            set
            {
                // Not computed here from PlafondDisponibile and PlafondUtilizzato. The caller sets
                // it, so any relation among the three is up to the caller.
                if (this.mPlafondResiduo != value)
                {
                    this.RaiseNotifyPropertyChanging("PlafondResiduo");
                    this.mPlafondResiduo = value;
                    this.RaiseNotifyPropertyChanged("PlafondResiduo");
                }
            }
        }
        #endregion
    }
}
