/*
 * Models one document row and its detail lines as a DataContract entity built on
 * AbstractWidgetEntity. The outer class carries the document family and type, dates, state,
 * article, reason text and the lot, serial and variant flags. The nested RigaDettaglioEvasione
 * type, held in an observable list, carries the per-detail lot, serial, quantities, coordinates
 * and variant codes. Most stored properties raise changing and changed notices only when the value
 * differs. The auto-properties raise none. The Tabella* and TesteRighe strings have no DataMember,
 * so DataContract serialization leaves them out. Validation adds no rule beyond the base class.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Widgets
{
    /// <summary>
    /// The same contract namespace is used on both this class and the nested detail class, so both
    /// serialize under one XML namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LottiDettagliEntity : AbstractWidgetEntity
    {
        #region Costruttore
        /// <summary>
        /// Adds nothing to the base construction. Flags start false, strings and the detail list
        /// start null, and dates start at DateTime.MinValue.
        /// </summary>
        public LottiDettagliEntity() : base()
        {
        }
        #endregion

        #region objects
        /// <summary>
        /// The setter is protected, so only this class or a subclass can assign it in code. Because
        /// it is a DataMember, DataContract deserialization also fills it in.
        /// </summary>
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; protected set; }

        /// <summary>
        /// Notifying property that also carries a Column name, so the value has a mapped name
        /// separate from its DataMember name.
        /// </summary>
        TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Plain auto-property, so changing it raises no notification even though it is serialized.
        /// </summary>
        [DataMember]
        public bool TestaProduzione { get; set; }

        /// <summary>
        /// The Tabella* strings are not DataMembers, so they are lost when the entity crosses a
        /// DataContract boundary and must be set again on the receiving side.
        /// </summary>
        public string TabellaTeste { get; set; }

        public string TabellaRighe { get; set; }

        public string TabellaDettRighe { get; set; }

        public string TabellaDettMov { get; set; }

        public string TabellaDettEvasione { get; set; }

        /// <summary>
        /// Also not serialized and raises no notice, like the table-name strings above it.
        /// </summary>
        public string TesteRighe { get; set; }

        /// <summary>
        /// Notifies on any ordinal, case-sensitive difference, including a change from null to an
        /// empty string.
        /// </summary>
        string mArticolo;
        [DataMember]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// DateTime comparison ignores Kind, so a value with the same ticks but a different Kind
        /// does not replace the stored one or notify.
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

        DateTime mDataRegistrazione;
        [DataMember]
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

        /// <summary>
        /// Serialized and notifying like the other stored properties; nothing in this class reads
        /// it or changes it.
        /// </summary>
        CardEntityState mCardEntityState;
        [DataMember]
        public CardEntityState CardEntityState
        {
            get { return mCardEntityState; }
            set
            {
                if (mCardEntityState != value)
                {
                    RaiseNotifyPropertyChanging("CardEntityState");
                    mCardEntityState = value;
                    RaiseNotifyPropertyChanged("CardEntityState");
                }
            }
        }

        string mProdottoFinito;
        [DataMember]
        public string ProdottoFinito
        {
            get { return mProdottoFinito; }
            set
            {
                if (mProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Together with IdRiga, this is a separate integer that is never checked against the
        /// other; both default to 0.
        /// </summary>
        int mIdDocumento;
        [DataMember]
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

        int mIdRiga;
        [DataMember]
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

        string mCausale1;
        [DataMember]
        public string Causale1
        {
            get { return mCausale1; }
            set
            {
                if (mCausale1 != value)
                {
                    RaiseNotifyPropertyChanging("Causale1");
                    mCausale1 = value;
                    RaiseNotifyPropertyChanged("Causale1");
                }
            }
        }

        /// <summary>
        /// Serialized under the DataMember name OP33 rather than its property name, while the
        /// Column name stays PrelievoWIP. Renaming the property leaves the wire name as it is, but
        /// changing the DataMember name breaks exchange with peers that expect it.
        /// </summary>
        bool mPrelievoWIP;
        [DataMember(Name = "OP33")]
        [Column(Name = "PrelievoWIP")]
        public bool PrelievoWIP
        {
            get { return mPrelievoWIP; }
            set
            {
                if (mPrelievoWIP != value)
                {
                    RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }
        /// <summary>
        /// These three flags sit on the outer row and are repeated on each RigaDettaglioEvasione.
        /// Nothing here keeps the two levels in step, so each copy is set on its own.
        /// </summary>
        bool mGestitoLotti;
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        bool mGestitoMatricole;
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        bool mGestitoVarianti;
        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// Virtual auto-property, so a subclass may override it. As written it raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public virtual TipoRigaDocumento TipoRiga { get; set; }

        /// <summary>
        /// Replacing the whole list notifies when the new list differs by !=. Edits to the list's
        /// contents do not go through this setter. It starts null until assigned.
        /// </summary>
        ObservableList<RigaDettaglioEvasione> mRigheDettaglioEvasione;
        [DataMember]
        public ObservableList<RigaDettaglioEvasione> RigheDettaglioEvasione
        {
            get { return mRigheDettaglioEvasione; }
            set
            {
                if (mRigheDettaglioEvasione != value)
                {
                    RaiseNotifyPropertyChanging("RigheDettaglioEvasione");
                    mRigheDettaglioEvasione = value;
                    RaiseNotifyPropertyChanged("RigheDettaglioEvasione");
                }
            }
        }
        #endregion

        #region validazione
        /// <summary>
        /// Only forwards to the base check, so this entity adds no messages of its own to
        /// messageList. Any row-specific rule would be added after the base call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
        #endregion

        /// <summary>
        /// Nested detail item built on AbstractTempTableItem. It is nested, so outside code names
        /// it LottiDettagliEntity.RigaDettaglioEvasione.
        /// </summary>
        [DataContract(Namespace = "http://www.pellarex.it/entity")]
        public class RigaDettaglioEvasione : AbstractTempTableItem
        {
            #region objects
            /// <summary>
            /// Unlike the other detail properties, Articolo has no Column name, only a DataMember.
            /// </summary>
            string mArticolo;
            [DataMember]
            public string Articolo
            {
                get { return mArticolo; }
                set
                {
                    if (mArticolo != value)
                    {
                        RaiseNotifyPropertyChanging("Articolo");
                        mArticolo = value;
                        RaiseNotifyPropertyChanged("Articolo");
                    }
                }
            }

            /// <summary>
            /// Lotto and Matricola are independent strings. The setters do not compare them with
            /// the GestitoLotti or GestitoMatricole flags.
            /// </summary>
            string mLotto;
            [DataMember]
            [Column(Name = "Lotto")]
            public string Lotto
            {
                get { return mLotto; }
                set
                {
                    if (mLotto != value)
                    {
                        RaiseNotifyPropertyChanging("Lotto");
                        mLotto = value;
                        RaiseNotifyPropertyChanged("Lotto");
                    }
                }
            }

            string mMatricola;
            [DataMember]
            [Column(Name = "Matricola")]
            public string Matricola
            {
                get { return mMatricola; }
                set
                {
                    if (mMatricola != value)
                    {
                        RaiseNotifyPropertyChanging("Matricola");
                        mMatricola = value;
                        RaiseNotifyPropertyChanged("Matricola");
                    }
                }
            }

            string mDescrizione;
            [DataMember]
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
            /// Per-detail copy of the management flags, which can differ from the values on the
            /// owning row.
            /// </summary>
            bool mGestitoLotti;
            [DataMember]
            [Column(Name = "GestitoLotti")]
            public bool GestitoLotti
            {
                get { return mGestitoLotti; }
                set
                {
                    if (mGestitoLotti != value)
                    {
                        RaiseNotifyPropertyChanging("GestitoLotti");
                        mGestitoLotti = value;
                        RaiseNotifyPropertyChanged("GestitoLotti");
                    }
                }
            }

            bool mGestitoMatricole;
            [DataMember]
            [Column(Name = "GestitoMatricole")]
            public bool GestitoMatricole
            {
                get { return mGestitoMatricole; }
                set
                {
                    if (mGestitoMatricole != value)
                    {
                        RaiseNotifyPropertyChanging("GestitoMatricole");
                        mGestitoMatricole = value;
                        RaiseNotifyPropertyChanged("GestitoMatricole");
                    }
                }
            }

            bool mGestitoVarianti;
            [DataMember]
            [Column(Name = "GestitoVarianti")]
            public bool GestitoVarianti
            {
                get { return mGestitoVarianti; }
                set
                {
                    if (mGestitoVarianti != value)
                    {
                        RaiseNotifyPropertyChanging("GestitoVarianti");
                        mGestitoVarianti = value;
                        RaiseNotifyPropertyChanged("GestitoVarianti");
                    }
                }
            }

            /// <summary>
            /// Decimal != compares numeric value, not scale, so replacing 1.0m with 1.00m counts as
            /// equal. It raises no notice and keeps the stored 1.0m with its original scale.
            /// </summary>
            decimal mEvasione;
            [DataMember]
            [Column(Name = "Evasione")]
            public decimal Evasione
            {
                get { return mEvasione; }
                set
                {
                    if (mEvasione != value)
                    {
                        RaiseNotifyPropertyChanging("Evasione");
                        mEvasione = value;
                        RaiseNotifyPropertyChanged("Evasione");
                    }
                }
            }

            /// <summary>
            /// The quantity fields are independent. No setter derives one from another or checks a
            /// total, so any consistency between them is left to the code that fills them.
            /// </summary>
            decimal mQtaCrossArea;
            [DataMember]
            [Column(Name = "QtaCrossArea")]
            public decimal QtaCrossArea
            {
                get { return mQtaCrossArea; }
                set
                {
                    if (mQtaCrossArea != value)
                    {
                        RaiseNotifyPropertyChanging("QtaCrossArea");
                        mQtaCrossArea = value;
                        RaiseNotifyPropertyChanged("QtaCrossArea");
                    }
                }
            }

            decimal mQtaProdotta;
            [DataMember]
            [Column(Name = "QtaProdotta")]
            public decimal QtaProdotta
            {
                get { return mQtaProdotta; }
                set
                {
                    if (mQtaProdotta != value)
                    {
                        RaiseNotifyPropertyChanging("QtaProdotta");
                        mQtaProdotta = value;
                        RaiseNotifyPropertyChanged("QtaProdotta");
                    }
                }
            }

            decimal mQtaDettaglio;
            [DataMember]
            [Column(Name = "QtaDettaglio")]
            public decimal QtaDettaglio
            {
                get { return mQtaDettaglio; }
                set
                {
                    if (mQtaDettaglio != value)
                    {
                        RaiseNotifyPropertyChanging("QtaDettaglio");
                        mQtaDettaglio = value;
                        RaiseNotifyPropertyChanged("QtaDettaglio");
                    }
                }
            }

            decimal mQtaTerzista;
            [DataMember]
            [Column(Name = "QtaTerzista")]
            public decimal QtaTerzista
            {
                get { return mQtaTerzista; }
                set
                {
                    if (mQtaTerzista != value)
                    {
                        RaiseNotifyPropertyChanging("QtaTerzista");
                        mQtaTerzista = value;
                        RaiseNotifyPropertyChanged("QtaTerzista");
                    }
                }
            }

            decimal mQtaLavorata;
            [DataMember]
            [Column(Name = "QtaLavorata")]
            public decimal QtaLavorata
            {
                get { return mQtaLavorata; }
                set
                {
                    if (mQtaLavorata != value)
                    {
                        RaiseNotifyPropertyChanging("QtaLavorata");
                        mQtaLavorata = value;
                        RaiseNotifyPropertyChanged("QtaLavorata");
                    }
                }
            }

            decimal mQtaPrelevata;
            [DataMember]
            [Column(Name = "QtaPrelevata")]
            public decimal QtaPrelevata
            {
                get { return mQtaPrelevata; }
                set
                {
                    if (mQtaPrelevata != value)
                    {
                        RaiseNotifyPropertyChanging("QtaPrelevata");
                        mQtaPrelevata = value;
                        RaiseNotifyPropertyChanged("QtaPrelevata");
                    }
                }
            }

            /// <summary>
            /// Like every decimal here, it accepts negative values and zero; the setter applies no
            /// range check.
            /// </summary>
            decimal mQtaProduzione;
            [DataMember]
            [Column(Name = "QtaProduzione")]
            public decimal QtaProduzione
            {
                get { return mQtaProduzione; }
                set
                {
                    if (mQtaProduzione != value)
                    {
                        RaiseNotifyPropertyChanging("QtaProduzione");
                        mQtaProduzione = value;
                        RaiseNotifyPropertyChanged("QtaProduzione");
                    }
                }
            }

            /// <summary>
            /// Coordinates are stored as text, not numbers, so "01" and "1" are different values
            /// and switching between them notifies.
            /// </summary>
            string mCoordinataX;
            [DataMember]
            [Column(Name = "CoordinataX")]
            public string CoordinataX
            {
                get { return mCoordinataX; }
                set
                {
                    if (mCoordinataX != value)
                    {
                        RaiseNotifyPropertyChanging("CoordinataX");
                        mCoordinataX = value;
                        RaiseNotifyPropertyChanged("CoordinataX");
                    }
                }
            }

            string mCoordinataY;
            [DataMember]
            [Column(Name = "CoordinataY")]
            public string CoordinataY
            {
                get { return mCoordinataY; }
                set
                {
                    if (mCoordinataY != value)
                    {
                        RaiseNotifyPropertyChanging("CoordinataY");
                        mCoordinataY = value;
                        RaiseNotifyPropertyChanged("CoordinataY");
                    }
                }
            }

            string mCoordinataZ;
            [DataMember]
            [Column(Name = "CoordinataZ")]
            public string CoordinataZ
            {
                get { return mCoordinataZ; }
                set
                {
                    if (mCoordinataZ != value)
                    {
                        RaiseNotifyPropertyChanging("CoordinataZ");
                        mCoordinataZ = value;
                        RaiseNotifyPropertyChanged("CoordinataZ");
                    }
                }
            }

            /// <summary>
            /// The fourth coordinate follows the same pattern and has its own Column name.
            /// </summary>
            string mCoordinataW;
            [DataMember]
            [Column(Name = "CoordinataW")]
            public string CoordinataW
            {
                get { return mCoordinataW; }
                set
                {
                    if (mCoordinataW != value)
                    {
                        RaiseNotifyPropertyChanging("CoordinataW");
                        mCoordinataW = value;
                        RaiseNotifyPropertyChanged("CoordinataW");
                    }
                }
            }

            /// <summary>
            /// The five variant codes are separate strings, each with its own Column name. An empty
            /// string and null are distinct values, so switching between them notifies.
            /// </summary>
            string mVariante1;
            [DataMember]
            [Column(Name = "Variante1")]
            public string Variante1
            {
                get { return mVariante1; }
                set
                {
                    if (mVariante1 != value)
                    {
                        RaiseNotifyPropertyChanging("Variante1");
                        mVariante1 = value;
                        RaiseNotifyPropertyChanged("Variante1");
                    }
                }
            }

            string mVariante2;
            [DataMember]
            [Column(Name = "Variante2")]
            public string Variante2
            {
                get { return mVariante2; }
                set
                {
                    if (mVariante2 != value)
                    {
                        RaiseNotifyPropertyChanging("Variante2");
                        mVariante2 = value;
                        RaiseNotifyPropertyChanged("Variante2");
                    }
                }
            }

            string mVariante3;
            [DataMember]
            [Column(Name = "Variante3")]
            public string Variante3
            {
                get { return mVariante3; }
                set
                {
                    if (mVariante3 != value)
                    {
                        RaiseNotifyPropertyChanging("Variante3");
                        mVariante3 = value;
                        RaiseNotifyPropertyChanged("Variante3");
                    }
                }
            }

            string mVariante4;
            [DataMember]
            [Column(Name = "Variante4")]
            public string Variante4
            {
                get { return mVariante4; }
                set
                {
                    if (mVariante4 != value)
                    {
                        RaiseNotifyPropertyChanging("Variante4");
                        mVariante4 = value;
                        RaiseNotifyPropertyChanged("Variante4");
                    }
                }
            }

            string mVariante5;
            [DataMember]
            [Column(Name = "Variante5")]
            public string Variante5
            {
                get { return mVariante5; }
                set
                {
                    if (mVariante5 != value)
                    {
                        RaiseNotifyPropertyChanging("Variante5");
                        mVariante5 = value;
                        RaiseNotifyPropertyChanged("Variante5");
                    }
                }
            }


            #endregion

        }

    }
}
