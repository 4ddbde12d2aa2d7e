/*
 * Holds the state of a four-step wizard for an automatic ribaltamento run: filter fields,
 * destination settings and result tables, plus the row classes that describe table rows. Filter
 * properties sit in the "Filtri" group and destination settings in "Impostazioni", each tagged
 * with DataParameter and, for dates, a DynamicDate default. SetPianiRibaltamento stores a chosen
 * plan and copies its cost-centre, job and account codes into the filters. OnIsValid then reads
 * that stored plan, so the plan has to be set before validation runs. The three row classes carry
 * only Column-mapped, change-notifying properties.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Derives from AbstractWizardEntity and overrides only GetEntityStates and OnIsValid; every
    /// other member is data, mostly change-notifying properties backed by private fields.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RibaltamentoAutomaticoEntity : AbstractWizardEntity
    {
        public RibaltamentoAutomaticoEntity()
            : base()
        {
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that edits the result does not change what
        /// later calls return. The four names are returned in this fixed order.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            List<string> result = new List<string>(new string[] {
                "Filtri",
                "Simulazione",
                "ListaControllo",
                "Esito"});

            return result;
        }

        #region Properties

        /// <summary>
        /// The setter is protected, so outside code sets it only through SetPianiRibaltamento. It
        /// stays null until then, and OnIsValid dereferences it without a check.
        /// </summary>
        [DataMember]
        public PianiRibaltamento PianiRibaltamentoEDI { get; protected set; }

        /// <summary>
        /// Backing field for PianoRibaltamento. Every property below with a private field follows
        /// the same pattern as this one.
        /// </summary>
        private string mPianoRibaltamento;
        /// <summary>
        /// Required with a Title and a DataParameter Name of "CodPiano", which differs from the
        /// property name; keep the Name string as it is if the property is renamed.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodPiano")]
        [Required(Title = "Piano di Ribatamento")]
        public string PianoRibaltamento
        {
            get { return mPianoRibaltamento; }
            // The setter does nothing when the new value equals the stored one; otherwise it calls
            // RaiseNotifyPropertyChanging, assigns, then calls RaiseNotifyPropertyChanged, both
            // with the property name as a literal string that must be kept in step with any
            // rename.
            set
            {
                // For strings this is value equality, so assigning an equal string raises no
                // notifications.
                if (mPianoRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("PianoRibaltamento");
                    mPianoRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("PianoRibaltamento");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid requires DataCompetenzaAl to equal the value
        /// DateUtility.UltimoGiornoMese returns for it.
        /// </summary>
        private bool mInfrannuale;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool Infrannuale
        {
            get { return mInfrannuale; }
            set
            {
                if (mInfrannuale != value)
                {
                    this.RaiseNotifyPropertyChanging("Infrannuale");
                    mInfrannuale = value;
                    this.RaiseNotifyPropertyChanged("Infrannuale");
                }
            }
        }

        /// <summary>
        /// Defaults through DynamicDate to DynamicDateValues.FirstDayOfYear; the start date is not
        /// compared with DataCompetenzaAl anywhere in this class.
        /// </summary>
        private DateTime mDataCompetenzaDal;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataCompetenzaDal
        {
            get { return mDataCompetenzaDal; }
            set
            {
                if (mDataCompetenzaDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    mDataCompetenzaDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }

        /// <summary>
        /// Defaults to DynamicDateValues.LastDayOfYear; this is the only date OnIsValid checks
        /// against the Infrannuale flag.
        /// </summary>
        private DateTime mDataCompetenzaAl;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataCompetenzaAl
        {
            get { return mDataCompetenzaAl; }
            set
            {
                if (mDataCompetenzaAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    mDataCompetenzaAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }

        /// <summary>
        /// Overwritten by SetPianiRibaltamento from the plan's CentroDiCosto; OnIsValid requires a
        /// non-blank value only when the plan's TipoOrigine is MovimentoCDC.
        /// </summary>
        private string mCentriDiCosto;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodCDC")]
        public string CentriDiCosto
        {
            get { return mCentriDiCosto; }
            set
            {
                if (mCentriDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CentriDiCosto");
                    mCentriDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentriDiCosto");
                }
            }
        }

        /// <summary>
        /// Copied from the plan's Sottocentro by SetPianiRibaltamento; no rule in OnIsValid reads
        /// it.
        /// </summary>
        private string mSottocentro;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodSottoCDC")]
        public string Sottocentro
        {
            get { return mSottocentro; }
            set
            {
                if (mSottocentro != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    this.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        /// <summary>
        /// Filled from the plan's Commessa; required, as non-blank text, only for TipoOrigine
        /// MovimentoCom.
        /// </summary>
        private string mCommesse;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodCommessa")]
        public string Commesse
        {
            get { return mCommesse; }
            set
            {
                if (mCommesse != value)
                {
                    this.RaiseNotifyPropertyChanging("Commesse");
                    mCommesse = value;
                    this.RaiseNotifyPropertyChanged("Commesse");
                }
            }
        }

        /// <summary>
        /// Filled from the plan's Sottocommessa and never validated here.
        /// </summary>
        private string mSottocommessa;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Unlike the other code filters its DataParameter has no Name. It is filled from the
        /// plan's ContoContabile and required only for TipoOrigine PrimaNota.
        /// </summary>
        private string mContoContabile;
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Belongs to the "Impostazioni" group and defaults to DynamicDateValues.AppDate; OnIsValid
        /// rejects it when DBHelper.IsNullDate reports it as null.
        /// </summary>
        private DateTime mDataRegistrazioneDestinazione;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazioneDestinazione
        {
            get { return mDataRegistrazioneDestinazione; }
            set
            {
                if (mDataRegistrazioneDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDestinazione");
                    mDataRegistrazioneDestinazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDestinazione");
                }
            }
        }

        /// <summary>
        /// Same default and same null-date check as DataRegistrazioneDestinazione.
        /// </summary>
        private DateTime mDataCompetenzaDestinazione;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCompetenzaDestinazione
        {
            get { return mDataCompetenzaDestinazione; }
            set
            {
                if (mDataCompetenzaDestinazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDestinazione");
                    mDataCompetenzaDestinazione = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDestinazione");
                }
            }
        }

        /// <summary>
        /// Required as non-blank text when CurrentState is "Impostazioni".
        /// </summary>
        private string mClasseNumerazione;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string ClasseNumerazione
        {
            get { return mClasseNumerazione; }
            set
            {
                if (mClasseNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazione");
                    mClasseNumerazione = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazione");
                }
            }
        }

        /// <summary>
        /// A free setting with no validation in this class.
        /// </summary>
        private string mCommento;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Exposed as a setting but not read by any code in this file.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Has no DataParameter attribute, so it is not in either parameter group; it is serialized
        /// through DataMember only.
        /// </summary>
        private TempTable mRigheRisultato;
        [DataMember]
        public TempTable RigheRisultato
        {
            get { return mRigheRisultato; }
            set
            {
                if (mRigheRisultato != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheRisultato");
                    mRigheRisultato = value;
                    this.RaiseNotifyPropertyChanged("RigheRisultato");
                }
            }
        }

        /// <summary>
        /// Same shape as RigheRisultato; set by code outside this class.
        /// </summary>
        private TempTable mRigheMovimentiCreati;
        [DataMember]
        public TempTable RigheMovimentiCreati
        {
            get { return mRigheMovimentiCreati; }
            set
            {
                if (mRigheMovimentiCreati != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheMovimentiCreati");
                    mRigheMovimentiCreati = value;
                    this.RaiseNotifyPropertyChanged("RigheMovimentiCreati");
                }
            }
        }

        /// <summary>
        /// Typed as TempTable1N rather than TempTable, unlike the two result tables above.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Auto-properties with no backing field, so assigning them raises no change notifications,
        /// unlike the properties above.
        /// </summary>
        [DataMember]
        public bool GestisciLineaBusiness { get; set; }

        [DataMember]
        public bool GestisciLineaProdotto { get; set; }

        #endregion

        /// <summary>
        /// Overwrites five filter properties from the plan, discarding any values already typed in
        /// them; passing null throws NullReferenceException on the first member access.
        /// </summary>
        public void SetPianiRibaltamento(PianiRibaltamento pianoRibaltamento)
        {
            // Stored before the filters are copied, so the plan is in place even when a later
            // filter setter raises notifications.
            PianiRibaltamentoEDI = pianoRibaltamento;
            Commesse = pianoRibaltamento.Commessa;
            Sottocommessa = pianoRibaltamento.Sottocommessa;
            CentriDiCosto = pianoRibaltamento.CentroDiCosto;
            Sottocentro = pianoRibaltamento.Sottocentro;
            ContoContabile = pianoRibaltamento.ContoContabile;
        }

        /// <summary>
        /// Appends messages to the supplied list rather than returning a result; a message's last
        /// string argument names the property it concerns.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Runs the base checks first, so their messages come before the ones added here.
            base.OnIsValid(messageList);

            // Only evaluated when Infrannuale is true; for example, with a false flag any end date
            // passes, and with a true flag the date must match UltimoGiornoMese for the same date.
            if (Infrannuale && DataCompetenzaAl != DateUtility.UltimoGiornoMese(DataCompetenzaAl))
            {
                messageList.Add(new MessageItem("E' stata scelta l'elaborazione infrannuale, ma la data competenza di fine periodo non è impostata a fine mese"
                        , -1, "DataCompetenzaAl"));
            }

            // Throws NullReferenceException if SetPianiRibaltamento was never called. Any
            // TipoOrigine other than the three cases adds no message, so no filter is required for
            // it.
            switch (PianiRibaltamentoEDI.TipoOrigine)
            {
                case TipologiaRibaltamento.MovimentoCDC:
                    if (string.IsNullOrWhiteSpace(CentriDiCosto))
                        messageList.Add(new MessageItem("Inserire il Centro di Costo", -1, MessageType.Error, "CentriDiCosto"));
                    break;

                case TipologiaRibaltamento.MovimentoCom:
                    if (string.IsNullOrWhiteSpace(Commesse))
                        messageList.Add(new MessageItem("Inserire la Commessa", -1, MessageType.Error, "Commesse"));
                    break;

                case TipologiaRibaltamento.PrimaNota:
                    if (string.IsNullOrWhiteSpace(ContoContabile))
                        messageList.Add(new MessageItem("Inserire il Conto Contabile", -1, MessageType.Error, "ContoContabile"));
                    break;
            }

            // These three checks run only when CurrentState is exactly "Impostazioni"; in any
            // other state the destination fields are not checked.
            if (this.CurrentState == "Impostazioni")
            {
                // A null date is decided by DBHelper.IsNullDate rather than by comparing with
                // DateTime.MinValue here.
                if (DBHelper.IsNullDate(DataRegistrazioneDestinazione))
                    messageList.Add(new MessageItem("Compilare la Data Registrazione", -1, "DataRegistrazioneDestinazione", MessageType.Error));

                if (DBHelper.IsNullDate(DataCompetenzaDestinazione))
                    messageList.Add(new MessageItem("Compilare la Data Competenza", -1, "DataCompetenzaDestinazione", MessageType.Error));

                // IsNullOrWhiteSpace treats null, empty and spaces-only text alike, so "   " is
                // reported as missing.
                if (string.IsNullOrWhiteSpace(ClasseNumerazione))
                    messageList.Add(new MessageItem("Compilare la Classe Numerazione del Movimento Analitico", -1, "ClasseNumerazione", MessageType.Error));
            }

        }
    }

    /// <summary>
    /// Row type with a source field and a matching "Rib" destination field for cost centre,
    /// sub-centre, job, sub-job, product line and business line, plus IdRiga, accounts, a balance
    /// total and a percentage.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaRisultatoRibaltamento : AbstractTempTableItem
    {
        public RigaRisultatoRibaltamento()
            : base()
        {
        }

        /// <summary>
        /// The Column Name "IDRiga" differs in case from the property name; the two strings are
        /// independent, so renaming one leaves the other unchanged.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IDRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private string mCentroDiCosto;
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        private string mSottocentro;
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
            get { return mSottocentro; }
            set
            {
                if (mSottocentro != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    this.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        private string mContoAnalitico;
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return mContoAnalitico; }
            set
            {
                if (mContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico");
                    mContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }

        private string mContoContabile;
        [DataMember]
        [Column(Name = "CodContoContabile")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        private string mLineaProdotto;
        [DataMember]
        [Column(Name = "LineaProdotto")]
        public string LineaProdotto
        {
            get { return mLineaProdotto; }
            set
            {
                if (mLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        private string mLineaBusiness;
        [DataMember]
        [Column(Name = "LineaBusiness")]
        public string LineaBusiness
        {
            get { return mLineaBusiness; }
            set
            {
                if (mLineaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaBusiness");
                    mLineaBusiness = value;
                    this.RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }

        /// <summary>
        /// A decimal total under column "TotSaldoVB"; its zero default is indistinguishable from a
        /// stored zero.
        /// </summary>
        private decimal mTotaleSaldoVB;
        [DataMember]
        [Column(Name = "TotSaldoVB")]
        public decimal TotaleSaldoVB
        {
            get { return mTotaleSaldoVB; }
            set
            {
                if (mTotaleSaldoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleSaldoVB");
                    mTotaleSaldoVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleSaldoVB");
                }
            }
        }

        /// <summary>
        /// Destination counterpart of CentroDiCosto; the column name is the source one ("CodCDC")
        /// with "Rib" appended.
        /// </summary>
        private string mCDCDiRibaltamento;
        [DataMember]
        [Column(Name = "CodCDCRib")]
        public string CDCDiRibaltamento
        {
            get { return mCDCDiRibaltamento; }
            set
            {
                if (mCDCDiRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CDCDiRibaltamento");
                    mCDCDiRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("CDCDiRibaltamento");
                }
            }
        }

        /// <summary>
        /// The column is spelled "CodSottoCdcRib", not "CodSottoCDCRib", so it does not follow the
        /// source column's casing.
        /// </summary>
        private string mSottoCDCDiRibaltamento;
        [DataMember]
        [Column(Name = "CodSottoCdcRib")]
        public string SottoCDCDiRibaltamento
        {
            get { return mSottoCDCDiRibaltamento; }
            set
            {
                if (mSottoCDCDiRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCDCDiRibaltamento");
                    mSottoCDCDiRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("SottoCDCDiRibaltamento");
                }
            }
        }

        private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottocommessa;
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        private string mCommessaDiRibaltamento;
        [DataMember]
        [Column(Name = "CodCommessaRib")]
        public string CommessaDiRibaltamento
        {
            get { return mCommessaDiRibaltamento; }
            set
            {
                if (mCommessaDiRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CommessaDiRibaltamento");
                    mCommessaDiRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("CommessaDiRibaltamento");
                }
            }
        }

        /// <summary>
        /// The property keeps the spelling SottocommessaDiRibaltmento in its name and in both
        /// notification strings, while the column is "CodSottocommessaRib".
        /// </summary>
        private string mSottocommessaDiRibaltmento;
        [DataMember]
        [Column(Name = "CodSottocommessaRib")]
        public string SottocommessaDiRibaltmento
        {
            get { return mSottocommessaDiRibaltmento; }
            set
            {
                if (mSottocommessaDiRibaltmento != value)
                {
                    this.RaiseNotifyPropertyChanging("SottocommessaDiRibaltmento");
                    mSottocommessaDiRibaltmento = value;
                    this.RaiseNotifyPropertyChanged("SottocommessaDiRibaltmento");
                }
            }
        }

        /// <summary>
        /// A decimal under column "PercRibaltamento"; this class applies no range or scale to it.
        /// </summary>
        private decimal mPercentualeRibaltamento;
        [DataMember]
        [Column(Name = "PercRibaltamento")]
        public decimal PercentualeRibaltamento
        {
            get { return mPercentualeRibaltamento; }
            set
            {
                if (mPercentualeRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeRibaltamento");
                    mPercentualeRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("PercentualeRibaltamento");
                }
            }
        }

        /// <summary>
        /// Destination counterpart of LineaProdotto, under column "LineaProdottoRib".
        /// </summary>
        private string mLineaProdottoDiRibaltamento;
        [DataMember]
        [Column(Name = "LineaProdottoRib")]
        public string LineaProdottoDiRibaltamento
        {
            get { return mLineaProdottoDiRibaltamento; }
            set
            {
                if (mLineaProdottoDiRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaProdottoDiRibaltamento");
                    mLineaProdottoDiRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("LineaProdottoDiRibaltamento");
                }
            }
        }

        /// <summary>
        /// Destination counterpart of LineaBusiness, under column "LineaBusinessRib".
        /// </summary>
        private string mLineaBusinessDiRibaltamento;
        [DataMember]
        [Column(Name = "LineaBusinessRib")]
        public string LineaBusinessDiRibaltamento
        {
            get { return mLineaBusinessDiRibaltamento; }
            set
            {
                if (mLineaBusinessDiRibaltamento != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaBusinessDiRibaltamento");
                    mLineaBusinessDiRibaltamento = value;
                    this.RaiseNotifyPropertyChanged("LineaBusinessDiRibaltamento");
                }
            }
        }
    }

    /// <summary>
    /// Row type with a registration date, a registration number, a description and two integer
    /// movement ids.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaMovimentiCreati : AbstractTempTableItem
    {
        public RigaMovimentiCreati()
            : base()
        {
        }

        /// <summary>
        /// A non-nullable DateTime, so an unset row holds DateTime.MinValue rather than null.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataReg")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private int mNrRegistrazione;
        [DataMember]
        [Column(Name = "NrReg")]
        public int NrRegistrazione
        {
            get { return mNrRegistrazione; }
            set
            {
                if (mNrRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRegistrazione");
                    mNrRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("NrRegistrazione");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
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
        /// Both id properties are int and default to 0 until assigned.
        /// </summary>
        private int mIdMovCdc;
        [DataMember]
        [Column(Name = "IdMovCDC")]
        public int IdMovCdc
        {
            get { return mIdMovCdc; }
            set
            {
                if (mIdMovCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMovCdc");
                    mIdMovCdc = value;
                    this.RaiseNotifyPropertyChanged("IdMovCdc");
                }
            }
        }

        private int mIdMovCommessa;
        [DataMember]
        [Column(Name = "IdMovCommessa")]
        public int IdMovCommessa
        {
            get { return mIdMovCommessa; }
            set
            {
                if (mIdMovCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMovCommessa");
                    mIdMovCommessa = value;
                    this.RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }
        }

    }

    /// <summary>
    /// Row type with two text columns, Movimento and Messaggio.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        /// <summary>
        /// Written on one line but equivalent to the other row constructors: it only chains to the
        /// base constructor.
        /// </summary>
        public RigaEsitoNegativo() : base() { }

        private string mMovimento;
        [DataMember]
        [Column(Name = "Movimento")]
        public string Movimento
        {
            get { return mMovimento; }
            set
            {
                if (mMovimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Movimento");
                    mMovimento = value;
                    this.RaiseNotifyPropertyChanged("Movimento");
                }
            }
        }

        /// <summary>
        /// Stored as given; no length or null rule applies in this class.
        /// </summary>
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }



}
