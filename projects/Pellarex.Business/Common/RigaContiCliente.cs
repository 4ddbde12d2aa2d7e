/*
 * Carries a Conto that only code within the class hierarchy can assign, plus an editable
 * Descrizione and IsChecked. Each of these two setters compares first and notifies only on a real
 * change: a changing notification before the assignment and a changed notification after it.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaContiCliente : AbstractUpdatableEntity
	{
		#region Accessors
		/// <summary>
		/// The property Conto maps to the column CodConto, so column-based code must use the column
		/// name, not the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodConto")]
		public string Conto { get; protected set; }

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
		#endregion
	}
}
