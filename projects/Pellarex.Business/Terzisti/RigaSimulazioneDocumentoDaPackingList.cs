/*
 * Extends RigaSimulazioneDocumento with extra row values: packing document and row ids, charge and
 * collo flags, a confirmed delivery date, volume, collo count, gross and net weights, and a second
 * deposit and causale. Each added property has a private backing field and follows the same setter
 * pattern as the other entity here. It compares with EqualityComparer<T>.Default and, only on a
 * difference, raises the changing notification, stores the value and raises the changed
 * notification. DataMember and Column tag every property, and the two second-slot strings also
 * carry StringLen(10).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoDaPackingList : RigaSimulazioneDocumento
    {
        /// <summary>
        /// Backing fields, each assigned only within its own setter in this class.
        /// </summary>
        private int mIdDocPacking;
        private int mIdRigaPacking;
        private bool mAddebitaArticolo;
        private bool mArticoloCollo;
        private DateTime mDataPresConsegnaConfermata;
        private decimal mCubaggio;
        private int mNumeroColli;
        private decimal mPesoLordo;
        private decimal mPesoNetto;
        private string mDeposito2;
        private string mCausale2;

        /// <summary>
        /// Two plain integer ids with no range check; an unset instance holds 0 in both, and the
        /// setter accepts any value including negatives.
        /// </summary>
        [DataMember, Column(Name = "IdDocPacking")]
        public int IdDocPacking
        {
            get => mIdDocPacking; set
            {
                if (!EqualityComparer<int>.Default.Equals(mIdDocPacking, value))
                {
                    RaiseNotifyPropertyChanging("IdDocPacking");
                    mIdDocPacking = value;
                    RaiseNotifyPropertyChanged("IdDocPacking");
                }
            }
        }


        [DataMember, Column(Name = "IdRigaPacking")]
        public int IdRigaPacking
        {
            get => mIdRigaPacking; set
            {
                if (!EqualityComparer<int>.Default.Equals(mIdRigaPacking, value))
                {
                    RaiseNotifyPropertyChanging("IdRigaPacking");
                    mIdRigaPacking = value;
                    RaiseNotifyPropertyChanged("IdRigaPacking");
                }
            }
        }


        /// <summary>
        /// Maps to the same column name, AddebitaArticolo, that PackingListCollo uses for its flag
        /// of the same name.
        /// </summary>
        [DataMember, Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get => mAddebitaArticolo; set
            {
                if (!EqualityComparer<bool>.Default.Equals(mAddebitaArticolo, value))
                {
                    RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }


        [DataMember, Column(Name = "ArticoloCollo")]
        public bool ArticoloCollo
        {
            get => mArticoloCollo; set
            {
                if (!EqualityComparer<bool>.Default.Equals(mArticoloCollo, value))
                {
                    RaiseNotifyPropertyChanging("ArticoloCollo");
                    mArticoloCollo = value;
                    RaiseNotifyPropertyChanged("ArticoloCollo");
                }
            }
        }


        /// <summary>
        /// The column is DataPresConsegna but the property and its notifications are
        /// DataPresConsegnaConfermata. DateTime equality compares ticks only, so re-setting the
        /// same instant with a different Kind raises nothing.
        /// </summary>
        [DataMember, Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegnaConfermata
        {
            get => mDataPresConsegnaConfermata; set
            {
                if (!EqualityComparer<DateTime>.Default.Equals(mDataPresConsegnaConfermata, value))
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
                    mDataPresConsegnaConfermata = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
                }
            }
        }


        [DataMember, Column(Name = "Cubaggio")]
        public decimal Cubaggio
        {
            get => mCubaggio; set
            {
                // Decimal comparison ignores trailing zeros, so 2.5 replaced by 2.50 raises no
                // event; the same holds for PesoLordo and PesoNetto.
                if (!EqualityComparer<decimal>.Default.Equals(mCubaggio, value))
                {
                    RaiseNotifyPropertyChanging("Cubaggio");
                    mCubaggio = value;
                    RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }


        /// <summary>
        /// Stored under the column NrColli; an int with no lower bound applied by the setter.
        /// </summary>
        [DataMember, Column(Name = "NrColli")]
        public int NumeroColli
        {
            get => mNumeroColli; set
            {
                if (!EqualityComparer<int>.Default.Equals(mNumeroColli, value))
                {
                    RaiseNotifyPropertyChanging("NumeroColli");
                    mNumeroColli = value;
                    RaiseNotifyPropertyChanged("NumeroColli");
                }
            }
        }


        [DataMember, Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get => mPesoLordo; set
            {
                if (!EqualityComparer<decimal>.Default.Equals(mPesoLordo, value))
                {
                    RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }


        [DataMember, Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get => mPesoNetto; set
            {
                if (!EqualityComparer<decimal>.Default.Equals(mPesoNetto, value))
                {
                    RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }


        /// <summary>
        /// StringLen(10) is only declared on the attribute; the setter itself stores any length,
        /// and compares ordinally, so a change of case alone counts as a change.
        /// </summary>
        [DataMember, Column(Name = "Deposito2"), StringLen(10)]
        public string Deposito2
        {
            get => mDeposito2; set
            {
                if (!EqualityComparer<string>.Default.Equals(mDeposito2, value))
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        /// <summary>
        /// Maps to CodCausale2 while the notifications use Causale2, mirroring the CodCausale1
        /// column on PackingListCollo.
        /// </summary>
        [DataMember, Column(Name = "CodCausale2"), StringLen(10)]
        public string Causale2
        {
            get => mCausale2; set
            {
                if (!EqualityComparer<string>.Default.Equals(mCausale2, value))
                {
                    RaiseNotifyPropertyChanging("Causale2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("Causale2");
                }
            }
        }


    }
}
