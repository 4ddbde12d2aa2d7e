/*
 * Extends the inherited deposit temp-table row with four more columns: TipoDeposito, Magazzino,
 * Fiscale and TipologiaDepositoQualita. Each column is a private field behind a DataMember and
 * Column property. The setters use the inherited notification methods in the same order as the
 * base pattern: compare first, then raise changing, assign, and raise changed only on a real
 * change.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Deposit row of the requirements-analysis simulation step (RigheSelezioneDepositi), held as an
    /// item of a temporary table filled from MAGDepositi; the rows the user selects (IsSelected) are
    /// the deposits the availability is computed on. Deposito and Descrizione come from the
    /// warehouse's deposit row (RigaDepositiTempTable).
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSelezioneDepositi : Pellarex.Magazzino.RigaDepositiTempTable
    {
        #region Membri privati

        /// <summary>
        /// Both enum fields read as their member with underlying value 0 until set, and Fiscale
        /// reads false. An unfilled row therefore looks the same as one explicitly set to those
        /// values.
        /// </summary>
        TipoDeposito mTipoDeposito;

        string mMagazzino;

        bool mFiscale;

        TipoDepositoQualita mTipologiaDepositoQualita;

        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "TipoDeposito")]
        public TipoDeposito TipoDeposito
        {
            get { return this.mTipoDeposito; }
            set
            {
                if (this.mTipoDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDeposito");
                    this.mTipoDeposito = value;
                    this.RaiseNotifyPropertyChanged("TipoDeposito");
                }
            }
        }

        [DataMember]
        [Column(Name = "Magazzino")]
        public string Magazzino
        {
            get { return this.mMagazzino; }
            set
            {
                if (this.mMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("Magazzino");
                    this.mMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        [DataMember]
        [Column(Name = "Fiscale")]
        public bool Fiscale
        {
            get { return this.mFiscale; }
            set
            {
                if (this.mFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("Fiscale");
                    this.mFiscale = value;
                    this.RaiseNotifyPropertyChanged("Fiscale");
                }
            }
        }

        /// <summary>
        /// The property and its column share the name TipologiaDepositoQualita, while the field
        /// type is TipoDepositoQualita. The notification string must stay equal to the property
        /// name.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaDepositoQualita")]
        public TipoDepositoQualita TipologiaDepositoQualita
        {
            get { return this.mTipologiaDepositoQualita; }
            set
            {
                if (this.mTipologiaDepositoQualita != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaDepositoQualita");
                    this.mTipologiaDepositoQualita = value;
                    this.RaiseNotifyPropertyChanged("TipologiaDepositoQualita");
                }
            }
        }

        #endregion
    }
}
