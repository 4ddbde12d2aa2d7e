/*
 * Holds the data for an image-loading request: a path, an Articolo value, the loaded images as
 * ImmagineArticolo items, and error rows as RigaErroreCaricamentoImmagini items in an observable
 * list. The constructor fills both collections with empty instances, so callers can add to them
 * straight away. Replacing either collection through its setter raises changing and changed
 * notifications under that property's name.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CaricamentoImmaginiArticoloEntity : AbstractActionViewEntity
    {
        private string mPercorsoFile;
        [DataMember()]
        public string PercorsoFile
        {
            get
            {
                return this.mPercorsoFile;
            }
            set
            {
                if (this.mPercorsoFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoFile");
                    this.mPercorsoFile = value;
                    this.RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }

        private List<ImmagineArticolo> mListaImmagini;
        [DataMember()]
        public List<ImmagineArticolo> ListaImmagini
        {
            get
            {
                return this.mListaImmagini;
            }
            set
            {
                // The comparison is by reference. Adding or removing items in the current list
                // raises no notification; only assigning a different list instance does.
                if (this.mListaImmagini != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaImmagini");
                    this.mListaImmagini = value;
                    this.RaiseNotifyPropertyChanged("ListaImmagini");
                }
            }
        }

        /// <summary>
        /// The field is named mRigaErrore, but the property and its notifications use the name
        /// RigheErrore.
        /// </summary>
        private ObservableList<RigaErroreCaricamentoImmagini> mRigaErrore;
        [DataMember()]
        public ObservableList<RigaErroreCaricamentoImmagini> RigheErrore
        {
            get
            {
                return this.mRigaErrore;
            }
            set
            {
                if (this.mRigaErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheErrore");
                    this.mRigaErrore = value;
                    this.RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }

        /// <summary>
        /// Auto-property: unlike the other members, a change to Articolo raises no property
        /// notifications.
        /// </summary>
        [DataMember()]
        public string Articolo { get; set; }

        /// <summary>
        /// Both collections are created here, so on a constructed instance they start empty rather
        /// than null.
        /// </summary>
        public CaricamentoImmaginiArticoloEntity()
        {
            this.ListaImmagini = new List<ImmagineArticolo>();
            this.RigheErrore = new ObservableList<RigaErroreCaricamentoImmagini>();
        }  
    }
}
