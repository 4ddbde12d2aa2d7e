/*
 * Holds one row of a temporary table as a data-contract entity with four properties: CodArtNuovo,
 * IdErrore, Errore and TipoErrore. Each property is a DataMember and carries a Column name. Every
 * setter follows the same pattern. It compares the new value with the stored field, and only when
 * they differ it raises the changing notification, stores the value, then raises the changed
 * notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaEsitoNegativo : AbstractTempTableItem
	{
		/// <summary>
		/// Backs property CodArtNuovo even though the field is named mArticoloNuovo.
		/// </summary>
		private string mArticoloNuovo;
		private int mIdErrore;
		private string mErrore;
		private MessageType mTipoErrore;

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
		[Column(Name = "IdErrore")]
		public int IdErrore
		{
			get
			{
				return this.mIdErrore;
			}
			set
			{
				// The int field starts at 0, so assigning 0 to a new row raises no notification.
				if (this.mIdErrore != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IdErrore));
					this.mIdErrore = value;
					this.RaiseNotifyPropertyChanged(nameof(IdErrore));
				}
			}
		}

		[DataMember]
		[Column(Name = "Errore")]
		public string Errore
		{
			get
			{
				return this.mErrore;
			}
			set
			{
				if (this.mErrore != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Errore));
					this.mErrore = value;
					this.RaiseNotifyPropertyChanged(nameof(Errore));
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoErrore")]
		public MessageType TipoErrore
		{
			get
			{
				return this.mTipoErrore;
			}
			set
			{
				if (this.mTipoErrore != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(TipoErrore));
					this.mTipoErrore = value;
					this.RaiseNotifyPropertyChanged(nameof(TipoErrore));
				}
			}
		}
	}
}
