/*
 * Holds the inputs and results of a wizard whose four state names come from GetEntityStates. The
 * data members are filter values (IdAnagrafica, a registration-date range and destination codes),
 * operation flags, and temp tables for the control list and the outcome, each split into a
 * positive and a negative table. Every data-member setter raises a changing event, stores the
 * value, then raises a changed event, and does nothing when the new value equals the old one, so
 * listeners see only real changes. OnIsValid checks only the first state's inputs. Two helper
 * methods copy operation flags in and join document ids into a comma-separated string.
 */
namespace Pellarex.Vendite
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.EstroAF;

    /// <summary>
    /// Serialized as a data contract: every member marked DataMember travels with it, including the
    /// temp tables and the plain auto-properties. The GetEntityStates override supplies the state
    /// names to AbstractWizardEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FatturazioneScontriniEntity : AbstractWizardEntity
    {

        #region Costanti

        /// <summary>
        /// Builds a new list on each call, so no caller shares or alters another's copy. The names
        /// come in the order Filtri, Selezione, ListaControllo, Esito. OnIsValid compares
        /// CurrentState with the literal "Filtri", so renaming that entry needs the same change
        /// there.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() { "Filtri", "Selezione", "ListaControllo", "Esito" };
        }

        #endregion Costanti

        #region Variabili interne

        /// <summary>
        /// Backing fields for the notifying properties below. They keep their default values (0,
        /// null, false, DateTime.MinValue) until a setter runs, and writing a field directly skips
        /// the change events.
        /// </summary>
        private int mIdAnagrafica;
        private string mProprietaDestinazione;
        private string mClasseNumerazioneDestinazione;
        private DateTime mDataRegistrazioneA;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private bool mGeneraDocumento;
        private bool mNumeraDocumento;
        private bool mRegistraDocumento;
        private bool mStampaDocumento;
        private bool mWarningBloccanti;
        private bool mIncludiClienteFidoBloccato;
        private bool mApplicaSpeseCliente;
        private bool mInserisciRigaNota;
        /// <summary>
        /// The positive lists are TempTable and the negative ones TempTable1N, so the two halves of
        /// each pair have different types and cannot be swapped.
        /// </summary>
        private TempTable mTabellaScontrini;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        /// <summary>
        /// A flag, not a table, even though it sits among the temp-table fields.
        /// </summary>
        private bool mListaControllo;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        #endregion Variabili interne

        #region Proprietà

        /// <summary>
        /// These five auto-properties are serialized, but unlike the members further down they
        /// raise no change events when set.
        /// </summary>
        [DataMember]
        public string TabellaSelezioni { get; set; }

        [DataMember]
        public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }

        /// <summary>
        /// GeneraElencoIdDocDaStampare returns a string of ids but does not assign this property,
        /// so a caller that wants the string kept must set it here.
        /// </summary>
        [DataMember]
        public string ElencoIdDocGenerati { get; set; }

        /// <summary>
        /// Holds items of the same type that GeneraElencoIdDocDaStampare reads, not plain numbers.
        /// </summary>
        [DataMember]
        public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }

        /// <summary>
        /// SetOperazioniDocumenti takes an object of this type but does not store it here; it only
        /// copies three of its flags.
        /// </summary>
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }

        #endregion Proprietà

        #region DataMember veri e propri (stato ed eventuali validazioni)

        /// <summary>
        /// A required filter value in the "Filtri" parameter group.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Filtri", Name = "")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            // Raises changing before the store and changed after it, so changing handlers still
            // read the old value and changed handlers the new one. Assigning an equal value skips
            // both events.
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Limited by StringLen to 10 characters; OnIsValid only requires a non-blank value while
        /// the state is Filtri. String != is ordinal, so "abc" replacing "ABC" counts as a change
        /// and raises events.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string ProprietaDestinazione
        {
            get { return mProprietaDestinazione; }
            set
            {
                if (mProprietaDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDestinazione");
                    mProprietaDestinazione = value;
                    RaiseNotifyPropertyChanged("ProprietaDestinazione");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string ClasseNumerazioneDestinazione
        {
            get { return mClasseNumerazioneDestinazione; }
            set
            {
                if (mClasseNumerazioneDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione");
                    mClasseNumerazioneDestinazione = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs just in Kind is treated
        /// as unchanged and raises no events.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Filtri", Name = "")]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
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
        /// The only virtual property in the class, so a derived entity may replace both accessors.
        /// An override that does not call base leaves mDataRegistrazioneDa and its events
        /// untouched.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group = "Filtri", Name = "")]
        public virtual DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// The DynamicDate attribute names the application date as the default. The backing field
        /// itself stays at DateTime.MinValue until something assigns it.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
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
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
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
        /// The only operation flag OnIsValid requires. While it is false, the Filtri state yields
        /// an error whatever NumeraDocumento or RegistraDocumento hold.
        /// </summary>
        [DataMember]
        public bool GeneraDocumento
        {
            get { return mGeneraDocumento; }
            set
            {
                if (mGeneraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDocumento");
                    mGeneraDocumento = value;
                    RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }

        /// <summary>
        /// In the "Selezioni" parameter group. SetOperazioniDocumenti overwrites it together with
        /// RegistraDocumento and StampaDocumento.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if (mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool RegistraDocumento
        {
            get { return mRegistraDocumento; }
            set
            {
                if (mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        /// <summary>
        /// Set by SetOperazioniDocumenti, but unlike its two neighbours it carries no DataParameter
        /// attribute.
        /// </summary>
        [DataMember]
        public bool StampaDocumento
        {
            get { return mStampaDocumento; }
            set
            {
                if (mStampaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StampaDocumento");
                    mStampaDocumento = value;
                    RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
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

        [DataMember]
        public bool IncludiClienteFidoBloccato
        {
            get { return mIncludiClienteFidoBloccato; }
            set
            {
                if (mIncludiClienteFidoBloccato != value)
                {
                    RaiseNotifyPropertyChanging("IncludiClienteFidoBloccato");
                    mIncludiClienteFidoBloccato = value;
                    RaiseNotifyPropertyChanged("IncludiClienteFidoBloccato");
                }
            }
        }

        [DataMember]
        public bool ApplicaSpeseCliente
        {
            get { return mApplicaSpeseCliente; }
            set
            {
                if (mApplicaSpeseCliente != value)
                {
                    RaiseNotifyPropertyChanging("ApplicaSpeseCliente");
                    mApplicaSpeseCliente = value;
                    RaiseNotifyPropertyChanged("ApplicaSpeseCliente");
                }
            }
        }

        [DataMember]
        public bool InserisciRigaNota
        {
            get { return mInserisciRigaNota; }
            set
            {
                if (mInserisciRigaNota != value)
                {
                    RaiseNotifyPropertyChanging("InserisciRigaNota");
                    mInserisciRigaNota = value;
                    RaiseNotifyPropertyChanged("InserisciRigaNota");
                }
            }
        }

        #region Temptable

        /// <summary>
        /// Assigning a different table instance raises the events. Changes made inside the same
        /// instance never pass through this setter, so they raise none here.
        /// </summary>
        [DataMember]
        public TempTable TabellaScontrini
        {
            get { return mTabellaScontrini; }
            set
            {
                if (mTabellaScontrini != value)
                {
                    RaiseNotifyPropertyChanging("TabellaScontrini");
                    mTabellaScontrini = value;
                    RaiseNotifyPropertyChanged("TabellaScontrini");
                }
            }
        }

        [DataMember]
        public TempTable ListaControlloPositivo
        {
            get { return mListaControlloPositivo; }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        /// <summary>
        /// Shares its name with the ListaControllo state, but nothing in this class ties the flag
        /// to CurrentState.
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            get { return mListaControllo; }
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

        #endregion Temptable

        #endregion DataMember veri e propri (stato ed eventuali validazioni)

        #region Metodi

        /// <summary>
        /// Runs the base checks first, then adds up to three errors, and only while CurrentState
        /// equals "Filtri"; in any other state only the base messages appear. Example: in Filtri
        /// with GeneraDocumento false, ProprietaDestinazione set to "  " and
        /// ClasseNumerazioneDestinazione filled, two errors are added, the second tied to
        /// ProprietaDestinazione.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (CurrentState == "Filtri")
            {
                if (!GeneraDocumento)
                {
                    // Passes no property name, so unlike the two checks below this error is not
                    // attached to a single field.
                    messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Error));
                }

                // IsNullOrWhiteSpace rejects null, empty and blank-only values alike; a length
                // above 10 is left to the StringLen attribute.
                if (string.IsNullOrWhiteSpace(ProprietaDestinazione))
                {
                    messageList.Add(new MessageItem("Indicare una Proprietà di Destinazione", -1, "ProprietaDestinazione", MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(ClasseNumerazioneDestinazione))
                {
                    messageList.Add(new MessageItem("Indicare un Sezionale Iva", -1, "ClasseNumerazioneDestinazione", MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Copies three flags through their setters, so each raises events only if its value
        /// changes. GeneraDocumento is left alone, and a null argument throws
        /// NullReferenceException before any flag is set.
        /// </summary>
        public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            NumeraDocumento = operazioniDocumento.NumeraDocumento;
            RegistraDocumento = operazioniDocumento.RegistraDocumento;
            StampaDocumento = operazioniDocumento.StampaDocumento;
        }

        /// <summary>
        /// Joins the IdDoc of each item into one string in list order, separated by a comma and a
        /// space. Example: ids 12, 15 and 20 give "12, 15, 20". An empty list gives string.Empty, a
        /// null list throws when Count is read, and duplicates are kept.
        /// </summary>
        public string GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare> elencoIdDoc)
        {
            string elencoIdDocGenerati = string.Empty;

            if (elencoIdDoc.Count > 0)
            {
                foreach (var doc in elencoIdDoc)
                {
                    // While nothing has been written yet, the id goes in without a leading
                    // separator; every later id gets ", " in front.
                    if (string.IsNullOrWhiteSpace(elencoIdDocGenerati))
                    {
                        elencoIdDocGenerati = doc.IdDoc.ToString();
                    } 
                    else
                    {
                        elencoIdDocGenerati += ", " + doc.IdDoc.ToString();
                    }                        
                }
            }

            return elencoIdDocGenerati;
        }        

        #endregion Metodi
    }
}
