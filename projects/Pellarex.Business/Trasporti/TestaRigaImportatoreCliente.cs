/*
 * Abstract base for a flat item that puts document header data and row data on one record of a
 * customer import temporary table, so each row repeats its document's IdDoc, number, date,
 * currency and other header values. It carries only part of the header fields of
 * TestaImportatoreCliente and all row fields of RigaImportatoreCliente, and derives straight from
 * AbstractTempTableItem, so each class keeps its own copy of the shared properties. Setters follow
 * the same pattern: skip equal values, raise the changing notification with the property name,
 * store the value, then raise the changed notification. Every Column name here equals its property
 * name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di TestaRiga di C3_TrasportiXXX_ImportatoreCliente
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class TestaRigaImportatoreCliente : AbstractTempTableItem
    {
        #region Proprietà

        /// <summary>
        /// IdDoc repeats on every row of the same document; nothing here ties it to a header
        /// instance or checks that rows agree.
        /// </summary>
        private Int32 mIdDoc;
        /// <summary>
        /// Ottiene o imposta IdDoc
        /// </summary>
        [DataMember]		
        [Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Row type sits beside header data, so one document with three rows gives three items,
        /// each carrying the same IdDoc and its own TipoRiga.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        /// <summary>
        /// Ottiene o imposta TipoRiga
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Starts at 0; no check keeps NrRiga unique within an IdDoc, so two items may carry the
        /// same pair.
        /// </summary>
        private Int32 mNrRiga;
        /// <summary>
        /// Ottiene o imposta NrRiga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Priorita is a header-level value copied onto each row; changing it on one item does not
        /// update the other rows of the same IdDoc.
        /// </summary>
        private Int32 mPriorita;
        /// <summary>
        /// Ottiene o imposta Priorita
        /// </summary>
        [DataMember]
        [Column(Name = "Priorita")]
        public Int32 Priorita
        {
            get { return mPriorita; }
            set
            {
                if (mPriorita != value)
                {
                    this.RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Row-level date next to the header-level DataDocumento; both start at DateTime.MinValue,
        /// and nothing here orders one against the other.
        /// </summary>
        private DateTime mDataPresConsegna;
        /// <summary>
        /// Ottiene o imposta DataPresConsegna
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get { return mDataPresConsegna; }
            set
            {
                if (mDataPresConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        private DateTime mDataDocumento;
        /// <summary>
        /// Ottiene o imposta DataDocumento
        /// </summary>
        [DataMember]		
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime comparison ignores Kind, so assigning the same instant as UTC over a
                // stored local value with equal ticks raises nothing and keeps the old Kind.
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Text, not a number: "10" and "010" are different values and switching between them
        /// raises both notifications.
        /// </summary>
        private String mNumeroDocumento;
        /// <summary>
        /// Ottiene o imposta NumeroDocumento
        /// </summary>
        [DataMember]		
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Any string is stored, null included, with no format check.
        /// </summary>
        private String mCodDivisa;
        /// <summary>
        /// Ottiene o imposta CodDivisa
        /// </summary>
        [DataMember]		
        [Column(Name = "CodDivisa")]
        public String CodDivisa
        {
            get { return mCodDivisa; }
            set
            {
                if (mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        private String mCodArt;
        /// <summary>
        /// Ottiene o imposta CodArt
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public String CodArt
        {
            get { return mCodArt; }
            set
            {
                // Ordinal comparison: assigning "abc" over "ABC" counts as a change and notifies,
                // so case-only edits are visible to listeners.
                if (mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Description text, stored as given, with no length check here.
        /// </summary>
        private String mDescrizione;
        /// <summary>
        /// Ottiene o imposta Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Kept separate from CodArt; neither setter reads or updates the other.
        /// </summary>
        private String mArticoloControparte;
        /// <summary>
        /// Ottiene o imposta ArticoloControparte
        /// </summary>
        [DataMember]
        [Column(Name = "ArticoloControparte")]
        public String ArticoloControparte
        {
            get { return mArticoloControparte; }
            set
            {
                if (mArticoloControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloControparte");
                    mArticoloControparte = value;
                    this.RaiseNotifyPropertyChanged("ArticoloControparte");
                }
            }
        }

        /// <summary>
        /// Any unit text is accepted; Qta is never converted when CodUnMis changes, so switching
        /// the unit leaves the number unchanged.
        /// </summary>
        private String mCodUnMis;
        /// <summary>
        /// Ottiene o imposta CodUnMis
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public String CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        /// <summary>
        /// Decimal compares by value, not scale: assigning 2.000 over 2 raises nothing and keeps
        /// the stored 2.
        /// </summary>
        private Decimal mQta;
        /// <summary>
        /// Ottiene o imposta Qta
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public Decimal Qta
        {
            get { return mQta; }
            set
            {
                if (mQta != value)
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        /// <summary>
        /// Not bounded by Qta: with Qta 4, a QtaDaEvadere of 6 or of -1 is stored as is.
        /// </summary>
        private Decimal mQtaDaEvadere;
        /// <summary>
        /// Ottiene o imposta QtaDaEvadere
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaEvadere")]
        public Decimal QtaDaEvadere
        {
            get { return mQtaDaEvadere; }
            set
            {
                if (mQtaDaEvadere != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaEvadere");
                    mQtaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QtaDaEvadere");
                }
            }
        }

        /// <summary>
        /// Only stored; nothing here multiplies it by Qta or refreshes Totale when it changes.
        /// </summary>
        private Decimal mValoreUnitario;
        /// <summary>
        /// Ottiene o imposta ValoreUnitario
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Another header value repeated per row; null and empty string count as different values
        /// and notify.
        /// </summary>
        private String mRagioneSociale;
        /// <summary>
        /// Ottiene o imposta RagioneSociale
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Unlike the CodiceCIG in TestaImportatoreCliente, this one has a summary and uses the
        /// this prefix on its notify calls; the behaviour is the same.
        /// </summary>
        private String mCodiceCIG;
        /// <summary>
        /// Ottiene o imposta CodiceCIG
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceCIG")]
        public String CodiceCIG
        {
            get { return mCodiceCIG; }
            set
            {
                if (mCodiceCIG != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCIG");
                    mCodiceCIG = value;
                    this.RaiseNotifyPropertyChanged("CodiceCIG");
                }
            }
        }

        /// <summary>
        /// Stored as plain text; no link to CodiceCIG is enforced, so either can be set without the
        /// other.
        /// </summary>
        private String mCodiceCUP;
        /// <summary>
        /// Ottiene o imposta CodiceCUP
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceCUP")]
        public String CodiceCUP
        {
            get { return mCodiceCUP; }
            set
            {
                if (mCodiceCUP != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCUP");
                    mCodiceCUP = value;
                    this.RaiseNotifyPropertyChanged("CodiceCUP");
                }
            }
        }

        /// <summary>
        /// Independent of Qta and ValoreUnitario: with Qta 3 and ValoreUnitario 1.50, Totale stays
        /// 0 until assigned, and any later edit to those two leaves it as is.
        /// </summary>
        private Decimal mTotale;
        /// <summary>
        /// Ottiene o imposta Totale
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public Decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Not bounded by Totale, so an evaded value above the total, or a negative one, is stored
        /// and notified unchanged.
        /// </summary>
        private Decimal mValoreEvaso;
        /// <summary>
        /// Ottiene o imposta ValoreEvaso
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreEvaso")]
        public Decimal ValoreEvaso
        {
            get { return mValoreEvaso; }
            set
            {
                if (mValoreEvaso != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreEvaso");
                    mValoreEvaso = value;
                    this.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }
        #endregion

        #region costruttori
        /// <summary>
        /// Protected, so only subclasses create items; it only chains to the base constructor,
        /// leaving every field at its type default until the properties are set.
        /// </summary>
        protected TestaRigaImportatoreCliente() : base() { }
        #endregion
    }
}
