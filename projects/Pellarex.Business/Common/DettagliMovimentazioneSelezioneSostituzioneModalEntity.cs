using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity modale di input e output di Selezione sostituzione dettagli fittizi
    /// </summary>
    [DataContract]
    [KnownType(typeof(ParametriDettagliGenerazioneOrdini))]
    public class DettagliMovimentazioneSelezioneSostituzioneModalEntity : AbstractModalEntity
    {
        /// <summary>
        /// Holds the list instance only; adding or removing items inside it raises no notification
        /// from this entity.
        /// </summary>
        private ObservableList<RigaDettaglioMovimentazioneBase> mDettaglioSostituzione;
        /// <summary>
        /// Parametri calcolo dettagli
        /// </summary>
        [DataMember]
        public ParametriDettagli ParametriDettagli { get; set; }
        /// <summary>
        /// Flag di eventuale numerazione documento per numerazione sul tipo documento
        /// </summary>
        [DataMember]
        public bool NumerazionePerAnno { get; set; }
        /// <summary>
        /// Dettaglio di sostituzione scelto dall'utente
        /// </summary>
        [DataMember]
        public ObservableList<RigaDettaglioMovimentazioneBase> DettaglioSostituzione
        {
            get
            { return mDettaglioSostituzione; }
            set
            {
                // Reference comparison: assigning the same instance again raises neither event.
                // Changing is raised before the field is updated so handlers can still read the
                // old list.
                if (mDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }
    }
}
