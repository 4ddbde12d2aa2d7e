/*
 * A data-contract entity for one CodFamiglia record, with three string properties each mapped by
 * its Column attribute. Each setter raises the changing and changed notifications around the
 * assignment, and only when the new value differs. The OnIsValid override adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FamiglieProfilazioneEntity : AbstractCardEntity
	{
		private string mFamiglia;
		[DataMember]
		[Column(Name = "CodFamiglia")]
		public string Famiglia { get { return this.mFamiglia; } set { if (this.mFamiglia != value) { this.RaiseNotifyPropertyChanging("Famiglia"); this.mFamiglia = value; this.RaiseNotifyPropertyChanged("Famiglia"); } } }


		/// <summary>
		/// Only Descrizione carries Required, with Title Descrizione; Famiglia and Tipologia carry
		/// no such attribute.
		/// </summary>
		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }


		private string mTipologia;
		[DataMember]
		[Column(Name = "CodTipologia")]
		public string Tipologia { get { return this.mTipologia; } set { if (this.mTipologia != value) { this.RaiseNotifyPropertyChanging("Tipologia"); this.mTipologia = value; this.RaiseNotifyPropertyChanged("Tipologia"); } } }

		protected override void OnIsValid(MessageList messageList)
		{

		}
	}
}
