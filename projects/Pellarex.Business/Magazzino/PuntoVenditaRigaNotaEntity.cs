/*
 * Entity holding a Descrizione text and an IdRiga. Both setters call RaiseNotifyPropertyChanging
 * and RaiseNotifyPropertyChanged only when the value changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaRigaNotaEntity : AbstractCodeWindowEntity
	{

		private string mDescrizione;
		[DataMember]
		public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

		/// <summary>
		/// Stays 0 until assigned, so assigning 0 to a fresh instance raises nothing.
		/// </summary>
		private int mIdRiga;
		[DataMember]
		public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

	}
}
