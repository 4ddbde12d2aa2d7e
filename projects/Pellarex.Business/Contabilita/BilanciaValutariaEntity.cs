/*
 * Holds the settings and result tables of a four-state accounting wizard: Filtri, Selezione,
 * ListaControllo and EsitoContabilizzazione. Each value is a DataContract member behind a property
 * whose setter calls the base class's changing and changed notifications. Validation runs the base
 * checks first. Only while the current state is Filtri does it add one error for each required
 * posting setting that is missing. The three result tables are stored like any other property, and
 * nothing in this class fills or reads them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract]
    public class BilanciaValutariaEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Composite format with a single {0} placeholder. Each validation error below passes it
        /// together with a one-element array holding a readable title, so the CausaleContabile
        /// check pairs this text with "Causale Contabile".
        /// </summary>
        private const string REQUIRED_MESSAGE = "{0} è un dato richiesto";

        private short mEsercizio;
        private DateTime mDataElaborazione;
        private TipologiaElaborazioneBilanciaValutaria mTipoElaborazione;
        private TipoScadenze mTipoScadenze;
        private int mIdAnagrafica;
        private string mCategoria;
        private string mDivisa;
        private string mCausaleContabile;
        private string mProprieta;
        private string mSezionaleIva;
        private string mContoDifferenzaCambiAttiva;
        private string mContoDifferenzaCambiPassiva;
        private string mCodContoDa;
        private string mCodContoA;
        private bool mWarningBloccanti;

        /// <summary>
        /// None of the four fields below is checked by OnIsValidImpostazioni. The last three hold
        /// table objects rather than single values.
        /// </summary>
        private string mDivisaBase;
        private TempTable mScadenzeConti;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        public BilanciaValutariaEntity()
        {

        }

        /// <summary>
        /// Esercizio and DataElaborazione carry [Required] with a display Title. Neither is among
        /// the five strings tested in OnIsValidImpostazioni, so any check on them depends on how
        /// the base class or framework reads this attribute.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio")]
        public short Esercizio
        {
            get { return this.mEsercizio; }
            // Every setter in this class except SezionaleIva follows this pattern: compare, raise
            // changing, assign, raise changed. Assigning the current value fires nothing. Setting
            // Esercizio from 5 to 6 raises "Esercizio" changing while the old value is still
            // readable, then changed after the store.
            set
            {
                if (this.mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    this.mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        [DataMember]
        [Required(Title = "Data Elaborazione")]
        public DateTime DataElaborazione
        {
            get { return this.mDataElaborazione; }
            set
            {
                if (this.mDataElaborazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataElaborazione");
                    this.mDataElaborazione = value;
                    this.RaiseNotifyPropertyChanged("DataElaborazione");
                }
            }
        }

        [DataMember]
        public TipologiaElaborazioneBilanciaValutaria TipoElaborazione
        {
            get { return this.mTipoElaborazione; }
            set
            {
                if (this.mTipoElaborazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoElaborazione");
                    this.mTipoElaborazione = value;
                    this.RaiseNotifyPropertyChanged("TipoElaborazione");
                }
            }
        }

        [DataMember]
        public TipoScadenze TipoScadenze
        {
            get { return this.mTipoScadenze; }
            set
            {
                if (this.mTipoScadenze != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoScadenze");
                    this.mTipoScadenze = value;
                    this.RaiseNotifyPropertyChanged("TipoScadenze");
                }
            }
        }

        [DataMember]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        public string Categoria
        {
            get { return this.mCategoria; }
            set
            {
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// The DataParameter group "Filtri" is the same text as the first wizard state. The
        /// parameter is published as "CodDivisaFiltro", not under the property name Divisa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "CodDivisaFiltro")]
        public string Divisa
        {
            get { return this.mDivisa; }
            set
            {
                // For string properties != compares content, not reference. A new string instance
                // with the same characters therefore raises no notification.
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember]
        public string CausaleContabile
        {
            get { return this.mCausaleContabile; }
            set
            {
                if (this.mCausaleContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabile");
                    this.mCausaleContabile = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        [DataMember]
        public string Proprieta
        {
            get { return this.mProprieta; }
            set
            {
                if (this.mProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("Proprieta");
                    this.mProprieta = value;
                    this.RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember]
        public string SezionaleIva
        {
            get { return this.mSezionaleIva; }
            set
            {
                // This setter has no equality guard, so both notifications fire on every
                // assignment, including one that stores the value already held.
                this.RaiseNotifyPropertyChanging("SezionaleIva");
                this.mSezionaleIva = value;
                this.RaiseNotifyPropertyChanged("SezionaleIva");
            }
        }

        [DataMember]
        public string ContoDifferenzaCambiAttiva
        {
            get { return this.mContoDifferenzaCambiAttiva; }
            set
            {
                if (this.mContoDifferenzaCambiAttiva != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoDifferenzaCambiAttiva");
                    this.mContoDifferenzaCambiAttiva = value;
                    this.RaiseNotifyPropertyChanged("ContoDifferenzaCambiAttiva");
                }
            }
        }

        [DataMember]
        public string ContoDifferenzaCambiPassiva
        {
            get { return this.mContoDifferenzaCambiPassiva; }
            set
            {
                if (this.mContoDifferenzaCambiPassiva != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoDifferenzaCambiPassiva");
                    this.mContoDifferenzaCambiPassiva = value;
                    this.RaiseNotifyPropertyChanged("ContoDifferenzaCambiPassiva");
                }
            }
        }

        [DataMember]
        public string CodContoDa
        {
            get { return this.mCodContoDa; }
            set
            {
                if (this.mCodContoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoDa");
                    this.mCodContoDa = value;
                    this.RaiseNotifyPropertyChanged("CodContoDa");
                }
            }
        }

        [DataMember]
        public string CodContoA
        {
            get { return this.mCodContoA; }
            set
            {
                if (this.mCodContoA != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoA");
                    this.mCodContoA = value;
                    this.RaiseNotifyPropertyChanged("CodContoA");
                }
            }
        }

        [DataMember]
        public bool WarningBloccanti
        {
            get { return this.mWarningBloccanti; }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        [DataMember]
        public string DivisaBase
        {
            get { return this.mDivisaBase; }
            set
            {
                if (this.mDivisaBase != value)
                {
                    this.RaiseNotifyPropertyChanging("DivisaBase");
                    this.mDivisaBase = value;
                    this.RaiseNotifyPropertyChanged("DivisaBase");
                }
            }
        }

        [DataMember]
        public TempTable ScadenzeConti
        {
            get { return this.mScadenzeConti; }
            set
            {
                if (this.mScadenzeConti != value)
                {
                    this.RaiseNotifyPropertyChanging("ScadenzeConti");
                    this.mScadenzeConti = value;
                    this.RaiseNotifyPropertyChanged("ScadenzeConti");
                }
            }
        }

        [DataMember]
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
        /// Unlike ScadenzeConti and EsitoPositivo, this table is typed TempTable1N. Code that swaps
        /// the table types must keep the two kinds apart.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (this.mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Returns a fresh list on each call, so callers cannot change the entity's state set
        /// through it. "Filtri" is also compared literally in OnIsValid, so renaming it here
        /// requires the same edit there.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new[]
            {
                "Filtri",
                "Selezione",
                "ListaControllo",
                "EsitoContabilizzazione"
            });
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so its messages come before the setting errors added
            // below. In any state other than Filtri, the base checks are the only ones that run.
            base.OnIsValid(messageList);
            // The comparison is an exact, case-sensitive string match against the name listed in
            // GetEntityStates.
            if ( base.CurrentState == "Filtri") {
                this.OnIsValidImpostazioni(messageList);
            }
        }

        /// <summary>
        /// The five checks are independent, so one call can add anywhere from zero to five errors.
        /// Null, empty and whitespace-only strings all count as missing. With CausaleContabile "  "
        /// and Proprieta null, and the rest filled, exactly two Error items are added: one keyed
        /// "CausaleContabile" and one keyed "Proprieta". Each item passes -1 as its second
        /// argument.
        /// </summary>
        private void OnIsValidImpostazioni(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(this.CausaleContabile))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "CausaleContabile", MessageType.Error, new[]
                {
                    "Causale Contabile"
                }));
            }
            if (string.IsNullOrWhiteSpace(this.Proprieta))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "Proprieta", MessageType.Error, new[]
                {
                    "Proprietà Prime Note"
                }));
            }
            // This check reads SezionaleIva but keys its message "SezionaleContabile" with the
            // title "Sezionale Contabile". Code that matches messages to fields by key sees that
            // name, not the property name.
            if (string.IsNullOrWhiteSpace(this.SezionaleIva))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "SezionaleContabile", MessageType.Error, new[]
                {
                    "Sezionale Contabile"
                }));
            }
            if (string.IsNullOrWhiteSpace(this.ContoDifferenzaCambiAttiva))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "ContoDifferenzaCambiAttiva", MessageType.Error, new[]
                {
                    "Conto Differenza Cambi Attiva"
                }));
            }
            if (string.IsNullOrWhiteSpace(this.ContoDifferenzaCambiPassiva))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "ContoDifferenzaCambiPassiva", MessageType.Error, new[]
                {
                    "Conto Differenza Cambi Passivo"
                }));
            }
        }
    }
}
