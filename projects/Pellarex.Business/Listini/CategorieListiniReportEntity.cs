/*
 * Filter entity for a price-list category report, built on InvioMailBaseReportEntity. It adds a
 * start and an end category code, and each setter raises change notifications only on a real
 * change.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class CategorieListiniReportEntity : InvioMailBaseReportEntity
    {
        #region Private Field
        private string mDaCategoriaListino;
        private string mACategoriaListino;

        #endregion

        #region Public Property

        /// <summary>
        /// Both bounds declare CategoriaListino as their source property and carry the same length
        /// annotation of 10.
        /// </summary>
        [MapInputProperty(SourcePropertyName="CategoriaListino")]
        [DataMember]
        [StringLen(10)]
        public string DaCategoriaListino
        {
            get { return mDaCategoriaListino; }
            set
            {
                // Setting the same string again is skipped, so no events are raised. String !=
                // compares by value, so null and "" count as different.
                if (mDaCategoriaListino != value)
                {
                    RaiseNotifyPropertyChanging("DaCategoriaListino");
                    mDaCategoriaListino = value;
                    RaiseNotifyPropertyChanged("DaCategoriaListino");
                }
            }
        }

        /// <summary>
        /// The end bound mirrors the start bound in attributes and setter pattern; only its name
        /// and backing field differ.
        /// </summary>
        [MapInputProperty(SourcePropertyName="CategoriaListino")]
        [DataMember]
        [StringLen(10)]
        public string ACategoriaListino
        {
            get { return mACategoriaListino; }
            set
            {
                if (mACategoriaListino != value)
                {
                    RaiseNotifyPropertyChanging("ACategoriaListino");
                    mACategoriaListino = value;
                    RaiseNotifyPropertyChanged("ACategoriaListino");
                }
            }
        }
        #endregion
    }
}
