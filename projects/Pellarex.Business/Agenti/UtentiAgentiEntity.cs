/*
 * Pairs a login string with a TempTable of rows as a serializable data-view entity, raising
 * changing and changed notifications around each actual change.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class UtentiAgentiEntity : AbstractDataViewEntity
	{

		#region Proprietà
		#region UtenteLogin

		private string mUtenteLogin = default(string);

		[DataMemberAttribute()]
		[EstroAF.ColumnAttribute(Name = "UtenteLogin")]
		public string UtenteLogin
		{
			get { return this.mUtenteLogin; }
			set
			{
				if (this.mUtenteLogin != value)
				{
					this.RaiseNotifyPropertyChanging("UtenteLogin");
					this.mUtenteLogin = value;
					this.RaiseNotifyPropertyChanged("UtenteLogin");
				}
			}
		}
		#endregion UtenteLogin


		#region RigheUtentiAgenti

		private TempTable mRigheUtentiAgenti = default(TempTable);

		/// <summary>
		/// Carries no column attribute and starts null until assigned.
		/// </summary>
		[DataMemberAttribute()]
		public TempTable RigheUtentiAgenti
		{
			get { return this.mRigheUtentiAgenti; }
			set
			{
				// Compared by reference, not content: assigning a different table with the same
				// rows still notifies, while editing rows inside the current table raises nothing
				// here.
				if(!object.ReferenceEquals(this.mRigheUtentiAgenti, value))
				{
					this.RaiseNotifyPropertyChanging("RigheUtentiAgenti");
					this.mRigheUtentiAgenti = value;
					this.RaiseNotifyPropertyChanged("RigheUtentiAgenti");
				}
			}
		}
		#endregion RigheUtentiAgenti
		#endregion Proprietà
	}
}
