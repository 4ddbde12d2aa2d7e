/*
 * Represents one temp-table row pairing an anagrafica id with a message text. Both values are
 * serialized through DataMember properties that notify listeners only on a real change.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaEsitoNegativoFirrSlave : AbstractTempTableItem
    {
        #region Fields

        private int mIdAnagrafica;

        private string mMessaggio;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id anagrafica.
        /// </summary>
        /// <value>
        /// The id anagrafica.
        /// </value>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // The field starts at 0, so setting 0 on a new row raises no events. Going from 0
                // to 12 raises Changing with 0 still readable, then Changed with 12.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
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
                // Compared by contents, so replacing null with any text counts as a change, while
                // an equal copy of the current text does not.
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
