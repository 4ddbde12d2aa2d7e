/*
 * Report parameters for the supplier address book. It adds supplier-category, area and
 * payment-condition filters on STDAnagraficaFornitori to the shared address-book filters of
 * RubricheReportEntity. FetchReportSource switches between two report layouts when
 * RubricaSintetica is the property named. DmsReportAttachment ties the report to the supplier
 * registry record by id.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RubricaFornitoriReportEntity : RubricheReportEntity
    {
        private string mCategoriaCliente;
        private string mArea;
        private string mCondizionePagamento;

        /// <summary>
        /// Filters column CodCatFornitore of STDAnagraficaFornitori. Area and CondizionePagamento
        /// below do the same for their columns, and all three are capped at 10 characters.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCatFornitore", TableName = "STDAnagraficaFornitori", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CategoriaCliente 
        {
			get
			{
				return mCategoriaCliente;
			}
			set
			{
				if (mCategoriaCliente != value)
				{
					RaiseNotifyPropertyChanging(nameof(CategoriaCliente));
					mCategoriaCliente = value;
					RaiseNotifyPropertyChanged(nameof(CategoriaCliente));
				}
			}
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodArea", TableName = "STDAnagraficaFornitori", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string Area 
        {
			get
			{
				return mArea;
			}
			set
			{
				if (mArea != value)
				{
					RaiseNotifyPropertyChanging(nameof(Area));
					mArea = value;
					RaiseNotifyPropertyChanged(nameof(Area));
				}
			}
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodPagamento", TableName = "STDAnagraficaFornitori", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string CondizionePagamento 
        {
			get
			{
				return mCondizionePagamento;
			}
			set
			{
				if (mCondizionePagamento != value)
				{
					RaiseNotifyPropertyChanging(nameof(CondizionePagamento));
					mCondizionePagamento = value;
					RaiseNotifyPropertyChanged(nameof(CondizionePagamento));
				}
			}
        }

        /// <summary>
        /// Adds no messages and does not call base; the RubricheReportEntity override is empty as
        /// well.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {            
        }

        /// <summary>
        /// Handles only RubricaSintetica itself: false selects the "RubricaFornitori" source and
        /// true selects "RubricaSintetica". Any other property name goes to the base
        /// implementation. Example: propertyName "RubricaSintetica" with the flag set to true
        /// selects the "RubricaSintetica" entry.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == nameof(RubricaSintetica))
            {
                if (this.RubricaSintetica == false)
                {
                    this.ReportSources.SelectedItem = this.ReportSources["RubricaFornitori"];
                }
                else
                {
                    this.ReportSources.SelectedItem = this.ReportSources["RubricaSintetica"];
                }
            }
            else
            {
                base.FetchReportSource(propertyName);
            }

        }

		/// <summary>
		/// PkLink is the id converted to text, so an entity whose IdAnagrafica is still 0 links to
		/// "0".
		/// </summary>
		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "AnagraficaFornitori",
				PkLink = this.IdAnagrafica.ToString(),
			};
		}
    }


}
