/*
 * Carries a CodCausale that only code within the class hierarchy can assign, plus an editable
 * Descrizione and IsChecked. Each editable setter raises RaiseNotifyPropertyChanging before the
 * assignment and RaiseNotifyPropertyChanged after it, and only when the new value differs from the
 * stored one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaCausaleContabile : AbstractUpdatableEntity
	{
		#region Accessors
		[DataMember]
		[Column(Name="CodCausale")]
		public string CodCausale { get; protected set; }
	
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
		/// <summary>
		/// IsChecked has a DataMember but no Column attribute, so it is serialized without a column
		/// name of its own.
		/// </summary>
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
		#endregion
	}
}
