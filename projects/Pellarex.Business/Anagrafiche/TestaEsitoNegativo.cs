/*
 * Holds one temporary-table row with two string DataMembers, CodArtNuovo and Descrizione. Their
 * setters raise the changing and changed notifications only when the new value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class TestaEsitoNegativo : AbstractTempTableItem
	{
		/// <summary>
		/// Backs property CodArtNuovo, as the same-named field does in RigaEsitoNegativo.
		/// </summary>
		private string mArticoloNuovo;
		private string mDescrizione;

		[DataMember]
		[Column(Name = "CodArtNuovo")]
		public string CodArtNuovo
		{
			get
			{
				return this.mArticoloNuovo;
			}
			set
			{
				if (this.mArticoloNuovo != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(CodArtNuovo));
					this.mArticoloNuovo = value;
					this.RaiseNotifyPropertyChanged(nameof(CodArtNuovo));
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Descrizione));
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged(nameof(Descrizione));
				}
			}
		}
	}
}
