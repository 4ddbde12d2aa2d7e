/*
 * Report parameter entity carrying one selection value, IdEsportazioneVettori, which DataParameter
 * binds to a field of AttDocTeste in the RecordSelections group; its setter raises change
 * notifications only when the value actually differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    [DataContract()]
    public class BorderauxReportEntity: AbstractReportEntity
	{
		private int mIdEsportazioneVettori;

		/// <summary>
		/// Adds nothing to messageList, so this type contributes no validation rules of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			
		}

		/// <summary>
		/// Obtains/sets the value of mIdEsportazioneVettori property.
		/// </summary>
		[DataMember()]
		[DataParameter(Group = "RecordSelections", FieldName = "IdEsportazioneVettori", TableName = "AttDocTeste",IgnoreIfDefault=true)]
		public int IdEsportazioneVettori
		{
			get { return this.mIdEsportazioneVettori; }
			set
			{
				if (this.mIdEsportazioneVettori != value)
				{
					RaiseNotifyPropertyChanging("IdEsportazioneVettori");
					this.mIdEsportazioneVettori = value;
					RaiseNotifyPropertyChanged("IdEsportazioneVettori");
				}
			}
		}

		

		#region Costruttori
		public BorderauxReportEntity()
		{
			
		}
		#endregion
	}
}
