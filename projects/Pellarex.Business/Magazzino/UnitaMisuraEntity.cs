using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Entità contenente le informazioni delle unità di misura.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]

    public class UnitaMisuraEntity : AbstractCardEntity
    {
        /// <summary>
        /// The OnIsValid override below adds no messages, so Required on Descrizione is the only
        /// rule this class declares.
        /// </summary>
        private string mUnitaMisura;
        private string mDescrizione;

        /// <summary>
        /// Convalida dei dati da salvare del costruttore UnitaMisura.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Codice of the unità di misura
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                // Notifications are raised only when the code actually changes, with Changing
                // before the write and Changed after.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Description of the unità di misura.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
    }
}
