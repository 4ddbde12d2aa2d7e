/*
 * Holds one temporary-table row with two string DataMembers, whose setters notify only on an
 * actual change. ArticoloNuovo carries the Column name CodArtNuovo rather than its own name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaEsitoPositivo : AbstractTempTableItem
	{
		private string mArticoloNuovo;
		private string mDescrizione;

		[DataMember]
		[Column(Name = "CodArtNuovo")]
		public string ArticoloNuovo
		{
			get
			{
				return this.mArticoloNuovo;
			}
			set
			{
				// String != compares by value, so assigning an equal string, or null over null,
				// skips both notifications.
				if (this.mArticoloNuovo != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(ArticoloNuovo));
					this.mArticoloNuovo = value;
					this.RaiseNotifyPropertyChanged(nameof(ArticoloNuovo));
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
