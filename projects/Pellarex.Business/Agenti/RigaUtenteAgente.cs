/*
 * Represents one temporary-table row linking a user-agent id, a row id, an agent id and a
 * RagioneSociale text, all serialized and tagged with column names. Each setter changes its field
 * and raises changing then changed notifications only when the new value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaUtenteAgente : AbstractTempTableItem
	{

		#region Proprietà
		#region IdUtenteAgente

		private int mIdUtenteAgente = default(int);

		[DataMemberAttribute()]
		[EstroAF.ColumnAttribute(Name = "IdUtenteAgente")]
		public int IdUtenteAgente
		{
			get { return this.mIdUtenteAgente; }
			set
			{
				// Comparing before assigning keeps repeated assignments of the same id from
				// raising notifications.
				if (this.mIdUtenteAgente != value)
				{
					this.RaiseNotifyPropertyChanging("IdUtenteAgente");
					this.mIdUtenteAgente = value;
					this.RaiseNotifyPropertyChanged("IdUtenteAgente");
				}
			}
		}
		#endregion IdUtenteAgente

		#region IdRiga

		private int mIdRiga = default(int);

		[DataMemberAttribute()]
		[EstroAF.ColumnAttribute(Name = "IdRiga")]
		public int IdRiga
		{
			get { return this.mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		#endregion IdRiga

		#region IdAgente

		private int mIdAgente = default(int);

		[DataMemberAttribute()]
		[EstroAF.ColumnAttribute(Name = "IdAgente")]
		public int IdAgente
		{
			get { return this.mIdAgente; }
			set
			{
				if (this.mIdAgente != value)
				{
					this.RaiseNotifyPropertyChanging("IdAgente");
					this.mIdAgente = value;
					this.RaiseNotifyPropertyChanged("IdAgente");
				}
			}
		}
		#endregion IdAgente

		#region RagioneSociale

		/// <summary>
		/// Starts null; the string comparison is by content and case-sensitive, so changing only
		/// letter case counts as a change and raises both notifications.
		/// </summary>
		private string mRagioneSociale = default(string);

		[DataMemberAttribute()]
		[EstroAF.ColumnAttribute(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get { return this.mRagioneSociale; }
			set
			{
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
        #endregion RagioneSociale
        #endregion Proprietà
    }
}
