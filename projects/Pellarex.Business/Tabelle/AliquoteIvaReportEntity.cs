/*
 * Holds the selection for a report over CodiceIva values: a CodiceDa and CodiceA pair, both filled
 * from the CodiceIva input property with a declared 10-character length, plus a short TipoIVA.
 * Each setter raises the changing notification before it stores the value and the changed
 * notification after, and raises neither when the value is unchanged.
 */
namespace Pellarex.Tabelle
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;

	///<summary>
	/// ATTENZIONE: non modificare questo file perché verrà sovrascritto dal generatore automatico.
	///</summary>
	public class AliquoteIvaReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mCodiceDa;
		private short mTipoIva;
		private string mCodiceA;
		#endregion

		#region Constructor
		public AliquoteIvaReportEntity()
		{
			// This assigns through the property, not the field, so a new instance raises TipoIVA
			// notifications once. The field starts at 0, which differs from 4.
			this.TipoIVA = 4;
		}
		#endregion

		#region Properties

		[DataMember]
		public short TipoIVA
		{
			get { return mTipoIva; }
			set
			{
				if (mTipoIva != value)
				{
					this.RaiseNotifyPropertyChanging("TipoIVA");
					mTipoIva = value;
					this.RaiseNotifyPropertyChanged("TipoIVA");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CodiceIva")]
		public string CodiceDa 
		{ 
			get { return mCodiceDa; }
			set
			{
				if(	mCodiceDa != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceDa");
					mCodiceDa = value;
					this.RaiseNotifyPropertyChanged("CodiceDa");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CodiceIva")]
		public string CodiceA 
		{ 
			get { return mCodiceA; }
			set
			{
				if(	mCodiceA != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceA");
					mCodiceA = value;
					this.RaiseNotifyPropertyChanged("CodiceA");
				}
			}
		}
		#endregion
	}
}
