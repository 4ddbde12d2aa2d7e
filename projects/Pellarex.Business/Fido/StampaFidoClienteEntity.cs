/*
 * Holds the filters and options for a printed customer credit report and decides which report
 * layout is used. The customer id, the customer category and four amount thresholds carry
 * DataParameter attributes in the RecordSelections group, which tie each one to a column of
 * STDAnagraficaClienti or STDFidoClienti. The amount filters use Operator.Greater. Each setter
 * raises changing and changed notifications only when the value really differs. FetchReportSource
 * picks the simple or the detailed report source from TipoStampa, and OnIsValid adds a 0 to 100
 * range check on the acceptable risk percentage to the base checks.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Fido
{
    /// <summary>
    /// Printing entity for customer credit
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class StampaFidoClienteEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields start at their defaults: 0 for the id and the amounts, null for the
        /// category, and the enum's zero member for the print type.
        /// </summary>
        private int mIdAnagrafica;
        private string mCategoriaCliente;
        private decimal mMassimoScopertoFido;
        private decimal mMassimoImportoOrdini;
        private decimal mMassimoImportoFatture;
        private decimal mTotaleScoperto;
        /// <summary>
        /// TipoStampa and PercentualeRischioAccettabile have no DataParameter attribute, so they
        /// are options of the print and not RecordSelections filters.
        /// </summary>
        private TipoStampaSinteticaDettagliata mTipoStampa;
        private decimal mPercentualeRischioAccettabile;
        #region Constructors
        public StampaFidoClienteEntity()
        { }
        #endregion

        #region In OnPropertyChanged
        /// <summary>
        /// Runs the base handling first and then, only for the "TipoStampa" name, replaces the
        /// selected report source. For any other name it keeps whatever the base chose.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);
            // If there is no report source collection there is nothing to select from, so the
            // method stops here.
            if (ReportSources == null)
                return;

            // The match is an exact, case-sensitive string comparison with the name the TipoStampa
            // setter raises, so renaming the property means changing both strings together.
            if (propertyName == "TipoStampa")
            {
                // Sintetica selects "StampaFidoClientiSemplice". Any other value of the enum falls
                // to "StampaFidoClientiDettagliato".
                if (this.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                    ReportSources.SelectedItem = ReportSources["StampaFidoClientiSemplice"];
                else
                    ReportSources.SelectedItem = ReportSources["StampaFidoClientiDettagliato"];
            }
        }
        #endregion

        #region IValidity

        /// <summary>
        /// Keeps every message the base validation produced and appends at most one more, for the
        /// risk percentage.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // The bounds are inclusive: 0 and 100 pass, while -0.01 or 100.5 add the error. The
            // range applies even when the value was never set, and the default 0 passes.
            if ((this.PercentualeRischioAccettabile < 0) ||
                (this.PercentualeRischioAccettabile > 100))
            {
                // The message is an Error and names PercentualeRischioAccettabile as the property
                // it refers to.
                messageList.Add(new MessageItem("Il valore della Percentuale di Rischio Accettabile non è corretta, inserire un valore compreso tra 0 e 100", -1, MessageType.Error, new string[] { "PercentualeRischioAccettabile" }));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// IdAnagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", FieldName = "idAnagrafica", TableName = "STDAnagraficaClienti", IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // IdAnagrafica overrides a base member but stores the value in this class's own
                // field. MapInputProperty takes the value from a source property of the same name.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// CategoriaCliente
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "CategoriaCliente", FieldName = "CodCatCliente", TableName = "STDAnagraficaClienti", IgnoreIfDefault = true)]
        public string CategoriaCliente
        {
            get
            {
                return mCategoriaCliente;
            }
            set
            {
                // String != compares content, so assigning an equal string raises no events.
                // Changing from null to an empty string does raise them.
                if (mCategoriaCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente");
                    mCategoriaCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }

        /// <summary>
        /// Massimo Scoperto Fido
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "MassimoScopertoFido", FieldName = "MaxFido", TableName = "STDFidoClienti", Operator = Operator.Greater, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "FidoMassimo")]
        public decimal MassimoScopertoFido
        {
            get
            {
                return mMassimoScopertoFido;
            }
            set
            {
                // The value is mapped from a source property named FidoMassimo and filtered
                // against the MaxFido column with Operator.Greater.
                if (mMassimoScopertoFido != value)
                {
                    RaiseNotifyPropertyChanging("MassimoScopertoFido");
                    mMassimoScopertoFido = value;
                    RaiseNotifyPropertyChanged("MassimoScopertoFido");
                }
            }
        }

        /// <summary>
        /// Massimo Importo Ordini
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "MassimoImportoOrdini", FieldName = "MaxImportoOrdine", TableName = "STDFidoClienti", Operator = Operator.Greater, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "ImportoOrdineMassimo")]
        public decimal MassimoImportoOrdini
        {
            get
            {
                return mMassimoImportoOrdini;
            }
            set
            {
                // The value is mapped from ImportoOrdineMassimo and filtered against
                // MaxImportoOrdine with Operator.Greater.
                if (mMassimoImportoOrdini != value)
                {
                    RaiseNotifyPropertyChanging("MassimoImportoOrdini");
                    mMassimoImportoOrdini = value;
                    RaiseNotifyPropertyChanged("MassimoImportoOrdini");
                }
            }
        }

        /// <summary>
        /// Massimo Importo Fatture
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "MassimoImportoFatture", FieldName = "MaxImportoFattura", TableName = "STDFidoClienti", Operator = Operator.Greater, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "ImportoFatturaMassimo")]
        public decimal MassimoImportoFatture
        {
            get
            {
                return mMassimoImportoFatture;
            }
            set
            {
                // The value is mapped from ImportoFatturaMassimo and filtered against
                // MaxImportoFattura with Operator.Greater.
                if (mMassimoImportoFatture != value)
                {
                    RaiseNotifyPropertyChanging("MassimoImportoFatture");
                    mMassimoImportoFatture = value;
                    RaiseNotifyPropertyChanged("MassimoImportoFatture");
                }
            }
        }

        /// <summary>
        /// Totale Scoperto
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "TotaleScoperto", FieldName = "TotaleImportoScoperto", TableName = "STDFidoClienti", Operator = Operator.Greater, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "TotaleImportoScoperto")]
        public decimal TotaleScoperto
        {
            get
            {
                return mTotaleScoperto;
            }
            set
            {
                // The source property and the column are both named TotaleImportoScoperto, while
                // the property keeps the shorter name TotaleScoperto.
                if (mTotaleScoperto != value)
                {
                    RaiseNotifyPropertyChanging("TotaleScoperto");
                    mTotaleScoperto = value;
                    RaiseNotifyPropertyChanged("TotaleScoperto");
                }
            }
        }

        /// <summary>
        /// Tipo Stampa
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get
            {
                return mTipoStampa;
            }
            set
            {
                // This setter raises "TipoStampa", the exact name FetchReportSource checks before
                // it switches the report source. Assigning the current value raises nothing.
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        /// <summary>
        /// PercentualeRischioAccettabile
        /// </summary>
        [DataMember]
        public decimal PercentualeRischioAccettabile
        {
            get
            {
                return mPercentualeRischioAccettabile;
            }
            set
            {
                // The setter accepts any decimal, including values outside 0 to 100. Only
                // OnIsValid reports an out-of-range value.
                if (mPercentualeRischioAccettabile != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRischioAccettabile");
                    mPercentualeRischioAccettabile = value;
                    RaiseNotifyPropertyChanged("PercentualeRischioAccettabile");
                }
            }
        }

        #endregion
    }
}
