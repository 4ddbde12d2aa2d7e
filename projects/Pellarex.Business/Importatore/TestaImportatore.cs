using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Classe di testata delle tabelle temporanee dell'importatore; ogni tipo di importazione ne
    /// deriva una classe sigillata (TestaImportatoreDDTEmessi, ...).
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class TestaImportatore : AbstractTempTableItem
    {
        #region Proprietà

        /// <summary>
        /// True when the source document is closed by value: the evaded value of its lines is
        /// edited instead of the quantity.
        /// </summary>
        private Boolean mChiusuraAValore;
        /// <summary>
        /// Ottiene o imposta ChiusuraAValore
        /// </summary>
        [DataMember]
        [Column(Name = "ChiusuraAValore")]
        public Boolean ChiusuraAValore
        {
            get { return mChiusuraAValore; }
            set
            {
                if (mChiusuraAValore != value)
                {
                    this.RaiseNotifyPropertyChanging("ChiusuraAValore");
                    mChiusuraAValore = value;
                    this.RaiseNotifyPropertyChanged("ChiusuraAValore");
                }
            }
        }

        #endregion
    }
}
