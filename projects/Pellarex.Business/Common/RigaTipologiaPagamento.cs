/*
 * Carries an IdTipologiaPagamento that only code within the class hierarchy can assign, plus an
 * editable Descrizione and IsChecked. The two editable setters raise a changing notification
 * before the assignment and a changed notification after it, and only when the value actually
 * changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaTipologiaPagamento : AbstractUpdatableEntity
	{
		/// <summary>
		/// The id is a short, so it ranges from -32768 to 32767.
		/// </summary>
		[DataMember]
		[Column(Name="IdTipologiaPagamento")]
		public short IdTipologiaPagamento { get; protected set; }

		private string mDescrizione;
		[DataMember]
		[Column(Name="Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private bool mIsChecked;
		[DataMember]
		public bool IsChecked
		{
			get { return mIsChecked; }
			set
			{
				if (mIsChecked != value)
				{
					this.RaiseNotifyPropertyChanging("IsChecked");
					mIsChecked = value;
					this.RaiseNotifyPropertyChanged("IsChecked");
				}
			}
		}
	}
}
