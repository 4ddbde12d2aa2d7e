/*
 * Holds one row of a positive outcome, just an asset code and a description, as a serializable
 * AbstractTempTableItem whose Column names equal the property names. Both setters compare with the
 * stored string and only on a difference raise a changing notification, store the value and raise
 * a changed notification. Null and an empty string count as different values.
 */
using Pellarex.EstroAF;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità RigaMatricoleEsitoPositivo: Generazione Matricole Cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMatricoleEsitoPositivo : AbstractTempTableItem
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

        /// <summary>
        /// Unlike RigaMatricoleEsitoNegativo, this row has no TipoErrore, so it carries no
        /// severity.
        /// </summary>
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


    }
}
