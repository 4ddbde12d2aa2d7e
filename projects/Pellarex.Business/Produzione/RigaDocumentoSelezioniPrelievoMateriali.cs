/******************************************************************************
 * Classe:         RigaDocumentoSelezioniPrelievoMateriali
 * Descrizione:    Classe che descrive l'entità Riga Documento 
 *                 delle Selezioni per il prelievo dei Materiali
 * 
 * Namespace:      Pellarex.Produzione
 * 
 * Parentela:      AbstractEntity
 ******************************************************************************/
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Row of the material-withdrawal selection, built on AbstractTempTableItem and marked as a
    /// data contract. Each stored value is a property carrying both DataMember and Column, and each
    /// of those setters follows one shape: compare with the backing field, then raise the changing
    /// notification, assign, and raise the changed notification. The four computed properties at
    /// the end carry neither attribute. DataContractSerializer therefore leaves them out, and they
    /// are worked out again from the stored flags and quantities on every read.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/entity")]
    public class RigaDocumentoSelezioniPrelievoMateriali : AbstractTempTableItem
    {
      /*backing fields*/

        int mIdDocumento;
        /// <summary>
        /// No backing field has an initializer, so a new row starts at the type defaults until its
        /// setters are called: 0 for the int, short and decimal fields, false for the bools, null
        /// for the strings, DateTime.MinValue for the date and the zero value of each enum.
        /// </summary>
        int mNrRiga;
        /// <summary>
        /// Holds the enum behind the TipoFiglio property, which is mapped to the column named
        /// TipoRiga. Field, property and column carry three different names here, so a search by
        /// any one name finds only part of the mapping.
        /// </summary>
        TipoRigaLegameDistintaBase mTipoFiglio;
        int mIdRiga;
        int mSequenza;
        string mNumeroDocumento;
        /// <summary>
        /// Holds the value exposed as DataRegistrazione. The Column attribute on that property maps
        /// it to DataDocumento, not to a column named after the field.
        /// </summary>
        DateTime mDataRegistrazione;
        string mArticolo;
        string mDescrizione;
        string mUnitaMisura;
        string mUnitaMisuraBase;
        /// <summary>
        /// Decimal factor paired with the two unit-of-measure codes above.
        /// FattoreConversioneVariabile sits beside it as a flag. No code in this class converts a
        /// quantity with it; it is only stored and exposed.
        /// </summary>
        decimal mFattoreConversione;
        bool mFattoreConversioneVariabile;
        decimal mCostoUnitario;
        string mDeposito;
        /// <summary>
        /// The three Deposito_ fields describe the main warehouse held in mDeposito. Of these, only
        /// the location flag is read by the computed properties at the end of the class.
        /// </summary>
        bool mDeposito_GestisceUbicazioni;
        short mDeposito_NumeroCoordinate;
        bool mDeposito_UbicazioniFacoltative;
        string mDepositoWIP;
        /// <summary>
        /// Mirrors the main-warehouse trio for the WIP warehouse. None of these three WIP fields is
        /// read by GestisceUbicazioni, which looks only at the main warehouse flag.
        /// </summary>
        bool mDepositoWIP_GestisceUbicazioni;
        short mDepositoWIP_NumeroCoordinate;
        bool mDepositoWIP_UbicazioniFacoltative;
        string mCausale;
        /// <summary>
        /// The two Segno fields go with their reason codes, one for the main movement and one for
        /// the WIP movement. Each is set through its own property and raises its own notifications,
        /// independent of the code it accompanies.
        /// </summary>
        Segno mCausale_FlagQtaDisponibile;
        bool mCausale_MovDaDepADep;
        string mCausaleWIP;
        Segno mCausaleWIP_FlagQtaDisponibile;
        bool mCausaleWIP_MovDaDepADep;
        int mLinkCodArtPadre;
        /// <summary>
        /// Uses the short Qta prefix, while the WIP quantity fields below spell out Quantita. The
        /// public property is QuantitaRichiesta in both cases, so the field name is not a reliable
        /// guide to the property name.
        /// </summary>
        decimal mQtaRichiesta;
        decimal mQtaDisponibile;
        decimal mQtaDisponibileResiduo;
        decimal mQuantitaDisponibileWIP;
        decimal mQuantitaDisponibileResiduoWIP;
        /// <summary>
        /// QuantitaEvadibileWIP is the only quantity the class itself reads.
        /// QtaUtilizzataWIPDaVerificare tests it for being greater than zero. The other quantities
        /// are stored and exposed without any check between them.
        /// </summary>
        decimal mQuantitaEvadibile;
        decimal mQuantitaEvadibileWIP;
        decimal mQuantitaNonEvadibile;
        decimal mValoreUnitario;
        TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
        /// <summary>
        /// The lot flags and the serial-number flags further down feed GestitoDettagli only through
        /// GestitoLotti and GestitoMatricole. The automatic, pre-save and numbering-class values
        /// are stored but not read anywhere in this class.
        /// </summary>
        bool mGestitoLotti;
        bool mLottiAutomatici;
        bool mLottiCaricoAutomatico;
        bool mGeneraCodiceLottoPreSalvataggio;
        bool mLottiScaricoAutomatico;
        string mClasseNumerazioneLotti;
        bool mGestitoMatricole;
        bool mMatricoleAutomatiche;
        bool mGeneraCodiceMatricolaPreSalvataggio;
        bool mMatricoleCaricoAutomatico;
        bool mMatricoleScaricoAutomatico;
        string mClasseNumerazioneMatricole;
        bool mGestitoVarianti;
        short mNumeroVarianti;
        bool mNoMagazzino;
        string mCausaleCommessa;
        string mCommessa;
        string mSottoCommessa;
        string mContoAnalitico;
        /// <summary>
        /// Read by QtaUtilizzataWIPDaVerificare. Setting it to true forces that property to false,
        /// whatever the WIP quantity and the detail flags hold.
        /// </summary>
        bool mRigaVerificata;

      /*properties*/

        [DataMember(), Column(Name = "IdDoc")]
        public int IdDocumento
        {
          // Getters return the backing field directly: no lazy load, no conversion and no
          // notification on read.
          get { return this.mIdDocumento; }
          set
          {
            // Equality guard. Assigning the value already held raises neither notification and
            // leaves the field untouched. Writing IdDocumento = 7 twice produces one
            // changing/changed pair, not two.
            if (this.mIdDocumento != value)
            {
              // The order is kept on purpose. Handlers of the changing notification still read the
              // old value through the getter, and handlers of the changed notification read the
              // new one. Moving the assignment before the first call would hide the old value from
              // them.
              this.RaiseNotifyPropertyChanging("IdDocumento");
              this.mIdDocumento = value;
              this.RaiseNotifyPropertyChanged("IdDocumento");
            }
          }
        }

        /// <summary>
        /// From here on, each property repeats the guard-and-notify setter shape. The string passed
        /// to the notifications is the property name, not the Column name. A renamed property needs
        /// its literals updated by hand, or listeners will receive a name that no longer exists.
        /// </summary>
        [DataMember(), Column(Name = "NrRiga")]
        public int NrRiga
        {
          get { return this.mNrRiga; }
          set
          {
            if (this.mNrRiga != value)
            {
              this.RaiseNotifyPropertyChanging("NrRiga");
              this.mNrRiga = value;
              this.RaiseNotifyPropertyChanged("NrRiga");
            }
          }
        }

        /// <summary>
        /// The guard compares enum values, so assigning the same underlying value that is already
        /// stored raises no notification, even when that value has no named member.
        /// </summary>
        [DataMember(), Column(Name = "TipoRiga")]
        public TipoRigaLegameDistintaBase TipoFiglio
        {
          get { return this.mTipoFiglio; }
          set
          {
            if (this.mTipoFiglio != value)
            {
              this.RaiseNotifyPropertyChanging("TipoFiglio");
              this.mTipoFiglio = value;
              this.RaiseNotifyPropertyChanged("TipoFiglio");
            }
          }
        }

        [DataMember(), Column(Name = "IdRiga")]
        public int IdRiga
        {
          get { return this.mIdRiga; }
          set
          {
            if (this.mIdRiga != value)
            {
              this.RaiseNotifyPropertyChanging("IdRiga");
              this.mIdRiga = value;
              this.RaiseNotifyPropertyChanged("IdRiga");
            }
          }
        }

        [DataMember(), Column(Name = "Sequenza")]
        public int Sequenza
        {
          get { return this.mSequenza; }
          set
          {
            if (this.mSequenza != value)
            {
              this.RaiseNotifyPropertyChanging("Sequenza");
              this.mSequenza = value;
              this.RaiseNotifyPropertyChanged("Sequenza");
            }
          }
        }

        [DataMember(), Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
          get { return this.mNumeroDocumento; }
          set
          {
            // String != compares contents, so assigning a different string instance with the same
            // text raises nothing. Going from null to an empty string, or back, does count as a
            // change and raises both notifications.
            if (this.mNumeroDocumento != value)
            {
              this.RaiseNotifyPropertyChanging("NumeroDocumento");
              this.mNumeroDocumento = value;
              this.RaiseNotifyPropertyChanged("NumeroDocumento");
            }
          }
        }

        /// <summary>
        /// DateTime inequality compares only ticks and ignores Kind. Assigning the same instant
        /// with a different Kind fails the guard: the stored value keeps its old Kind and no
        /// notification is raised.
        /// </summary>
        [DataMember(), Column(Name = "DataDocumento")]
        public DateTime DataRegistrazione
        {
          get { return this.mDataRegistrazione; }
          set
          {
            if (this.mDataRegistrazione != value)
            {
              this.RaiseNotifyPropertyChanging("DataRegistrazione");
              this.mDataRegistrazione = value;
              this.RaiseNotifyPropertyChanged("DataRegistrazione");
            }
          }
        }

        /// <summary>
        /// The property is Articolo, but the Column attribute maps it to CodArt. Listeners receive
        /// "Articolo", the property name.
        /// </summary>
        [DataMember(), Column(Name = "CodArt")]
        public string Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember(), Column(Name = "Descrizione")]
        public string Descrizione
        {
          get { return this.mDescrizione; }
          set
          {
            if (this.mDescrizione != value)
            {
              this.RaiseNotifyPropertyChanging("Descrizione");
              this.mDescrizione = value;
              this.RaiseNotifyPropertyChanged("Descrizione");
            }
          }
        }

        /// <summary>
        /// UnitaMisura maps to CodUnMis and UnitaMisuraBase maps to CodUnMisBase. The two codes are
        /// independent, and no code here checks that they differ or that they agree with the
        /// conversion factor.
        /// </summary>
        [DataMember(), Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember(), Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get { return this.mUnitaMisuraBase; }
            set
            {
                if (this.mUnitaMisuraBase != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    this.mUnitaMisuraBase = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores scale. If 2.5m is stored and 2.50m is assigned, the guard
        /// sees them as equal, so the stored value keeps scale one and nothing is raised. Any later
        /// formatting therefore shows the first scale written.
        /// </summary>
        [DataMember(), Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return this.mFattoreConversione; }
            set
            {
                if (this.mFattoreConversione != value)
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        [DataMember(), Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
        {
            get { return this.mFattoreConversioneVariabile; }
            set
            {
                if (this.mFattoreConversioneVariabile != value)
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    this.mFattoreConversioneVariabile = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        [DataMember(), Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get { return this.mCostoUnitario; }
            set
            {
                if (this.mCostoUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoUnitario");
                    this.mCostoUnitario = value;
                    this.RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }

        [DataMember(), Column(Name = "Deposito")]
        public string Deposito
        {
            get { return this.mDeposito; }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// GestisceUbicazioni returns this flag as it is. A change here alters that computed value
        /// and GestitoDettagliOrUbicazioni, yet only "Deposito_GestisceUbicazioni" is raised, so
        /// listeners must refresh the computed properties themselves.
        /// </summary>
        [DataMember(), Column(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return this.mDeposito_GestisceUbicazioni; }
            set
            {
                if (this.mDeposito_GestisceUbicazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    this.mDeposito_GestisceUbicazioni = value;
                    this.RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }

        /// <summary>
        /// Short counter stored without a range check. Negative values or zero are accepted as
        /// given.
        /// </summary>
        [DataMember(), Column(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate
        {
            get { return this.mDeposito_NumeroCoordinate; }
            set
            {
                if (this.mDeposito_NumeroCoordinate != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    this.mDeposito_NumeroCoordinate = value;
                    this.RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }

        [DataMember(), Column(Name = "Deposito_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return this.mDeposito_UbicazioniFacoltative; }
            set
            {
                if (this.mDeposito_UbicazioniFacoltative != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    this.mDeposito_UbicazioniFacoltative = value;
                    this.RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }

        [DataMember(), Column(Name = "DepositoWIP")]
        public string DepositoWIP
        {
            get { return this.mDepositoWIP; }
            set
            {
                if (this.mDepositoWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoWIP");
                    this.mDepositoWIP = value;
                    this.RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the main-warehouse flag, but no computed property in this class
        /// reads it. A WIP warehouse that manages locations has no effect on
        /// GestitoDettagliOrUbicazioni.
        /// </summary>
        [DataMember(), Column(Name = "DepositoWIP_GestisceUbicazioni")]
        public bool DepositoWIP_GestisceUbicazioni
        {
            get { return this.mDepositoWIP_GestisceUbicazioni; }
            set
            {
                if (this.mDepositoWIP_GestisceUbicazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoWIP_GestisceUbicazioni");
                    this.mDepositoWIP_GestisceUbicazioni = value;
                    this.RaiseNotifyPropertyChanged("DepositoWIP_GestisceUbicazioni");
                }
            }
        }

        [DataMember(), Column(Name = "DepositoWIP_NumeroCoordinate")]
        public short DepositoWIP_NumeroCoordinate
        {
            get { return this.mDepositoWIP_NumeroCoordinate; }
            set
            {
                if (this.mDepositoWIP_NumeroCoordinate != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoWIP_NumeroCoordinate");
                    this.mDepositoWIP_NumeroCoordinate = value;
                    this.RaiseNotifyPropertyChanged("DepositoWIP_NumeroCoordinate");
                }
            }
        }

        [DataMember(), Column(Name = "DepositoWIP_UbicazioniFacoltative")]
        public bool DepositoWIP_UbicazioniFacoltative
        {
            get { return this.mDepositoWIP_UbicazioniFacoltative; }
            set
            {
                if (this.mDepositoWIP_UbicazioniFacoltative != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoWIP_UbicazioniFacoltative");
                    this.mDepositoWIP_UbicazioniFacoltative = value;
                    this.RaiseNotifyPropertyChanged("DepositoWIP_UbicazioniFacoltative");
                }
            }
        }

        [DataMember(), Column(Name = "Causale")]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Holds a Segno enum value for the main reason code. The guard compares enum values, so
        /// only a real change raises the two notifications.
        /// </summary>
        [DataMember(), Column(Name = "Causale_FlagQtaDisponibile")]
        public Segno Causale_FlagQtaDisponibile
        {
            get { return this.mCausale_FlagQtaDisponibile; }
            set
            {
                if (this.mCausale_FlagQtaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale_FlagQtaDisponibile");
                    this.mCausale_FlagQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("Causale_FlagQtaDisponibile");
                }
            }
        }

        [DataMember(), Column(Name = "Causale_MovDaDepADep")]
        public bool Causale_MovDaDepADep
        {
            get { return this.mCausale_MovDaDepADep; }
            set
            {
                if (this.mCausale_MovDaDepADep != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale_MovDaDepADep");
                    this.mCausale_MovDaDepADep = value;
                    this.RaiseNotifyPropertyChanged("Causale_MovDaDepADep");
                }
            }
        }

        [DataMember(), Column(Name = "CausaleWIP")]
        public string CausaleWIP
        {
            get { return this.mCausaleWIP; }
            set
            {
                if (this.mCausaleWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleWIP");
                    this.mCausaleWIP = value;
                    this.RaiseNotifyPropertyChanged("CausaleWIP");
                }
            }
        }

        [DataMember(), Column(Name = "CausaleWIP_FlagQtaDisponibile")]
        public Segno CausaleWIP_FlagQtaDisponibile
        {
            get { return this.mCausaleWIP_FlagQtaDisponibile; }
            set
            {
                if (this.mCausaleWIP_FlagQtaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleWIP_FlagQtaDisponibile");
                    this.mCausaleWIP_FlagQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("CausaleWIP_FlagQtaDisponibile");
                }
            }
        }

        [DataMember(), Column(Name = "CausaleWIP_MovDaDepADep")]
        public bool CausaleWIP_MovDaDepADep
        {
            get { return this.mCausaleWIP_MovDaDepADep; }
            set
            {
                if (this.mCausaleWIP_MovDaDepADep != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleWIP_MovDaDepADep");
                    this.mCausaleWIP_MovDaDepADep = value;
                    this.RaiseNotifyPropertyChanged("CausaleWIP_MovDaDepADep");
                }
            }
        }

        /// <summary>
        /// Int link stored as given, with no check against any other row or against Articolo.
        /// </summary>
        [DataMember(), Column(Name = "LinkCodArtPadre")]
        public int LinkCodArtPadre
        {
            get { return this.mLinkCodArtPadre; }
            set
            {
                if (this.mLinkCodArtPadre != value)
                {
                    this.RaiseNotifyPropertyChanging("LinkCodArtPadre");
                    this.mLinkCodArtPadre = value;
                    this.RaiseNotifyPropertyChanged("LinkCodArtPadre");
                }
            }
        }

        /// <summary>
        /// Three names for one value: the column is QtaRichiesta, the field is mQtaRichiesta and
        /// the property is QuantitaRichiesta. Notifications always use the property name.
        /// </summary>
        [DataMember(), Column(Name = "QtaRichiesta")]
        public decimal QuantitaRichiesta
        {
            get { return this.mQtaRichiesta; }
            set
            {
                if (this.mQtaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaRichiesta");
                    this.mQtaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaRichiesta");
                }
            }
        }

        [DataMember(), Column(Name = "QtaDisponibile")]
        public decimal QuantitaDisponibile
        {
            get { return this.mQtaDisponibile; }
            set
            {
                if (this.mQtaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDisponibile");
                    this.mQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDisponibile");
                }
            }
        }

        /// <summary>
        /// The residual quantity is stored separately and never computed from QuantitaDisponibile
        /// and QuantitaRichiesta here. The setter keeps no rule between them: a residual above the
        /// available quantity is accepted.
        /// </summary>
        [DataMember(), Column(Name = "QtaDisponibileResiduo")]
        public decimal QuantitaDisponibileResiduo
        {
            get { return this.mQtaDisponibileResiduo; }
            set
            {
                if (this.mQtaDisponibileResiduo != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDisponibileResiduo");
                    this.mQtaDisponibileResiduo = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDisponibileResiduo");
                }
            }
        }

        /// <summary>
        /// The column QtaDisponibileWIP maps to the property QuantitaDisponibileWIP. The WIP
        /// available and residual values are set independently of the main-warehouse quantities
        /// above.
        /// </summary>
        [DataMember(), Column(Name = "QtaDisponibileWIP")]
        public decimal QuantitaDisponibileWIP
        {
            get { return this.mQuantitaDisponibileWIP; }
            set
            {
                if (this.mQuantitaDisponibileWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDisponibileWIP");
                    this.mQuantitaDisponibileWIP = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDisponibileWIP");
                }
            }
        }

        [DataMember(), Column(Name = "QtaDisponibileResiduoWIP")]
        public decimal QuantitaDisponibileResiduoWIP
        {
            get { return this.mQuantitaDisponibileResiduoWIP; }
            set
            {
                if (this.mQuantitaDisponibileResiduoWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDisponibileResiduoWIP");
                    this.mQuantitaDisponibileResiduoWIP = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDisponibileResiduoWIP");
                }
            }
        }

        [DataMember(), Column(Name = "QtaEvadibile")]
        public decimal QuantitaEvadibile
        {
            get { return this.mQuantitaEvadibile; }
            set
            {
                if (this.mQuantitaEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvadibile");
                    this.mQuantitaEvadibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvadibile");
                }
            }
        }

        /// <summary>
        /// Feeds QtaUtilizzataWIPDaVerificare. A change raises only "QuantitaEvadibileWIP". When
        /// the value crosses zero, say from 0 to 3, the computed result can flip, but no
        /// notification names it.
        /// </summary>
        [DataMember(), Column(Name = "QtaEvadibileWIP")]
        public decimal QuantitaEvadibileWIP
        {
            get { return this.mQuantitaEvadibileWIP; }
            set
            {
                if (this.mQuantitaEvadibileWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvadibileWIP");
                    this.mQuantitaEvadibileWIP = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvadibileWIP");
                }
            }
        }

        /// <summary>
        /// The non-fulfillable quantity is stored as given. Nothing here requires it to equal
        /// QuantitaRichiesta minus QuantitaEvadibile.
        /// </summary>
        [DataMember(), Column(Name = "QtaNonEvadibile")]
        public decimal QuantitaNonEvadibile
        {
            get { return this.mQuantitaNonEvadibile; }
            set
            {
                if (this.mQuantitaNonEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonEvadibile");
                    this.mQuantitaNonEvadibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonEvadibile");
                }
            }
        }

        [DataMember(), Column(Name = "ValUnit")]
        public decimal ValoreUnitario
        {
            get { return this.mValoreUnitario; }
            set
            {
                if (this.mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    this.mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// The property TipoValorizzazione maps to the column TipoValCostoMP. The enum value is
        /// stored and notified without being used by any other member here.
        /// </summary>
        [DataMember(), Column(Name = "TipoValCostoMP")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
        {
            get { return this.mTipoValorizzazione; }
            set
            {
                if (this.mTipoValorizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazione");
                    this.mTipoValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }

        /// <summary>
        /// Together with GestitoMatricole, this decides GestitoDettagli. Setting it to true makes
        /// GestitoDettagli true at once, but listeners hear only "GestitoLotti".
        /// </summary>
        [DataMember(), Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get { return this.mGestitoLotti; }
            set
            {
                if (this.mGestitoLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoLotti");
                    this.mGestitoLotti = value;
                    this.RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        [DataMember(), Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get { return this.mLottiAutomatici; }
            set
            {
                if (this.mLottiAutomatici != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiAutomatici");
                    this.mLottiAutomatici = value;
                    this.RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }

        [DataMember(), Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico
        {
            get { return this.mLottiCaricoAutomatico; }
            set
            {
                if (this.mLottiCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    this.mLottiCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }

        [DataMember(), Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return this.mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceLottoPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    this.mGeneraCodiceLottoPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }

        [DataMember(), Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return this.mLottiScaricoAutomatico; }
            set
            {
                if (this.mLottiScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    this.mLottiScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }

        [DataMember(), Column(Name = "ClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get { return this.mClasseNumerazioneLotti; }
            set
            {
                if (this.mClasseNumerazioneLotti != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    this.mClasseNumerazioneLotti = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }

        /// <summary>
        /// The second input of GestitoDettagli. When GestitoLotti is false, this flag alone decides
        /// the result.
        /// </summary>
        [DataMember(), Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get { return this.mGestitoMatricole; }
            set
            {
                if (this.mGestitoMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoMatricole");
                    this.mGestitoMatricole = value;
                    this.RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        [DataMember(), Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get { return this.mMatricoleAutomatiche; }
            set
            {
                if (this.mMatricoleAutomatiche != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    this.mMatricoleAutomatiche = value;
                    this.RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }

        [DataMember(), Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (this.mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    this.mGeneraCodiceMatricolaPreSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }

        [DataMember(), Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico
        {
            get { return this.mMatricoleCaricoAutomatico; }
            set
            {
                if (this.mMatricoleCaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    this.mMatricoleCaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }

        [DataMember(), Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico
        {
            get { return this.mMatricoleScaricoAutomatico; }
            set
            {
                if (this.mMatricoleScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    this.mMatricoleScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }

        [DataMember(), Column(Name = "ClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get { return this.mClasseNumerazioneMatricole; }
            set
            {
                if (this.mClasseNumerazioneMatricole != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    this.mClasseNumerazioneMatricole = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }

        [DataMember(), Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get { return this.mGestitoVarianti; }
            set
            {
                if (this.mGestitoVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("GestitoVarianti");
                    this.mGestitoVarianti = value;
                    this.RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }

        /// <summary>
        /// The property NumeroVarianti maps to the column NrVarianti. The count is stored whether
        /// or not GestitoVarianti is true, and nothing links the two.
        /// </summary>
        [DataMember(), Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get { return this.mNumeroVarianti; }
            set
            {
                if (this.mNumeroVarianti != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroVarianti");
                    this.mNumeroVarianti = value;
                    this.RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        [DataMember(), Column(Name = "NoMagazzino")]
        public bool NoMagazzino
        {
            get { return this.mNoMagazzino; }
            set
            {
                if (this.mNoMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("NoMagazzino");
                    this.mNoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("NoMagazzino");
                }
            }
        }

        /// <summary>
        /// The property CausaleCommessa maps to CodCausaleAnaCom. Commessa, SottoCommessa and
        /// ContoAnalitico follow with their own Cod-prefixed columns. All four are free strings,
        /// with no check on how they relate.
        /// </summary>
        [DataMember(), Column(Name = "CodCausaleAnaCom")]
        public string CausaleCommessa
        {
            get { return this.mCausaleCommessa; }
            set
            {
                if (this.mCausaleCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleCommessa");
                    this.mCausaleCommessa = value;
                    this.RaiseNotifyPropertyChanged("CausaleCommessa");
                }
            }
        }

        [DataMember(), Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember(), Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return this.mSottoCommessa; }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        [DataMember(), Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return this.mContoAnalitico; }
            set
            {
                if (this.mContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico");
                    this.mContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Changing this flag can flip QtaUtilizzataWIPDaVerificare, but the setter raises only
        /// "RigaVerificata".
        /// </summary>
        [DataMember(), Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get { return this.mRigaVerificata; }
            set
            {
                if (this.mRigaVerificata != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaVerificata");
                    this.mRigaVerificata = value;
                    this.RaiseNotifyPropertyChanged("RigaVerificata");
                }
            }
        }

      /*Custom Properties*/
        public bool GestitoDettagli
        {
            // True when lots or serial numbers are tracked. For example, GestitoLotti false and
            // GestitoMatricole true gives true, and both false gives false. The result is computed
            // on every read, so it is never stale.
            get { return this.GestitoLotti || this.GestitoMatricole; }
        }

        public bool GestisceUbicazioni
        {
            // Exposes only the main-warehouse location flag. The DepositoWIP flag is not
            // consulted, so a row whose WIP warehouse alone manages locations returns false here.
            get { return this.Deposito_GestisceUbicazioni; }
        }

        public bool GestitoDettagliOrUbicazioni
        {
            // Combines details and locations. With GestitoLotti false, GestitoMatricole false and
            // Deposito_GestisceUbicazioni true, the result is true through the second operand.
            get { return this.GestitoDettagli || this.GestisceUbicazioni; }
        }

        public bool QtaUtilizzataWIPDaVerificare
        {
            // Operands are evaluated left to right with short-circuit. A WIP quantity of 0 or less
            // returns false before any flag is read. Trace: QuantitaEvadibileWIP = 4, GestitoLotti
            // = true and RigaVerificata = false give true. Setting RigaVerificata = true then
            // gives false. With QuantitaEvadibileWIP = -1 the result is false whatever the flags
            // hold.
            get { return QuantitaEvadibileWIP > 0 && GestitoDettagliOrUbicazioni && !RigaVerificata; }
        }
    }
}
