using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Entità di visualizzazione della presa in carico della pratica di firma SignBook
    /// </summary>
    [DataContract]
    public class DettagliPraticaSignBookEntity : AbstractModalEntity
    {
        #region costruttore 

        public DettagliPraticaSignBookEntity()
        {
        }
        #endregion

        #region validazione 
        /// <summary>
        /// Base is not called and nothing is added here, so this entity never reports validation
        /// messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region proroprità 
        /// <summary>
        /// Null until assigned. The setter compares references, so assigning the same list instance
        /// raises no notification, and adding items to the list does not pass through this setter.
        /// </summary>
        private ObservableList<RigaDocumentoSignBook> mDettagliPratica;

        /// <summary>
        /// Lista dei documenti di cui è stata attivata la firma con informazioni sullo stato di presa in carico 
        /// </summary>
        [DataMember]
        public ObservableList<RigaDocumentoSignBook> DettagliPratica
        {
            get { return mDettagliPratica; }
            set
            {
                if (mDettagliPratica != value)
                {
                    RaiseNotifyPropertyChanging("DettagliPratica");
                    mDettagliPratica = value;
                    RaiseNotifyPropertyChanged("DettagliPratica");
                }
            }
        }
        #endregion
    }
}
