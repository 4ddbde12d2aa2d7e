/*
 * Holds one document row as an entity that can be serialized and that reports its own changes.
 * Nearly every stored value sits in a private field behind a property. Its setter compares the new
 * value with the old one and, only when they differ, calls RaiseNotifyPropertyChanging, assigns
 * the field, then calls RaiseNotifyPropertyChanged; both methods are inherited from
 * AbstractUpdatableEntity. The setters of Quantita and FattoreConversione also call empty virtual
 * hooks after the change, so a derived row can recompute dependent quantities. Six virtual
 * auto-properties raise no notification and are left to derived classes. Three read-only flags at
 * the end combine the lot, serial-number and location settings.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Only members marked DataMember are serialized, under the short names given in Name (R1, R2,
    /// ...), and those names are the wire contract. Renaming a C# property is harmless, but
    /// changing a Name or the contract namespace breaks exchange with data written under the old
    /// ones. Every Name must stay unique within the class. Because no Order is set,
    /// DataContractSerializer writes these members in ordinal name order, not in declaration order:
    /// "R10" comes before "R2", since '1' sorts before '2'.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoBase : AbstractUpdatableEntity
    {
        #region Campi non persistiti

        /// <summary>
        /// Virtual auto-property with no backing field, so assigning it raises no notification
        /// unless a derived class overrides it. Its column name, IdDoc, differs from the property
        /// name, so anything matched by column name has to use IdDoc.
        /// </summary>
        [DataMember(Name = "R1")]
        [Column(Name = "IdDoc")]
        public virtual int IdDocumento { get; set; }

        /// <summary>
        /// Serialized as R2 but, unlike most neighbours, it carries no Column attribute. Until it
        /// is set it holds the zero value of TipoRigaDocumento.
        /// </summary>
        [DataMember(Name = "R2")]
        public virtual TipoRigaDocumento TipoRiga { get; set; }

        /// <summary>
        /// Backing field for IdRiga; it is 0 until first assigned.
        /// </summary>
        private int mIdRiga;

        [DataMember(Name = "R3")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // The equality guard means that assigning the current value again raises neither
                // notification, so listeners see only real changes. Changing fires before the
                // field is written, so a handler that reads IdRiga at that moment still gets the
                // old value. Changed fires after the write, when the property already returns the
                // new one. Every guarded setter in this class follows the same order.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Virtual and without notification, unlike IdRiga. This class keeps the two integers
        /// independent: setting one never changes the other.
        /// </summary>
        [DataMember(Name = "R4")]
        public virtual int NumeroRiga { get; set; }

        private string mArticolo;
        [DataMember(Name = "R5")]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // For strings, != compares content. Assigning a different string instance with the
                // same characters therefore raises nothing. Going from null to "" counts as a
                // change and does notify, and so does going back.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Backing field for Descrizione; it is null until assigned.
        /// </summary>
        private string mDescrizione;
        [DataMember(Name = "R6")]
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

        #endregion Campi non persistiti

        #region ERM40010001

        // IMPORTANTE: Questi campi per far funzionare o devono essere calcolati all'interno della classe oppure lo sviluppatore deve preocuparsi di popolarli almeno all'avvio di un documento

        private bool mIsRigaDiMagazzino;

        // Cambiando articolo la riga potrebbe essere di magazzino o no; in teoria se non è importata da un altro schema avrebbe dovuto essere già true/false in base al tipo articolo
        [DataMember(Name = "RO43")]
        [Column(Name = "IsRigaDiMagazzino")]
        public bool IsRigaDiMagazzino
        {
            get { return mIsRigaDiMagazzino; }
            set
            {
                // The setter of Articolo never touches this flag. Changing the article therefore
                // leaves IsRigaDiMagazzino as it was until a caller sets it too.
                if (mIsRigaDiMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("IsRigaDiMagazzino");
                    mIsRigaDiMagazzino = value;
                    RaiseNotifyPropertyChanged("IsRigaDiMagazzino");
                }
            }
        }

        /// <summary>
        /// The 1 and 2 suffixes form two parallel sets. Causale1 and Deposito1 go with the
        /// Causale1_ and Deposito1_ flags further down, and Causale2 and Deposito2 with the
        /// Causale2_ and Deposito2_ flags. No setter links a code to its flags, so changing a code
        /// leaves its flags unchanged.
        /// </summary>
        private string mCausale1;

        [DataMember(Name = "R7")]
        [Column(Name = "CodCausale1")]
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
        /// Backing field for Deposito1, column CodDep1; it is null until assigned.
        /// </summary>
        private string mDeposito1;

        [DataMember(Name = "R8")]
        [Column(Name = "CodDep1")]
        public string Deposito1
        {
            get { return mDeposito1; }
            set
            {
                if (mDeposito1 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1");
                    mDeposito1 = value;
                    RaiseNotifyPropertyChanged("Deposito1");
                }
            }
        }

        /// <summary>
        /// Backing field for Causale2, the second code of the parallel set; it is null until
        /// assigned.
        /// </summary>
        private string mCausale2;

        [DataMember(Name = "R9")]
        [Column(Name = "CodCausale2")]
        public string Causale2
        {
            get { return mCausale2; }
            set
            {
                if (mCausale2 != value)
                {
                    RaiseNotifyPropertyChanging("Causale2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("Causale2");
                }
            }
        }

        /// <summary>
        /// Backing field for Deposito2, column CodDep2; it is null until assigned.
        /// </summary>
        private string mDeposito2;

        [DataMember(Name = "R10")]
        [Column(Name = "CodDep2")]
        public string Deposito2
        {
            get { return mDeposito2; }
            set
            {
                if (mDeposito2 != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }

        /// <summary>
        /// Backing field for FattoreConversione; it starts at 0m.
        /// </summary>
        private decimal mFattoreConversione;

        [DataMember(Name = "R11")]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                // Decimal equality ignores scale, so assigning 2.50m over a stored 2.5m counts as
                // equal. The whole block is then skipped, hook included, and the stored value
                // keeps scale 2.5. On a real change the hook runs after
                // RaiseNotifyPropertyChanged, so an override already reads the new factor. Any
                // properties the override sets raise their own notifications nested inside this
                // setter.
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");

                    NotificaAggiornamentoQuantitaNonFatturataBase(); // Aggiorna la quantità non fatturata che dipende dal fattore di conversione
                }
            }
        }

        /// <summary>
        /// Backing field for the variable-factor flag; it is false by default.
        /// </summary>
        private bool mFattoreConversioneVariabile;

        [DataMember(Name = "R12")]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get { return mFattoreConversioneVariabile; }
            set
            {
                // Toggling this flag does not call NotificaAggiornamentoQuantitaNonFatturataBase;
                // only a change to the FattoreConversione value itself does.
                if (mFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    mFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// Virtual auto-property with no Column attribute and no notification. Nothing in this
        /// class recomputes it when Quantita, FattoreConversione or the discounts change.
        /// </summary>
        [DataMember(Name = "R13")]
        public virtual decimal ValoreUnitario { get; set; }

        /// <summary>
        /// Backing field for UnitaMisura, column CodUnMis.
        /// </summary>
        private string mUnitaMisura;

        [DataMember(Name = "R14")]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // Changing the unit of measure does not update FattoreConversione, QuantitaBase or
                // UnitaMisuraBase, and calls neither hook.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Backing field for Quantita; it starts at 0m.
        /// </summary>
        private decimal mQuantita;

        [DataMember(Name = "R15")]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                // On a real change this setter calls NotificaAggiornamentoQuantitaNetta, not the
                // hook used by FattoreConversione. In this class QuantitaBase is not recomputed:
                // moving Quantita from 10 to 12 leaves QuantitaBase at its old value unless an
                // override of the hook updates it. As with the factor, 12.0m over a stored 12m is
                // equal and does nothing.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");

                    NotificaAggiornamentoQuantitaNetta(); // Aggiorna la quantità netta non fatturata che dipende dalla quantità
                }
            }
        }

        /// <summary>
        /// Empty here, so calling it has no effect in the base class. Its only caller in this class
        /// is the setter of Quantita, after a real change and after both notifications. Overrides
        /// need not call the base version.
        /// </summary>
        protected virtual void NotificaAggiornamentoQuantitaNetta()
        {

        }

        /// <summary>
        /// Empty here. Its only caller in this class is the setter of FattoreConversione, after a
        /// real change. An override runs while that setter is still on the stack.
        /// </summary>
        protected virtual void NotificaAggiornamentoQuantitaNonFatturataBase()
        {

        }

        /// <summary>
        /// Backing field for QuantitaBase, column QtaBase.
        /// </summary>
        private decimal mQuantitaBase;

        [DataMember(Name = "R16")]
        [Column(Name = "QtaBase")]
        public decimal QuantitaBase
        {
            get { return mQuantitaBase; }
            set
            {
                // Setting QuantitaBase triggers neither hook and does not change Quantita or
                // FattoreConversione.
                if (mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaBase");
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }

        /// <summary>
        /// Backing field for Sconto1, column PercSconto1.
        /// </summary>
        private decimal mSconto1;

        [DataMember(Name = "R17")]
        [Column(Name = "PercSconto1")]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                // Sconto1 to Sconto4 are stored independently. No setter here combines them into
                // ImportoSconto, ScontoAValore or ValoreUnitario, which are virtual
                // auto-properties left to derived code.
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        /// <summary>
        /// Backing field for Sconto2, column PercSconto2; it is 0m until assigned.
        /// </summary>
        private decimal mSconto2;

        [DataMember(Name = "R18")]
        [Column(Name = "PercSconto2")]
        public decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                // Like Sconto1, this setter accepts any decimal, negative values included, with no
                // range check.
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        /// <summary>
        /// Backing field for Sconto3, column PercSconto3.
        /// </summary>
        private decimal mSconto3;

        [DataMember(Name = "R19")]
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

        /// <summary>
        /// Backing field for Sconto4, column PercSconto4.
        /// </summary>
        private decimal mSconto4;

        [DataMember(Name = "R20")]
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

        /// <summary>
        /// Virtual auto-property with no Column attribute and no notification; this class never
        /// assigns it.
        /// </summary>
        [DataMember(Name = "R21")]
        public virtual decimal ImportoSconto { get; set; }

        /// <summary>
        /// Backing field for UnitaMisuraBase, column CodUnMisBase.
        /// </summary>
        private string mUnitaMisuraBase;

        [DataMember(Name = "R22")]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                // Independent of UnitaMisura. The two units can be set to the same or to different
                // codes, and neither change touches FattoreConversione.
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Backing field for the first set's deposit-to-deposit flag; its column name is shortened
        /// to Causale1_MovDaDepADep.
        /// </summary>
        private bool mCausale1_MovimentoDaDepositoADeposito;

        [DataMember(Name = "R23")]
        [Column(Name = "Causale1_MovDaDepADep")]
        public bool Causale1_MovimentoDaDepositoADeposito
        {
            get { return mCausale1_MovimentoDaDepositoADeposito; }
            set
            {
                if (mCausale1_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("Causale1_MovimentoDaDepositoADeposito");
                    mCausale1_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("Causale1_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Backing field typed by the Segno enum; until set it holds that enum's zero value.
        /// </summary>
        private Segno mCausale1_FlagQtaDisponibile;

        [DataMember(Name = "R24")]
        [Column(Name = "Causale1_FlagQtaDisponibile")]
        public Segno Causale1_FlagQtaDisponibile
        {
            get { return mCausale1_FlagQtaDisponibile; }
            set
            {
                if (mCausale1_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Causale1_FlagQtaDisponibile");
                    mCausale1_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("Causale1_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// Backing field for the second set's counterpart of Causale1_FlagQtaDisponibile,
        /// serialized as R25.
        /// </summary>
        private Segno mCausale2_FlagQtaDisponibile;

        [DataMember(Name = "R25")]
        [Column(Name = "Causale2_FlagQtaDisponibile")]
        public Segno Causale2_FlagQtaDisponibile
        {
            get { return mCausale2_FlagQtaDisponibile; }
            set
            {
                if (mCausale2_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("Causale2_FlagQtaDisponibile");
                    mCausale2_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("Causale2_FlagQtaDisponibile");
                }
            }
        }

        /// <summary>
        /// Backing field for the second set's deposit-to-deposit flag, column
        /// Causale2_MovDaDepADep.
        /// </summary>
        private bool mCausale2_MovimentoDaDepositoADeposito;

        [DataMember(Name = "R26")]
        [Column(Name = "Causale2_MovDaDepADep")]
        public bool Causale2_MovimentoDaDepositoADeposito
        {
            get { return mCausale2_MovimentoDaDepositoADeposito; }
            set
            {
                if (mCausale2_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("Causale2_MovimentoDaDepositoADeposito");
                    mCausale2_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("Causale2_MovimentoDaDepositoADeposito");
                }
            }
        }

        /// <summary>
        /// Backing field for the first deposit's location flag. It is one of the two inputs of
        /// GestisceUbicazioni.
        /// </summary>
        private bool mDeposito1_GestisceUbicazioni;

        [DataMember(Name = "R27")]
        [Column(Name = "Deposito1_GestisceUbicazioni")]
        public bool Deposito1_GestisceUbicazioni
        {
            get { return mDeposito1_GestisceUbicazioni; }
            set
            {
                // The Changed notification names only Deposito1_GestisceUbicazioni. Listeners
                // bound to GestisceUbicazioni or GestitoDettagliOrUbicazioni get no event from
                // this class when this flag flips.
                if (mDeposito1_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1_GestisceUbicazioni");
                    mDeposito1_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito1_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Backing field typed short; it defaults to 0.
        /// </summary>
        private short mDeposito1_NumeroCoordinate;

        [DataMember(Name = "R28")]
        [Column(Name = "Deposito1_NumeroCoordinate")]
        public short Deposito1_NumeroCoordinate
        {
            get { return mDeposito1_NumeroCoordinate; }
            set
            {
                // No range check: any short, 0 and negative values included, is stored. The value
                // is not compared with Deposito1_GestisceUbicazioni.
                if (mDeposito1_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1_NumeroCoordinate");
                    mDeposito1_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito1_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// Backing field for the first deposit's optional-locations flag.
        /// </summary>
        private bool mDeposito1_UbicazioniFacoltative;

        [DataMember(Name = "R29")]
        [Column(Name = "Deposito1_UbicazioniFacoltative")]
        public bool Deposito1_UbicazioniFacoltative
        {
            get { return mDeposito1_UbicazioniFacoltative; }
            set
            {
                // Independent of Deposito1_GestisceUbicazioni, so this flag can be true while that
                // one is false. No setter here keeps the two consistent.
                if (mDeposito1_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1_UbicazioniFacoltative");
                    mDeposito1_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito1_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// Backing field for the second deposit's location flag, the other input of
        /// GestisceUbicazioni.
        /// </summary>
        private bool mDeposito2_GestisceUbicazioni;

        [DataMember(Name = "R30")]
        [Column(Name = "Deposito2_GestisceUbicazioni")]
        public bool Deposito2_GestisceUbicazioni
        {
            get { return mDeposito2_GestisceUbicazioni; }
            set
            {
                if (mDeposito2_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2_GestisceUbicazioni");
                    mDeposito2_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito2_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Backing field for the second deposit's coordinate count. Like the first deposit's, it is
        /// a short with no range check.
        /// </summary>
        private short mDeposito2_NumeroCoordinate;

        [DataMember(Name = "R31")]
        [Column(Name = "Deposito2_NumeroCoordinate")]
        public short Deposito2_NumeroCoordinate
        {
            get { return mDeposito2_NumeroCoordinate; }
            set
            {
                if (mDeposito2_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2_NumeroCoordinate");
                    mDeposito2_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito2_NumeroCoordinate");
                }
            }
        }

        /// <summary>
        /// Backing field for the second deposit's optional-locations flag, independent of
        /// Deposito2_GestisceUbicazioni.
        /// </summary>
        private bool mDeposito2_UbicazioniFacoltative;

        [DataMember(Name = "R32")]
        [Column(Name = "Deposito2_UbicazioniFacoltative")]
        public bool Deposito2_UbicazioniFacoltative
        {
            get { return mDeposito2_UbicazioniFacoltative; }
            set
            {
                if (mDeposito2_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2_UbicazioniFacoltative");
                    mDeposito2_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito2_UbicazioniFacoltative");
                }
            }
        }

        /// <summary>
        /// Backing field typed TipoDepositoQualita; it holds the enum's zero value until set.
        /// </summary>
        private TipoDepositoQualita mDeposito1_TipoDepositoQualita;

        /// <summary>
        /// Serialized as R67 and R68, names that sit after R66 although they are declared earlier.
        /// Only uniqueness of a Name matters, not where it is declared.
        /// </summary>
        [DataMember(Name = "R67")]
        [Column(Name = "Deposito1_TipoDepositoQualita")]
        public TipoDepositoQualita Deposito1_TipoDepositoQualita
        {
            get { return mDeposito1_TipoDepositoQualita; }
            set
            {
                if (mDeposito1_TipoDepositoQualita != value)
                {
                    RaiseNotifyPropertyChanging("Deposito1_TipoDepositoQualita");
                    mDeposito1_TipoDepositoQualita = value;
                    RaiseNotifyPropertyChanged("Deposito1_TipoDepositoQualita");
                }
            }
        }

        /// <summary>
        /// Backing field for the second deposit's quality type, parallel to the first.
        /// </summary>
        private TipoDepositoQualita mDeposito2_TipoDepositoQualita;

        [DataMember(Name = "R68")]
        [Column(Name = "Deposito2_TipoDepositoQualita")]
        public TipoDepositoQualita Deposito2_TipoDepositoQualita
        {
            get { return mDeposito2_TipoDepositoQualita; }
            set
            {
                if (mDeposito2_TipoDepositoQualita != value)
                {
                    RaiseNotifyPropertyChanging("Deposito2_TipoDepositoQualita");
                    mDeposito2_TipoDepositoQualita = value;
                    RaiseNotifyPropertyChanged("Deposito2_TipoDepositoQualita");
                }
            }
        }

        #endregion ERM40010001

        #region ERM40010002

        // IMPORTANTE: Questi campi per far funzionare o devono essere calcolati all'interno della classe oppure lo sviluppatore deve preocuparsi di popolarli almeno all'avvio di un documento

        private bool mGestitoLotti;

        /// <summary>
        /// One of the two inputs of GestitoDettagli. Its setter raises a notification only for
        /// GestitoLotti, not for the computed flags.
        /// </summary>
        [DataMember(Name = "R33")]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                // Flipping this flag leaves the other lot settings untouched. For example,
                // LottiAutomatici can stay true after GestitoLotti becomes false.
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// Backing field for LottiAutomatici.
        /// </summary>
        private bool mLottiAutomatici;

        [DataMember(Name = "R34")]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        /// <summary>
        /// Backing field for LottiCaricoAutomatico, column LottiCaricoAutomatico.
        /// </summary>
        private bool mLottiCaricoAutomatico;

        [DataMember(Name = "R35")]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Backing field for LottiScaricoAutomatico. It is stored separately from the carico flag,
        /// and the two can hold any combination.
        /// </summary>
        private bool mLottiScaricoAutomatico;

        [DataMember(Name = "R36")]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Backing field for GeneraCodiceLottoPreSalvataggio.
        /// </summary>
        private bool mGeneraCodiceLottoPreSalvataggio;

        [DataMember(Name = "R37")]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Backing field for ClasseNumerazioneLotti, column CodClasseNumerazioneLotti. It is null
        /// until assigned, and no setter here checks it against GestitoLotti.
        /// </summary>
        private string mClasseNumerazioneLotti;

        [DataMember(Name = "R38")]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// Backing field for the production article type.
        /// </summary>
        private TipoArticoloProduzione mTipoArticoloProduzione;

        /// <summary>
        /// The property has the same name as its enum type. Inside this class,
        /// TipoArticoloProduzione means the property or the type depending on context, so member
        /// access such as TipoArticoloProduzione.X resolves against the type when X is an enum
        /// member.
        /// </summary>
        [DataMember(Name = "R39")]
        [Column(Name = "TipoArticoloProduzione")]
        public TipoArticoloProduzione TipoArticoloProduzione
        {
            get { return mTipoArticoloProduzione; }
            set
            {
                if (mTipoArticoloProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    mTipoArticoloProduzione = value;
                    RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        /// <summary>
        /// The other input of GestitoDettagli, the serial-number counterpart of GestitoLotti, with
        /// the same single-name notification.
        /// </summary>
        private bool mGestitoMatricole;

        [DataMember(Name = "R40")]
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

        /// <summary>
        /// Backing field for MatricoleAutomatiche. It mirrors LottiAutomatici for serial numbers
        /// and is likewise not tied to GestitoMatricole by any setter.
        /// </summary>
        private bool mMatricoleAutomatiche;

        [DataMember(Name = "R41")]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        /// <summary>
        /// Backing field for MatricoleCaricoAutomatico.
        /// </summary>
        private bool mMatricoleCaricoAutomatico;

        [DataMember(Name = "R42")]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Backing field for MatricoleScaricoAutomatico; it is independent of the carico flag.
        /// </summary>
        private bool mMatricoleScaricoAutomatico;

        [DataMember(Name = "R43")]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        /// <summary>
        /// Backing field for GeneraCodiceMatricolaPreSalvataggio.
        /// </summary>
        private bool mGeneraCodiceMatricolaPreSalvataggio;

        [DataMember(Name = "R44")]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        /// <summary>
        /// Backing field for ClasseNumerazioneMatricole, column CodClasseNumerazioneMatricole.
        /// </summary>
        private string mClasseNumerazioneMatricole;

        [DataMember(Name = "R45")]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        /// <summary>
        /// Backing field for MatricolaEsterna, serialized as R63.
        /// </summary>
        private bool mMatricolaEsterna;

        [DataMember(Name = "R63")]
        [Column(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// Backing field for MatricolaEsternaObbligatoria, R64. No setter ties it to
        /// MatricolaEsterna, so it can be true while that flag is false.
        /// </summary>
        private bool mMatricolaEsternaObbligatoria;

        [DataMember(Name = "R64")]
        [Column(Name = "MatricolaEsternaObbligatoria")]
        public bool MatricolaEsternaObbligatoria
        {
            get { return mMatricolaEsternaObbligatoria; }
            set
            {
                if (mMatricolaEsternaObbligatoria != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsternaObbligatoria");
                    mMatricolaEsternaObbligatoria = value;
                    RaiseNotifyPropertyChanged("MatricolaEsternaObbligatoria");
                }
            }
        }

        /// <summary>
        /// Backing field for IdListino; it is 0 until assigned.
        /// </summary>
        private int mIdListino;

        [DataMember(Name = "R46")]
        [Column(Name = "IdListino")]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                // Changing IdListino does not update DescrizioneListino or TipoListino. Callers
                // that switch the identifier must set those as well.
                if (mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Backing field for IdPromozione; it is 0 until assigned and independent of IdListino.
        /// </summary>
        private int mIdPromozione;

        [DataMember(Name = "R47")]
        [Column(Name = "IdPromozione")]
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

        /// <summary>
        /// Backing field for DescrizioneListino. It is stored and serialized on its own, not looked
        /// up from IdListino.
        /// </summary>
        private string mDescrizioneListino;

        [DataMember(Name = "R48")]
        [Column(Name = "DescrizioneListino")]
        public string DescrizioneListino
        {
            get { return mDescrizioneListino; }
            set
            {
                if (mDescrizioneListino != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }

        /// <summary>
        /// Backing field for TipoListino.
        /// </summary>
        private TipoListino mTipoListino;

        /// <summary>
        /// Same name for property and enum type, as with TipoArticoloProduzione, so the same
        /// resolution rule applies inside this class.
        /// </summary>
        [DataMember(Name = "R49")]
        [Column(Name = "TipoListino")]
        public TipoListino TipoListino
        {
            get { return mTipoListino; }
            set
            {
                if (mTipoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        /// <summary>
        /// Backing field for RigaCollegata; it is 0 until assigned.
        /// </summary>
        private int mRigaCollegata;

        // Campo "RawId" di MergedRigheAssociazioni
        [DataMember(Name = "R51")]
        [Column(Name = "LinkCodArtPadre")]
        public int RigaCollegata
        {
            get { return mRigaCollegata; }
            set
            {
                // Its column is named LinkCodArtPadre, not after the property, so mappings by
                // column name must use that name.
                if (mRigaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("RigaCollegata");
                    mRigaCollegata = value;
                    RaiseNotifyPropertyChanged("RigaCollegata");
                }
            }
        }

        /// <summary>
        /// Backing field for RigaChiusa, column RigaChiusa.
        /// </summary>
        private bool mRigaChiusa;

        [DataMember(Name = "R52")]
        [Column(Name = "RigaChiusa")]
        [NoTemplate]
        public bool RigaChiusa
        {
            get { return mRigaChiusa; }
            set
            {
                // RigaChiusa and RigaChiusaManuale are two separate stored flags, and neither
                // setter reads or writes the other.
                if (mRigaChiusa != value)
                {
                    RaiseNotifyPropertyChanging("RigaChiusa");
                    mRigaChiusa = value;
                    RaiseNotifyPropertyChanged("RigaChiusa");
                }
            }
        }

        /// <summary>
        /// Backing field for RigaChiusaManuale, whose column is named Chiusa.
        /// </summary>
        private bool mRigaChiusaManuale;

        [DataMember(Name = "R65")]
        [Column(Name = "Chiusa")]
        [NoTemplate] // Aggiunto per evitare di avere documenti con dati non coerenti: se la proprietà della template è vuota il campo verrà impostato a false! Ma in effetti non è detto che si voglia mantenerlo coerente; il valore può essere utile quando si salva il documento!
        public bool RigaChiusaManuale
        {
            get { return mRigaChiusaManuale; }
            set
            {
                if (mRigaChiusaManuale != value)
                {
                    RaiseNotifyPropertyChanging("RigaChiusaManuale");
                    mRigaChiusaManuale = value;
                    RaiseNotifyPropertyChanged("RigaChiusaManuale");
                }
            }
        }

        /// <summary>
        /// Backing field for IsDistintaBase.
        /// </summary>
        private bool mIsDistintaBase;

        [DataMember(Name = "R53")]
        [Column(Name = "IsDistintaBase")]
        public bool IsDistintaBase
        {
            get { return mIsDistintaBase; }
            set
            {
                // TipoDistinta is kept separately and is not reset when this flag turns false.
                if (mIsDistintaBase != value)
                {
                    RaiseNotifyPropertyChanging("IsDistintaBase");
                    mIsDistintaBase = value;
                    RaiseNotifyPropertyChanged("IsDistintaBase");
                }
            }
        }

        /// <summary>
        /// Backing field typed TipoDistintaBase; it holds the enum's zero value until set.
        /// </summary>
        private TipoDistintaBase mTipoDistinta;

        [DataMember(Name = "R54")]
        [Column(Name = "TipoDistinta")]
        public TipoDistintaBase TipoDistinta
        {
            get { return mTipoDistinta; }
            set
            {
                if (mTipoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("TipoDistinta");
                    mTipoDistinta = value;
                    RaiseNotifyPropertyChanged("TipoDistinta");
                }
            }
        }

        /// <summary>
        /// Backing field for RigaImportata, serialized as R55.
        /// </summary>
        private bool mRigaImportata;

        [NoTemplate] // La proprietà viene salvata, ciò mi serve per tener traccia se una riga è da importare o no, solo che il suo valore dipende da condizioni a run-time
        [DataMember(Name = "R55")]
        [Column(Name = "RigaImportata")]
        public bool RigaImportata
        {
            get { return mRigaImportata; }
            set
            {
                if (mRigaImportata != value)
                {
                    RaiseNotifyPropertyChanging("RigaImportata");
                    mRigaImportata = value;
                    RaiseNotifyPropertyChanged("RigaImportata");
                }
            }
        }

        /// <summary>
        /// Backing field for GestitoVarianti.
        /// </summary>
        private bool mGestitoVarianti;

        [DataMember(Name = "R56")]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                // NumeroVarianti is not adjusted here. It keeps its value, 0 by default, whether
                // this flag is true or false.
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// Backing field typed short, column NrVarianti, with no range check.
        /// </summary>
        private short mNumeroVarianti;

        [DataMember(Name = "R57")]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// Backing field for CategoriaMerceologica.
        /// </summary>
        private string mCategoriaMerceologica;

        [DataMember(Name = "R58")]
        [Column(Name = "CategoriaMerceologica")]
        public string CategoriaMerceologica
        {
            get { return mCategoriaMerceologica; }
            set
            {
                if (mCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        /// <summary>
        /// Virtual auto-property with no Column attribute and no notification. Nothing in this
        /// class links it to Sconto1 to Sconto4 or to ImportoSconto.
        /// </summary>
        [DataMember(Name = "R59")]
        public virtual decimal ScontoAValore { get; set; }

        /// <summary>
        /// Backing field for ElementoDiKit.
        /// </summary>
        private bool mElementoDiKit;

        [DataMember(Name = "R60")]
        [Column(Name = "ElementoDiKit")]
        public bool ElementoDiKit
        {
            get { return mElementoDiKit; }
            set
            {
                // No setter excludes the other flag, so a row can be marked both ElementoDiKit and
                // ElementoDiBundle.
                if (mElementoDiKit != value)
                {
                    RaiseNotifyPropertyChanging("ElementoDiKit");
                    mElementoDiKit = value;
                    RaiseNotifyPropertyChanged("ElementoDiKit");
                }
            }
        }

        /// <summary>
        /// Backing field for ElementoDiBundle, R61.
        /// </summary>
        private bool mElementoDiBundle;

        [DataMember(Name = "R61")]
        [Column(Name = "ElementoDiBundle")]
        public bool ElementoDiBundle
        {
            get { return mElementoDiBundle; }
            set
            {
                if (mElementoDiBundle != value)
                {
                    RaiseNotifyPropertyChanging("ElementoDiBundle");
                    mElementoDiBundle = value;
                    RaiseNotifyPropertyChanged("ElementoDiBundle");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: assigning it raises no change notification. It is not virtual, so a
        /// derived class cannot add notification by overriding it. It has no Causale2 counterpart
        /// here.
        /// </summary>
        [DataMember(Name = "R62")]
        [Column(Name = "Causale1_MovimentoAValore")]
        public bool Causale1_MovimentoAValore { get; set; }

        /// <summary>
        /// Backing field for IdClasseCollaudo; it is 0 until assigned.
        /// </summary>
        private int mIdClasseCollaudo;

        [DataMember(Name = "R66")]
        [Column(Name = "IdClasseCollaudo")]
        public int IdClasseCollaudo
        {
            get { return mIdClasseCollaudo; }
            set
            {
                if (mIdClasseCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("IdClasseCollaudo");
                    mIdClasseCollaudo = value;
                    RaiseNotifyPropertyChanged("IdClasseCollaudo");
                }
            }
        }

        #endregion ERM40010002

        // Utility per determinare se una riga necessita di gestire i dettagli
        public bool GestitoDettagli => GestitoLotti || GestitoMatricole;

        /// <summary>
        /// Recomputed on every read from the two deposit flags, for example
        /// Deposito1_GestisceUbicazioni false and Deposito2_GestisceUbicazioni true gives true. It
        /// has no DataMember or Column attribute, so it is neither serialized nor mapped, and no
        /// notification announces its changes.
        /// </summary>
        public bool GestisceUbicazioni => Deposito1_GestisceUbicazioni || Deposito2_GestisceUbicazioni;

        /// <summary>
        /// True when any of GestitoLotti, GestitoMatricole, Deposito1_GestisceUbicazioni or
        /// Deposito2_GestisceUbicazioni is true, and false only when all four are false. The ||
        /// short-circuits, so GestisceUbicazioni is not read once GestitoDettagli is true. Like the
        /// other computed flags, it raises no notification and is not serialized.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni => GestitoDettagli || GestisceUbicazioni;

        /// <summary>
        /// DataMember without a Name, so it is serialized under its property name. Renaming this
        /// property changes its wire name, unlike the members above. It has no Column attribute.
        /// </summary>
        [DataMember]
        public bool DettaglioFittizio { get; set; }

        /// <summary>
        /// Sets nothing, so every field starts at its default: 0, 0m, false, null or the enum's
        /// zero value. DataContractSerializer does not run constructors when deserializing, so
        /// setup placed here would not reach deserialized rows. It assigns the data members through
        /// their setters, so non-default values arriving in serialized data raise notifications
        /// and, for Quantita and FattoreConversione, call the hooks.
        /// </summary>
        public RigaDocumentoBase()
        {
        }
    }
}
