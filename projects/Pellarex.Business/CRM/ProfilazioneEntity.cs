/*
 * A serializable entity whose six properties map, through their Column attributes, to
 * CodValProfilazione, CodProfilazione, Descrizione, CodTipologia, CodFamiglia and
 * TipoProfilazione. Every setter follows one pattern: compare with the stored field, and only on a
 * difference raise the changing notification, assign, then raise the changed notification. Writing
 * the same value twice therefore notifies once. OnIsValid adds nothing to the message list.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ProfilazioneEntity : AbstractCardEntity
	{
		/// <summary>
		/// Being an int, an unset ValoreProfilazione reads 0, so assigning 0 to a fresh entity
		/// raises no notification.
		/// </summary>
		private int mValoreProfilazione;
		[DataMember]
		[Column(Name = "CodValProfilazione")]
		public int ValoreProfilazione { get { return this.mValoreProfilazione; } set { if (this.mValoreProfilazione != value) { this.RaiseNotifyPropertyChanging("ValoreProfilazione"); this.mValoreProfilazione = value; this.RaiseNotifyPropertyChanged("ValoreProfilazione"); } } }


		private string mProfilazione;
		[DataMember]
		[Column(Name = "CodProfilazione")]
		public string Profilazione { get { return this.mProfilazione; } set { if (this.mProfilazione != value) { this.RaiseNotifyPropertyChanging("Profilazione"); this.mProfilazione = value; this.RaiseNotifyPropertyChanged("Profilazione"); } } }


		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }


		private string mTipologia;
		[DataMember]
		[Column(Name = "CodTipologia")]
		public string Tipologia { get { return this.mTipologia; } set { if (this.mTipologia != value) { this.RaiseNotifyPropertyChanging("Tipologia"); this.mTipologia = value; this.RaiseNotifyPropertyChanged("Tipologia"); } } }


		private string mFamiglia;
		[DataMember]
		[Column(Name = "CodFamiglia")]
		public string Famiglia { get { return this.mFamiglia; } set { if (this.mFamiglia != value) { this.RaiseNotifyPropertyChanging("Famiglia"); this.mFamiglia = value; this.RaiseNotifyPropertyChanged("Famiglia"); } } }

		/// <summary>
		/// The enum comparison is by underlying value, so assigning the value the field already
		/// holds raises neither notification. That includes assigning the default value on a new
		/// entity.
		/// </summary>
		private TipoProfilazione mTipoProfilazione;
		[DataMember]
		[Column(Name="TipoProfilazione")]
		public TipoProfilazione TipoProfilazione { get { return this.mTipoProfilazione; } set { if (this.mTipoProfilazione != value) { this.RaiseNotifyPropertyChanging("TipoProfilazione"); this.mTipoProfilazione = value; this.RaiseNotifyPropertyChanged("TipoProfilazione"); } } }

		protected override void OnIsValid(MessageList messageList)
		{

		}
	}
}
