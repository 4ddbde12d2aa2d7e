/*
 * Holds a CategoriaDa and CategoriaA pair of codes as a data-contract report entity derived from
 * InvioMailBaseReportEntity. Both setters follow one pattern: when the incoming value differs from
 * the stored field, they raise RaiseNotifyPropertyChanging, store the value, then raise
 * RaiseNotifyPropertyChanged. Assigning an equal value, including null over null, raises nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieValorizzazioneReportEntity : InvioMailBaseReportEntity
    {
        #region VARIABLES
        private string mCategoriaDa;
        private string mCategoriaA;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Both bounds declare the same MapInputProperty source, CategoriaValorizzazione, and a
        /// 50-character StringLen; nothing here checks that CategoriaDa sorts before CategoriaA.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CategoriaValorizzazione")]
        public string CategoriaDa
        {
            get { return mCategoriaDa; }
            set
            {
                if (mCategoriaDa != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaDa");
                    mCategoriaDa = value;
                    RaiseNotifyPropertyChanged("CategoriaDa");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "CategoriaValorizzazione")]
        public string CategoriaA
        {
            get { return mCategoriaA; }
            set
            {
                if (mCategoriaA != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaA");
                    mCategoriaA = value;
                    RaiseNotifyPropertyChanged("CategoriaA");
                }
            }
        }
        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS
        /// <summary>
        /// Adds nothing to messageList and does not call the base version, so this entity reports
        /// no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
    }
}
