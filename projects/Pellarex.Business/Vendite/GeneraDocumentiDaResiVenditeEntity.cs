/*
 * Holds the state of a five-step wizard (Filtri, Selezione, Simulazione, ListaControllo, Esito).
 * That state is filter ranges, date and property settings, and four temporary tables for the
 * selection, the documents to generate and the positive and negative outcomes. Most properties use
 * the same setter: when the new value differs, it raises PropertyChanging, stores the value, then
 * raises PropertyChanged, so writing an equal value notifies no one. GeneraParametriDettagli
 * combines one selected row with its list of movement details and this entity's DataRegistrazione
 * into a ParametriDettagli, so DataRegistrazione must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Supplies its step names to the AbstractWizardEntity base through GetEntityStates, and keeps
    /// all its values in the private fields below, exposed through notifying properties.
    /// </summary>
    [DataContract]
    public class GeneraDocumentiDaResiVenditeEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Filter fields start at their CLR defaults (0, null or DateTime.MinValue) until a
        /// property setter assigns them.
        /// </summary>
        private int mIdAnagrafica;

        private int mIdVettore;

        private DateTime mDataRitiroDa;

        private DateTime mDataRitiroA;

        private string mNumeroRitiroDa;

        private string mNumeroRitiroA;

        /// <summary>
        /// Setting dates; DataRegistrazione is also copied into every ParametriDettagli built by
        /// GeneraParametriDettagli.
        /// </summary>
        private DateTime mDataRegistrazione;

        private DateTime mDataDocumento;

        /// <summary>
        /// Four strings exposed only through plain properties; none of them carries a DataParameter
        /// attribute, unlike the filter and date values.
        /// </summary>
        private string mProprietaDDTRicevutodaCliente;

        private string mProprietaOrdineSostituzione;

        private string mProprietaNC;

        private string mProprietaNCProvv;

        private bool mWarningBloccanti;

        /// <summary>
        /// Working tables: SelezioneResi and EsitoNegativo are TempTable1N, while
        /// DocumentiDaGenerare and EsitoPositivo are TempTable; all stay null until assigned.
        /// </summary>
        private TempTable1N mSelezioneResi;

        private TempTable mDocumentiDaGenerare;

        private TempTable mEsitoPositivo;

        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// Initialises nothing, so every table stays null and every date stays DateTime.MinValue
        /// until set.
        /// </summary>
        public GeneraDocumentiDaResiVenditeEntity()
        {
        }

        /// <summary>
        /// Builds the parameters for one row's movement details: identifiers, unit data, cause,
        /// deposit and lot, serial and variant settings all come from rigaArticolo, and the
        /// dettagliRiga list is stored by reference rather than copied. QuantitaBase is the
        /// returned quantity times the conversion factor: for example, QtaReso 3 with
        /// FattoreConversione 12 gives 36, while Quantita stays 3.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaSelezioneResiSlave rigaArticolo, List<RigaDettaglioMovimentazioneBase> dettagliRiga)
        {
            // The first block of values is fixed for every call: editable, document family, from
            // morphing, not from import, and TipologiaDocumento left at its default value.
            return new ParametriDettagli
            {
                DettagliMovimentazione = dettagliRiga,
                IsReadOnly = false,
                TipoFamiglia = TipoFamigliaDocumento.Documento,
                FromMorphing = true,
                FromImportazione = false,
                TipoDocumento = default(TipologiaDocumento),

                IdDocumento = rigaArticolo.IdDocReso,
                DataRegistrazione = DataRegistrazione,
                IdRiga = rigaArticolo.IdRiga,
                Articolo = rigaArticolo.CodArt,
                Quantita = (rigaArticolo.QtaReso),
                QuantitaBase = (rigaArticolo.QtaReso * rigaArticolo.FattoreConversione),
                FattoreConversione = rigaArticolo.FattoreConversione,
                FattoreConversioneVariabile = rigaArticolo.FattoreConversioneVariabile,
                UnitaMisura = rigaArticolo.CodUnMis,
                UnitaMisuraBase = rigaArticolo.CodUnMisBase,
                ValoreUnitario = rigaArticolo.ValoreUnitario,
                Causale1 = rigaArticolo.CodCausale,
                Causale1_FlagQtaDisponibile = rigaArticolo.FlagQtaDisponibile,
                Causale1_MovimentoDaDepositoADeposito = rigaArticolo.MovDaDepADep,
                Deposito1 = rigaArticolo.CodDep,
                Deposito1_GestisceUbicazioni = rigaArticolo.GestisceUbicazioni,
                Deposito1_NumeroCoordinate = rigaArticolo.NumeroCoordinate,
                Deposito1_UbicazioniFacoltative = rigaArticolo.UbicazioniFacoltative,
                GestitoLotti = rigaArticolo.GestitoLotti,
                LottiAutomatici = rigaArticolo.LottiAutomatici,
                GeneraCodiceLottoPreSalvataggio = rigaArticolo.GeneraCodiceLottoPreSalvataggio,
                ClasseNumerazioneLotti = rigaArticolo.ClasseNumerazioneLotti,
                GestitoMatricole = rigaArticolo.GestitoMatricole,
                MatricoleAutomatiche = rigaArticolo.MatricoleAutomatiche,
                GeneraCodiceMatricolaPreSalvataggio = rigaArticolo.GeneraCodiceMatricolaPreSalvataggio,
                ClasseNumerazioneMatricole = rigaArticolo.ClasseNumerazioneMatricole,
                GestitoVarianti = rigaArticolo.GestitoVarianti,
                NumeroVarianti = rigaArticolo.NumeroVarianti
            };
        }

        /// <summary>
        /// Adds no checks of its own, so the entity is valid exactly when the base class says so.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Returns the wizard's step names; the first name, "Filtri", is also the Group used by the
        /// filter properties' DataParameter attributes.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on each call, so callers may change it without affecting later
            // calls.
            return new List<string> { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }

        #region Filtri
        /// <summary>
        /// Same setter pattern as every notifying property in this class: compare, raise changing,
        /// store, raise changed.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Skips both notifications when the value is unchanged, so setting 5 over 5 raises
                // no events.
                if (mIdAnagrafica != value)
                {
                    // Raised before the field changes, so listeners of PropertyChanging still read
                    // the old value.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    // Raised after the store, so listeners of PropertyChanged read the new value.
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "IdVettore")]
        public int IdVettore
        {
            get { return mIdVettore; }
            set
            {
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }

        /// <summary>
        /// Required filter; unless set otherwise, DynamicDate supplies the first day of the fiscal
        /// year.
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfFiscalYear)]
        [DataParameter(Group = "Filtri", Name = "DataRitiroDa")]
        public DateTime DataRitiroDa
        {
            get { return mDataRitiroDa; }
            set
            {
                // DateTime inequality compares ticks only, so the same instant with a different
                // Kind counts as unchanged.
                if (mDataRitiroDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRitiroDa");
                    mDataRitiroDa = value;
                    RaiseNotifyPropertyChanged("DataRitiroDa");
                }
            }
        }

        /// <summary>
        /// Upper bound of the pickup date range; its dynamic default is the last day of the fiscal
        /// year.
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
        [DataParameter(Group = "Filtri", Name = "DataRitiroA")]
        public DateTime DataRitiroA
        {
            get { return mDataRitiroA; }
            set
            {
                if (mDataRitiroA != value)
                {
                    RaiseNotifyPropertyChanging("DataRitiroA");
                    mDataRitiroA = value;
                    RaiseNotifyPropertyChanged("DataRitiroA");
                }
            }
        }

        /// <summary>
        /// Lower bound of the number range, held as a string and not required.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "NumeroRitiroDa")]
        public string NumeroRitiroDa
        {
            get { return mNumeroRitiroDa; }
            set
            {
                // String comparison is by value, so null to an empty string counts as a change
                // while "12" to "12" does not.
                if (mNumeroRitiroDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRitiroDa");
                    mNumeroRitiroDa = value;
                    RaiseNotifyPropertyChanged("NumeroRitiroDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "NumeroRitiroA")]
        public string NumeroRitiroA
        {
            get { return mNumeroRitiroA; }
            set
            {
                if (mNumeroRitiroA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRitiroA");
                    mNumeroRitiroA = value;
                    RaiseNotifyPropertyChanged("NumeroRitiroA");
                }
            }
        }

        #endregion Filtri

        #region Impostazioni

        /// <summary>
        /// Defaults dynamically to the application date and belongs to the "ImpostazioniParametri"
        /// group.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "ImpostazioniParametri", Name = "DataRegistrazione")]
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
        /// Like DataRegistrazione, it defaults to the application date and belongs to the same
        /// group.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "ImpostazioniParametri", Name = "DataDocumento")]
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
        public string ProprietaDDTRicevutodaCliente
        {
            get { return mProprietaDDTRicevutodaCliente; }
            set
            {
                if (mProprietaDDTRicevutodaCliente != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDDTRicevutodaCliente");
                    mProprietaDDTRicevutodaCliente = value;
                    RaiseNotifyPropertyChanged("ProprietaDDTRicevutodaCliente");
                }
            }
        }

        [DataMember]
        public string ProprietaOrdineSostituzione
        {
            get { return mProprietaOrdineSostituzione; }
            set
            {
                if (mProprietaOrdineSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaOrdineSostituzione");
                    mProprietaOrdineSostituzione = value;
                    RaiseNotifyPropertyChanged("ProprietaOrdineSostituzione");
                }
            }
        }

        [DataMember]
        public string ProprietaNC
        {
            get { return mProprietaNC; }
            set
            {
                if (mProprietaNC != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaNC");
                    mProprietaNC = value;
                    RaiseNotifyPropertyChanged("ProprietaNC");
                }
            }
        }

        /// <summary>
        /// The only Proprieta string that also carries a Column attribute naming its column.
        /// </summary>
        [DataMember]
        [Column(Name = "ProprietaNCProvv")]
        public string ProprietaNCProvv
        {
            get { return mProprietaNCProvv; }
            set
            {
                if (mProprietaNCProvv != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaNCProvv");
                    mProprietaNCProvv = value;
                    RaiseNotifyPropertyChanged("ProprietaNCProvv");
                }
            }
        }

        /// <summary>
        /// Belongs to the "Impostazioni" group, not "ImpostazioniParametri" like the two dates.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "WarningBloccanti")]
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

        #endregion Impostazioni

        /// <summary>
        /// The selection table; assigning the same instance again raises no notifications.
        /// </summary>
        [DataMember]
        public TempTable1N SelezioneResi
        {
            get { return mSelezioneResi; }
            set
            {
                if (mSelezioneResi != value)
                {
                    RaiseNotifyPropertyChanging("SelezioneResi");
                    mSelezioneResi = value;
                    RaiseNotifyPropertyChanged("SelezioneResi");
                }
            }
        }

        [DataMember]
        public TempTable DocumentiDaGenerare
        {
            get { return mDocumentiDaGenerare; }
            set
            {
                if (mDocumentiDaGenerare != value)
                {
                    RaiseNotifyPropertyChanging("DocumentiDaGenerare");
                    mDocumentiDaGenerare = value;
                    RaiseNotifyPropertyChanged("DocumentiDaGenerare");
                }
            }
        }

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
        /// Negative outcomes are held in a TempTable1N, while the positive ones use a plain
        /// TempTable.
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

        /// <summary>
        /// Auto-property: it is serialized, but changing it raises neither PropertyChanging nor
        /// PropertyChanged.
        /// </summary>
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { get; set; }

        /// <summary>
        /// Also an auto-property without change notifications, unlike the other tables.
        /// </summary>
        [DataMember]
        public TempTable DettagliMovimentazioneRighe { get; set; }
    }
}
