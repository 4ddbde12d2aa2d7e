/*
 * Holds the state for stepping through a filtered set of documents: the filter list, the current
 * document's id, the filtered records, and the current document's data and detail lines. Filtri,
 * IdDoc and NavigazioneDocumenti raise changing and changed notifications only when the value
 * actually changes, comparing lists by reference. DocumentoCorrente and DettaglioDocumentoCorrente
 * are plain auto-properties that notify nothing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract()]
    public class AbstractDocumentNavigationEntity : AbstractBindableEntity
    {
        public AbstractDocumentNavigationEntity()
            : base()
        {
            // Starting with an empty filter list lets callers add filters without a null check;
            // the assignment goes through the setter and so raises its notifications.
            this.Filtri = new ObservableList<DocumentNavigatonFilterEntity>();
        }

        private ObservableList<DocumentNavigatonFilterEntity> mFiltri;
        /// <summary>
        /// Elenco filtri causali 
        /// </summary>
        [DataMember()]
        public ObservableList<DocumentNavigatonFilterEntity> Filtri
        {
            get { return mFiltri; }
            set
            {
                // Replacing Filtri with a different list notifies, but adding or removing items in
                // the same list does not pass through this setter.
                if (mFiltri != value)
                {
                    RaiseNotifyPropertyChanging("Filtri");
                    mFiltri = value;
                    RaiseNotifyPropertyChanged("Filtri");
                }
            }
        }

        private int mIdDoc;
        /// <summary>
        /// Id documento corrente
        /// </summary>
        [DataMember()]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private List<RecordNavigazioneDocumenti> mNavigazioneDocumenti;

        /// <summary>
        /// Contiene l'elenco dei documenti filtrati per la navigazione 
        /// </summary>
        [DataMember()]
        public List<RecordNavigazioneDocumenti> NavigazioneDocumenti
        {
            get { return mNavigazioneDocumenti; }
            set
            {
                if (mNavigazioneDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("NavigazioneDocumenti");
                    mNavigazioneDocumenti = value;
                    RaiseNotifyPropertyChanged("NavigazioneDocumenti");
                }
            }
        }


        /// <summary>
        /// Contiene i dati del documento corrente
        /// </summary>
        [DataMember()]
        public RecordNavigazioneDocumenti DocumentoCorrente
        {
            get;
            set;
        }

        /// <summary>
        /// Dettaglio documento corrente
        /// </summary>
        [DataMember()]
        public List<DettaglioDocumentoNavigazione> DettaglioDocumentoCorrente
        {
            get;
            set;
        }

    }
}
