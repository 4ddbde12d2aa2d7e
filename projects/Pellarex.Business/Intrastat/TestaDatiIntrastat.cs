/*
 * Holds the header of one list as a serializable data contract, each property bound to a named
 * column. It carries period fields (year, quarter, month), an adjustment value, identifying codes,
 * document data, currency and a total. Every setter compares against its backing field and, only
 * on a real change, raises changing, assigns, then raises changed, so handlers on the first event
 * still see the old value. No setter validates ranges or lengths, so callers must supply
 * consistent period values.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// dati testa intrastat
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaDatiIntrastat : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields; writing them directly skips the notifications. The row class also binds
        /// a column named IdIntra.
        /// </summary>
        int mIdIntra;
        short mRettifica;
        short mAnno;
        short mTrimestre;
        short mMese;
        Pellarex.Enum.TipoElencoIntrastat mTipoElenco;
        string mStato;
        string mCodiceIva;
        DateTime mDataDocumento;
        string mNumeroDocumento;
        string mDivisa;
        decimal mTotale;

        [DataMember]
        [Column(Name = "IdIntra")]
        public int IdIntra
        {
            get { return mIdIntra; }
            set
            {
                // Equal values return silently, so setting IdIntra to its current value raises no
                // events.
                if (mIdIntra != value)
                {
                    RaiseNotifyPropertyChanging("IdIntra");
                    mIdIntra = value;
                    RaiseNotifyPropertyChanged("IdIntra");
                }
            }
        }

        /// <summary>
        /// Rettifica is a short rather than a bool, and any short value is stored as given.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Rettifica")]
        public short Rettifica
        {
            get { return mRettifica; }
            set
            {
                if (mRettifica != value)
                {
                    RaiseNotifyPropertyChanging("Rettifica");
                    mRettifica = value;
                    RaiseNotifyPropertyChanged("Rettifica");
                }
            }
        }

        /// <summary>
        /// No cross-check ties Anno, Trimestre and Mese together: setting Mese to 13 or Trimestre
        /// to 0 is stored and notified like any other change.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Trimestre")]
        public short Trimestre
        {
            get { return mTrimestre; }
            set
            {
                if (mTrimestre != value)
                {
                    RaiseNotifyPropertyChanging("Trimestre");
                    mTrimestre = value;
                    RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Mese")]
        public short Mese
        {
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        /// <summary>
        /// Property TipoElenco binds column TipoRegIntra, the same column the section class exposes
        /// as TipoElencoIntrastat; notifications use the name TipoElenco.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIntra")]
        public Pellarex.Enum.TipoElencoIntrastat TipoElenco
        {
            get { return mTipoElenco; }
            set
            {
                if (mTipoElenco != value)
                {
                    RaiseNotifyPropertyChanging("TipoElenco");
                    mTipoElenco = value;
                    RaiseNotifyPropertyChanged("TipoElenco");
                }
            }
        }

        /// <summary>
        /// The StringLen values on this class (2 here, then 16, 20 and 4) are declared metadata;
        /// the setters do not truncate or reject longer strings.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Stato")]
        [Pellarex.EstroAF.StringLen(2)]
        public string Stato
        {
            get { return mStato; }
            set
            {
                if (mStato != value)
                {
                    RaiseNotifyPropertyChanging("Stato");
                    mStato = value;
                    RaiseNotifyPropertyChanged("Stato");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceIva")]
        [Pellarex.EstroAF.StringLen(16)]
        public string CodiceIva
        {
            get { return mCodiceIva; }
            set
            {
                if (mCodiceIva != value)
                {
                    RaiseNotifyPropertyChanging("CodiceIva");
                    mCodiceIva = value;
                    RaiseNotifyPropertyChanged("CodiceIva");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind counts as unchanged and the old Kind stays in the
                // field.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        [Pellarex.EstroAF.StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Property Divisa binds column CodDivisa, as in the section class.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDivisa")]
        [Pellarex.EstroAF.StringLen(4)]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Totale")]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                // Decimal comparison ignores trailing zeros: with 10.5 stored, setting 10.50
                // raises nothing and keeps 10.5.
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }
    }
}
