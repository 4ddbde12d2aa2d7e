/*
 * Backs a modal edit of the colli in a packing list: it holds the flat list of assignment rows,
 * the ids of rows marked for deletion, and a tree built from those rows. GenerazioneTree starts
 * the build at rows whose ColloPadre is "PACKING" and CreaTree walks down recursively, turning
 * each row into a tree row with a level, keys and a description. CreaResultManutenzione packs the
 * flat list and the deletion ids into a ManutenzioneColliResult. Properties with a backing field
 * raise notifications around each real change; the plain auto properties do not.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ManutenzioneColliPackingListEntity: AbstractModalEntity
    {
        private decimal mQuantita;
        [DataMember]
		public decimal Quantita {
			get {
				return mQuantita; 
			}
			set {
				// Setters here compare with the stored value first, so assigning an equal value
				// raises nothing, and they raise Changing before and Changed after the field is
				// written.
				if (mQuantita != value) {
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value; 
					RaiseNotifyPropertyChanged("Quantita");
				} 
			}
		}
        private decimal mVolume;
        [DataMember]
        public decimal Volume
        {
            get
            {
                return mVolume;
            }
            set
            {
                if (mVolume != value)
                {
                    RaiseNotifyPropertyChanging("Volume");
                    mVolume = value;
                    RaiseNotifyPropertyChanged("Volume");
                }
            }
        }

        private string mTipologiaConfezione;
        [DataMember]
        public string TipologiaConfezione
        {
            get
            {
                return mTipologiaConfezione;
            }
            set
            {
                if (mTipologiaConfezione != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaConfezione");
                    mTipologiaConfezione = value;
                    RaiseNotifyPropertyChanged("TipologiaConfezione");
                }
            }
        }

        private string mCodUnMis;
        [DataMember]
        public string CodUnMis
        {
            get
            {
                return mCodUnMis;
            }
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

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

        private string mRiferimento;
        [DataMember]
        public string Riferimento
        {
            get
            {
                return mRiferimento;
            }
            set
            {
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// IdMatricola, IdLotto, the five IdVariante and the four IdCoordinata properties carry
        /// [Column] mappings to same-named columns; the other properties have none.
        /// </summary>
        private int mIdMatricola;
        [DataMember]
		[Column(Name = "IdMatricola")]
		public int IdMatricola 
		{
			get {
                return mIdMatricola; 
			}
			set {
				if (mIdMatricola != value) {
					RaiseNotifyPropertyChanging("IdMatricola");
					mIdMatricola = value; 
					RaiseNotifyPropertyChanged("IdMatricola");
				} 
			}
		}

        private int mIdLotto;
        [DataMember]
		[Column(Name = "IdLotto")]
		public int IdLotto 
		{
			get {
                return mIdLotto; 
			}
			set {
				if (mIdLotto != value) {
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value; 
					RaiseNotifyPropertyChanged("IdLotto");
				} 
			}
		}

        private int mIdVariante1;
		[DataMember]
		[Column(Name = "IdVariante1")]
        public int IdVariante1
		{
			get {
                return mIdVariante1; 
			}
			set {
                if (mIdVariante1 != value)
                {
					RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value; 
					RaiseNotifyPropertyChanged("IdVariante1");
				} 
			}
		}

        private int mIdVariante2;
		[DataMember]
		[Column(Name = "IdVariante2")]
        public int IdVariante2
		{
			get {
                return mIdVariante2; 
			}
			set {
                if (mIdVariante2 != value)
                {
					RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value; 
					RaiseNotifyPropertyChanged("IdVariante2");
				} 
			}
		}

        private int mIdVariante3;
		[DataMember]
		[Column(Name = "IdVariante3")]
        public int IdVariante3
		{
			get {
                return mIdVariante3; 
			}
			set {
                if (mIdVariante3 != value)
                {
					RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value; 
					RaiseNotifyPropertyChanged("IdVariante3");
				} 
			}
		}

        private int mIdVariante4;
		[DataMember]
		[Column(Name = "IdVariante4")]
        public int IdVariante4
		{
			get {
                return mIdVariante4; 
			}
			set {
                if (mIdVariante4 != value)
                {
					RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value; 
					RaiseNotifyPropertyChanged("IdVariante4");
				} 
			}
		}

        private int mIdVariante5;
		[DataMember]
		[Column(Name = "IdVariante5")]
        public int IdVariante5
		{
			get {
                return mIdVariante5; 
			}
			set {
                if (mIdVariante5 != value)
                {
					RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value; 
					RaiseNotifyPropertyChanged("IdVariante5");
				} 
			}
		}
        
        private int mIdCoordinataX;
		[DataMember]
		[Column(Name = "IdCoordinataX")]
        public int IdCoordinataX
		{
			get {
                return mIdCoordinataX; 
			}
			set {
                if (mIdCoordinataX != value)
                {
					RaiseNotifyPropertyChanging("IdCoordinataX");
                    mIdCoordinataX = value; 
					RaiseNotifyPropertyChanged("IdCoordinataX");
				} 
			}
		}

        private int mIdCoordinataY;
		[DataMember]
		[Column(Name = "IdCoordinataY")]
        public int IdCoordinataY
		{
			get {
                return mIdCoordinataY; 
			}
			set {
                if (mIdCoordinataY != value)
                {
					RaiseNotifyPropertyChanging("IdCoordinataY");
                    mIdCoordinataY = value; 
					RaiseNotifyPropertyChanged("IdCoordinataY");
				} 
			}
		}

        private int mIdCoordinataZ;
		[DataMember]
		[Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
		{
			get {
                return mIdCoordinataZ; 
			}
			set {
                if (mIdCoordinataZ != value)
                {
					RaiseNotifyPropertyChanging("IdCoordinataZ");
                    mIdCoordinataZ = value; 
					RaiseNotifyPropertyChanged("IdCoordinataZ");
				} 
			}
		}

        private int mIdCoordinataW;
		[DataMember]
		[Column(Name = "IdCoordinataW")]
        public int IdCoordinataW
		{
			get {
                return mIdCoordinataW; 
			}
			set {
                if (mIdCoordinataW != value)
                {
					RaiseNotifyPropertyChanging("IdCoordinataW");
                    mIdCoordinataW = value; 
					RaiseNotifyPropertyChanged("IdCoordinataW");
				} 
			}
		}

        /// <summary>
        /// IdDocumentoPackingList, NumeroPackingList and the later auto properties raise no change
        /// notifications, so a bound view is not told when they are set.
        /// </summary>
        [DataMember]
        public int IdDocumentoPackingList { get; set; }

        [DataMember]
        public string NumeroPackingList { get; set;}

        private bool mControlloRiempimentoColloSuNumeroConfezioni;
        [DataMember]
        public bool ControlloRiempimentoColloSuNumeroConfezioni
        {
            get
            {
                return mControlloRiempimentoColloSuNumeroConfezioni;
            }
            set
            {
                if (mControlloRiempimentoColloSuNumeroConfezioni != value)
                {
                    RaiseNotifyPropertyChanging("ControlloRiempimentoColloSuNumeroConfezioni");
                    mControlloRiempimentoColloSuNumeroConfezioni = value;
                    RaiseNotifyPropertyChanged("ControlloRiempimentoColloSuNumeroConfezioni");
                }
            }
        }

        /// <summary>
        /// Built from DettagliMovimentazionePacking by GenerazioneTree; the constructor does not
        /// create it, so it is null on a new instance until that method runs.
        /// </summary>
        ObservableList<RigaDettaglioMovimentazionePackingListTree> mDettagliMovimentazioneTree;
        [DataMember]
		public ObservableList<RigaDettaglioMovimentazionePackingListTree> DettagliMovimentazioneTree {
			get {
                return mDettagliMovimentazioneTree; 
			}
			set {
				if (mDettagliMovimentazioneTree != value) {
					RaiseNotifyPropertyChanging("DettagliMovimentazioneTree");
					mDettagliMovimentazioneTree = value; 
					RaiseNotifyPropertyChanged("DettagliMovimentazioneTree");
				} 
			}
		}

        [DataMember]
        public int NumeroColliPackingList { get; set; }

        [DataMember]
        public System.DateTime DataRegistrazione { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Flat source of the tree: each row names its ColloPadre and, when it holds a nested
        /// collo, its ColloFiglio. The constructor does not create this list, so it must be set
        /// before GenerazioneTree or CreaTree runs, since LINQ Where throws ArgumentNullException
        /// on a null source.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazionePacking { get; set; }

        [DataMember]
        public List<int> RigheColliDaEliminare { get; set; }

        public ManutenzioneColliPackingListEntity()
        {
            // Only the deletion list is created here; DettagliMovimentazionePacking and
            // DettagliMovimentazioneTree start null.
            RigheColliDaEliminare = new List<int>();
        }

        /// <summary>
        /// Adds no checks of its own; validation is whatever the base class performs.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        public virtual ManutenzioneColliResult CreaResultManutenzione()
        {
            // The result receives the same list instances, not copies, so rows added to the
            // entity's lists afterwards also appear in the result.
            return new ManutenzioneColliResult()
            {
                RigheColliDaEliminare = this.RigheColliDaEliminare,
                DettagliMovimentazionePacking = this.DettagliMovimentazionePacking
            };
        }

        public virtual void GenerazioneTree()
        {
            // A fresh list is assigned on every call, so calling GenerazioneTree again rebuilds
            // the tree instead of appending duplicate rows, and the setter signals the
            // replacement.
            DettagliMovimentazioneTree = new ObservableList<RigaDettaglioMovimentazionePackingListTree>();
            // "PACKING" is the ColloPadre value of the top-level rows; passing it as parent with
            // level 1 makes CreaTree start from them, and the key argument is ignored at that
            // level.
            string colloPadre = "PACKING";
            int livello = 1;
            string colloFiglioKey = "PACKING";
            CreaTree(colloPadre, livello, colloFiglioKey);
        }

        public virtual void CreaTree(string colloPadre, int livello, string colloFiglioKey)
        {
            // Rows are visited in list order for each parent and each nested collo is expanded
            // right after its own row is added, so the tree list comes out depth-first with every
            // collo followed by its contents. Recursion stops only at rows with a blank
            // ColloFiglio or at a collo that no row names as ColloPadre, so the parent links are
            // expected to contain no loop.
            foreach(RigaDettaglioMovimentazionePackingListAssegnazione dettaglio in DettagliMovimentazionePacking.Where(a => a.ColloPadre == colloPadre))
            {
                // Ho aggiunto il campo relativo al collo figlio nella chiave in quanto in alcuni casi ci sono modifiche inserite in attesa
                // di salva. Quindi si potrebbero ripresentare stesse chiavi non permettendo l'inserimento della nuova riga nel treeview
                RigaDettaglioMovimentazionePackingListTree riga = new RigaDettaglioMovimentazionePackingListTree();

                // Fills the tree row from the assignment row before Livello, keys and Descrizione
                // are set on it; the lines below read IdRiga, ColloPadre, ColloFiglio and Articolo
                // back from riga.
                EntityMapper.Copy(dettaglio, riga);
                riga.Livello = livello;
                // Top-level rows get no ColloPadreKey here; a nested row gets the ColloFiglioKey
                // of the row that owns its collo, which links a child to its parent in the tree.
                if(colloPadre != "PACKING")
                {
                    riga.ColloPadreKey = colloFiglioKey;
                }
                // The parts are joined with no separator: ColloPadre "PACKING", IdRiga 3,
                // NrDettaglioMovimentazione 1 and ColloFiglio "C7" give "PACKING31C7", and the
                // rows inside C7 receive that string as ColloPadreKey.
                riga.ColloFiglioKey = riga.ColloPadre + riga.IdRiga.ToString() + riga.NrDettaglioMovimentazione.ToString() + riga.ColloFiglio;
                
                // A row with a ColloFiglio reads like "Collo: C7 (A1)"; otherwise a row managed by
                // matricole shows its Matricola even if lots are managed too, a lot-managed row
                // shows its Lotto, and any other row shows the Articolo alone.
                if (!string.IsNullOrWhiteSpace(riga.ColloFiglio))
                {
                    riga.Descrizione = "Collo: " + riga.ColloFiglio + " (" + riga.Articolo + ")";
                }else if (dettaglio.GestitoLotti || dettaglio.GestitoMatricole )
                {
                    if (dettaglio.GestitoMatricole)
                    {
                        riga.Descrizione = riga.Articolo + "   Matricola: " + dettaglio.Matricola;
                    }else
                    {
                        riga.Descrizione = riga.Articolo + "   Lotto: " + dettaglio.Lotto;
                    }
                }else
                {
                    riga.Descrizione = riga.Articolo;
                }
                DettagliMovimentazioneTree.Add(riga);

                if (!string.IsNullOrWhiteSpace(riga.ColloFiglio))
                {
                    // Goes one level deeper with this row's ColloFiglio as the new parent and its
                    // key as the parent key of the children.
                    CreaTree(riga.ColloFiglio, livello + 1, riga.ColloFiglioKey);
                }
            }
            
        }
    }
}
