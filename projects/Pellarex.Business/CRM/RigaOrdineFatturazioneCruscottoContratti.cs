/*
 * Holds one row of a temporary table as a data object that can be serialized and bound to a UI.
 * Each public property reads and writes its own private field and names a database column through
 * its Column attribute. Each setter follows the same order: it compares the new value with the
 * stored one and returns if they are equal. Otherwise it calls RaiseNotifyPropertyChanging,
 * assigns the field, then calls RaiseNotifyPropertyChanged. The class keeps no state beyond these
 * fields and has no logic that links one property to another.
 */
#region .NET imports

using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// The namespace given here goes into the serialized form. Only properties marked DataMember
    /// are serialized, so a property added without that attribute is left out.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOrdineFatturazioneCruscottoContratti : AbstractTempTableItem
    {
        #region Parametri

        /// <summary>
        /// Until a setter runs, the fields hold language defaults: 0 for numbers, false for
        /// mRigaChiusa, null for strings and DateTime.MinValue for dates.
        /// </summary>
        private int mIdDocContratto;

        private int mIdDocumento;

        private int mIdRiga;

        private int mNumeroRiga;

        private TipoRigaDocumento mTipoRiga;

        private string mArticolo;

        private string mDescrizione;

        private string mUnitaMisura;

        private decimal mQuantita;

        private string mDivisa;

        private decimal mValoreUnitario;

        private decimal mSconto1;

        private decimal mSconto2;

        private decimal mSconto3;

        private decimal mSconto4;

        private decimal mScontoAValore;

        private decimal mImportoSconto;

        private DateTime mDataPresuntaConsegna;

        private DateTime mDataFineRateiRisconti;

        private DateTime mDataInizioRateiRisconti;

        private Int16 mNrGiorniRateiRisconti;

        private bool mRigaChiusa;

        #endregion

        #region Proprietà

        /// <summary>
        /// Column holds the mapped name separately from the property name. Renaming the property
        /// leaves the mapping alone, and only editing this attribute changes the column.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDocContratto")]
        public int IdDocContratto
        {
            get { return mIdDocContratto; }
            set
            {
                // The equality check means that setting the current value again raises no
                // notification. Calling the changing notification before the assignment lets
                // handlers still read the old value.
                if (mIdDocContratto != value)
                {
                    // The literal must match the property name exactly, because renaming the
                    // property does not update these strings.
                    RaiseNotifyPropertyChanging("IdDocContratto");
                    mIdDocContratto = value;
                    RaiseNotifyPropertyChanged("IdDocContratto");
                }
            }
        }

        /// <summary>
        /// The property is IdDocumento but the column is IdDoc, so queries and mappings must use
        /// the column name.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// NumeroRiga is stored in column NrRiga and is kept apart from IdRiga; nothing here checks
        /// that the two agree.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Until it is set, TipoRiga holds the enum value 0, whether or not TipoRigaDocumento
        /// declares a member with that value.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Articolo is the only string here with a StringLen attribute (50). The other strings
        /// carry no length limit in this class.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodArt")]
        [StringLen(50)]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // String != compares values ordinally, so a change of letter case counts as a
                // change. Going from null to an empty string also counts.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Descrizione")]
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

        [DataMember()]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Quantita maps to column Qta. No range is enforced, so zero and negative amounts are
        /// stored as given.
        /// </summary>
        [DataMember()]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                // Decimal != compares numeric value only. Setting 2.50m over a stored 2.5m raises
                // nothing and keeps the old scale of one decimal place.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember()]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// The four percentage columns PercSconto1 to PercSconto4 are stored independently. No code
        /// here combines them with ScontoAValore or ImportoSconto.
        /// </summary>
        [DataMember()]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        [DataMember()]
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

        [DataMember()]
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

        [DataMember()]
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

        [DataMember()]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValore
        {
            get { return mScontoAValore; }
            set
            {
                if (mScontoAValore != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        /// <summary>
        /// ImportoSconto is a stored column and is not derived here from the percentages or from
        /// ValoreUnitario, so keeping them consistent is up to whoever sets them.
        /// </summary>
        [DataMember()]
        [Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        /// <summary>
        /// The property maps to column DataPresConsegnaRichiesta, whose name differs from the
        /// property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataPresConsegnaRichiesta")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                // DateTime != compares Ticks and ignores Kind. A value at the same instant with a
                // different Kind is treated as equal, raises nothing, and leaves the old Kind in
                // place.
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// The start date, the end date and the day count are independent. Nothing checks that the
        /// start comes before the end or that NrGiorniRateiRisconti matches the gap.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataFineRateiRisconti")]
        public DateTime DataFineRateiRisconti
        {
            get { return mDataFineRateiRisconti; }
            set
            {
                if (mDataFineRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("DataFineRateiRisconti");
                    mDataFineRateiRisconti = value;
                    RaiseNotifyPropertyChanged("DataFineRateiRisconti");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataInizioRateiRisconti")]
        public DateTime DataInizioRateiRisconti
        {
            get { return mDataInizioRateiRisconti; }
            set
            {
                if (mDataInizioRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioRateiRisconti");
                    mDataInizioRateiRisconti = value;
                    RaiseNotifyPropertyChanged("DataInizioRateiRisconti");
                }
            }
        }

        /// <summary>
        /// Int16 holds -32768 to 32767. Assigning a larger int needs an explicit cast, which wraps
        /// in an unchecked context, so 40000 becomes -25536.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrGiorniRateiRisconti")]
        public Int16 NrGiorniRateiRisconti
        {
            get { return mNrGiorniRateiRisconti; }
            set
            {
                if (mNrGiorniRateiRisconti != value)
                {
                    RaiseNotifyPropertyChanging("NrGiorniRateiRisconti");
                    mNrGiorniRateiRisconti = value;
                    RaiseNotifyPropertyChanged("NrGiorniRateiRisconti");
                }
            }
        }

        /// <summary>
        /// The property maps to column Chiusa. Its default is false, so a row reads as open until
        /// this is set.
        /// </summary>
        [DataMember()]
        [Column(Name = "Chiusa")]
        public bool RigaChiusa
        {
            get { return mRigaChiusa; }
            set
            {
                if (mRigaChiusa != value)
                {
                    RaiseNotifyPropertyChanging("RigaChiusa");
                    mRigaChiusa = value;
                    RaiseNotifyPropertyChanged("RigaChiusa");
                }
            }
        }

        #endregion
    }
}
