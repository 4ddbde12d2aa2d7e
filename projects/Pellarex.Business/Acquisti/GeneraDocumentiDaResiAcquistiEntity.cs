/*
 * Holds the state of a wizard entity whose GetEntityStates returns five labels, from Filtri to
 * Esito: filter values, dates for the documents to produce, the WarningBloccanti switch, and four
 * temp tables for selected rows, documents to generate and both outcomes. Each property is backed
 * by a private field, and its setter follows one pattern. When the new value equals the stored
 * one, nothing happens; otherwise it raises the changing notification, stores the value and raises
 * the changed notification, in that order. No member reads another, so properties can be set in
 * any order, and validation adds nothing beyond the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    #region Entity

    /// <summary>
    /// Entity per il wizard per la generazione automatica dei documenti da resi di acquisti con anche lo scarico del magazzino.
    /// </summary>
    [DataContract]
    public class GeneraDocumentiDaResiAcquistiEntity : AbstractWizardEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// These backing fields start at the CLR defaults (0, null, false, DateTime.MinValue), and
        /// the constructor here assigns none of them.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdCategoriaVettore;
        private int mIdVettore;
        private DateTime mDataRitiroDa;
        private DateTime mDataRitiroA;
        private string mNumeroRitiroDa;
        private string mNumeroRitiroA;
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;
        private string mProprietaDDTRicevuto;

        private bool mWarningBloccanti;
        /// <summary>
        /// The four temp tables stay null until assigned; EsitoNegativo uses TempTable1N rather
        /// than TempTable.
        /// </summary>
        private TempTable mSelezioneRitiri;
        private TempTable mDocumentiDaGenerare;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        #endregion Dichiarazioni

        #region Costruttori

        /// <summary>
        /// Standard Entity constructor.
        /// </summary>
        public GeneraDocumentiDaResiAcquistiEntity() : base() { }

        #endregion Costruttori

        #region Metodi privati

        /// <summary>
        /// Valida l'Entity
        /// </summary>
        /// <param name="messageList">Messaggio</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Adds no rule of its own: the messages collected for this entity are exactly those
            // the base validation puts into messageList.
            base.OnIsValid(messageList);
        }
        #endregion Metodi privati

        #region Override

        /// <summary>
        /// Ritorna la lista delle label del Wizard
        /// </summary>
        protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            // Returns a new list on each call, so a caller that edits it does not change what
            // later calls get; the five labels keep this fixed order.
            return new List<string>() { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }

        #endregion Override

        #region Proprietà

        #region Filtri

        /// <summary>
        /// Id Anagrafica
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "IdAnagrafica")]
        [DataMember()]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // Equal values return early, so assigning the current IdAnagrafica again raises
                // neither notification.
                if (this.mIdAnagrafica != value)
                {
                    // Changing is raised before the field is written, so a handler reading
                    // IdAnagrafica at that moment still gets the old value; Changed follows the
                    // write.
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Id Categoria Vettore
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "IdCategoriaVettore")]
        [DataMember()]
        public int IdCategoriaVettore
        {
            get { return this.mIdCategoriaVettore; }
            set
            {
                // With int fields, 0 is both the default and a valid assignment; setting 0 on a
                // fresh entity raises nothing because it already equals the field.
                if (this.mIdCategoriaVettore != value)
                {
		            this.RaiseNotifyPropertyChanging("IdCategoriaVettore");
                    this.mIdCategoriaVettore = value;
                    this.RaiseNotifyPropertyChanged("IdCategoriaVettore");
		        }
            }
        }

        /// <summary>
        /// Id Vettore
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "IdVettore")]
        [DataMember()]
        public int IdVettore
        {
            get { return this.mIdVettore; }
            set
            {
                // IdVettore is stored independently of IdCategoriaVettore; setting one never
                // changes or clears the other.
                if (this.mIdVettore != value)
                {
		            this.RaiseNotifyPropertyChanging("IdVettore");
                    this.mIdVettore = value;
                    this.RaiseNotifyPropertyChanged("IdVettore");
		        }
            }
        }

        /// <summary>
        /// Data Ritiro Da
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "DataRitiroDa")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [Required()]
        [DataMember()]
        public DateTime DataRitiroDa
        {
            get { return this.mDataRitiroDa; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one only in Kind counts as unchanged and is not stored.
                if (this.mDataRitiroDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRitiroDa");
                    this.mDataRitiroDa = value;
                    this.RaiseNotifyPropertyChanged("DataRitiroDa");
		        }
            }
        }

        /// <summary>
        /// Data Ritiro A
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "DataRitiroA")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [Required()]
        [DataMember()]
        public DateTime DataRitiroA
        {
            get { return this.mDataRitiroA; }
            set
            {
                if (this.mDataRitiroA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRitiroA");
                    this.mDataRitiroA = value;
                    this.RaiseNotifyPropertyChanged("DataRitiroA");
		        }
            }
        }

        /// <summary>
        /// Numero Ritiro Da
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "NumeroRitiroDa")]
        [DataMember()]
        public string NumeroRitiroDa
        {
            get { return this.mNumeroRitiroDa; }
            set
            {
                // String != compares contents ordinally, so setting an equal string from another
                // instance keeps the old instance and raises nothing; null and empty count as
                // different.
                if (this.mNumeroRitiroDa != value)
                {
		            this.RaiseNotifyPropertyChanging("NumeroRitiroDa");
                    this.mNumeroRitiroDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroRitiroDa");
		        }
            }
        }

        /// <summary>
        /// Numero Ritiro A
        /// </summary>
        [DataParameter(Group = "Filtri", Name = "NumeroRitiroA")]
        [DataMember()]
        public string NumeroRitiroA
        {
            get { return this.mNumeroRitiroA; }
            set
            {
                // NumeroRitiroDa and NumeroRitiroA are free strings; nothing here requires either
                // to be set, or the first to precede the second.
                if (this.mNumeroRitiroA != value)
                {
		            this.RaiseNotifyPropertyChanging("NumeroRitiroA");
                    this.mNumeroRitiroA = value;
                    this.RaiseNotifyPropertyChanged("NumeroRitiroA");
		        }
            }
        }
    
        #endregion Filtri

        #region ImpostazioniParametri

        /// <summary>
        /// Data Registrazione
        /// </summary>
        [DataParameter(Group = "ImpostazioniParametri", Name = "DataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataMember()]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                // DataRegistrazione and DataDocumento are independent fields; nothing here checks
                // either against the other or against DataRitiroDa and DataRitiroA.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
		        }
            }
        }

        /// <summary>
        /// Data Documento
        /// </summary>
        [DataParameter(Group = "ImpostazioniParametri", Name = "DataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataMember()]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    // The notification names are literal strings, so they must be kept equal to
                    // the property name by hand if the property is renamed.
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
		        }
            }
        }

        /// <summary>
        /// Proprieta' del ddt da ricevere
        /// </summary>
        [Column(Name = "ProprietaDDTRicevuto")]
        [DataMember()]
        public string ProprietaDDTRicevuto
        {
            get { return this.mProprietaDDTRicevuto; }
            set
            {
                // Unlike the other members of this group, ProprietaDDTRicevuto carries a Column
                // attribute and no DataParameter, so it is not tagged with the
                // ImpostazioniParametri group.
                if (this.mProprietaDDTRicevuto != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDDTRicevuto");
                    this.mProprietaDDTRicevuto = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDDTRicevuto");
                }
            }
        }

        #endregion ImpostazioniParametri

        #region Impostazioni

        /// <summary>
        /// Mostra avvertimenti bloccanti
        /// </summary>
        [DataParameter(Group = "Impostazioni", Name = "WarningBloccanti")]
        [DataMember()]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                // The bool starts false, so a first assignment of false raises no notification.
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
		        }
            }
        }

        #endregion Impostazioni

        #region TempTable

        /// <summary>
        /// Temp di selezione dei ritiri
        /// </summary>     
        [DataMember()]
        public TempTable SelezioneRitiri
        {
            get { return this.mSelezioneRitiri; }
            set
            {
                // For TempTable, the != test is reference identity unless the type defines its own
                // operator, so assigning a different table object with the same rows still raises
                // both notifications.
                if (this.mSelezioneRitiri != value)
                {
                    this.RaiseNotifyPropertyChanging("SelezioneRitiri");
                    this.mSelezioneRitiri = value;
                    this.RaiseNotifyPropertyChanged("SelezioneRitiri");
                }
            }
        }
        /// <summary>
        /// Temp dei documenti da generare
        /// </summary>     
        [DataMember()]
        public TempTable DocumentiDaGenerare
        {
            get { return this.mDocumentiDaGenerare; }
            set
            {
                // The getter hands out the stored table object itself, so rows changed through it
                // raise no notification from this entity.
                if (this.mDocumentiDaGenerare != value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentiDaGenerare");
                    this.mDocumentiDaGenerare = value;
                    this.RaiseNotifyPropertyChanged("DocumentiDaGenerare");
                }
            }
        }
        /// <summary>
        /// Temp dell'esito positivo
        /// </summary>     
        [DataMember()]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (this.mEsitoPositivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }
        /// <summary>
        /// Temp dell'esito negativo
        /// </summary>     
        [DataMember()]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                // EsitoNegativo follows the same pattern with a TempTable1N; replacing it swaps
                // the whole table object and does not touch the contents of the old one.
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        #endregion TemPTable

        #endregion Proprietà
    }
    
    #endregion Entity
}
