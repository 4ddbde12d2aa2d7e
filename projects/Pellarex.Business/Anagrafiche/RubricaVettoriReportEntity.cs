/*
 * Report parameters for the carrier address book. The filters are registry id, city, province and
 * postal code on STDAnagrafiche; each is a record selection that also maps its input from the
 * matching registry property. It has the same four filters as RubricheReportEntity but derives
 * directly from InvioMailBaseReportEntity. It therefore has none of that class's print options or
 * report-source switching. DmsReportAttachment ties the report to the carrier registry record by
 * id.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RubricaVettoriReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// These fields have default private access, and each one backs one filter property below.
        /// </summary>
        int mIdAnagrafica;
        string mCitta;
        string mProvincia;
        string mCAP;
        
        /// <summary>
        /// The override keeps the id in this class's own field, so the getter and setter here do
        /// not use the base implementation's storage.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = HeaderMovimentazione.IdAnagrafica, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(HeaderMovimentazione.IdAnagrafica))]
        public override int IdAnagrafica
        {
			get
			{
				return mIdAnagrafica;
			}
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
				}
			}
        }
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Citta, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Citta))]
        [StringLen(60)]
        public string Citta
        {
			get
			{
				return mCitta;
			}
			set
			{
				if (mCitta != value)
				{
					RaiseNotifyPropertyChanging(nameof(Citta));
					mCitta = value;
					RaiseNotifyPropertyChanged(nameof(Citta));
				}
			}
        }
        /// <summary>
        /// Attribute order differs from the other filters but has no effect; the province is capped
        /// at 3 characters.
        /// </summary>
        [DataMember]
        [StringLen(3)]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Provincia, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Provincia))]
        public string Provincia
        {
			get
			{
				return mProvincia;
			}
			set
			{
				if (mProvincia != value)
				{
					RaiseNotifyPropertyChanging(nameof(Provincia));
					mProvincia = value;
					RaiseNotifyPropertyChanged(nameof(Provincia));
				}
			}
        }
        /// <summary>
        /// This property is spelled CAP, while RubricheReportEntity spells it Cap. The two classes
        /// are not related by inheritance, so neither one shares the other's property.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Cap, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Cap))]
        public string CAP
        {
			get
			{
				return mCAP;
			}
			set
			{
				if (mCAP != value)
				{
					RaiseNotifyPropertyChanging(nameof(CAP));
					mCAP = value;
					RaiseNotifyPropertyChanged(nameof(CAP));
				}
			}
        }

        /// <summary>
        /// Adds no validation messages and does not call the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

		/// <summary>
		/// Uses ItemName "AnagraficaVettori" with the id as PkLink; for example, IdAnagrafica 42
		/// gives PkLink "42".
		/// </summary>
		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "AnagraficaVettori",
				PkLink = this.IdAnagrafica.ToString(),
			};
		}
	}
}
