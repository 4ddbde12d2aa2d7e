/*
 * Modal entity carrying a filter (TempTableLegami, IdDistinta, IdRevisione, CodiceDistinta) and
 * the paged revision list the modal displays, with change notifications on the list only.
 */
using System.Runtime.Serialization;


namespace Pellarex.DistintaBase
{
	using Pellarex.EstroAF;

	/// <summary>
	/// Classe entity per la modale di importazione revisione
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ImportaRevisioneEntity : AbstractModalEntity
	{
		private AbstractPagedData mRevisioni;

		/// <summary>
		/// Adds no validation messages of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#region Filtro

		/// <summary>
		/// Filter members are plain auto-properties without notifications, and the IR names are
		/// their serialized names.
		/// </summary>
		[DataMember(Name="IR1")]
		public string TempTableLegami { get; set; }

		[DataMember(Name="IR2")]
		public int IdDistinta { get; set; }

		[DataMember(Name="IR3")]
		public int IdRevisione { get; set; }

		[DataMember(Name="IR4")]
		public string CodiceDistinta { get; set; }

		#endregion

		#region Proprietà

		[DataMember]
		public AbstractPagedData Revisioni
		{
			get
			{
				return mRevisioni;
			}
			set
			{
				if (mRevisioni != value)
				{
					RaiseNotifyPropertyChanging("Revisioni");
					mRevisioni = value;
					RaiseNotifyPropertyChanged("Revisioni");
				}
			}
		}

		#endregion
	}
}
