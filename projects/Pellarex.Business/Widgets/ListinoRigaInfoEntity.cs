/*
 * Carries one row's identifiers, enum types, product text, unit of measure, dates and a nested
 * RigaWidget list as a DataContract entity built on AbstractWidgetEntity. Every stored property
 * uses the same setter: it compares the new value with the field, and only on a difference raises
 * a changing notice, writes the field, then raises a changed notice. DataListino is the only
 * computed member. It picks one of the five stored dates on each read, and
 * DataListinoDaDataConsegna decides whether the delivery dates are consulted before DataDocumento.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Widgets
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so peers that exchange this entity
    /// must use the same string; changing it stops them matching the data.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListinoRigaInfoEntity : AbstractWidgetEntity
    {
        #region Costruttore
        /// <summary>
        /// Adds nothing to the base construction, so fields start at their defaults: ints 0, enums
        /// their zero value, strings and RigheListino null, bools false and every DateTime at
        /// DateTime.MinValue.
        /// </summary>
        public ListinoRigaInfoEntity() : base()
        {

        }
        #endregion

        #region objects
        /// <summary>
        /// Backing field read and written only through IdRiga, so every change goes through the
        /// notifying setter.
        /// </summary>
        int mIdRiga;
        [DataMember]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // Assigning the value already held raises neither notice. Changing fires before
                // the write and Changed after it, so a changing listener still reads the old
                // value. The string passed must equal the property name, because listeners receive
                // only that text.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        int mIdListino;
        [DataMember]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                if (mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        int mIdListinoAcquisto;
        [DataMember]
        public int IdListinoAcquisto
        {
            get { return mIdListinoAcquisto; }
            set
            {
                if (mIdListinoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("IdListinoAcquisto");
                    mIdListinoAcquisto = value;
                    RaiseNotifyPropertyChanged("IdListinoAcquisto");
                }
            }
        }

        int mIdPromozione;
        [DataMember]
        public int IdPromozione
        {
            get { return mIdPromozione; }
            set
            {
                if (mIdPromozione != value)
                {
                    RaiseNotifyPropertyChanging("IdPromozione");
                    mIdPromozione = value;
                    RaiseNotifyPropertyChanged("IdPromozione");
                }
            }
        }

        TipoPromozione mTipoPromozione;
        [DataMember]
        public TipoPromozione TipoPromozione
        {
            get { return mTipoPromozione; }
            set
            {
                if (mTipoPromozione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPromozione");
                    mTipoPromozione = value;
                    RaiseNotifyPropertyChanged("TipoPromozione");
                }
            }
        }

        TipoPrezzoListino mTipoPrezzoListino;
        [DataMember]
        public TipoPrezzoListino TipoPrezzoListino
        {
            get { return mTipoPrezzoListino; }
            set
            {
                if (mTipoPrezzoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrezzoListino");
                    mTipoPrezzoListino = value;
                    RaiseNotifyPropertyChanged("TipoPrezzoListino");
                }
            }
        }

        /// <summary>
        /// String != compares ordinally and is case-sensitive, so replacing "abc" with "ABC" counts
        /// as a change and notifies. Null to null does not.
        /// </summary>
        string mProdotto;
        [DataMember]
        public string Prodotto
        {
            get { return mProdotto; }
            set
            {
                if (mProdotto != value)
                {
                    RaiseNotifyPropertyChanging("Prodotto");
                    mProdotto = value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        string mDescrizione;
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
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

        int mIdValidita;
        [DataMember]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind, so assigning the same instant with a
        /// different Kind is treated as no change and keeps the old Kind.
        /// </summary>
        DateTime mDataDocumento;
        [DataMember]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// One of the delivery dates DataListino consults when DataListinoDaDataConsegna is true;
        /// it comes third in its fallback order.
        /// </summary>
        DateTime mDataPresConsConfermata;
        [DataMember]
        public DateTime DataPresConsConfermata
        {
            get { return mDataPresConsConfermata; }
            set
            {
                if (mDataPresConsConfermata != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsConfermata");
                    mDataPresConsConfermata = value;
                    RaiseNotifyPropertyChanged("DataPresConsConfermata");
                }
            }
        }

        DateTime mDataPresConsRichiesta;
        [DataMember]
        public DateTime DataPresConsRichiesta
        {
            get { return mDataPresConsRichiesta; }
            set
            {
                if (mDataPresConsRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsRichiesta");
                    mDataPresConsRichiesta = value;
                    RaiseNotifyPropertyChanged("DataPresConsRichiesta");
                }
            }
        }

        /// <summary>
        /// Row-level confirmed date, tried first by DataListino when the flag is set.
        /// </summary>
        DateTime mDataPresConsegnaConfermataRiga;
        [DataMember]
        public DateTime DataPresConsegnaConfermataRiga
        {
            get { return mDataPresConsegnaConfermataRiga; }
            set
            {
                if (mDataPresConsegnaConfermataRiga != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaConfermataRiga");
                    mDataPresConsegnaConfermataRiga = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaConfermataRiga");
                }
            }
        }

        DateTime mDataPresConsegnaRichiestaRiga;
        [DataMember]
        public DateTime DataPresConsegnaRichiestaRiga
        {
            get { return mDataPresConsegnaRichiestaRiga; }
            set
            {
                if (mDataPresConsegnaRichiestaRiga != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaRichiestaRiga");
                    mDataPresConsegnaRichiestaRiga = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaRichiestaRiga");
                }
            }
        }

        /// <summary>
        /// Chooses the branch in DataListino. Setting it notifies only for this property and raises
        /// nothing for DataListino, so a bound view of DataListino is not told that it changed.
        /// </summary>
        bool mDataListinoDaDataConsegna;
        [DataMember]
        public bool DataListinoDaDataConsegna
        {
            get { return mDataListinoDaDataConsegna; }
            set
            {
                if (mDataListinoDaDataConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataListinoDaDataConsegna");
                    mDataListinoDaDataConsegna = value;
                    RaiseNotifyPropertyChanged("DataListinoDaDataConsegna");
                }
            }
        }

        int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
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

        /// <summary>
        /// Kept as free text; the setter applies no check or normalization to it.
        /// </summary>
        string mUnMis;
        [DataMember]
        public string UnMis
        {
            get { return mUnMis; }
            set
            {
                if (mUnMis != value)
                {
                    RaiseNotifyPropertyChanging("UnMis");
                    mUnMis = value;
                    RaiseNotifyPropertyChanged("UnMis");
                }
            }
        }

        /// <summary>
        /// Notifies only when the property is handed a different list according to !=; adding or
        /// removing items inside the list does not pass through this setter. It may be null and
        /// starts null.
        /// </summary>
        ObservableList<RigaWidget> mRigheListino;
        [DataMember]
        public ObservableList<RigaWidget> RigheListino
        {
            get { return mRigheListino; }
            set
            {
                if (mRigheListino != value)
                {
                    RaiseNotifyPropertyChanging("RigheListino");
                    mRigheListino = value;
                    RaiseNotifyPropertyChanged("RigheListino");
                }
            }
        }

        /// <summary>
        /// Read-only and not marked DataMember, so it is not serialized; a receiver gets the five
        /// stored dates and the flag and recomputes it. It raises no change notice of its own.
        /// </summary>
        public DateTime DataListino
        {
            get
            {
                DateTime data = DBHelper.NullDateValue;
                // With the flag set, dates are tried in a fixed order: row confirmed, row
                // requested, header confirmed, header requested, DataDocumento. A candidate is
                // skipped only when DBHelper.IsNullDate reports it as null. Example: row confirmed
                // null, row requested set, so the result is the row requested date and the header
                // dates are ignored.
                if (DataListinoDaDataConsegna)
                {
                    data = DataPresConsegnaConfermataRiga;
                    if (DBHelper.IsNullDate(data))
                    {
                        data = DataPresConsegnaRichiestaRiga;
                    }
                    if (DBHelper.IsNullDate(data))
                    {
                        data = DataPresConsConfermata;
                    }
                    if (DBHelper.IsNullDate(data))
                    {
                        data = DataPresConsRichiesta;
                    }
                    if (DBHelper.IsNullDate(data))
                    {
                        // Last fallback, taken even when DataDocumento is itself a null date, so
                        // callers may still get a value that DBHelper.IsNullDate reports as null.
                        data = DataDocumento;
                    }
                }
                else
                {
                    // With the flag off, the delivery dates are ignored even when they are filled
                    // in.
                    data = DataDocumento;
                }

                return data;
            }
        }
        #endregion
    }
}
