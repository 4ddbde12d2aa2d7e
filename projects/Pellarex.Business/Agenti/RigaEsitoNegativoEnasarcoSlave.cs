/*
 * Holds one temp-table row with a sconto id and a message. Both are serialized through their
 * DataMember properties, and each setter stores and notifies only on a real change.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaEsitoNegativoEnasarcoSlave : AbstractTempTableItem
    {
        #region Fields

        private int mIdSconto;

        private string mMessaggio;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id sconto.
        /// </summary>
        /// <value>
        /// The id sconto.
        /// </value>
        [DataMember, Column(Name = "IdSconto")]
        public int IdSconto
        {
            get { return this.mIdSconto; }
            set
            {
                if (this.mIdSconto != value)
                {
                    // Changing is raised while the getter still returns the old value, and Changed
                    // is raised after the store. Going from 5 to 7 reports 5 first, then 7, and
                    // setting 7 again raises nothing.
                    this.RaiseNotifyPropertyChanging("IdSconto");
                    this.mIdSconto = value;
                    this.RaiseNotifyPropertyChanged("IdSconto");
                }
            }
        }

        /// <summary>
        /// Gets or sets the messaggio.
        /// </summary>
        /// <value>
        /// The messaggio.
        /// </value>
        [DataMember, Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return this.mMessaggio; }
            set
            {
                // String != compares contents, so an equal string held in another instance, or
                // null over null, raises no notification.
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        #endregion
    }
}
