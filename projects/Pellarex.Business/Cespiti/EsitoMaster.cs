/*
 * Carries one row of three values, an asset code string, a description string and an integer
 * movement id, as an AbstractTempTableItem. All its properties are marked DataMember for
 * data-contract serialization and tagged with Column names equal to their property names. Every
 * setter follows one pattern: it returns without effect when the value is unchanged, otherwise it
 * raises a changing notification, stores the field and raises a changed notification, in that
 * order.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità EsitoMaster: Spese manutenzione straordinaria
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsitoMaster : AbstractTempTableItem
    {

        //****************************
        // Proprietà  
        //****************************

        #region CodCespite

        private string mCodCespite;

        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                // String != compares contents, so assigning equal text raises nothing, while null
                // and an empty string count as different values.
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        #endregion
        #region Descrizione

        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region IdMovCespite

        private int mIdMovCespite;

        [DataMember]
        [Column(Name = "IdMovCespite")]
        public int IdMovCespite
        {
            get { return mIdMovCespite; }
            set
            {
                if (mIdMovCespite != value)
                {
                    // The field holds 0 on a new row, so assigning 0 first raises no notification.
                    RaiseNotifyPropertyChanging("IdMovCespite");
                    mIdMovCespite = value;
                    RaiseNotifyPropertyChanged("IdMovCespite");
                }
            }
        }
        #endregion


    }
}
