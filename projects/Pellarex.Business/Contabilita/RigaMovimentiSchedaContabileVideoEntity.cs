/*
 * Holds one row of the '#RigaMovimentiSchedaContabileVideo' temporary table, keyed by IdPrimaNota
 * and NumeroRiga. Each row carries competence, registration and document dates, the partita, two
 * debit/credit amount pairs, a running Saldo and a currency code. It also carries a provisional
 * flag, a register type, the causale, reference and document number, row and header comments, and
 * a customer/supplier type and id. Every setter compares, then raises the inherited changing
 * notification, stores and raises the changed notification under the property name. Several
 * properties map to columns with different names: Divisa to CodDivisa, TipoRegistro to TipoRegIva,
 * Causale to CodCausale, TipoAnagrafica to TipoCliFor and IdAnagrafica to IdCliFor.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity generata partendo dalla tabella TEMP '#RigaMovimentiSchedaContabileVideo'.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMovimentiSchedaContabileVideoEntity : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// Uninitialised fields default to 0, null, false, DateTime.MinValue for the three dates
        /// and the zero value of TipoRegistro.
        /// </summary>
        private int mIdPrimaNota;
        private short mNumeroRiga;
        /// <summary>
        /// DataCompetenza and DataRegistrazione are separate values. No setter checks their order
        /// or relation to DataDocumento.
        /// </summary>
        private DateTime mDataCompetenza;
        private DateTime mDataRegistrazione;
        private string mPartita;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private decimal mSaldo;
        private string mDivisa;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private string mCommento;
        private bool mProvvisoria;
        /// <summary>
        /// The zero value of an enum exists whether or not TipoRegistro names a member for it, so a
        /// row never assigned a register type holds 0.
        /// </summary>
        private TipoRegistro mTipoRegistro;
        private string mCausale;
        private string mRiferimento;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mCommentoTesta;
        private short mTipoAnagrafica;
        private int mIdAnagrafica;

        #endregion

        /// <summary>
        /// The changing notification runs while IdPrimaNota still returns the old id, and the
        /// changed notification after the new id is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroRiga")]
        public short NumeroRiga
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

        [DataMember]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return mDataCompetenza; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind is treated as equal, so the field keeps its old
                // Kind and no event fires.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        
        /// <summary>
        /// ImportoDareVB and ImportoAvereVB are kept apart from ImportoDare and ImportoAvere, with
        /// no conversion in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        /// <summary>
        /// Saldo is a stored column value, not computed from the amounts on this row or earlier
        /// rows. Sorting or filtering rows in code does not recompute it.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// The property is Divisa but the column is "CodDivisa". Listeners must watch "Divisa".
        /// </summary>
        [DataMember]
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

        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// A bool setter fires only on a true/false flip. Setting false on a fresh row does
        /// nothing, since false is the default.
        /// </summary>
        [DataMember]
        [Column(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get { return mProvvisoria; }
            set
            {
                if (mProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging("Provvisoria");
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged("Provvisoria");
                }
            }
        }

        /// <summary>
        /// TipoRegistro maps to the column "TipoRegIva", and the notification name is
        /// "TipoRegistro". Enum comparison uses the underlying value. C# enums accept any value of
        /// that type, and this setter stores an undefined one without complaint.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegistro
        {
            get { return mTipoRegistro; }
            set
            {
                if (mTipoRegistro != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistro");
                    mTipoRegistro = value;
                    RaiseNotifyPropertyChanged("TipoRegistro");
                }
            }
        }

        /// <summary>
        /// Causale reads the "CodCausale" column and notifies as "Causale".
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Riferimento, NumeroDocumento and CommentoTesta are plain strings with ordinal
        /// comparison. Changes of case count as changes, and null versus "" is a change.
        /// </summary>
        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return mRiferimento; }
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

        [DataMember]
        [Column(Name = "NumeroDocumento")]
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
        /// A row whose DataDocumento was never set holds DateTime.MinValue rather than null, since
        /// the field is not nullable. Code displaying it must treat that value itself.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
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

        [DataMember]
        [Column(Name = "CommentoTesta")]
        public string CommentoTesta
        {
            get { return mCommentoTesta; }
            set
            {
                if (mCommentoTesta != value)
                {
                    RaiseNotifyPropertyChanging("CommentoTesta");
                    mCommentoTesta = value;
                    RaiseNotifyPropertyChanged("CommentoTesta");
                }
            }
        }

        /// <summary>
        /// TipoAnagrafica reads the same "TipoCliFor" column that ContoSelezionato exposes as
        /// TipoCliFor, but notifies and serializes as "TipoAnagrafica". Code matching these classes
        /// by property name must map the two names.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCliFor")]
        public short TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica likewise corresponds to the "IdCliFor" column while using its own property
        /// name for events and serialization.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCliFor")]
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

    }
}
