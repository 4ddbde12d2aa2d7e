/*
 * Header of an order invoicing simulation that extends Common.TestaSimulazioneDocumento with a
 * registration date. The date is mapped to the DataRegistrazione column, and its changes are
 * announced through Changing and Changed notifications only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaSimulazioneDocumentoFatturazioneOrdini : Common.TestaSimulazioneDocumento
    {
        #region Costruttori
        public TestaSimulazioneDocumentoFatturazioneOrdini()
        {
        }
        #endregion

        #region DataMember
        /// <summary>
        /// A DateTime, so it reads DateTime.MinValue until a value is stored.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                if (this.mDataRegistrazione!= value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione= value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        #endregion
    }
}
