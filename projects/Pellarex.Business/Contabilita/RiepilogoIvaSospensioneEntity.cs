/*
 * Carries the filter settings for the suspended-VAT summary report and validates them before
 * printing. Every setting is a field-backed property. Its setter compares the new value with the
 * stored one and, only on a change, raises the changing notification, stores the value and raises
 * the changed notification, in that order. The constructor presets the register type to sales, so
 * a new instance passes the register check. FetchReportSource switches between the full report and
 * the not-yet-collected-invoices report according to SoloFattureDaIncassare, and OnIsValid adds
 * the date and register rules to the messages collected by the base class.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe che rappresenta il business object per il riepilogo iva in sospensione
    /// </summary>
    /// <remarks>
    /// Classe generata tramite Templates, modificare con cautela.
    /// </remarks>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RiepilogoIvaSospensioneEntity : InvioMailBaseReportEntity
    {
        #region Attributi
        /// <summary>
        /// Backing fields; in this class each is written only through its property setter, so
        /// notifications fire, and writing a field directly would skip them.
        /// </summary>
        private string mSezionaleIva;
        private System.DateTime mDataIncassoDa;
        private System.DateTime mDataIncassoA;
        private System.DateTime mDataDocumentoDa;
        private System.DateTime mDataDocumentoA;
        private System.DateTime mDataRegistrazioneDa;
        private System.DateTime mDataRegistrazioneA;
        private Pellarex.Enum.TipoRegistro mTipoRegistroIva;
        private bool mSoloFattureDaIncassare;
        private bool mVisualizzaSoloSplitPayment;
        private bool mStampaTotali;
        private System.DateTime mEscludiIncassiPagamenti;
        private string mCodAttivita;
        private bool mGestioneAttivitaSeparate;
        #endregion

        #region Costruttori
        /// <summary>
        /// Istanzia un nuovo oggetto della classe RiepilogoIvaSospensioneEntity.
        /// </summary>
        public RiepilogoIvaSospensioneEntity()
            : base()
        {
            // Without this preset the enum field would start at its zero value; setting it through
            // the property raises notifications only if Vendite differs from that zero value.
            this.TipoRegistroIva = Pellarex.Enum.TipoRegistro.Vendite;
        }
        #endregion

        #region Proprietà

        [DataMember]
        public string SezionaleIva
        {
            get { return this.mSezionaleIva; }
            set
            {
                // The equality test keeps repeated assignments of the same value from raising
                // notifications; assigning null when the field is already null counts as
                // unchanged.
                if (this.mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    this.mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }


        /// <summary>
        /// The incasso range is checked by CheckDate: when both ends are set they must fall in the
        /// same year, otherwise the error is reported on DataIncassoA.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue= DynamicDateValues.FirstDayOfMonth )]
        public System.DateTime DataIncassoDa
        {
            get { return this.mDataIncassoDa; }
            set
            {
                if (this.mDataIncassoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataIncassoDa");
                    this.mDataIncassoDa = value;
                    RaiseNotifyPropertyChanged("DataIncassoDa");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataIncassoA
        {
            get { return this.mDataIncassoA; }
            set
            {
                if (this.mDataIncassoA != value)
                {
                    RaiseNotifyPropertyChanging("DataIncassoA");
                    this.mDataIncassoA = value;
                    RaiseNotifyPropertyChanged("DataIncassoA");
                }
            }
        }

        /// <summary>
        /// The document and registration ranges have no checks of their own; they only count
        /// towards the rule that at least one of the six dates must be set.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataDocumentoDa
        {
            get { return this.mDataDocumentoDa; }
            set
            {
                if (this.mDataDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa");
                    this.mDataDocumentoDa = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataDocumentoA
        {
            get { return this.mDataDocumentoA; }
            set
            {
                if (this.mDataDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA");
                    this.mDataDocumentoA = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataRegistrazioneDa
        {
            get { return this.mDataRegistrazioneDa; }
            set
            {
                if (this.mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    this.mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataRegistrazioneA
        {
            get { return this.mDataRegistrazioneA; }
            set
            {
                if (this.mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    this.mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// CheckDate rejects TipoRegistro.Nessuno, so any value other than Nessuno passes
        /// validation.
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoRegistro TipoRegistroIva
        {
            get { return this.mTipoRegistroIva; }
            set
            {
                if (this.mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIva");
                    this.mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIva");
                }
            }
        }

        /// <summary>
        /// Determina se nella stampa devono esser escluse le fatture di vendita incassate alle date indicate
        /// </summary>
        [DataMember]
        public bool SoloFattureDaIncassare
        {
            get { return this.mSoloFattureDaIncassare; }
            set
            {
                // FetchReportSource, when called with this property name, swaps the selected
                // report, so changing this flag changes which report is printed.
                if (this.mSoloFattureDaIncassare != value)
                {
                    RaiseNotifyPropertyChanging("SoloFattureDaIncassare");
                    this.mSoloFattureDaIncassare = value;
                    RaiseNotifyPropertyChanged("SoloFattureDaIncassare");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzaSoloSplitPayment")]
        public bool VisualizzaSoloSplitPayment
        {
            get { return this.mVisualizzaSoloSplitPayment; }
            set
            {
                if (this.mVisualizzaSoloSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaSoloSplitPayment");
                    this.mVisualizzaSoloSplitPayment = value;
                    RaiseNotifyPropertyChanged("VisualizzaSoloSplitPayment");
                }
            }
        }
        /// <summary>
        /// The formula parameter name is StampaTotaliGenerali, not the property name, so report
        /// formulas must refer to that name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StampaTotaliGenerali")]
        public bool StampaTotali
        {
            get { return this.mStampaTotali; }
            set
            {
                if (this.mStampaTotali != value)
                {
                    RaiseNotifyPropertyChanging("StampaTotali");
                    this.mStampaTotali = value;
                    RaiseNotifyPropertyChanged("StampaTotali");
                }
            }
        }

        /// <summary>
        /// Despite its name this is a date, not a flag; no validation in this class looks at it.
        /// </summary>
        [DataMember]
        public System.DateTime EscludiIncassiPagamenti
        {
            get { return this.mEscludiIncassiPagamenti; }
            set
            {
                if (this.mEscludiIncassiPagamenti != value)
                {
                    RaiseNotifyPropertyChanging("EscludiIncassiPagamenti");
                    this.mEscludiIncassiPagamenti = value;
                    RaiseNotifyPropertyChanged("EscludiIncassiPagamenti");
                }
            }
        }

        [DataMember]
        public string CodAttivita
        {
            get { return mCodAttivita; }
            set
            {
                if (this.mCodAttivita != value)
                {
                    RaiseNotifyPropertyChanging("CodAttivita");
                    this.mCodAttivita = value;
                    RaiseNotifyPropertyChanged("CodAttivita");
                }
            }
        }
        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get { return this.mGestioneAttivitaSeparate; }
            set
            {
                if (this.mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    this.mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Fetch del report da stampare
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // The selection changes only when the method is called for ReportSources or
            // SoloFattureDaIncassare; for any other property name the current SelectedItem stays
            // as it is. The else belongs to the inner if. With the flag true,
            // RiepilogoIvaSospensioneFattureNonIncassate is chosen, and with it false,
            // RiepilogoIvaSospensione; both are looked up by key in ReportSources.
            if (propertyName == "ReportSources" || propertyName == "SoloFattureDaIncassare")
                if (this.SoloFattureDaIncassare)
                    this.ReportSources.SelectedItem = ReportSources["RiepilogoIvaSospensioneFattureNonIncassate"];
                else
                    this.ReportSources.SelectedItem = ReportSources["RiepilogoIvaSospensione"];
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Base rules run first, then CheckDate appends to the same list, so a caller sees the
            // base messages ahead of these.
            base.OnIsValid(messageList);
            CheckDate(messageList);
        }

        private void CheckDate(MessageList msg)
        {
            // Both ends must be set for the year test; with only one end set no error is raised.
            // Example: a range from December of one year to January of the next has different Year
            // values and yields the error, while a range inside a single year passes.
            if (!DBHelper.IsNullDate(this.DataIncassoDa) && !DBHelper.IsNullDate(this.DataIncassoA))
                if (this.DataIncassoDa.Year != this.DataIncassoA.Year)
                    msg.Add(new MessageItem("Impostare date non a cavallo di due esercizi", -1, "DataIncassoA", MessageType.Error));

            if (this.TipoRegistroIva == Enum.TipoRegistro.Nessuno)
                msg.Add(new MessageItem("Impostare il Registro Iva.", -1, "TipoRegistroIva", MessageType.Error));

            // Raised only when all six dates are null as judged by DBHelper.IsNullDate. Setting
            // any single one, even one end of a range, satisfies this rule. The message is
            // attached to DataDocumentoDa.
            if (DBHelper.IsNullDate(this.DataIncassoDa) && DBHelper.IsNullDate(this.DataIncassoA) && DBHelper.IsNullDate(this.DataDocumentoDa) &&
                DBHelper.IsNullDate(this.DataDocumentoA) && DBHelper.IsNullDate(this.DataRegistrazioneDa) && DBHelper.IsNullDate(this.DataRegistrazioneA))
            {
                msg.Add(new MessageItem("Impostare la data di incasso o del documento o di registrazione.", -1, "DataDocumentoDa", MessageType.Error));
            }
        }
        #endregion
    }
}
