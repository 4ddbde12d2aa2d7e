/*
 * A serializable status entity with an int id, three bool flags and a required description. Each
 * setter raises changing and changed notifications around the assignment, and only when the new
 * value differs. OnIsValid adds no messages, so this entity has no cross-field rule like the one
 * in StatiAttivitaEntity.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StatiTicketEntity : AbstractCardEntity
	{
		/// <summary>
		/// IdStatoTicket carries NoTemplate besides its Column mapping and reads 0 until assigned.
		/// </summary>
		private int mIdStatoTicket;
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdStatoTicket")]
		public int IdStatoTicket { get { return this.mIdStatoTicket; } set { if (this.mIdStatoTicket != value) { this.RaiseNotifyPropertyChanging("IdStatoTicket"); this.mIdStatoTicket = value; this.RaiseNotifyPropertyChanged("IdStatoTicket"); } } }

		private bool mChiudiTicket;
		[DataMember]
		[Column(Name = "ChiudiTicket")]
		public bool ChiudiTicket { get { return this.mChiudiTicket; } set { if (this.mChiudiTicket != value) { this.RaiseNotifyPropertyChanging("ChiudiTicket"); this.mChiudiTicket = value; this.RaiseNotifyPropertyChanged("ChiudiTicket"); } } }

		private bool mPredefinito;
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito { get { return this.mPredefinito; } set { if (this.mPredefinito != value) { this.RaiseNotifyPropertyChanging("Predefinito"); this.mPredefinito = value; this.RaiseNotifyPropertyChanged("Predefinito"); } } }

		private bool mNoCanc;
		[DataMember]
		[Column(Name = "NoCanc")]
		public bool NoCanc { get { return this.mNoCanc; } set { if (this.mNoCanc != value) { this.RaiseNotifyPropertyChanging("NoCanc"); this.mNoCanc = value; this.RaiseNotifyPropertyChanged("NoCanc"); } } }

		/// <summary>
		/// Here Required comes before Column, but the order of attributes on a property does not
		/// change what each attribute states.
		/// </summary>
		private string mDescrizione;
		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }

		protected override void OnIsValid(MessageList messageList)
		{

		}
	}
}
