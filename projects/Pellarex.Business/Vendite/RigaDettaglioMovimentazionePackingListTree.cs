/*
 * Describes one node of the packing-list tree that ManutenzioneColliPackingListEntity.CreaTree
 * builds: the base row data plus the fields that place it in the tree. CreaTree sets Livello,
 * ColloPadreKey, ColloFiglioKey and Descrizione; ArticoloCollo, AddebitaArticolo, IdAnagrafica and
 * RigaChiusa are not set by that method. Setters compare before writing and raise changing and
 * changed notifications only on a real change; RigaChiusa is a plain auto property and raises
 * none.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioMovimentazionePackingListTree : RigaDettaglioMovimentazioneBase
    {
        public RigaDettaglioMovimentazionePackingListTree()
            : base()
        {
        }
        private bool mArticoloCollo;
        [DataMember]
        public bool ArticoloCollo
        {
            get
            {
                return mArticoloCollo;
            }
            set
            {
                if (mArticoloCollo != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloCollo");
                    mArticoloCollo = value;
                    RaiseNotifyPropertyChanged("ArticoloCollo");
                }
            }
        }

        /// <summary>
        /// Display text chosen by CreaTree: the collo label, the article with its matricola or lot,
        /// or the article alone.
        /// </summary>
        private string mDescrizione;
        [DataMember]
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

        /// <summary>
        /// Depth in the tree: 1 for rows directly under "PACKING", 2 for rows inside a collo at
        /// level 1, and so on.
        /// </summary>
        private int mLivello;
        [DataMember]
        public int Livello
        {
            get
            {
                return mLivello;
            }
            set
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        /// <summary>
        /// Holds the ColloFiglioKey of the parent row; CreaTree does not assign it on top-level
        /// rows.
        /// </summary>
        private string mColloPadreKey;
        [DataMember]
        public string ColloPadreKey
        {
            get
            {
                return mColloPadreKey;
            }
            set
            {
                if (mColloPadreKey != value)
                {
                    RaiseNotifyPropertyChanging("ColloPadreKey");
                    mColloPadreKey = value;
                    RaiseNotifyPropertyChanged("ColloPadreKey");
                }
            }
        }

        /// <summary>
        /// Built by CreaTree from ColloPadre, IdRiga, NrDettaglioMovimentazione and ColloFiglio;
        /// child rows store this same string in ColloPadreKey, so changing its format means
        /// changing both sides in CreaTree.
        /// </summary>
        private string mColloFiglioKey;
        [DataMember]
        public string ColloFiglioKey
        {
            get
            {
                return mColloFiglioKey;
            }
            set
            {
                if (mColloFiglioKey != value)
                {
                    RaiseNotifyPropertyChanging("ColloFiglioKey");
                    mColloFiglioKey = value;
                    RaiseNotifyPropertyChanged("ColloFiglioKey");
                }
            }
        }

        [DataMember]
        public bool RigaChiusa { get; set;}

        private bool mAddebitaArticolo;
        [DataMember]
        public bool AddebitaArticolo
        {
            get
            {
                return mAddebitaArticolo;
            }
            set
            {
                if (mAddebitaArticolo != value)
                {
                    RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
    }
}
