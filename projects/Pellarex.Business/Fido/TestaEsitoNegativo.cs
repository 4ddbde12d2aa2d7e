/*
 * A header row of a temporary table that pairs an anagrafica id with a RagioneSociale, serialized
 * and column-mapped like the rows of RigaEsitoNegativo.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Fido
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaEsitoNegativo : AbstractTempTableItem
	{
		private int mIdAnagrafica;
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// StringLen(80) is declared as metadata only; the setter neither checks nor trims the
		/// length, so a longer string is stored and notified as given.
		/// </summary>
		private string mRagioneSociale;
		[DataMember]
		[Column(Name = "RagioneSociale")]
		[StringLen(80)]
		public string RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}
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
	}
}
