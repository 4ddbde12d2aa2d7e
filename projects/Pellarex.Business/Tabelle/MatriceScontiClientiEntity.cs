/*
 * Represents one entry of the customer discount matrix. Each entry ties either an IdAnagrafica or
 * a CategoriaCliente to either an Articolo or a CategoriaScontoArticolo, within a start and end
 * validity date. It carries four numbered discounts plus a value discount, and each has its own
 * TipoAzioneSconto. Every property is a serializable, column-mapped field whose setter raises
 * changing and changed notifications only when the value differs. OnIsValid checks that exactly
 * one side of each pairing is filled and that both dates are set. SetCategoriaSconto fills or
 * resets the ten discount values in one call.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MatriceScontiClientiEntity : AbstractCardEntity
    {
        #region Properties

        /// <summary>
        /// Together with IdAnagrafica, this selects who the entry applies to. OnIsValid requires
        /// exactly one of the two, so a non-blank category must go with IdAnagrafica 0.
        /// </summary>
        private string mCategoriaCliente;
        [DataMember]
        [Column(Name = "CodCatCliente")]
        public string CategoriaCliente
        {
            get { return mCategoriaCliente; }

            set
            {
                if (mCategoriaCliente != value)
                {
                    // Changing is raised before the field is written and changed after it, so a
                    // changing handler still reads the old value through the getter.
                    RaiseNotifyPropertyChanging(nameof(CategoriaCliente));
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaCliente));
                }
            }
        }
        
        /// <summary>
        /// Marked Required. SetCategoriaSconto never writes this code, so callers set it separately
        /// from the discount values they copy.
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
        /// Paired with Articolo in OnIsValid: exactly one of the two must be non-blank, so filling
        /// one means leaving the other null, empty or whitespace.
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
        /// Not read by OnIsValid or SetCategoriaSconto; in this class it is only stored, notified
        /// and serialized.
        /// </summary>
        private int mIdMatriceClientiArticolo;
        [DataMember]
        [Column(Name = "IdMatriceClientiArticolo")]
        public int IdMatriceClientiArticolo
        {
            get { return mIdMatriceClientiArticolo; }

            set
            {
                if (mIdMatriceClientiArticolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdMatriceClientiArticolo));
                    mIdMatriceClientiArticolo = value;
                    RaiseNotifyPropertyChanged(nameof(IdMatriceClientiArticolo));
                }
            }
        }

        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }

            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Articolo));
                    mArticolo = value;
                    RaiseNotifyPropertyChanged(nameof(Articolo));
                }
            }
        }

        /// <summary>
        /// OnIsValid treats zero as no IdAnagrafica, which is the state needed when
        /// CategoriaCliente is filled; any non-zero value, negative included, counts as set.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }

            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }
        
        /// <summary>
        /// Both dates are marked Required, and OnIsValid also tests them through
        /// DBHelper.IsNullDate. An unassigned date still holds a DateTime value, and that helper
        /// judges whether it counts as null.
        /// </summary>
        private DateTime mDataInizioValidita;
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        [Required]
        public DateTime DataInizioValidita
        {
            get { return mDataInizioValidita; }

            set
            {
                if (mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataInizioValidita));
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged(nameof(DataInizioValidita));
                }
            }
        }

        private DateTime mDataFineValidita;
        [DataMember]
        [Column(Name = "DataFineValidita")]
        [Required]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }

            set
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataFineValidita));
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged(nameof(DataFineValidita));
                }
            }
        }

        /// <summary>
        /// Sconto1 to Sconto4 pass their notification name as a string literal instead of nameof,
        /// so renaming one of these properties means changing its literals by hand.
        /// </summary>
        private decimal mSconto1;
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }

            set
            {
                // Decimals compare by value, so setting 10.00 over 10 is no change and raises
                // nothing.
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
        /// Kept apart from the four numbered discounts, with its own action type in
        /// TipoScontoAValore.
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
        /// Each numbered discount has a matching TipoAzioneSconto, and SetCategoriaSconto copies or
        /// resets the amounts and their types together so each pair stays in step.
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
        /// Neither checked by OnIsValid nor touched by SetCategoriaSconto.
        /// </summary>
        private bool mValidaSuLeads;
        [DataMember]
        [Column(Name = "ValidaSuLeads")]
        public bool ValidaSuLeads
        {
            get { return mValidaSuLeads; }

            set
            {
                if (mValidaSuLeads != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValidaSuLeads));
                    mValidaSuLeads = value;
                    RaiseNotifyPropertyChanged(nameof(ValidaSuLeads));
                }
            }
        }
        #endregion


        /// <summary>
        /// Collects problems into messageList without throwing. The first two checks always run,
        /// and only the date block can stop early.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // An exclusive-or: the message is added when CategoriaCliente and IdAnagrafica are
            // both set or both unset. Traced: "A" with id 0 passes, "A" with id 5 fails, blank
            // with id 0 fails, and blank with id 7 passes.
            if ((!string.IsNullOrWhiteSpace(CategoriaCliente) && this.IdAnagrafica != 0) ||
                (string.IsNullOrWhiteSpace(CategoriaCliente) && this.IdAnagrafica == 0))
            {
                messageList.Add(new MessageItem("Impostare il Cliente o la Categoria Cliente", -1, nameof(IdAnagrafica)));
            }
            // The same exclusive-or on the article side, where whitespace-only text counts as
            // blank. So CategoriaScontoArticolo "  " with Articolo "X" passes, while "  " with
            // Articolo "" fails.
            if ((!string.IsNullOrWhiteSpace(CategoriaScontoArticolo) && !string.IsNullOrWhiteSpace(Articolo)) ||
                (string.IsNullOrWhiteSpace(CategoriaScontoArticolo) && string.IsNullOrWhiteSpace(Articolo)))
            {
                messageList.Add(new MessageItem("Impostare l'Articolo o la Categoria Sconto Articolo", -1, nameof(Articolo)));
            }
            // When both dates are null, one combined message is attached to DataInizioValidita and
            // the method returns, so the two separate date messages below are not added as well.
            if (DBHelper.IsNullDate(DataInizioValidita) && DBHelper.IsNullDate(DataFineValidita))
            {
                messageList.Add(new MessageItem("Impostare la Data di Inizio e Fine Validità", -1, nameof(DataInizioValidita)));
                return;
            }
            // Reached only when at most one date is null, so at most one of the next two messages
            // is added.
            if (DBHelper.IsNullDate(DataInizioValidita))
            {
                messageList.Add(new MessageItem("Impostare la Data di Inizio Validità", -1, nameof(DataInizioValidita)));
            }
            if (DBHelper.IsNullDate(DataFineValidita))
            {
                messageList.Add(new MessageItem("Impostare la Data di Fine Validità", -1, nameof(DataFineValidita)));
            }
        }

        /// <summary>
        /// Overwrites all ten discount values in one call, either from catSconti or with defaults.
        /// Each assignment goes through its setter, so notifications fire only for values that
        /// change.
        /// </summary>
        public void SetCategoriaSconto(CategoriaSconto catSconti)
        {
            // When catSconti is not valid, the amounts go to zero and every type to
            // TipoAzioneSconto.SConto, so an invalid category never leaves earlier values in
            // place.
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
                Sconto1 = decimal.Zero;
                Sconto2 = decimal.Zero;
                Sconto3 = decimal.Zero;
                Sconto4 = decimal.Zero;
                ScontoAValore = decimal.Zero;
                // SConto serves as the reset action for all five types, matching the zero amounts
                // set just above.
                TipoSconto1 = TipoAzioneSconto.SConto;
                TipoSconto2 = TipoAzioneSconto.SConto;
                TipoSconto3 = TipoAzioneSconto.SConto;
                TipoSconto4 = TipoAzioneSconto.SConto;
                TipoScontoAValore = TipoAzioneSconto.SConto;
            }
        }
    }
}
