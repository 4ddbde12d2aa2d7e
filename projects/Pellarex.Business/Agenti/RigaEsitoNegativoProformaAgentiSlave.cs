/*
 * Defines one row of a temporary table that pairs an IdParcella with a message text, each mapped
 * to a same-named column. Like the other rows, its setters raise the changing/changed pair only
 * when the value actually differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContract()]
    public class RigaEsitoNegativoProformaAgentiSlave : AbstractTempTableItem
    {
        #region Campi

        /// <summary>
        /// Both fields start at 0 and null until set.
        /// </summary>
        private int mIdParcella;
        private string mMessaggio;

        #endregion

        #region Proprietà
        
        [DataMember]
        [Column(Name = "IdParcella")]
        public int IdParcella
        {
            get { return mIdParcella; }
            set
            {
                if (mIdParcella != value)
                {
                    RaiseNotifyPropertyChanging("IdParcella");
                    mIdParcella = value;
                    RaiseNotifyPropertyChanged("IdParcella");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                // A string value comparison, so setting the same message text again does not
                // notify. Switching between null and an empty string does notify.
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        
        #endregion
    }
}
