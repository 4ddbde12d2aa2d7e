/*
 * Holds the header data of one contract as a serializable temporary-table object. It uses the same
 * pattern as the row class: a private field per property and a Column attribute naming the
 * database column. Each setter skips the update when the value is unchanged, and otherwise raises
 * the changing notification, assigns the field and raises the changed notification. No logic
 * connects the properties, so flags, dates and codes are stored exactly as assigned.
 */
#region .NET imports

using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// This class uses the same contract namespace as the row class. Only members marked DataMember
    /// take part in serialization.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaContrattoCruscottoContratti : AbstractTempTableItem
    {
        #region Parametri

        /// <summary>
        /// Until set, the fields hold 0, null, false and DateTime.MinValue. Callers that treat
        /// MinValue as "no date" depend on this default.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private int mIdDocumento;
        private string mNumeroContratto;
        private DateTime mDataRegistrazione;
        private DateTime mDataDecorrenza;
        private DateTime mDataScadenza;
        private string mDescrizione;
        private string mTipologiaContratto;
        private string mDescrizioneTipologiaContratto;
        private bool mDisdettato;
        private DateTime mDataDisdetta;
        private bool mDisattivo;
        private string mTipoContratto;

        #endregion

        #region Proprietà

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Assigning the stored value again is a no-op with no notification. The changing
                // call comes before the assignment so handlers can still read the previous value.
                if (mIdAnagrafica != value)
                {
                    // The literal has to equal the property name, because renaming the property
                    // does not change this string.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// The property is IdDocumento but it is stored in column IdDoc, the same mapping used by
        /// the row class.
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

        /// <summary>
        /// NumeroContratto is held as text, so leading zeros and separators are kept and ordinal
        /// string equality decides whether a change is raised.
        /// </summary>
        [DataMember()]
        [Column(Name = "NumeroContratto")]
        public string NumeroContratto
        {
            get { return mNumeroContratto; }
            set
            {
                if (mNumeroContratto != value)
                {
                    RaiseNotifyPropertyChanging("NumeroContratto");
                    mNumeroContratto = value;
                    RaiseNotifyPropertyChanged("NumeroContratto");
                }
            }
        }

        /// <summary>
        /// DataRegistrazione, DataDecorrenza and DataScadenza are set independently, and no check
        /// here enforces any order between them.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime comparison uses Ticks only. A value at the same instant with a
                // different Kind counts as unchanged and keeps the old Kind.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataDecorrenza")]
        public DateTime DataDecorrenza
        {
            get { return mDataDecorrenza; }
            set
            {
                if (mDataDecorrenza != value)
                {
                    RaiseNotifyPropertyChanging("DataDecorrenza");
                    mDataDecorrenza = value;
                    RaiseNotifyPropertyChanged("DataDecorrenza");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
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

        /// <summary>
        /// The property maps to column CodTipologiaContratto. DescrizioneTipologiaContratto is a
        /// separate column, and nothing here keeps the code and its description in step.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodTipologiaContratto")]
        public string TipologiaContratto
        {
            get { return mTipologiaContratto; }
            set
            {
                if (mTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaContratto");
                    mTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DescrizioneTipologiaContratto")]
        public string DescrizioneTipologiaContratto
        {
            get { return mDescrizioneTipologiaContratto; }
            set
            {
                if (mDescrizioneTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaContratto");
                    mDescrizioneTipologiaContratto = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaContratto");
                }
            }
        }

        /// <summary>
        /// Disdettato and DataDisdetta are not tied together. A true flag can coexist with
        /// DateTime.MinValue, and a false flag with a real date.
        /// </summary>
        [DataMember()]
        [Column(Name = "Disdettato")]
        public bool Disdettato
        {
            get { return mDisdettato; }
            set
            {
                if (mDisdettato != value)
                {
                    RaiseNotifyPropertyChanging("Disdettato");
                    mDisdettato = value;
                    RaiseNotifyPropertyChanged("Disdettato");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataDisdetta")]
        public DateTime DataDisdetta
        {
            get { return mDataDisdetta; }
            set
            {
                if (mDataDisdetta != value)
                {
                    RaiseNotifyPropertyChanging("DataDisdetta");
                    mDataDisdetta = value;
                    RaiseNotifyPropertyChanged("DataDisdetta");
                }
            }
        }

        /// <summary>
        /// Disattivo is a separate column from Disdettato, and setting one does not change the
        /// other.
        /// </summary>
        [DataMember()]
        [Column(Name = "Disattivo")]
        public bool Disattivo
        {
            get { return mDisattivo; }
            set
            {
                if (mDisattivo != value)
                {
                    RaiseNotifyPropertyChanging("Disattivo");
                    mDisattivo = value;
                    RaiseNotifyPropertyChanged("Disattivo");
                }
            }
        }

        /// <summary>
        /// TipoContratto and TipologiaContratto are two distinct string columns, so changing one
        /// leaves the other untouched.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoContratto")]
        public string TipoContratto
        {
            get { return mTipoContratto; }
            set
            {
                if (mTipoContratto != value)
                {
                    RaiseNotifyPropertyChanging("TipoContratto");
                    mTipoContratto = value;
                    RaiseNotifyPropertyChanged("TipoContratto");
                }
            }
        }

        #endregion
    }
}
