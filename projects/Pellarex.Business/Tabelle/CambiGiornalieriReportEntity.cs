namespace Pellarex.Tabelle
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;

	///<summary>
	/// ATTENZIONE: non modificare questo file perché verrà sovrascritto dal generatore automatico.
	///</summary>
	public class CambiGiornalieriReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private DateTime mDataDa;
		private DateTime mDataA;
		
        #endregion

        #region Properties

        /// <summary>
        /// Inclusive lower bound on DataFixing in STDFixing, using greater than or equal to. Its
        /// DynamicDate default is AppDate.
        /// </summary>
        [DataMember]
		[DataParameter(Group="RecordSelections",FieldName="DataFixing",TableName="STDFixing",Operator=Operator.GreatEqual,IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "DataFixing")]
		[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
		public DateTime DataDa 
		{ 
			get { return mDataDa; }
			set
			{
				if(	mDataDa != value)
				{
					this.RaiseNotifyPropertyChanging("DataDa");
					mDataDa = value;
					this.RaiseNotifyPropertyChanged("DataDa");
				}
			}
		}

		/// <summary>
		/// Inclusive upper bound on the same field, with the same AppDate default as the lower
		/// bound. Equal bounds still match rows at that value.
		/// </summary>
		[DataMember]
		[DataParameter(Group="RecordSelections",FieldName="DataFixing",TableName="STDFixing",Operator=Operator.LessEqual,IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "DataFixing")]
		[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
		public DateTime DataA 
		{ 
			get { return mDataA; }
			set
			{
				if(	mDataA != value)
				{
					this.RaiseNotifyPropertyChanging("DataA");
					mDataA = value;
					this.RaiseNotifyPropertyChanged("DataA");
				}
			}
		}

		#endregion

        #region Methods
        #endregion
    }
}
