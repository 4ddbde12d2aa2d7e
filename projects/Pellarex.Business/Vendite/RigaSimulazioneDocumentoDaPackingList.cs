/*
 * Extends a simulated document row with packing-list data: ids of the packing document and row,
 * two flags, a confirmed delivery date, volume, package count, and gross and net weight. Each
 * member is a data-contract field mapped to a column. Each setter raises a changing event, stores
 * the value, then raises a changed event, and skips both when the value is unchanged.
 */
namespace Pellarex.Vendite
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.EstroAF;

    /// <summary>
    /// The rest of the row's members come from RigaSimulazioneDocumento. With no explicit
    /// constructor, the private fields below start at 0, false and DateTime.MinValue.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoDaPackingList : RigaSimulazioneDocumento
    {

        private int mIdDocPacking;
        private int mIdRigaPacking;
        private bool mAddebitaArticolo;
        private bool mArticoloCollo;
        private DateTime mDataPresConsegnaConfermata;
        private decimal mCubaggio;
        private int mNumeroColli;
        private decimal mPesoLordo;
        private decimal mPesoNetto;

        #region DataMembers

        /// <summary>
        /// Column names match the property names except for DataPresConsegnaConfermata and
        /// NumeroColli. For those two, the mapping uses the column text, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocPacking")]
        public int IdDocPacking
        {
            get { return mIdDocPacking; }
            set
            {
                if (mIdDocPacking != value)
                {
                    RaiseNotifyPropertyChanging("IdDocPacking");
                    mIdDocPacking = value;
                    RaiseNotifyPropertyChanged("IdDocPacking");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaPacking")]
        public int IdRigaPacking
        {
            get { return mIdRigaPacking; }
            set
            {
                if (mIdRigaPacking != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaPacking");
                    mIdRigaPacking = value;
                    RaiseNotifyPropertyChanged("IdRigaPacking");
                }
            }
        }

        [DataMember]
        [Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get { return mAddebitaArticolo; }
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

        [DataMember]
        [Column(Name = "ArticoloCollo")]
        public bool ArticoloCollo
        {
            get { return mArticoloCollo; }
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
        /// Mapped to column "DataPresConsegna". DateTime equality ignores Kind, so a value that
        /// differs only in Kind raises no events.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegnaConfermata
        {
            get { return mDataPresConsegnaConfermata; }
            set
            {
                if (mDataPresConsegnaConfermata != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
                    mDataPresConsegnaConfermata = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so assigning 2.50m over 2.5m counts as unchanged and
        /// raises no events. The same holds for PesoLordo and PesoNetto.
        /// </summary>
        [DataMember]
        [Column(Name = "Cubaggio")]
        public decimal Cubaggio
        {
            get { return mCubaggio; }
            set
            {
                if (mCubaggio != value)
                {
                    RaiseNotifyPropertyChanging("Cubaggio");
                    mCubaggio = value;
                    RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }

        /// <summary>
        /// Mapped to column "NrColli", unlike the other members, whose column names repeat their
        /// property names.
        /// </summary>
        [DataMember]
        [Column(Name = "NrColli")]
        public int NumeroColli
        {
            get { return mNumeroColli; }
            set
            {
                if (mNumeroColli != value)
                {
                    RaiseNotifyPropertyChanging("NumeroColli");
                    mNumeroColli = value;
                    RaiseNotifyPropertyChanged("NumeroColli");
                }
            }
        }

        [DataMember]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get { return mPesoLordo; }
            set
            {
                if (mPesoLordo != value)
                {
                    RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }

        [DataMember]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get { return mPesoNetto; }
            set
            {
                if (mPesoNetto != value)
                {
                    RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }

        #endregion DataMembers

        #region Costruttori
        #endregion Costruttori
    }
}
