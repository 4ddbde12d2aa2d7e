/*
 * A selectable temp-table row. Selezione marks whether the row is picked, and the other properties
 * are read from the mapped columns.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaSelezioneAnagrafiche : AbstractTempTableItem
	{
		bool mSelezione = false;
		/// <summary>
		/// Only Selezione raises changing and changed notifications. The auto-properties below
		/// raise nothing when they are assigned.
		/// </summary>
		[DataMember]
		public bool Selezione
		{
			get
			{
				return mSelezione;
			}
			set
			{
				if (mSelezione != value)
				{
					RaiseNotifyPropertyChanging("Selezione");
					mSelezione = value;
					RaiseNotifyPropertyChanged("Selezione");
				}
			}
		}
		[DataMember, Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get; set; }
		[DataMember, Column(Name = "RagioneSociale")]
		public string RagioneSociale { get; set; }
		[DataMember, Column(Name = "CodiceFiscale")]
		public string CodiceFiscale { get; set; }
		[DataMember, Column(Name = "Citta")]
		public string Citta { get; set; }
		[DataMember, Column(Name = "Provincia")]
		public string Provincia { get; set; }
		/// <summary>
		/// The CodNazione column feeds the Nazione property, just as CodDivisa feeds Divisa below.
		/// </summary>
		[DataMember, Column(Name = "CodNazione")]
		public string Nazione { get; set; }
		[DataMember, Column(Name = "CodDivisa")]
		public string Divisa { get; set; }
	}
}
