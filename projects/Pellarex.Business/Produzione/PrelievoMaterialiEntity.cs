/*
 * Holds the filter, selection and result state of a material-withdrawal wizard and turns one
 * selected line into movement-detail parameters. Each notifying setter checks for a change, raises
 * PropertyChanging, stores the value, then raises PropertyChanged; scalar values are compared by
 * value and tables by reference. The outcome, control-list, order and detail tables all sit on the
 * same instance as the filters. GeneraParametriDettagli takes DataRegistrazione from this entity
 * and everything else from the row and detail result it is given, so the date in effect at call
 * time is the one copied. SetEsercizio copies a single flag from an Esercizio.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Wizard entity for withdrawing materials against production orders. It carries the filter and
    /// selection values, the control-list and outcome tables, and the parameters for each
    /// withdrawal line's movement details. Most properties raise PropertyChanging and
    /// PropertyChanged only when the value actually changes.
    /// </summary>
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class PrelievoMaterialiEntity : CategorieArticoliWizardEntity
    {
        /// <summary>
        /// This is a public field, not a [DataMember], so data-contract serialization leaves it
        /// out. DataContractSerializer runs neither constructors nor field initializers, so this
        /// field is null on a deserialized instance.
        /// </summary>
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();

        /// <summary>
        /// The field initializer has already created a list, and this line replaces it with another
        /// empty one, so a newly constructed instance holds the list made here. Code that captured
        /// the earlier list during construction would be holding a different object.
        /// </summary>
        public PrelievoMaterialiEntity()
        {
            DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
        }

        /// <summary>
        /// Adds nothing to messageList, so this override rejects no field value, whatever the
        /// filters, ranges or tables contain.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            
        }

        /// <summary>
        /// These are the wizard's state names. A new list is built on every call, so a caller can
        /// modify it without affecting later calls.
        /// </summary>
        protected override List<String> GetEntityStates()
        {
            // The DataParameter groups below are named "Filtri" and "Selezioni", while the second
            // state here is "Selezione". State names and parameter group names are separate
            // strings, and one cannot be used in place of the other.
            return new List<string>() {"Filtri", "Selezione", "ListaControllo", "Esito"};
        }

        #region Campi da interfaccia

        #region via tastiera

        #region FILTRI_ARTICOLI_A
        /// <summary>
        /// ArticoloDa and ArticoloA form a pair of article-code bounds of up to 50 characters.
        /// Unlike the properties in the next region, neither carries a DataParameter attribute.
        /// </summary>
        private string mArticoloDa;
        [DataMember]
        [StringLenAttribute(50)]
        public string ArticoloDa
        {
            get => mArticoloDa;
            set
            {
                // String != compares text ordinally, so assigning an equal string raises no
                // events. Null and "" count as different, so going from null to "" still notifies.
                if (mArticoloDa != value)
                {
                    // PropertyChanging is raised while the field still holds the old value and
                    // PropertyChanged after it holds the new one. Every notifying setter here
                    // keeps this order, so handlers can read the before and after values.
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        private string mArticoloA;
        [DataMember]
        [StringLenAttribute(50)]
        public string ArticoloA
        {
            get => mArticoloA;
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
        #endregion

        #region FILTRI_VISUALIZZAZIONE
        /// <summary>
        /// Most DataParameter attributes in this class use Name = "". Only CausaleAnaliticaCommessa
        /// and Ordinamento give an explicit name that differs from the property.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [StringLenAttribute(1024)]
        public string Descrizione
        {
            get => mDescrizione;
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

        private string mCodiceFase;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [StringLenAttribute(50)]
        public string CodiceFase
        {
            get => mCodiceFase;
            set
            {
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// For the bool filters, the default is false until something assigns them. Setting false
        /// on a fresh instance therefore raises no events.
        /// </summary>
        private bool mConsideraMateriePrimeDisponibiliWIP;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ConsideraMateriePrimeDisponibiliWIP
        {
            get => mConsideraMateriePrimeDisponibiliWIP;
            set
            {
                if (mConsideraMateriePrimeDisponibiliWIP != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraMateriePrimeDisponibiliWIP");
                    mConsideraMateriePrimeDisponibiliWIP = value;
                    RaiseNotifyPropertyChanged("ConsideraMateriePrimeDisponibiliWIP");
                }
            }
        }

        private bool mConsideraImpegnatoPressoProduzione;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ConsideraImpegnatoPressoProduzione
        {
            get => mConsideraImpegnatoPressoProduzione;
            set
            {
                if (mConsideraImpegnatoPressoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraImpegnatoPressoProduzione");
                    mConsideraImpegnatoPressoProduzione = value;
                    RaiseNotifyPropertyChanged("ConsideraImpegnatoPressoProduzione");
                }
            }
        }

        private bool mConsideraArticoliDisponibili;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ConsideraArticoliDisponibili
        {
            get => mConsideraArticoliDisponibili;
            set
            {
                if (mConsideraArticoliDisponibili != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraArticoliDisponibili");
                    mConsideraArticoliDisponibili = value;
                    RaiseNotifyPropertyChanged("ConsideraArticoliDisponibili");
                }
            }
        }

        private bool mConsideraArticoliNoMagazzino;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ConsideraArticoliNoMagazzino
        {
            get => mConsideraArticoliNoMagazzino;
            set
            {
                if (mConsideraArticoliNoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraArticoliNoMagazzino");
                    mConsideraArticoliNoMagazzino = value;
                    RaiseNotifyPropertyChanged("ConsideraArticoliNoMagazzino");
                }
            }
        }

        /// <summary>
        /// Only stored here, as a flag. Nothing in this class compares or adjusts quantities with
        /// it; GeneraParametriDettagli always uses the row's QuantitaEvadibile.
        /// </summary>
        private bool mForzaQtaPrelievoUgualeQtaRichiesta;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool ForzaQtaPrelievoUgualeQtaRichiesta
        {
            get => mForzaQtaPrelievoUgualeQtaRichiesta;
            set
            {
                if (mForzaQtaPrelievoUgualeQtaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("ForzaQtaPrelievoUgualeQtaRichiesta");
                    mForzaQtaPrelievoUgualeQtaRichiesta = value;
                    RaiseNotifyPropertyChanged("ForzaQtaPrelievoUgualeQtaRichiesta");
                }
            }
        }

        /// <summary>
        /// A plain int with default 0. This class gives the values no meaning and applies no range
        /// check.
        /// </summary>
        private int mStatoDocumento;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public int StatoDocumento
        {
            get => mStatoDocumento;
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// Deposito has no StringLen attribute, unlike DepositoWIP just below, which is limited to
        /// 10 characters.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Deposito
        {
            get => mDeposito;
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

        private string mDepositoWIP;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [StringLenAttribute(10)]
        public string DepositoWIP
        {
            get => mDepositoWIP;
            set
            {
                if (mDepositoWIP != value)
                {
                    RaiseNotifyPropertyChanging("DepositoWIP");
                    mDepositoWIP = value;
                    RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }
        #endregion

        #region FILTRI_ESTREMO_A
        /// <summary>
        /// NumeroDocumentoDa and NumeroDocumentoA are string bounds of up to 20 characters. Like
        /// the article bounds, they carry no DataParameter attribute.
        /// </summary>
        private string mNumeroDocumentoDa;
        [DataMember]
        [StringLenAttribute(20)]
        public string NumeroDocumentoDa
        {
            get => mNumeroDocumentoDa;
            set
            {
                if (mNumeroDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    mNumeroDocumentoDa = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        private string mNumeroDocumentoA;
        [DataMember]
        [StringLenAttribute(20)]
        public string NumeroDocumentoA
        {
            get => mNumeroDocumentoA;
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    mNumeroDocumentoA = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// The DynamicDate default is MinDate here and MaxDate on DataRegistrazioneA, so the two
        /// defaults sit at opposite ends.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataRegistrazioneDa
        {
            get => mDataRegistrazioneDa;
            set
            {
                // DateTime equality compares only ticks and ignores Kind. Assigning the same
                // instant with a different Kind therefore raises no events and leaves the old Kind
                // in the field.
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        private DateTime mDataRegistrazioneA;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.MaxDate)]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataRegistrazioneA
        {
            get => mDataRegistrazioneA;
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// This is the only property in the class that carries a Column attribute.
        /// </summary>
        private string mCommessa;
        [DataMember]
        [Column(Name = "Commessa")]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Commessa
        {
            get => mCommessa;
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottoCommessa;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string SottoCommessa
        {
            get => mSottoCommessa;
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// The DataParameter name CodCausaleAnaCom differs from the property name, so anything that
        /// looks up the parameter must use CodCausaleAnaCom.
        /// </summary>
        private string mCausaleAnaliticaCommessa;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodCausaleAnaCom")]
        public string CausaleAnaliticaCommessa
        {
            get => mCausaleAnaliticaCommessa;
            set
            {
                if (mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    mCausaleAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }

        /// <summary>
        /// The DataParameter is named VisualizzaPerOrdine rather than Ordinamento. The int value
        /// has no range check in this class.
        /// </summary>
        private int mOrdinamento;
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "VisualizzaPerOrdine")]
        public int Ordinamento
        {
            get => mOrdinamento;
            set
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// GeneraParametriDettagli copies this value into every ParametriDettagli it builds. A
        /// change made after parameters are built does not reach them.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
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
        #endregion

        #region SELEZIONI
        /// <summary>
        /// This is the only property in the Selezioni group. Its name suggests blocking behaviour,
        /// but here it is only stored and notified.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get => mWarningBloccanti;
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
        #endregion
        #endregion

        #region Esiti
        #region Positivo
        /// <summary>
        /// The positive outcome table, serialized with the entity. The setter notifies only when a
        /// different table object is assigned.
        /// </summary>
        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get => mEsitoPositivo;
            set
            {
                // Tables are compared by reference. Assigning the same instance raises no
                // notification, while a different instance with identical rows still does.
                if (!ReferenceEquals(mEsitoPositivo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        #endregion

        #region Negativo
        /// <summary>
        /// EsitoNegativo and ListaControlloPositivo are not [DataMember]. Of the outcome and
        /// control tables, only EsitoPositivo and ListaControlloNegativo survive data-contract
        /// serialization; the other two are null after deserialization.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        /// <summary>
        /// Because the comparison is by reference, changing rows inside the current table raises no
        /// property events. A new table must be assigned for listeners to hear of it.
        /// </summary>
        public TempTable1N EsitoNegativo
        {
            get => mEsitoNegativo;
            set
            {
                if (!ReferenceEquals(mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion
        #endregion

        #region ListaControllo
        #region Positivo
        /// <summary>
        /// Not serialized; see EsitoNegativo.
        /// </summary>
        private TempTable mListaControlloPositivo;
        /// <summary>
        /// Like the other table properties, assigning null when the field is already null raises
        /// nothing. Replacing a table with null does notify.
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            get => mListaControlloPositivo;
            set
            {
                if (!ReferenceEquals(mListaControlloPositivo, value))
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }
        #endregion

        #region Negativo
        /// <summary>
        /// This is the one control-list table marked [DataMember], so it is the only control-list
        /// data that travels with the entity.
        /// </summary>
        private TempTable1N mListaControlloNegativo;
        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get => mListaControlloNegativo;
            set
            {
                if (!ReferenceEquals(mListaControlloNegativo, value))
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Altri campi
        /// <summary>
        /// The auto-properties in this region raise no change notifications, unlike the notifying
        /// properties above, so listeners are not told when they change.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// DaRicalcolare, SoloRighePrelievo and AggiornamentoQtaPrelievoEffettuato are plain flags.
        /// Nothing in this class reads or resets them.
        /// </summary>
        [DataMember]
        public bool DaRicalcolare { get; set; }

        [DataMember]
        public bool SoloRighePrelievo { get; set; }

        [DataMember]
        public bool AggiornamentoQtaPrelievoEffettuato { get; set; }

        /// <summary>
        /// Unlike its auto-property neighbours, this table notifies, using the same reference
        /// comparison as the outcome tables.
        /// </summary>
        private TempTable mOrdiniProduzione;
        [DataMember]
        public TempTable OrdiniProduzione
        {
            get => mOrdiniProduzione;
            set
            {
                if (!ReferenceEquals(mOrdiniProduzione, value))
                {
                    RaiseNotifyPropertyChanging("OrdiniProduzione");
                    mOrdiniProduzione = value;
                    RaiseNotifyPropertyChanged("OrdiniProduzione");
                }
            }
        }

        /// <summary>
        /// A bool flag that shares its name with the ListaControllo state and region, but it is
        /// separate from the ListaControlloPositivo and ListaControlloNegativo tables.
        /// </summary>
        private bool mListaControllo;
        [DataMember]
        public bool ListaControllo
        {
            get => mListaControllo;
            set
            {
                if (mListaControllo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControllo");
                    mListaControllo = value;
                    RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        /// <summary>
        /// This serialized table is distinct from the DettagliMovimentazione list field, which is
        /// not serialized. Only this table and its WIP counterpart keep detail data across
        /// data-contract serialization.
        /// </summary>
        [DataMember]
        public TempTable TabellaDettagliMovimentazione { get; set; }

        [DataMember]
        public TempTable TabellaDettagliMovimentazioneWIP { get; set; }

        /// <summary>
        /// TipoRipartoCausaleAnalitica and TipoRipartoCommessa are enum auto-properties. They hold
        /// their enum's zero value until assigned.
        /// </summary>
        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        [DataMember]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// A plain flag with no notification. GeneraParametriDettagli does not read it.
        /// </summary>
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { get; set; }
        #endregion

        /// <summary>
        /// Copies only the MagazzinoDaAggiornare flag from esercizio. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            // Goes through the auto-property, so no change events are raised. Each call overwrites
            // the previous value, and no other Esercizio data is kept.
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        /// <summary>
        /// Builds the detail parameters for one withdrawal line. Side 1 is the WIP causal and
        /// depot, and side 2 is the row's own causal and depot, each with its location settings.
        /// The quantity is the row's QuantitaEvadibile. QuantitaBase multiplies it by
        /// FattoreConversione; for example, 3 units at factor 12 give 36 base units. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoSelezioniPrelievoMateriali riga, DettagliRigaAvanzamentoOrdineProduzioneResult dettagliRigaAvanzamentoOrdineProduzioneResult)
        {
            // The linked document and row are the row's own IdDocumento and IdRiga, and the linked
            // type is PrelievoMateriale, the same as TipoDocumento. Each detail set therefore
            // points back at the line it was built from. FromMorphing, FromImportazione and both
            // availability views are always true, and IsReadOnly is always false.
            return new ParametriDettagli()
            {
                DettagliMovimentazione = dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione,
                DettagliMovimentazioneSostituzione = dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazioneSostituzione,
                IsReadOnly = false,
                TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.PrelievoMateriale),
                FromMorphing = true,
                FromImportazione = true,
                TipoDocumento = TipologiaDocumento.PrelievoMateriale,
                IdDocumento = riga.IdDocumento,
                DataRegistrazione = this.DataRegistrazione,
                IdRiga = riga.IdRiga,
                Articolo = riga.Articolo,
                Quantita = riga.QuantitaEvadibile,
                QuantitaBase = riga.QuantitaEvadibile * riga.FattoreConversione,
                FattoreConversione = riga.FattoreConversione,
                FattoreConversioneVariabile = riga.FattoreConversioneVariabile,
                UnitaMisura = riga.UnitaMisura,
                UnitaMisuraBase = riga.UnitaMisuraBase,
                ValoreUnitario = riga.CostoUnitario,
                Causale1 = riga.CausaleWIP,
                Causale1_FlagQtaDisponibile = riga.CausaleWIP_FlagQtaDisponibile,
                Causale1_MovimentoDaDepositoADeposito = riga.CausaleWIP_MovDaDepADep,
                Deposito1 = riga.DepositoWIP,
                Deposito1_GestisceUbicazioni = riga.DepositoWIP_GestisceUbicazioni,
                Deposito1_NumeroCoordinate = riga.DepositoWIP_NumeroCoordinate,
                Deposito1_UbicazioniFacoltative = riga.DepositoWIP_UbicazioniFacoltative,
                Causale2 = riga.Causale,
                Causale2_FlagQtaDisponibile = riga.Causale_FlagQtaDisponibile,
                Causale2_MovimentoDaDepositoADeposito = riga.Causale_MovDaDepADep,
                Deposito2 = riga.Deposito,
                Deposito2_GestisceUbicazioni = riga.Deposito_GestisceUbicazioni,
                Deposito2_NumeroCoordinate = riga.Deposito_NumeroCoordinate,
                Deposito2_UbicazioniFacoltative = riga.Deposito_UbicazioniFacoltative,
                GestitoLotti = riga.GestitoLotti,
                LottiAutomatici = riga.LottiAutomatici,
                GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio,
                ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti,
                GestitoMatricole = riga.GestitoMatricole,
                MatricoleAutomatiche = riga.MatricoleAutomatiche,
                GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio,
                ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole,
                GestitoVarianti = riga.GestitoVarianti,
                NumeroVarianti = riga.NumeroVarianti,
                VisualizzaDisponibile = true,
                VisualizzaPresuntoDisponibile = true,
                IdDocumentoCollegato = riga.IdDocumento,
                IdRigaDocumentoCollegata = riga.IdRiga,
                TipoDocumentoCollegato = TipologiaDocumento.PrelievoMateriale
            };     
        }
    }
}
