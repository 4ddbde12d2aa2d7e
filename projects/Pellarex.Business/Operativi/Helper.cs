/*
 * Defines two serializable row types that derive from AbstractTempTableItem. The first row type
 * carries per-document fields: identifiers, dates, references, totals, payment terms, status flags
 * and a comment. The second row type pairs an IdDoc with a message type and a description. Each
 * property carries a DataMember attribute for serialization and a ColumnAttribute that maps it to
 * a column, whose name sometimes differs from the property name. All setters follow one pattern:
 * compare with the stored value, raise the changing notification, assign, then raise the changed
 * notification.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// The DataContract namespace becomes part of the serialized element names, so changing it
    /// breaks compatibility with any peer that exchanges these objects under the current contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniDifferiteRiga : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Starts at 0, so a row that never had IdDoc assigned serializes and maps with 0 rather
        /// than an empty value.
        /// </summary>
        private int mIdDoc = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                // The inequality guard means assigning the value already held raises neither
                // notification. Because the changing notification fires before the assignment, its
                // handlers still see the old value through the getter.
                if (this.mIdDoc != value)
                {
                    // The notification name is a string literal that matches the property name,
                    // not the column name. Renaming the property without updating these literals
                    // would send outdated names to listeners.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdAnagrafica = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Has no initializer, so until it is set it holds DateTime.MinValue, and that is what gets
        /// serialized or mapped.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind therefore raises no notifications and keeps the
                // previously stored Kind.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private DateTime mDataDocumento;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// StringLen(20) declares a length limit, but this setter neither checks nor truncates the
        /// value. A 25-character value is stored as is.
        /// </summary>
        private string mNumeroDocumento = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NumeroDocumento")]
        [Pellarex.EstroAF.StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // String inequality compares contents ordinally, so an equal string held in a
                // different instance raises no notifications. Null and empty string count as
                // different, so switching between them does raise both notifications.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        private string mSezionaleIva = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SezionaleIva")]
        [Pellarex.EstroAF.StringLen(10)]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                if (this.mSezionaleIva != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleIva");
                    this.mSezionaleIva = value;
                    this.RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// The property is named Classe but maps to the column CodClasse. Unlike most neighbouring
        /// string columns it declares no StringLen.
        /// </summary>
        private string mClasse = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        /// <summary>
        /// Maps to column CodBollettario, while the notifications use the property name
        /// Bollettario.
        /// </summary>
        private string mBollettario = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodBollettario")]
        [Pellarex.EstroAF.StringLen(10)]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (this.mBollettario != value)
                {
                    this.RaiseNotifyPropertyChanging("Bollettario");
                    this.mBollettario = value;
                    this.RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        /// <summary>
        /// StringLen(26) is the longest limit among the reference strings here. As elsewhere, the
        /// setter does not enforce it.
        /// </summary>
        private string mPartita = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Partita")]
        [Pellarex.EstroAF.StringLen(26)]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Maps to column CodDivisa with a declared length of 4.
        /// </summary>
        private string mDivisa = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodDivisa")]
        [Pellarex.EstroAF.StringLen(4)]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Defaults to 0, so an unfilled row reports zero totals rather than an absent value.
        /// </summary>
        private decimal mTotImponibileVB = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TotImponibileVB")]
        public decimal TotImponibileVB
        {
            get { return mTotImponibileVB; }
            set
            {
                // Decimal equality ignores scale: with 1.0m stored, assigning 1.00m compares
                // equal. No notifications fire and the stored value keeps scale 1, which can show
                // up in formatted output.
                if (this.mTotImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotImponibileVB");
                    this.mTotImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("TotImponibileVB");
                }
            }
        }

        private decimal mTotImpostaVB = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TotImpostaVB")]
        public decimal TotImpostaVB
        {
            get { return mTotImpostaVB; }
            set
            {
                if (this.mTotImpostaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotImpostaVB");
                    this.mTotImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("TotImpostaVB");
                }
            }
        }

        /// <summary>
        /// Nothing in this class ties TotDocumentoVB to TotImponibileVB plus TotImpostaVB. Each
        /// total is stored independently, exactly as assigned.
        /// </summary>
        private decimal mTotDocumentoVB = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TotDocumentoVB")]
        public decimal TotDocumentoVB
        {
            get { return mTotDocumentoVB; }
            set
            {
                if (this.mTotDocumentoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotDocumentoVB");
                    this.mTotDocumentoVB = value;
                    this.RaiseNotifyPropertyChanged("TotDocumentoVB");
                }
            }
        }

        /// <summary>
        /// The property CondizionePagamento maps to column CodPagamento, and its description is
        /// held separately in DescrizioneCondizionePagamento.
        /// </summary>
        private string mCondizionePagamento = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodPagamento")]
        [Pellarex.EstroAF.StringLen(10)]
        public string CondizionePagamento
        {
            get { return mCondizionePagamento; }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// This description is a separate field and is not derived from CondizionePagamento.
        /// Changing the code leaves this text unchanged unless it is also set.
        /// </summary>
        private string mDescrizioneCondizionePagamento = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DescrizioneCondizionePagamento")]
        [Pellarex.EstroAF.StringLen(50)]
        public string DescrizioneCondizionePagamento
        {
            get { return mDescrizioneCondizionePagamento; }
            set
            {
                if (this.mDescrizioneCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCondizionePagamento");
                    this.mDescrizioneCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCondizionePagamento");
                }
            }
        }

        /// <summary>
        /// Emesso, Registrato and Magazzino are independent flags that start false. No setter in
        /// this class changes one flag when another is set.
        /// </summary>
        private bool mEmesso = false;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Emesso")]
        public bool Emesso
        {
            get { return mEmesso; }
            set
            {
                if (this.mEmesso != value)
                {
                    this.RaiseNotifyPropertyChanging("Emesso");
                    this.mEmesso = value;
                    this.RaiseNotifyPropertyChanged("Emesso");
                }
            }
        }

        private bool mRegistrato = false;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Registrato")]
        public bool Registrato
        {
            get { return mRegistrato; }
            set
            {
                if (this.mRegistrato != value)
                {
                    this.RaiseNotifyPropertyChanging("Registrato");
                    this.mRegistrato = value;
                    this.RaiseNotifyPropertyChanged("Registrato");
                }
            }
        }

        private bool mMagazzino = false;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Magazzino")]
        public bool Magazzino
        {
            get { return mMagazzino; }
            set
            {
                if (this.mMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("Magazzino");
                    this.mMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        /// <summary>
        /// Has no initializer, so it holds the enum value whose underlying number is 0 until
        /// assigned.
        /// </summary>
        private Pellarex.Enum.StatoChiusuraDocumento mStatoChiusura;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "StatoChiusura")]
        public Pellarex.Enum.StatoChiusuraDocumento StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                // Enum inequality compares underlying values, so two member names that share a
                // number count as equal and raise no notifications.
                if (this.mStatoChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoChiusura");
                    this.mStatoChiusura = value;
                    this.RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }

        /// <summary>
        /// Declared with StringLen(50), the same limit as DescrizioneCondizionePagamento.
        /// </summary>
        private string mCommento = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Commento")]
        [Pellarex.EstroAF.StringLen(50)]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                // Written without the "this." qualifier, but the compare, notify, assign and
                // notify sequence is the same as in the other setters.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
    }

    /// <summary>
    /// Error row type that shares the IdDoc column name with the row type above and adds a message
    /// type and description. It uses the same DataContract namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniDifferiteErrori : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Defaults to 0, like the IdDoc of the row type above.
        /// </summary>
        private int mIdDoc = 0;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Without an initializer it defaults to the MessageType value whose underlying number is
        /// 0.
        /// </summary>
        private Pellarex.EstroAF.MessageType mTipoErrore;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoErrore")]
        public Pellarex.EstroAF.MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // The same guard as elsewhere: re-assigning the same message type raises no
                // notifications.
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        /// <summary>
        /// Unlike most strings in the row type above, Descrizione declares no StringLen. The only
        /// constraints on its length are those of the serializer and the mapped column.
        /// </summary>
        private string mDescrizione = null;
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Ordinal string comparison applies here too, so replacing null with an empty
                // description counts as a change and raises both notifications.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
