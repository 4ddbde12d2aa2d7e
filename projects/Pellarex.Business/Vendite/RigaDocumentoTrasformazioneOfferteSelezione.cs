/*
 * Selection row for the offer transformation that adds Commessa and Sottocommessa to
 * RigaDocumentoOrigine, mapped by Column attributes to CodCommessa and CodSottocommessa. Both
 * setters raise Changing before and Changed after storing, and only when the new string differs
 * from the stored one. For strings, != compares content, so assigning an equal string raises
 * nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
   [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaDocumentoTrasformazioneOfferteSelezione : RigaDocumentoOrigine
    {
        #region Costruttori
        /// <summary>
        /// Empty constructor, so both codes stay null until set.
        /// </summary>
        public RigaDocumentoTrasformazioneOfferteSelezione()
        {
        }
        #endregion


        #region Proprietà
        private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottocommessa;
        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (this.mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        #endregion
    }    
}
