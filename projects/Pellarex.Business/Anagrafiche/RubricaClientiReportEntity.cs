/*
 * Extends RubricheReportEntity with filters on CategoriaCliente, Area and CondizionePagamento,
 * each declared as a RecordSelections parameter using Equal against a column of
 * STDAnagraficaClienti, with IgnoreIfDefault set. FetchReportSource handles the RubricaSintetica
 * property itself and passes every other property name to the base. DmsReportAttachment links the
 * report to AnagraficaClienti by the inherited IdAnagrafica.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RubricaClientiReportEntity : RubricheReportEntity
    {
        #region Members

        private string mCategoriaCliente;
        private string mArea;
        private string mCondizionePagamento;
        private bool mNoDatiFatturazioneEl;

        #endregion

        #region Properties

        /// <summary>
        /// Each filter is limited to 10 characters and names its column in DataParameter
        /// (CodCatCliente, CodArea or CodPagamento), so renaming the property leaves the field
        /// mapping unchanged.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCatCliente", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CategoriaCliente
        {
            get { return this.mCategoriaCliente; }
            set { if (this.mCategoriaCliente != value) { this.RaiseNotifyPropertyChanging("CategoriaCliente"); this.mCategoriaCliente = value; this.RaiseNotifyPropertyChanged("CategoriaCliente"); } }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodArea", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string Area
        {
            get { return this.mArea; }
            set { if (this.mArea != value) { this.RaiseNotifyPropertyChanging("Area"); this.mArea = value; this.RaiseNotifyPropertyChanged("Area"); } }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodPagamento", TableName = "STDAnagraficaClienti", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CondizionePagamento
        {
            get { return this.mCondizionePagamento; }
            set { if (this.mCondizionePagamento != value) { this.RaiseNotifyPropertyChanging("CondizionePagamento"); this.mCondizionePagamento = value; this.RaiseNotifyPropertyChanged("CondizionePagamento"); } }
        }


        /// <summary>
        /// Carries no DataParameter or StringLen attribute, so it is not part of the
        /// RecordSelections group declared above.
        /// </summary>
        [DataMember]
        public bool NoDatiFatturazioneEl
        {
            get { return mNoDatiFatturazioneEl; }
            set
            {
                if (mNoDatiFatturazioneEl != value)
                {
                    RaiseNotifyPropertyChanging("NoDatiFatturazioneEl");
                    mNoDatiFatturazioneEl = value;
                    RaiseNotifyPropertyChanged("NoDatiFatturazioneEl");
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty, and base.OnIsValid is not called, so nothing inherited from RubricheReportEntity
        /// is validated through this override.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        protected override void FetchReportSource(string propertyName)
        {
            // Example: RubricaSintetica false selects the ReportSources entry RubricaClienti and
            // true selects RubricaSintetica; the return keeps the base method out of this case.
            if (propertyName == "RubricaSintetica")
            {
                if (!this.RubricaSintetica)
                {
                    this.ReportSources.SelectedItem = this.ReportSources["RubricaClienti"];
                }
                else
                {
                    this.ReportSources.SelectedItem = this.ReportSources["RubricaSintetica"];
                }
                return;
            }
            // Every other property name, including ReportSources, gets the base behaviour.
            base.FetchReportSource(propertyName);

        }

        public override DmsReportAttachment DmsReportAttachment()
        {
            // PkLink is the text form of the inherited IdAnagrafica, and ItemName ties the
            // attachment to AnagraficaClienti.
            var dms =

                new DmsReportAttachment
                {
                    ItemName = "AnagraficaClienti",
                    PkLink = this.IdAnagrafica.ToString()
                };
            return dms;
        }
    }
}
