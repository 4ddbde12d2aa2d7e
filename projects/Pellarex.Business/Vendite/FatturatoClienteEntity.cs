/*
 * Holds the parameters of a turnover-by-customer report on the active (sales) document cycle. The
 * constructor marks the document family as active, and fixed properties point the base class at
 * the ATTDoc head, row and tail tables and at the customer registry table. The registration date
 * range is not stored: it is computed on every read from the month and year fields inherited from
 * the base. A shipping-address detail flag chooses between two report sources. Validation copies
 * one end of the shipping address range into the other when only one end is set.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Serialized under the shared entity namespace, so the base class's data members travel
    /// together with the members declared here.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FatturatoClienteEntity : Operativi.FatturatoAcquistatoCliForEntity
    {
        public FatturatoClienteEntity() : base()
        {
            // Runs after the base constructor, so this value replaces whatever family the base
            // set.
            this.TipoFamiglia = Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo;
        }
        #region Implementazione ERPDocumentApplication
        /// <summary>
        /// Fixed table names: the base reads these overrides in place of any stored value, and they
        /// cannot be changed per instance.
        /// </summary>
        public override string TabellaTeste { get { return "ATTDocTeste"; } }
        public override string TabellaRighe { get { return "ATTDocRighe"; } }
        public override string TabellaCoda { get { return "ATTDocCoda"; } }
        public override string TabellaAnagrafiche { get { return "STDAnagraficaClienti"; } }
        #endregion
        #region Implementazione AccountBalanceReader
        /// <summary>
        /// Returns the same customer registry table name as TabellaAnagrafiche.
        /// </summary>
        public string TabellaAnagraficaClienti
        {
            get { return "STDAnagraficaClienti"; }
        }
        #endregion
        #region Date
        /// <summary>
        /// No backing field and no setter: each read builds the lower bound from MeseDa and AnnoDa
        /// through DateUtility.PrimoGiornoMese. The value is bound to DataRegistrazione with a
        /// greater-or-equal filter.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneDa", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault=true)]
        public DateTime PeriodoDa
        {
            get { return DateUtility.PrimoGiornoMese(this.MeseDa, this.AnnoDa); }
        }
        /// <summary>
        /// Upper bound of the same filter, built from MeseA and AnnoA through
        /// DateUtility.UltimoGiornoMese and compared with less-or-equal.
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneA", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault=true)]
        public DateTime PeriodoA
        {
            get { return DateUtility.UltimoGiornoMese(this.MeseA, this.AnnoA); }
        }
        #endregion
        #region DettagliSpedizioneMerce
        /// <summary>
        /// Chooses which report layout FetchReportSource selects.
        /// </summary>
        private bool mDettaglioSpedizioneMerce;
        [DataMember]
        public bool DettaglioSpedizioneMerce
        { 
            get { return mDettaglioSpedizioneMerce; }
            set 
            {
                // The equality guard means assigning the current value raises no changing or
                // changed notification.
                if (mDettaglioSpedizioneMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioSpedizioneMerce");
                    mDettaglioSpedizioneMerce = value;
                    this.RaiseNotifyPropertyChanged("DettaglioSpedizioneMerce");
                }
            }
        }
        /// <summary>
        /// Lower end of the shipping address range. OnIsValid treats 0 as not set.
        /// </summary>
        private int mDaIndirizzoSpedizioneMerce;
        [DataMember]
          public int DaIndirizzoSpedizioneMerce
        {
            get { return mDaIndirizzoSpedizioneMerce; }
            set
            {
                if (mDaIndirizzoSpedizioneMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("DaIndirizzoSpedizioneMerce");
                    mDaIndirizzoSpedizioneMerce = value;
                    this.RaiseNotifyPropertyChanged("DaIndirizzoSpedizioneMerce");
                }
            }
        }
        /// <summary>
        /// Upper end of the shipping address range. OnIsValid treats 0 as not set.
        /// </summary>
        private int mAIndirizzoSpedizioneMerce;
        [DataMember]
        public int AIndirizzoSpedizioneMerce
        {
            get { return mAIndirizzoSpedizioneMerce; }
            set
            {
                if (mAIndirizzoSpedizioneMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("AIndirizzoSpedizioneMerce");
                    mAIndirizzoSpedizioneMerce = value;
                    this.RaiseNotifyPropertyChanged("AIndirizzoSpedizioneMerce");
                }
            }
        }
        /// <summary>
        /// Lets the base fill ReportSources first, then overrides the selected item when the base
        /// left at least one source.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);
            if (ReportSources != null && ReportSources.Count>0)
            {
                // Only a reload of the sources or a change of the flag re-picks the layout. Any
                // other property name keeps whatever selection the base made.
                if ((propertyName == "ReportSources") || (propertyName == "DettaglioSpedizioneMerce"))
                {
                    if (!DettaglioSpedizioneMerce)
                    {
                        this.ReportSources.SelectedItem = this.ReportSources["FatturatoPerCliente"];
                    }
                    else
                    {
                        this.ReportSources.SelectedItem = this.ReportSources["FatturatoPerClienteDetSped"];
                    }
                }
            }
        }
        /// <summary>
        /// Turns a one-sided address range into a single address. For example, Da 0 and A 15
        /// becomes 15 to 15. When both ends are 0 or both are set, nothing changes, and the order
        /// of the two ends is not checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DaIndirizzoSpedizioneMerce==0 && AIndirizzoSpedizioneMerce!=0)
            {
                DaIndirizzoSpedizioneMerce = AIndirizzoSpedizioneMerce;
            }
            else if (DaIndirizzoSpedizioneMerce!=0 && AIndirizzoSpedizioneMerce==0)
            {
                AIndirizzoSpedizioneMerce = DaIndirizzoSpedizioneMerce;
            }
        }
        #endregion
    }
}
