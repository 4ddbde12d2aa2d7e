/*
 * Holds one export error as an IdDoc, a NumeroDocumento and an Errore message, and serves as the
 * element type of Errori in EsportazioneVettoriEntity. It derives from AbstractBindableEntity and
 * carries no Column attributes, unlike the row classes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    [DataContract]
    public class RigaEsportazioneVettoriErrore : AbstractBindableEntity
    {
        private int mIdDoc;
        private string mNumeroDocumento;
        private string mErrore;

        [DataMember]
        public int IdDoc
        {
            get { return mIdDoc; }
            // Each compact setter keeps the same order: changing notification, store, changed
            // notification, and all three happen only when the value differs.
            set { if (mIdDoc != value) { RaiseNotifyPropertyChanging("IdDoc"); mIdDoc = value; RaiseNotifyPropertyChanged("IdDoc"); } }
        }

        [DataMember]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set { if (mNumeroDocumento != value) { RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; RaiseNotifyPropertyChanged("NumeroDocumento"); } }
        }

        [DataMember]
        public string Errore
        {
            get { return mErrore; }
            set { if (mErrore != value) { RaiseNotifyPropertyChanging("Errore"); mErrore = value; RaiseNotifyPropertyChanged("Errore"); } }
        }
    }
}
