/*
 * Two column-mapped entities that each carry a CodRiparto. RigaModello describes one numbered row
 * with cost center, sub-center, analytic account, distribution percentage, notes and account
 * description. RigaContiModello pairs a CodRiparto with an accounting account and a Selezionato
 * flag, and can produce a copy of itself. Every column-mapped property raises changing and changed
 * notifications only when the new value differs, while TipoRipartoCdc is a plain serialized
 * auto-property.
 */
using System;
using System.Runtime.Serialization;
using ES = Pellarex.Enum;
using EE = Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
	public sealed class RigaModello : EE.AbstractUpdatableEntity
	{
		private string mCodRiparto;
		[DataMember]
		[EE.Column(Name = "CodRiparto")]
		public string CodRiparto
		{
			get
			{
				return mCodRiparto;
			}
			set
			{
				if (mCodRiparto != value)
				{
					RaiseNotifyPropertyChanging("CodRiparto");
					mCodRiparto = value;
					RaiseNotifyPropertyChanged("CodRiparto");
				}
			}
		}

		/// <summary>
		/// Exposed as IdRiga but stored in the IdRigaRiparto column.
		/// </summary>
		private int mIdRiga;
		[DataMember]
		[EE.Column(Name = "IdRigaRiparto")]
		public int IdRiga
		{
			get
			{
				return mIdRiga;
			}
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private string mCentroDiCosto;
		[DataMember]
		[EE.Column(Name = "CodCdc")]
		public string CentroDiCosto
		{
			get
			{
				return mCentroDiCosto;
			}
			set
			{
				if (mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		private string mSottocentro;
		[DataMember]
		[EE.Column(Name = "CodSottoCdc")]
		public string Sottocentro
		{
			get
			{
				return mSottocentro;
			}
			set
			{
				if (mSottocentro != value)
				{
					RaiseNotifyPropertyChanging("Sottocentro");
					mSottocentro = value;
					RaiseNotifyPropertyChanged("Sottocentro");
				}
			}
		}

		private string mCodContoAnalitico;
		[DataMember]
		[EE.Column(Name = "CodContoAnalitico")]
		public string CodContoAnalitico
		{
			get
			{
				return mCodContoAnalitico;
			}
			set
			{
				if (mCodContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("CodContoAnalitico");
					mCodContoAnalitico = value;
					RaiseNotifyPropertyChanged("CodContoAnalitico");
				}
			}
		}

		/// <summary>
		/// Stored in PercRiparto; this class applies no range or total check to it.
		/// </summary>
		private decimal mPercentualeRiparto;
		[DataMember]
		[EE.Column(Name = "PercRiparto")]
		public decimal PercentualeRiparto
		{
			get
			{
				return mPercentualeRiparto;
			}
			set
			{
				if (mPercentualeRiparto != value)
				{
					RaiseNotifyPropertyChanging("PercentualeRiparto");
					mPercentualeRiparto = value;
					RaiseNotifyPropertyChanged("PercentualeRiparto");
				}
			}
		}

		private string mAnnotazioni;
		[DataMember]
		[EE.Column(Name = "Annotazioni")]
		public string Annotazioni
		{
			get
			{
				return mAnnotazioni;
			}
			set
			{
				if (mAnnotazioni != value)
				{
					RaiseNotifyPropertyChanging("Annotazioni");
					mAnnotazioni = value;
					RaiseNotifyPropertyChanged("Annotazioni");
				}
			}
		}

		/// <summary>
		/// Stored in DescrizioneConto, whereas RigaContiModello keeps its description in a column
		/// named Descrizione.
		/// </summary>
		private string mDescrizioneConto;
		[DataMember]
		[EE.Column(Name = "DescrizioneConto")]
		public string DescrizioneConto
		{
			get
			{
				return mDescrizioneConto;
			}
			set
			{
				if (mDescrizioneConto != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneConto");
					mDescrizioneConto = value;
					RaiseNotifyPropertyChanged("DescrizioneConto");
				}
			}
		}

		/// <summary>
		/// Serialized but with no column mapping or change notification, so assigning it raises no
		/// property events.
		/// </summary>
		[DataMember]
		public ES.TipoRipartoCdcCom TipoRipartoCdc { get; set; }

		public RigaModello() { }
	}

/// <summary>
/// Its CodRiparto is stored in the CodRipartoAna column, not the CodRiparto column used by
/// RigaModello.
/// </summary>
[DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
	public class RigaContiModello : EE.AbstractUpdatableEntity
	{
		private string mCodRiparto;
		[DataMember]
		[EE.Column(Name = "CodRipartoAna")]
		public string CodRiparto
		{
			get
			{
				return mCodRiparto;
			}
			set
			{
				if (mCodRiparto != value)
				{
					RaiseNotifyPropertyChanging("CodRiparto");
					mCodRiparto = value;
					RaiseNotifyPropertyChanged("CodRiparto");
				}
			}
		}

		private string mCodConto;
		[DataMember]
		[EE.Column(Name = "CodConto")]
		public string CodConto
		{
			get
			{
				return mCodConto;
			}
			set
			{
				if (mCodConto != value)
				{
					RaiseNotifyPropertyChanging("CodConto");
					mCodConto = value;
					RaiseNotifyPropertyChanged("CodConto");
				}
			}
		}

		private string mDescrizioneConto;
		[DataMember]
		[EE.Column(Name = "Descrizione")]
		public string DescrizioneConto
		{
			get
			{
				return mDescrizioneConto;
			}
			set
			{
				if (mDescrizioneConto != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneConto");
					mDescrizioneConto = value;
					RaiseNotifyPropertyChanged("DescrizioneConto");
				}
			}
		}

		/// <summary>
		/// Selection flag persisted in the Selezionato column.
		/// </summary>
		private bool mSelezionato;
		[DataMember]
		[EE.Column(Name = "Selezionato")]
		public bool Selezionato
		{
			get
			{
				return mSelezionato;
			}
			set
			{
				if (mSelezionato != value)
				{
					RaiseNotifyPropertyChanging("Selezionato");
					mSelezionato = value;
					RaiseNotifyPropertyChanged("Selezionato");
				}
			}
		}

		/// <summary>
		/// Returns a new RigaContiModello filled from this instance by EE.EntityMapper.Copy. The
		/// result is typed object, so callers cast it back.
		/// </summary>
		public object Clone()
		{
			RigaContiModello riga = new RigaContiModello();

			EE.EntityMapper.Copy(this, riga);

			return riga;
		}
	}
}
