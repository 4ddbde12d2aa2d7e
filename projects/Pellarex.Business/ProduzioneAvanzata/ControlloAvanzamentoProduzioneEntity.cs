/*
 * Holds the filter values and the paged result sets for a production progress control view, marked
 * for data-contract serialization. Every property with a backing field uses the same setter
 * pattern: it compares the new value with the stored one and, only when they differ, raises a
 * changing notification, stores the value, then raises a changed notification. The DataParameter
 * attributes tag the filter properties with a group name, either "Refresh" or "TipoAnalisi". Three
 * builder methods read this entity or a passed row and return a new parameter object: one carries
 * the filters for a Gantt export, and two fill a ParametriDettagli for stock movement details.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Produzione;
using Pellarex.Common;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Only members marked DataMember take part in serialization under the given namespace. Every
    /// property here carries DataMember, including the three auto-properties at the end of the
    /// region.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ControlloAvanzamentoProduzioneEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// This is the only result set typed as AbstractPagedData. The other nine are
        /// AbstractPagedData1N.
        /// </summary>
        private AbstractPagedData mTesteOrdiniProduzione;
        private AbstractPagedData1N mPrelievoMateriali;
        private AbstractPagedData1N mPrelievoMateriali_MovimentiMagazzino;
        private AbstractPagedData1N mAvanzamentoFasi;
        private AbstractPagedData1N mVersamento;
        private AbstractPagedData1N mVersamento_MovimentiMagazzino;
        private AbstractPagedData1N mMaterialiMancanti;
        private AbstractPagedData1N mReadyToMade;
        private AbstractPagedData1N mOrdiniTerzista;
        private AbstractPagedData1N mOrdiniFornitore;

        /// <summary>
        /// Each "Da"/"A" pair is the lower and upper bound of one filter range. Nothing in this
        /// class checks that the lower bound is not after the upper one.
        /// </summary>
        private string mNumeroDocumentoDa, mNumeroDocumentoA;
        /// <summary>
        /// These fields start as DateTime.MinValue because the constructor assigns nothing. The
        /// DynamicDate defaults declared on the properties are not applied anywhere in this class.
        /// </summary>
        private DateTime mDataRegistrazioneDa, mDataRegistrazioneA;
        private DateTime mDataPresuntaConsegnaDa, mDataPresuntaConsegnaA;
        private int mIdAnagrafica;
        /// <summary>
        /// OPI, IC and MPS are independent flags in the "TipoAnalisi" group. Nothing here makes
        /// them mutually exclusive or requires that one be set.
        /// </summary>
        private bool mOPI;
        private bool mIC;
        private bool mMPS;
        private string mProdottoFinito;
        private int mIdRevisioneDistinta;
        private string mCodLineaProdotto;
        private string mCodUnitaBusiness;
        private string mCommessa;
        private string mSottocommessa;
        private string mCausaleAnalitica;
        /// <summary>
        /// This is the only plain filter flag with no DataParameter group.
        /// </summary>
        private bool mReadyToMadeZero;
        /// <summary>
        /// The three state flags can be set in any combination, including all false. No rule in
        /// this class ties them together.
        /// </summary>
        private bool mAperti, mParzialmenteAperti, mChiusi;

        #region -= Costruttore =-

        /// <summary>
        /// The constructor only calls the base. Every reference field starts null, every int 0,
        /// every bool false and every DateTime at DateTime.MinValue.
        /// </summary>
        public ControlloAvanzamentoProduzioneEntity()
            : base()
        {
        }

        #endregion

        #region -= Proprietà =-

        /// <summary>
        /// This property holds the order-header result set. Only GeneraParametriDettagliRiga works
        /// on rows, and it takes them as a parameter rather than reading them from this collection.
        /// </summary>
        [DataMember]
        public AbstractPagedData TesteOrdiniProduzione
        {
            get { return this.mTesteOrdiniProduzione; }
            set
            {
                // The guard stops a notification pair when the same value is assigned again.
                // Changing is raised before the field is replaced, so handlers still see the old
                // value. Changed is raised after, so handlers see the new one. Keep that order if
                // the setter is edited.
                if (this.mTesteOrdiniProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("TesteOrdiniProduzione");
                    this.mTesteOrdiniProduzione = value;
                    this.RaiseNotifyPropertyChanged("TesteOrdiniProduzione");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N PrelievoMateriali
        {
            get { return this.mPrelievoMateriali; }
            set
            {
                if (this.mPrelievoMateriali != value)
                {
                    this.RaiseNotifyPropertyChanging("PrelievoMateriali");
                    this.mPrelievoMateriali = value;
                    this.RaiseNotifyPropertyChanged("PrelievoMateriali");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N PrelievoMateriali_MovimentiMagazzino
        {
            get { return this.mPrelievoMateriali_MovimentiMagazzino; }
            set
            {
                if (this.mPrelievoMateriali_MovimentiMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("PrelievoMateriali_MovimentiMagazzino");
                    this.mPrelievoMateriali_MovimentiMagazzino = value;
                    this.RaiseNotifyPropertyChanged("PrelievoMateriali_MovimentiMagazzino");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N AvanzamentoFasi
        {
            get { return this.mAvanzamentoFasi; }
            set
            {
                if (this.mAvanzamentoFasi != value)
                {
                    this.RaiseNotifyPropertyChanging("AvanzamentoFasi");
                    this.mAvanzamentoFasi = value;
                    this.RaiseNotifyPropertyChanged("AvanzamentoFasi");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N Versamento
        {
            get { return this.mVersamento; }
            set
            {
                if (this.mVersamento != value)
                {
                    this.RaiseNotifyPropertyChanging("Versamento");
                    this.mVersamento = value;
                    this.RaiseNotifyPropertyChanged("Versamento");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N Versamento_MovimentiMagazzino
        {
            get { return this.mVersamento_MovimentiMagazzino; }
            set
            {
                if (this.mVersamento_MovimentiMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("Versamento_MovimentiMagazzino");
                    this.mVersamento_MovimentiMagazzino = value;
                    this.RaiseNotifyPropertyChanged("Versamento_MovimentiMagazzino");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N MaterialiMancanti
        {
            get { return this.mMaterialiMancanti; }
            set
            {
                if (this.mMaterialiMancanti != value)
                {
                    this.RaiseNotifyPropertyChanging("MaterialiMancanti");
                    this.mMaterialiMancanti = value;
                    this.RaiseNotifyPropertyChanged("MaterialiMancanti");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N ReadyToMade
        {
            get { return this.mReadyToMade; }
            set
            {
                if (this.mReadyToMade != value)
                {
                    this.RaiseNotifyPropertyChanging("ReadyToMade");
                    this.mReadyToMade = value;
                    this.RaiseNotifyPropertyChanged("ReadyToMade");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N OrdiniTerzista
        {
            get { return this.mOrdiniTerzista; }
            set
            {
                if (this.mOrdiniTerzista != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdiniTerzista");
                    this.mOrdiniTerzista = value;
                    this.RaiseNotifyPropertyChanged("OrdiniTerzista");
                }
            }
        }

        [DataMember]
        public AbstractPagedData1N OrdiniFornitore
        {
            get { return this.mOrdiniFornitore; }
            set
            {
                if (this.mOrdiniFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdiniFornitore");
                    this.mOrdiniFornitore = value;
                    this.RaiseNotifyPropertyChanged("OrdiniFornitore");
                }
            }
        }

        /// <summary>
        /// The StringLen(20) attribute declares the length limit. The setter itself neither
        /// truncates nor rejects longer text.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa
        {
            get { return this.mNumeroDocumentoDa; }
            set
            {
                // For strings the != operator compares contents. Assigning an equal string that is
                // a different instance therefore raises no notifications.
                if (this.mNumeroDocumentoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    this.mNumeroDocumentoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get { return this.mNumeroDocumentoA; }
            set
            {
                if (this.mNumeroDocumentoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    this.mNumeroDocumentoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// The group "Refresh" and the FirstDayOfMonth default are only declared here. The getter
        /// returns whatever was last stored, or DateTime.MinValue if nothing was set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]

        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataRegistrazioneDa
        {
            get { return this.mDataRegistrazioneDa; }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different Kind is treated as no change and raises nothing.
                if (this.mDataRegistrazioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    this.mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataRegistrazioneA
        {
            get { return this.mDataRegistrazioneA; }
            set
            {
                if (this.mDataRegistrazioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    this.mDataRegistrazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Unlike the registration range, both expected-delivery bounds declare
        /// DynamicDateValues.None as their default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaDa
        {
            get { return this.mDataPresuntaConsegnaDa; }
            set
            {
                if (this.mDataPresuntaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
                    this.mDataPresuntaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntaConsegnaA
        {
            get { return this.mDataPresuntaConsegnaA; }
            set
            {
                if (this.mDataPresuntaConsegnaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
                    this.mDataPresuntaConsegnaA = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // Zero is the default for this field. If the field is already zero, assigning zero
                // raises no notification.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// This flag belongs to the "TipoAnalisi" group, not "Refresh", as do IC and MPS below.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "TipoAnalisi")]
        public bool OPI
        {
            get { return this.mOPI; }
            set
            {
                if (this.mOPI != value)
                {
                    this.RaiseNotifyPropertyChanging("OPI");
                    this.mOPI = value;
                    this.RaiseNotifyPropertyChanged("OPI");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "TipoAnalisi")]
        public bool IC
        {
            get { return this.mIC; }
            set
            {
                if (this.mIC != value)
                {
                    this.RaiseNotifyPropertyChanging("IC");
                    this.mIC = value;
                    this.RaiseNotifyPropertyChanged("IC");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "TipoAnalisi")]
        public bool MPS
        {
            get { return this.mMPS; }
            set
            {
                if (this.mMPS != value)
                {
                    this.RaiseNotifyPropertyChanging("MPS");
                    this.mMPS = value;
                    this.RaiseNotifyPropertyChanged("MPS");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [StringLen(50)]
        public string ProdottoFinito
        {
            get { return this.mProdottoFinito; }
            set
            {
                if (this.mProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinito");
                    this.mProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// The Column attribute names a column identical to the property name. Renaming the
        /// property does not change the mapped name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [Column(Name = "IdRevisioneDistinta")]
        public int IdRevisioneDistinta
        {
            get { return this.mIdRevisioneDistinta; }
            set
            {
                if (this.mIdRevisioneDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisioneDistinta");
                    this.mIdRevisioneDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneDistinta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        [Column(Name = "CodLineaProdotto")]
        public string CodLineaProdotto
        {
            get { return this.mCodLineaProdotto; }
            set
            {
                if (this.mCodLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodLineaProdotto");
                    this.mCodLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        [Column(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness
        {
            get { return this.mCodUnitaBusiness; }
            set
            {
                if (this.mCodUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnitaBusiness");
                    this.mCodUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("CodUnitaBusiness");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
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

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string Sottocommessa
        {
            get { return this.mSottocommessa; }
            set
            {
                if (this.mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string CausaleAnalitica
        {
            get { return this.mCausaleAnalitica; }
            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// ReadyToMadeZero sits beside the ReadyToMade result set but carries no DataParameter
        /// group, unlike the state flags below it.
        /// </summary>
        [DataMember]
        public bool ReadyToMadeZero 
        {
            get { return this.mReadyToMadeZero; }
            set
            {
                if (this.mReadyToMadeZero != value)
                {
                    this.RaiseNotifyPropertyChanging("ReadyToMadeZero");
                    this.mReadyToMadeZero = value;
                    this.RaiseNotifyPropertyChanged("ReadyToMadeZero");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool Aperti
        {
            get { return this.mAperti; }
            set
            {
                if (this.mAperti != value)
                {
                    this.RaiseNotifyPropertyChanging("Aperti");
                    this.mAperti = value;
                    this.RaiseNotifyPropertyChanged("Aperti");
                }
            }
        }


        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool ParzialmenteAperti
        {
            get { return this.mParzialmenteAperti; }
            set
            {
                if (this.mParzialmenteAperti != value)
                {
                    this.RaiseNotifyPropertyChanging("ParzialmenteAperti");
                    this.mParzialmenteAperti = value;
                    this.RaiseNotifyPropertyChanged("ParzialmenteAperti");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool Chiusi
        {
            get { return this.mChiusi; }
            set
            {
                if (this.mChiusi != value)
                {
                    this.RaiseNotifyPropertyChanging("Chiusi");
                    this.mChiusi = value;
                    this.RaiseNotifyPropertyChanged("Chiusi");
                }
            }
        }

        /// <summary>
        /// The three auto-properties below raise no change notifications, unlike every property
        /// above them. Bindings relying on those events will not see updates to them.
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni { get; set; }

        [DataMember]
        public string PercorsoNomeFile { get; set; }

        [DataMember]
        public bool AbilitaDateValidita { get; set; }


        #endregion

        /// <summary>
        /// Builds a new export parameter entity from the current path and filter values. Note the
        /// casing change from Sottocommessa to SottoCommessa on the target. OPI, IC, MPS,
        /// ProdottoFinito, IdRevisioneDistinta, CodLineaProdotto, CodUnitaBusiness,
        /// CausaleAnalitica, ReadyToMadeZero and the three state flags are not copied. A filter
        /// added to this entity must be added here too if the export should use it.
        /// </summary>
        public EsportaGanttControlloAvanzamentoProduzioneParamEntity GeneraParametriExportProject() 
        {
            return new EsportaGanttControlloAvanzamentoProduzioneParamEntity() 
            {
                PercorsoNomeFile = this.PercorsoNomeFile, 
                IdAnagrafica = this.IdAnagrafica,
                NumeroDocumentoDa  = this.NumeroDocumentoDa,
                NumeroDocumentoA = this.NumeroDocumentoA,
                DataRegistrazioneDa = this.DataRegistrazioneDa,
                DataRegistrazioneA = this.DataRegistrazioneA,
                DataPresuntaConsegnaDa = this.DataPresuntaConsegnaDa,
                DataPresuntaConsegnaA = this.DataPresuntaConsegnaA,
                Commessa = this.Commessa,
                SottoCommessa = this.Sottocommessa
            };
        }

        /// <summary>
        /// Builds movement-detail parameters for depositing a finished product, using one selected
        /// row. Row number, conversion factor and unit value are fixed, and only the first
        /// causale/deposit side is filled. If QuantitaDaVersare is 12, Quantita and QuantitaBase
        /// are both 12, because the factor is 1 and 12 × 1 = 12. A null rigaProdottoFinito throws
        /// at the first read of its IdDocumento.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottoFinito, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione)
        {
            ParametriDettagli parametriDettagli = new ParametriDettagli();
            parametriDettagli.DettagliMovimentazione = dettagliMovimentazione;
            // IsReadOnly is false while the properties are assigned and is set to true only as the
            // last step before returning.
            parametriDettagli.IsReadOnly = false;
            // The family is derived from the same document type assigned a few lines below.
            // GeneraParametriDettagliRiga instead sets TipoFamigliaDocumento.Produzione directly.
            parametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.DocumentoProduzioneVersamentoProdottiFiniti);
            // Both origin flags are true here. The row-based method sets both to false.
            parametriDettagli.FromMorphing = true;
            parametriDettagli.FromImportazione = true;
            parametriDettagli.TipoDocumento = TipologiaDocumento.DocumentoProduzioneVersamentoProdottiFiniti;
            parametriDettagli.IdDocumento = rigaProdottoFinito.IdDocumento;
            // The registration date comes from the current user context, not from the row or from
            // this entity's date filters.
            parametriDettagli.DataRegistrazione = UserContext.Current.DataApplicazione;
            // A fixed IdRiga of 1 is used because this parameter set always describes a single
            // finished-product line.
            parametriDettagli.IdRiga = 1;
            parametriDettagli.Articolo = rigaProdottoFinito.Articolo;
            parametriDettagli.Quantita = rigaProdottoFinito.QuantitaDaVersare;
            parametriDettagli.QuantitaBase = rigaProdottoFinito.QuantitaDaVersare;
            // A factor of 1 keeps the base quantity and base unit equal to the quantity and unit
            // set on the neighbouring lines.
            parametriDettagli.FattoreConversione = 1.0M;
            parametriDettagli.FattoreConversioneVariabile = false;
            parametriDettagli.UnitaMisura = rigaProdottoFinito.UnitaMisura;
            parametriDettagli.UnitaMisuraBase = rigaProdottoFinito.UnitaMisura;
            // The unit value is fixed at zero rather than read from the row.
            parametriDettagli.ValoreUnitario = 0.0M;
            parametriDettagli.Causale1 = rigaProdottoFinito.CausaleCaricoPF;
            // Causale and deposit settings come from the row's finished-product receipt fields.
            // Causale2 and Deposito2 are left at their defaults.
            parametriDettagli.Causale1_FlagQtaDisponibile = rigaProdottoFinito.CausaleCaricoPF_FlagQtaDisponibile;
            parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaProdottoFinito.CausaleCaricoPF_MovimentoDaDepositoADeposito;
            parametriDettagli.Deposito1 = rigaProdottoFinito.Deposito;
            parametriDettagli.Deposito1_GestisceUbicazioni = rigaProdottoFinito.Deposito_GestisceUbicazioni;
            parametriDettagli.Deposito1_NumeroCoordinate = rigaProdottoFinito.Deposito_NumeroCoordinate;
            parametriDettagli.Deposito1_UbicazioniFacoltative = rigaProdottoFinito.Deposito_UbicazioniFacoltative;
            // The lot, serial-number and variant settings are copied one to one from the row. The
            // automatic load/unload variants and the external serial-number fields set in
            // GeneraParametriDettagliRiga are not set here.
            parametriDettagli.GestitoLotti = rigaProdottoFinito.GestitoLotti;
            parametriDettagli.LottiAutomatici = rigaProdottoFinito.LottiAutomatici;
            parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaProdottoFinito.GeneraCodiceLottoPreSalvataggio;
            parametriDettagli.ClasseNumerazioneLotti = rigaProdottoFinito.ClasseNumerazioneLotti;
            parametriDettagli.GestitoMatricole = rigaProdottoFinito.GestitoMatricole;
            parametriDettagli.MatricoleAutomatiche = rigaProdottoFinito.MatricoleAutomatiche;
            parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaProdottoFinito.GeneraCodiceMatricolaPreSalvataggio;
            parametriDettagli.ClasseNumerazioneMatricole = rigaProdottoFinito.ClasseNumerazioneMatricole;
            parametriDettagli.GestitoVarianti = rigaProdottoFinito.GestitoVarianti;
            parametriDettagli.NumeroVarianti = rigaProdottoFinito.NumeroVarianti;
            // Keep this as the last assignment: every earlier assignment runs with IsReadOnly
            // false, and the object is returned with it true.
            parametriDettagli.IsReadOnly = true;
            return parametriDettagli;
        }

        /// <summary>
        /// Builds movement-detail parameters from one order row result. Quantities, units,
        /// conversion factor and unit value are taken from the embedded document row rather than
        /// fixed. The tipoAvanzamento argument decides which causale/deposit side is used. A null
        /// argument, or a null RigaDocumento, throws at the first property read.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagliRiga(RigaOrdineControlloAvanzamentoProduzioneResult rigaOrdineControlloAvanzamentoProduzioneResult, TipoAvanzamento tipoAvanzamento) 
        {
            ParametriDettagli parametriDettagli = new ParametriDettagli();
            // Every later value except the movement details is read through this row, so
            // RigaDocumento must be set on the result.
            RigaDocumentoBase rigaDocumentoBase = rigaOrdineControlloAvanzamentoProduzioneResult.RigaDocumento;
            parametriDettagli.DettagliMovimentazione = rigaOrdineControlloAvanzamentoProduzioneResult.DettagliMovimentazione;
            parametriDettagli.IsReadOnly = false;
            parametriDettagli.TipoFamiglia = TipoFamigliaDocumento.Produzione;
            parametriDettagli.FromMorphing = false;
            parametriDettagli.FromImportazione = false;
            // The document type is the finished-product deposit whatever tipoAvanzamento is
            // passed.
            parametriDettagli.TipoDocumento = TipologiaDocumento.DocumentoProduzioneVersamentoProdottiFiniti;
            parametriDettagli.IdDocumento = rigaDocumentoBase.IdDocumento;
            parametriDettagli.DataRegistrazione = UserContext.Current.DataApplicazione;
            // IdRiga comes from the row, unlike the fixed 1 in GeneraParametriDettagli.
            parametriDettagli.IdRiga = rigaDocumentoBase.IdRiga;
            parametriDettagli.Articolo = rigaDocumentoBase.Articolo;
            parametriDettagli.Quantita = rigaDocumentoBase.Quantita;
            parametriDettagli.QuantitaBase = rigaDocumentoBase.QuantitaBase;
            parametriDettagli.FattoreConversione = rigaDocumentoBase.FattoreConversione;
            parametriDettagli.FattoreConversioneVariabile = rigaDocumentoBase.FattoreConversioneVariabile;
            parametriDettagli.UnitaMisura = rigaDocumentoBase.UnitaMisura;
            parametriDettagli.UnitaMisuraBase = rigaDocumentoBase.UnitaMisuraBase;
            parametriDettagli.ValoreUnitario = rigaDocumentoBase.ValoreUnitario;
            // For ControlloAvanzamentoTerzista the row's second side is moved into slot 1 and slot
            // 2 is left at its defaults. For example, a row with Causale1 = A and Causale2 = B
            // yields Causale1 = B and an empty Causale2. Any other value copies both sides
            // straight across, yielding Causale1 = A and Causale2 = B.
            if (tipoAvanzamento == TipoAvanzamento.ControlloAvanzamentoTerzista)
            {
                parametriDettagli.Causale1 = rigaDocumentoBase.Causale2;
                parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito;
                parametriDettagli.Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale2_FlagQtaDisponibile;
                parametriDettagli.Deposito1 = rigaDocumentoBase.Deposito2;
                parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni;
                parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate;
            }
            else
            {
                parametriDettagli.Causale1 = rigaDocumentoBase.Causale1;
                parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito;
                parametriDettagli.Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale1_FlagQtaDisponibile;
                parametriDettagli.Deposito1 = rigaDocumentoBase.Deposito1;
                parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni;
                parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate;

                parametriDettagli.Causale2 = rigaDocumentoBase.Causale2;
                parametriDettagli.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito;
                parametriDettagli.Causale2_FlagQtaDisponibile = rigaDocumentoBase.Causale2_FlagQtaDisponibile;
                parametriDettagli.Deposito2 = rigaDocumentoBase.Deposito2;
                parametriDettagli.Deposito2_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni;
                parametriDettagli.Deposito2_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate;
            }
            // These settings are copied in both branches. This method also carries the automatic
            // load/unload and external serial-number fields that GeneraParametriDettagli leaves
            // out.
            parametriDettagli.GestitoLotti = rigaDocumentoBase.GestitoLotti;
            parametriDettagli.LottiAutomatici = rigaDocumentoBase.LottiAutomatici;
            parametriDettagli.LottiCaricoAutomatico = rigaDocumentoBase.LottiCaricoAutomatico;
            parametriDettagli.LottiScaricoAutomatico = rigaDocumentoBase.LottiScaricoAutomatico;
            parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaDocumentoBase.GeneraCodiceLottoPreSalvataggio;
            parametriDettagli.ClasseNumerazioneLotti = rigaDocumentoBase.ClasseNumerazioneLotti;
            parametriDettagli.GestitoMatricole = rigaDocumentoBase.GestitoMatricole;
            parametriDettagli.MatricoleAutomatiche = rigaDocumentoBase.MatricoleAutomatiche;
            parametriDettagli.MatricoleCaricoAutomatico = rigaDocumentoBase.MatricoleCaricoAutomatico;
            parametriDettagli.MatricoleScaricoAutomatico = rigaDocumentoBase.MatricoleScaricoAutomatico;
            parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio;
            parametriDettagli.ClasseNumerazioneMatricole = rigaDocumentoBase.ClasseNumerazioneMatricole;
            parametriDettagli.MatricolaEsterna = rigaDocumentoBase.MatricolaEsterna;
            parametriDettagli.MatricolaEsternaObbligatoria = rigaDocumentoBase.MatricolaEsternaObbligatoria;
            parametriDettagli.GestitoVarianti = rigaDocumentoBase.GestitoVarianti;
            parametriDettagli.NumeroVarianti = rigaDocumentoBase.NumeroVarianti;
            // As in the other builder, read-only is switched on only after every field is filled.
            parametriDettagli.IsReadOnly = true;
            return parametriDettagli;
        }

        #region -= IsValid =-

        /// <summary>
        /// No checks are added here: validation is left to the base. None of the Da/A ranges or
        /// flag combinations are checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        #endregion
    }
}
