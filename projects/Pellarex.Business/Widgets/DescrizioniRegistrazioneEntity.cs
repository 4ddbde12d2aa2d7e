/*
 * Describes one accounting posting for a widget: company code, posting reason code and
 * description, plus a cache state value, all as data members of the EntityHelper.NAMESPACE
 * contract. The setters share one sequence (changing notification, field write, changed
 * notification), run only when the incoming value differs from the stored one. The cache state is
 * notified like any other property.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Descrizioni delle registrazioni
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class DescrizioniRegistrazioneEntity : AbstractWidgetEntity
    {

        #region Attributi
        /// <summary>
        /// Attributo della property Azienda
        /// </summary>
        private string mAzienda;

        /// <summary>
        /// Attributo della property Causale
        /// </summary>
        private string mCausale;

        /// <summary>
        /// Attributo della property Descrizione
        /// </summary>
        private string mDescrizione;

        /// <summary>
        /// Stato dell'Entity in cache
        /// </summary>
        private CardEntityState mCardEntityState;
        #endregion


        /// <summary>
        /// property Azienda
        /// Codice azienda
        /// </summary>
        [DataMember]
        public string Azienda
        {
            get { return this.mAzienda; }
            set
            {
                // Case-sensitive content compare, so codes that differ only in letter case are
                // treated as different values.
                if (this.mAzienda != value)
                {

                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    // Raised after the write, so a handler reading Azienda gets the new code.
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        /// <summary>
        /// property Causale
        /// Codice causale registrazione
        /// </summary>
        [DataMember]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {

                    // Notified before mCausale changes, so handlers of the changing notification
                    // see the previous code.
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// property Descrizione
        /// Descrizione registrazione
        /// </summary>
        [DataMember]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                // No trimming or length limit applies; the text is stored exactly as given.
                if (this.mDescrizione != value)
                {

                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Stato dell'Entity in cache
        /// </summary>
        [DataMember]
        public CardEntityState CardEntityState
        {
            get { return this.mCardEntityState; }
            set
            {
                // Compared with != like the other properties, so reassigning the current state
                // raises nothing; only a real state change reaches listeners.
                if (this.mCardEntityState != value)
                {
                    this.RaiseNotifyPropertyChanging("CardEntityState");
                    this.mCardEntityState = value;
                    this.RaiseNotifyPropertyChanged("CardEntityState");
                }
            }
        }
    }
}
