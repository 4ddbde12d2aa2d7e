/*
 * One selectable production-phase row used in the linked-phase list: IsLavorazioneSelected records
 * whether the row is chosen, and the other members identify and describe the phase; each property
 * maps to a column and an F-prefixed data-member name, and setters notify only on a real change.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaFaseCollegata : AbstractUpdatableEntity
	{
		/// <summary>
		/// All fields start at their defaults, so a new row is unselected until
		/// IsLavorazioneSelected is set to true.
		/// </summary>
		private bool mIsLavorazioneSelected;
		private int mIdRiga;
		private int mSequenza;
		private TipoFaseProduzione mTipoFase;
		private string mCodiceFase;
		private string mDescrizione;

		[DataMember(Name="F1")]
		[Column(Name = "IsLavorazioneSelected")]
		public bool IsLavorazioneSelected
		{
			get
			{
				return this.mIsLavorazioneSelected;
			}
			set
			{
				if (this.mIsLavorazioneSelected != value)
				{
					this.RaiseNotifyPropertyChanging("IsLavorazioneSelected");
					this.mIsLavorazioneSelected = value;
					this.RaiseNotifyPropertyChanged("IsLavorazioneSelected");
				}
			}
		}

		[DataMember(Name="F2")]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get
			{
				return this.mIdRiga;
			}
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

		/// <summary>
		/// This Sequenza belongs to this row alone and shares only its column name with
		/// RigaEsplosioneDistintaBaseEntity.
		/// </summary>
		[DataMember(Name="F3")]
		[Column(Name = "Sequenza")]
		public int Sequenza
		{
			get
			{
				return this.mSequenza;
			}
			set
			{
				if (this.mSequenza != value)
				{
					this.RaiseNotifyPropertyChanging("Sequenza");
					this.mSequenza = value;
					this.RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}

		[DataMember(Name="F4")]
		[Column(Name = "TipoFase")]
		public TipoFaseProduzione TipoFase
		{
			get
			{
				return this.mTipoFase;
			}
			set
			{
				if (this.mTipoFase != value)
				{
					this.RaiseNotifyPropertyChanging("TipoFase");
					this.mTipoFase = value;
					this.RaiseNotifyPropertyChanged("TipoFase");
				}
			}
		}

		/// <summary>
		/// The property CodiceFase maps to the column CodFase.
		/// </summary>
		[DataMember(Name="F5")]
		[Column(Name = "CodFase")]
		public string CodiceFase
		{
			get
			{
				return this.mCodiceFase;
			}
			set
			{
				if (this.mCodiceFase != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceFase");
					this.mCodiceFase = value;
					this.RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}

		[DataMember(Name="F6")]
		[Column(Name = "Descrizione")]
		[StringLen(1024)]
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
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

	}
}
