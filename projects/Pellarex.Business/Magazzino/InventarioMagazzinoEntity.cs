/*
 * Holds the state of a multi-step wizard: filter values (deposit, calculation date, article
 * range), the three movement causals, status flags, and the row and result tables that later steps
 * fill. Every property with a backing field raises a changing notification and then a changed
 * notification, and only when the new value differs from the stored one. OnIsValid checks
 * different properties depending on CurrentState, whose possible values come from GetEntityStates
 * in the order Filtri, Impostazioni, Selezione, ListaControllo, Esito. SetRigaDettaglio is a
 * helper that copies article-level settings from an article row onto one of its detail rows.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Versioning;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Properties marked DataMember are serialized under this contract namespace, and the Column
    /// attributes give stored names that often differ from the property names, such as IdDocumento
    /// stored as IdDoc or DataCalcolo stored as DataReg.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InventarioMagazzinoEntity : CategorieArticoliWizardEntity
    {
        #region Fields

        /// <summary>
        /// Backing fields for the notifying properties below; the setters write to them only after
        /// checking that the value has changed.
        /// </summary>
        private int mIdDocumento;
        private DateTime mDataCalcolo;
        private string mNumeroDocumento;
        private string mDeposito;
        private DateTime mDataRegistrazione;
        private string mDepositoDocumento;
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private bool mConsideraDateValidita;
        private int mTipoInventario;
        private int mTipoVisualizzazioneGiacenza;
        private int mTipoValorizzazione;
        private string mCausaleTestaMovimentoInventario;
        private string mCausaleCaricoRigheMovimentoInventario;
        private string mCausaleScaricoRigheMovimentoInventario;
        private bool mWarningBloccanti;
        private int mIdState;
        private bool mRegistratoMagazzino;
        private bool mStampato;
        private bool mDaRicalcolare;
        /// <summary>
        /// The two lists get an empty instance in the constructor; every other reference field here
        /// starts as null.
        /// </summary>
        private List<TempTable> mRigheArticoliLettiDaFile;
        private List<TempTable> mRigheArticoliNonLetti;
        private bool mSoloDettagliMaggioriZero;
        /// <summary>
        /// These three detail tables are never created in this class, so they stay null until a
        /// caller assigns them.
        /// </summary>
        private TempTable1N mRigheArticoli;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only the two row lists are created here, so code that reads RigheArticoli, EsitoPositivo
        /// or EsitoNegativo must handle null until they are set. The assignments go through the
        /// setters, so each one raises notifications, because the stored null differs from the new
        /// list.
        /// </summary>
        public InventarioMagazzinoEntity()
        {
            this.RigheArticoliLettiDaFile = new List<TempTable>();
            this.RigheArticoliNonLetti = new List<TempTable>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The base validation runs first, so its messages come before the state-specific ones.
        /// Only the Filtri and Impostazioni states add checks here; any other state returns with
        /// just the base messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            
            switch (this.CurrentState)
            {
                case "Filtri":
                    {
                        // IsNullOrWhiteSpace treats null, empty and blank text alike, so a deposit
                        // of "   " is reported as missing.
                        if (string.IsNullOrWhiteSpace(this.Deposito))
                            messageList.Add(new MessageItem("Impostare il Deposito", -1, "Deposito", MessageType.Error));

                        // What counts as an unset date is decided by DBHelper.IsNullDate, not by
                        // this class.
                        if (DBHelper.IsNullDate(this.DataCalcolo))
                            messageList.Add(new MessageItem("Impostare la Data Calcolo", -1, "DataCalcolo", MessageType.Error));

                        break;
                    }
                case "Impostazioni":
                    {

                        // The three causals are checked independently, so one pass can add up to
                        // three errors, one for each empty causal.
                        if (string.IsNullOrWhiteSpace(this.CausaleTestaMovimentoInventario))
                            messageList.Add(new MessageItem("Impostare la Causale di Testa del Movimento di Magazzino", -1, "CausaleTestaMovimentoInventario", MessageType.Error));
                        if (string.IsNullOrWhiteSpace(this.CausaleCaricoRigheMovimentoInventario))
                            messageList.Add(new MessageItem("Impostare la Causale di Carico del Movimento di Magazzino", -1, "CausaleCaricoRigheMovimentoInventario", MessageType.Error));
                        if (string.IsNullOrWhiteSpace(this.CausaleScaricoRigheMovimentoInventario))
                            messageList.Add(new MessageItem("Impostare la Causale di Scarico del Movimento di Magazzino", -1, "CausaleScaricoRigheMovimentoInventario", MessageType.Error));


                        break;
                    }

            }
        }
        /// <summary>
        /// These names must match the case labels in OnIsValid exactly; if Filtri or Impostazioni
        /// is renamed here but not there, that step's checks stop running without any error.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Impostazioni", "Selezione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Copies only the MagazzinoDaAggiornare flag from the given object and reads nothing else;
        /// a null argument throws NullReferenceException.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        #endregion Methods


        #region Editabili

        /// <summary>
        /// Document identifier, stored under the column IdDoc.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
		public int IdDocumento
		{
            get { return mIdDocumento; }
            // Same setter pattern as every property below: Changing is raised before the
            // assignment and Changed after it, and assigning an equal value raises neither.
            // Strings compare by value here, lists and tables by reference.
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
        /// Required, and given a dynamic default of the last day of the fiscal year; it is stored
        /// as DataReg even though a separate DataRegistrazione property exists.
        /// </summary>
        [DataMember, Column(Name = "DataReg")]
        [DataParameter(Name = "", Group = "Refresh"), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear), Required]
        public DateTime DataCalcolo
        {
            get { return mDataCalcolo; }
            set
            {
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }
        /// <summary>
        /// Limited to 20 characters by StringLen.
        /// </summary>
        [DataMember, Column(Name = "NumDoc"), StringLen(20)]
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
        /// Marked Required and also checked explicitly in the Filtri state; limited to 10
        /// characters.
        /// </summary>
        [DataMember, Column(Name = "CodDeposito"), StringLen(10)]
        [DataParameter(Name = "", Group = "Refresh"), Required]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Has DataMember but no Column, unlike DataCalcolo, so it has no stored column name of its
        /// own.
        /// </summary>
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
        /// A deposit value kept apart from Deposito; it has no Column and is limited to 10
        /// characters.
        /// </summary>
        [DataMember, StringLen(10)]
        public string DepositoDocumento
        {
            get { return mDepositoDocumento; }
            set
            {
                if (mDepositoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DepositoDocumento");
                    mDepositoDocumento = value;
                    RaiseNotifyPropertyChanged("DepositoDocumento");
                }
            }
        }
        /// <summary>
        /// Lower bound of the article code range, stored as CodArtDa, up to 50 characters.
        /// </summary>
        [DataMember, Column(Name = "CodArtDa"), StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        /// <summary>
        /// Upper bound of the article code range, stored as CodArtA; nothing here checks that it is
        /// not lower than ArticoloDa.
        /// </summary>
        [DataMember, Column(Name = "CodArtA"), StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// Allows up to 1024 characters and belongs to the Refresh parameter group like the filters
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione"), StringLen(1024)]
        [DataParameter(Name = "", Group = "Refresh")]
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
        /// Stored under the shorter column name ConsideraValidita.
        /// </summary>
        [DataMember, Column(Name = "ConsideraValidita")]
        [DataParameter(Name = "", Group = "Refresh")]
        public bool ConsideraDateValidita
        {
            get { return mConsideraDateValidita; }
            set
            {
                if (mConsideraDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }
        /// <summary>
        /// A plain int with no range check; the setter accepts any value.
        /// </summary>
        [DataMember, Column(Name = "TipoInventario")]
        [DataParameter(Name = "", Group = "Refresh")]
        public int TipoInventario
        {
            get { return mTipoInventario; }
            set
            {
                if (mTipoInventario != value)
                {
                    RaiseNotifyPropertyChanging("TipoInventario");
                    mTipoInventario = value;
                    RaiseNotifyPropertyChanged("TipoInventario");
                }
            }
        }
        /// <summary>
        /// Stored under the column VisualizzaDisponibile, a name unrelated to the property name.
        /// </summary>
        [DataMember, Column(Name = "VisualizzaDisponibile")]
        [DataParameter(Name = "", Group = "Refresh")]
        public int TipoVisualizzazioneGiacenza
        {
            get { return mTipoVisualizzazioneGiacenza; }
            set
            {
                if (mTipoVisualizzazioneGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoVisualizzazioneGiacenza");
                    mTipoVisualizzazioneGiacenza = value;
                    RaiseNotifyPropertyChanged("TipoVisualizzazioneGiacenza");
                }
            }
        }
        /// <summary>
        /// Like TipoInventario, any int is accepted without validation.
        /// </summary>
        [DataMember, Column(Name = "TipoValorizzazione")]
        [DataParameter(Name = "", Group = "Refresh")]
        public int TipoValorizzazione
        {
            get { return mTipoValorizzazione; }
            set
            {
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }
        /// <summary>
        /// One of the three causals that the Impostazioni state requires; each is limited to 10
        /// characters.
        /// </summary>
        [DataMember, Column(Name = "CodCauTestaMovInventario"), StringLen(10)]
        public string CausaleTestaMovimentoInventario
        {
            get { return mCausaleTestaMovimentoInventario; }
            set
            {
                if (mCausaleTestaMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging("CausaleTestaMovimentoInventario");
                    mCausaleTestaMovimentoInventario = value;
                    RaiseNotifyPropertyChanged("CausaleTestaMovimentoInventario");
                }
            }
        }
        /// <summary>
        /// The second of the three causals required in the Impostazioni state, checked separately
        /// from the other two.
        /// </summary>
        [DataMember, Column(Name = "CodCauCaricoRigheMovInventario"), StringLen(10)]
        public string CausaleCaricoRigheMovimentoInventario
        {
            get { return mCausaleCaricoRigheMovimentoInventario; }
            set
            {
                if (mCausaleCaricoRigheMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoRigheMovimentoInventario");
                    mCausaleCaricoRigheMovimentoInventario = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoRigheMovimentoInventario");
                }
            }
        }
        /// <summary>
        /// The third of the three causals required in the Impostazioni state, checked separately
        /// from the other two.
        /// </summary>
        [DataMember, Column(Name = "CodCauScaricoRigheMovInventario"), StringLen(10)]
        public string CausaleScaricoRigheMovimentoInventario
        {
            get { return mCausaleScaricoRigheMovimentoInventario; }
            set
            {
                if (mCausaleScaricoRigheMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoRigheMovimentoInventario");
                    mCausaleScaricoRigheMovimentoInventario = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoRigheMovimentoInventario");
                }
            }
        }
        /// <summary>
        /// Serialized but has no Column and is not read anywhere in this class.
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        #endregion Editabili

        #region Non Editabili

        /// <summary>
        /// A numeric state stored as IdState, kept apart from the string CurrentState used by
        /// OnIsValid.
        /// </summary>
        [DataMember, Column(Name = "IdState")]
        public int IdState
        {
            get { return mIdState; }
            set
            {
                if (mIdState != value)
                {
                    RaiseNotifyPropertyChanging("IdState");
                    mIdState = value;
                    RaiseNotifyPropertyChanged("IdState");
                }
            }
        }
        /// <summary>
        /// Stored under the column Magazzino.
        /// </summary>
        [DataMember, Column(Name = "Magazzino")]
        public bool RegistratoMagazzino
        {
            get { return mRegistratoMagazzino; }
            set
            {
                if (mRegistratoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("RegistratoMagazzino");
                    mRegistratoMagazzino = value;
                    RaiseNotifyPropertyChanged("RegistratoMagazzino");
                }
            }
        }
        /// <summary>
        /// Stored under a column with the same name as the property.
        /// </summary>
        [DataMember, Column(Name = "Stampato")]
        public bool Stampato
        {
            get { return mStampato; }
            set
            {
                if (mStampato != value)
                {
                    RaiseNotifyPropertyChanging("Stampato");
                    mStampato = value;
                    RaiseNotifyPropertyChanged("Stampato");
                }
            }
        }
        /// <summary>
        /// Stored under a column with the same name as the property.
        /// </summary>
        [DataMember, Column(Name = "DaRicalcolare")]
        public bool DaRicalcolare
        {
            get { return mDaRicalcolare; }
            set
            {
                if (mDaRicalcolare != value)
                {
                    RaiseNotifyPropertyChanging("DaRicalcolare");
                    mDaRicalcolare = value;
                    RaiseNotifyPropertyChanged("DaRicalcolare");
                }
            }
        }
        /// <summary>
        /// The setter compares list references, so adding or removing items in the existing list
        /// raises no notification; only assigning a different list does.
        /// </summary>
        [DataMember]
        public List<TempTable> RigheArticoliLettiDaFile
        {
            get { return mRigheArticoliLettiDaFile; }
            set
            {
                if (mRigheArticoliLettiDaFile != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoliLettiDaFile");
                    mRigheArticoliLettiDaFile = value;
                    RaiseNotifyPropertyChanged("RigheArticoliLettiDaFile");
                }
            }
        }
        /// <summary>
        /// Same reference comparison as RigheArticoliLettiDaFile: changes to the contents are not
        /// announced.
        /// </summary>
        [DataMember]
        public List<TempTable> RigheArticoliNonLetti
        {
            get { return mRigheArticoliNonLetti; }
            set
            {
                if (mRigheArticoliNonLetti != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoliNonLetti");
                    mRigheArticoliNonLetti = value;
                    RaiseNotifyPropertyChanged("RigheArticoliNonLetti");
                }
            }
        }
        /// <summary>
        /// Part of the Refresh parameter group but, unlike most of that group, it has no Column.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public bool SoloDettagliMaggioriZero
        {
            get { return mSoloDettagliMaggioriZero; }
            set
            {
                if (mSoloDettagliMaggioriZero != value)
                {
                    RaiseNotifyPropertyChanging("SoloDettagliMaggioriZero");
                    mSoloDettagliMaggioriZero = value;
                    RaiseNotifyPropertyChanged("SoloDettagliMaggioriZero");
                }
            }
        }
        /// <summary>
        /// An auto-property, so changing it raises no property notifications.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }


        #endregion Non Editabili

        #region Dati di Appoggio

        /// <summary>
        /// Filled by SetEsercizio; it is also an auto-property, so setting it raises no
        /// notifications.
        /// </summary>
        [DataMember]
        [NoTemplate()]
        public bool MagazzinoDaAggiornare { get; set; }
 
        #endregion Dati di Appoggio

        #region Tabelle di Dettaglio

        /// <summary>
        /// Main row table of type TempTable1N; it starts as null because the constructor does not
        /// create it.
        /// </summary>
        [DataMember]
        public TempTable1N RigheArticoli
        {
            get { return mRigheArticoli; }
            set
            {
                if (mRigheArticoli != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoli");
                    mRigheArticoli = value;
                    RaiseNotifyPropertyChanged("RigheArticoli");
                }
            }
        }
        /// <summary>
        /// Unlike EsitoNegativo this is a plain TempTable, not a TempTable1N.
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        /// <summary>
        /// Uses TempTable1N, the same type as RigheArticoli.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion Tabelle di Dettaglio

        #region Methods

        /// <summary>
        /// Reads no state of this entity. It copies the article row's settings for lots, serial
        /// numbers, deposit coordinates, variants and import origin onto the detail row. Both
        /// arguments must be non-null.
        /// </summary>
        public void SetRigaDettaglio(RigaArticoliInventario rigaArticolo, RigaDettagliInventario rigaDettaglio)
        {
            rigaDettaglio.Articolo = rigaArticolo.Articolo;
            rigaDettaglio.FattoreConversione = rigaArticolo.FattoreConversione;

                // Keeps an existing identifier: a detail with IdRiga 7 stays 7, while one with
                // IdRiga 0 takes the article row's IdRiga.
                if (rigaDettaglio.IdRiga == 0)
                rigaDettaglio.IdRiga = rigaArticolo.IdRiga;

            rigaDettaglio.GestitoLotti = rigaArticolo.GestitoLotti;
            rigaDettaglio.LottiAutomatici = rigaArticolo.LottiAutomatici;
            rigaDettaglio.LottiCaricoAutomatico = rigaArticolo.LottiCaricoAutomatico;
            rigaDettaglio.GestitoMatricole = rigaArticolo.GestitoMatricole;
            rigaDettaglio.MatricoleAutomatiche = rigaArticolo.MatricoleAutomatiche;
            rigaDettaglio.MatricoleCaricoAutomatico = rigaArticolo.MatricoleCaricoAutomatico;
            rigaDettaglio.Deposito_NumeroCoordinate = rigaArticolo.Deposito_NumeroCoordinate;
            rigaDettaglio.Deposito_GestisceUbicazioni = rigaArticolo.Deposito_GestisceUbicazioni;
            rigaDettaglio.Deposito_UbicazioniFacoltative = rigaArticolo.Deposito_UbicazioniFacoltative;
            rigaDettaglio.Deposito_NumeroCoordinate = rigaArticolo.Deposito_NumeroCoordinate;
            rigaDettaglio.ImportatoDaFile = rigaArticolo.ImportatoDaFile;
            // Null or blank coordinates become an empty string, so later code sees "" instead of
            // null; for example CoordinataX null or "  " becomes "", while "A1" is left as it is.
            if (string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataX))
                rigaDettaglio.CoordinataX = "";
            if (string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataY))
                rigaDettaglio.CoordinataY = "";
            if (string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataZ))
                rigaDettaglio.CoordinataZ = "";
            if (string.IsNullOrWhiteSpace(rigaDettaglio.CoordinataW))
                rigaDettaglio.CoordinataW = "";
            // The variant settings are copied last and overwrite whatever values the detail row
            // had.
            rigaDettaglio.GestitoVarianti = rigaArticolo.GestitoVarianti;
            rigaDettaglio.NumeroVarianti = rigaArticolo.NumeroVarianti;
        }

        #endregion Methods
    }
}
