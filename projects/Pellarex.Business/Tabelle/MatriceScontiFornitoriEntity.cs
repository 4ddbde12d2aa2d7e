/*
 * Represents one entry of the supplier discount matrix. It holds a CategoriaFornitore and/or a
 * CategoriaScontoArticolo, a required CategoriaSconto code, and four numbered discounts plus a
 * value discount, each with a TipoAzioneSconto. Properties are serializable, column-mapped fields
 * whose setters notify before and after a write, and only on an actual change. OnIsValid asks only
 * that at least one of the two categories be filled. SetCategoriaSconto copies or resets the ten
 * discount values.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MatriceScontiFornitoriEntity : AbstractCardEntity
    {
        #region Properties

        /// <summary>
        /// Either this or CategoriaScontoArticolo must be non-blank; unlike
        /// MatriceScontiClientiEntity, both may be set together.
        /// </summary>
        private string mCategoriaFornitore;
        [DataMember]
        [Column(Name = "CodCatFornitore")]
        public string CategoriaFornitore
        {
            get { return mCategoriaFornitore; }

            set
            {
                // Plain string comparison: replacing "A" with another "A" raises nothing, while
                // going from null to "" counts as a change.
                if (mCategoriaFornitore != value)
                {
                    // The changing notification goes out while the old value is still stored, and
                    // the changed one after the write.
                    RaiseNotifyPropertyChanging(nameof(CategoriaFornitore));
                    mCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaFornitore));
                }
            }
        }

        /// <summary>
        /// Marked Required, and left untouched by SetCategoriaSconto, which copies only amounts and
        /// action types.
        /// </summary>
        private string mCategoriaSconto;
        [DataMember]
        [Column(Name = "CodCatSconto")]
        [Required]
        public string CategoriaSconto
        {
            get { return mCategoriaSconto; }

            set
            {
                if (mCategoriaSconto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaSconto));
                    mCategoriaSconto = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaSconto));
                }
            }
        }

        /// <summary>
        /// Counts toward the at-least-one check in OnIsValid together with CategoriaFornitore.
        /// </summary>
        private string mCategoriaScontoArticolo;
        [DataMember]
        [Column(Name = "CodCatScontoArt")]
        public string CategoriaScontoArticolo
        {
            get { return mCategoriaScontoArticolo; }

            set
            {
                if (mCategoriaScontoArticolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaScontoArticolo));
                    mCategoriaScontoArticolo = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaScontoArticolo));
                }
            }
        }



        /// <summary>
        /// Stored, notified and serialized only; neither OnIsValid nor SetCategoriaSconto reads it.
        /// </summary>
        private int mIdScontiCategoria;
        [DataMember]
        [Column(Name = "IdScontiCat")]
        public int IdScontiCategoria
        {
            get { return mIdScontiCategoria; }

            set
            {
                if (mIdScontiCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdScontiCategoria));
                    mIdScontiCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(IdScontiCategoria));
                }
            }
        }

        /// <summary>
        /// The four numbered discount setters use string literals for their notification names, so
        /// renaming one of these properties needs its literals changed to match.
        /// </summary>
        private decimal mSconto1;
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }

            set
            {
                // Equality is by decimal value, so setting 5.0 over 5 raises no notification.
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        private decimal mSconto2;
        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get { return mSconto2; }

            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        private decimal mSconto3;
        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal Sconto3
        {
            get { return mSconto3; }

            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        private decimal mSconto4;
        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal Sconto4
        {
            get { return mSconto4; }

            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        /// <summary>
        /// Kept apart from the numbered discounts and governed by TipoScontoAValore.
        /// SetCategoriaSconto sets each of these properties by name, so the order in which they are
        /// declared does not matter to it.
        /// </summary>
        private decimal mScontoAValore;
        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get { return mScontoAValore; }

            set
            {
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ScontoAValore));
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged(nameof(ScontoAValore));
                }
            }
        }

        /// <summary>
        /// On reset, SetCategoriaSconto sets this to SConto, like the numbered types.
        /// </summary>
        private TipoAzioneSconto mTipoScontoAValore;
        [DataMember]
        [Column(Name = "TipoScontoAValore")]
        public TipoAzioneSconto TipoScontoAValore
        {
            get { return mTipoScontoAValore; }

            set
            {
                if (mTipoScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoScontoAValore));
                    mTipoScontoAValore = value;
                    RaiseNotifyPropertyChanged(nameof(TipoScontoAValore));
                }
            }
        }

        /// <summary>
        /// Each TipoSconto matches the numbered discount with the same index and is copied or reset
        /// together with it.
        /// </summary>
        private TipoAzioneSconto mTipoSconto1;
        [DataMember]
        [Column(Name = "TipoSconto1")]
        public TipoAzioneSconto TipoSconto1
        {
            get { return mTipoSconto1; }

            set
            {
                if (mTipoSconto1 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSconto1));
                    mTipoSconto1 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSconto1));
                }
            }
        }

        private TipoAzioneSconto mTipoSconto2;
        [DataMember]
        [Column(Name = "TipoSconto2")]
        public TipoAzioneSconto TipoSconto2
        {
            get { return mTipoSconto2; }

            set
            {
                if (mTipoSconto2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSconto2));
                    mTipoSconto2 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSconto2));
                }
            }
        }

        private TipoAzioneSconto mTipoSconto3;
        [DataMember]
        [Column(Name = "TipoSconto3")]
        public TipoAzioneSconto TipoSconto3
        {
            get { return mTipoSconto3; }

            set
            {
                if (mTipoSconto3 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSconto3));
                    mTipoSconto3 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSconto3));
                }
            }
        }

        private TipoAzioneSconto mTipoSconto4;
        [DataMember]
        [Column(Name = "TipoSconto4")]
        public TipoAzioneSconto TipoSconto4
        {
            get { return mTipoSconto4; }

            set
            {
                if (mTipoSconto4 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSconto4));
                    mTipoSconto4 = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSconto4));
                }
            }
        }
        #endregion


        /// <summary>
        /// Adds a message on CategoriaFornitore only when both categories are blank. Traced: null
        /// with "  " fails, "F1" with null passes, and "F1" with "S1" also passes. No date or id
        /// rules apply here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace treats null, empty and space-only text alike, so a code made only
            // of spaces does not satisfy this check.
            if (string.IsNullOrWhiteSpace(CategoriaFornitore) && string.IsNullOrWhiteSpace(CategoriaScontoArticolo))
            {
                messageList.Add(new MessageItem("Impostare la Categoria Fornitore o la Categoria Sconto Articolo", -1, nameof(CategoriaFornitore)));
            }
        }

        /// <summary>
        /// Works like the customer matrix: the ten values are either copied from a valid catSconti
        /// or set to zero and TipoAzioneSconto.SConto. The setters fire notifications only for
        /// values that change.
        /// </summary>
        public void SetCategoriaSconto(CategoriaSconto catSconti)
        {
            // Reading catSconti.IsValid is the only check; the copied values themselves are not
            // inspected.
            if (catSconti.IsValid)
            {
                Sconto1 = catSconti.Sconto1;
                Sconto2 = catSconti.Sconto2;
                Sconto3 = catSconti.Sconto3;
                Sconto4 = catSconti.Sconto4;
                ScontoAValore = catSconti.ScontoAValore;
                TipoSconto1 = catSconti.TipoSconto1;
                TipoSconto2 = catSconti.TipoSconto2;
                TipoSconto3 = catSconti.TipoSconto3;
                TipoSconto4 = catSconti.TipoSconto4;
                TipoScontoAValore = catSconti.TipoScontoAValore;
            }
            else
            {
                // Resetting every amount and type means an invalid category clears discounts that
                // an earlier call may have copied.
                Sconto1 = decimal.Zero;
                Sconto2 = decimal.Zero;
                Sconto3 = decimal.Zero;
                Sconto4 = decimal.Zero;
                ScontoAValore = decimal.Zero;
                TipoSconto1 = TipoAzioneSconto.SConto;
                TipoSconto2 = TipoAzioneSconto.SConto;
                TipoSconto3 = TipoAzioneSconto.SConto;
                TipoSconto4 = TipoAzioneSconto.SConto;
                TipoScontoAValore = TipoAzioneSconto.SConto;
            }
        }
    }
}
