/*
 * Production fulfilment detail row that adds a proposal requirement id, with change notification,
 * and four quantity columns mapped through ColumnAttribute.
 */
using Pellarex.EstroAF;
 using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDettaglioEvasioneProduzione : RigaDettaglioEvasioneCommon
	{
        public RigaDettaglioEvasioneProduzione() : base()
		{

		}

		int mIdFabbisognoProposta;
		[DataMember]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdFabbisognoProposta")]
		public int IdFabbisognoProposta
		{
			get { return mIdFabbisognoProposta; }
			// Raises the changing event before the store and the changed event after it, and
			// raises neither when the value is the same.
			set
			{
				if (mIdFabbisognoProposta != value)
				{
					RaiseNotifyPropertyChanging("IdFabbisognoProposta");
					mIdFabbisognoProposta = value;
					RaiseNotifyPropertyChanged("IdFabbisognoProposta");
				}
			}
		}

		/// <summary>
		/// These four quantities have no DataMember, so the data contract serializer skips them,
		/// and setting them raises no change notifications.
		/// </summary>
		[Pellarex.EstroAF.ColumnAttribute(Name = "QtaPrelevata")]
		public decimal QtaPrelevata { get; set; }
		[Pellarex.EstroAF.ColumnAttribute(Name = "QtaPrelevataBase")]
		public decimal QtaPrelevataBase { get; set; }
		[Pellarex.EstroAF.ColumnAttribute(Name = "QtaProduzione")]
		public decimal QtaProduzione { get; set; }
		[Pellarex.EstroAF.ColumnAttribute(Name = "QtaProduzioneBase")]
		public decimal QtaProduzioneBase { get; set; }
	}
}
