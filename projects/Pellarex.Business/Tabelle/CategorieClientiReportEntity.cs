using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CategorieClientiReportEntity : InvioMailBaseReportEntity
	{
		#region Constructors
		/// <summary>
		/// COSTRUTTORI DELLA CLASSE
		/// </summary>
		public CategorieClientiReportEntity()
			: base()
		{

		}
		#endregion

		#region IsValid
		/// <summary>
		/// Metodo richiamato per la verifica dell'integrita' dell'entita'
		/// </summary>
		/// <param name="messageList">Parametro di ritorno contenente la lista di messaggi relativi alla verifica</param>
		protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
		{

		}
		#endregion IsValid

		#region DataMember

		/// <summary>
		/// Both bounds map from CategoriaCliente and are limited to 10 characters.
		/// </summary>
		private string mDalCodice;

		/// <summary>
		/// Datamember di estrazione del Dalla categoria cliente.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CategoriaCliente")]
		public string DalCodice
		{
			get { return mDalCodice; }
			set
			{
				// != on strings compares content, so setting an equal code from another instance
				// raises no events.
				if (mDalCodice != value)
				{
					RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		/// <summary>
		/// Upper bound, mapped from the same CategoriaCliente property as the lower bound. No check
		/// keeps it at or above DalCodice.
		/// </summary>
		private string mAlCodice;

		/// <summary>
		/// Datamember di estrazione dalla categoria cliente.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CategoriaCliente")]
		public string AlCodice
		{
			get { return mAlCodice; }
			set
			{
				if (mAlCodice != value)
				{
					RaiseNotifyPropertyChanging("AlCodice");
					mAlCodice = value;
					RaiseNotifyPropertyChanged("AlCodice");
				}
			}
		}

		#endregion
	}
}
