/*
 * Row of a cost-center analytic movement, adding a cost center and sub-center, a percentage, an
 * adjustment flag, a competence date, two link ids and the amounts CostoAttivitaVB and
 * RicavoPassivitaVB to RigaMovimentoAnalitico. IdMovimentoAnalitico is stored in the IdMovCdc
 * column, the same name the header uses for IdDocumento. The header reads CodiceCDC, Percentuale
 * and the inherited amounts when validating and recalculating. It writes back Percentuale and
 * either CostoVB or RicavoVB.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using EE = Pellarex.EstroAF;
using ES = Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public sealed class RigaMovimentoAnaliticoCentroDiCosto : RigaMovimentoAnalitico
	{
		private int mIdMovimentoAnalitico;
		[DataMember(Name = "RMACdc1")]
		[Column(Name = "IdMovCdc")]
		public override int IdMovimentoAnalitico
		{
			get
			{
				return mIdMovimentoAnalitico;
			}
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}

		/// <summary>
		/// Must be non-blank for the header's validation to pass, whatever the linked document
		/// type.
		/// </summary>
		private string mCodiceCDC;
		[DataMember(Name = "RMACdc2")]
		[Column(Name = "CodCdc")]
		public string CodiceCDC
		{
			get
			{
				return mCodiceCDC;
			}
			set
			{
				if (mCodiceCDC != value)
				{
					RaiseNotifyPropertyChanging("CodiceCDC");
					mCodiceCDC = value;
					RaiseNotifyPropertyChanged("CodiceCDC");
				}
			}
		}

		private string mSottoCDC;
		[DataMember(Name = "RMACdc3")]
		[Column(Name = "CodSottoCdc")]
		public string SottoCDC
		{
			get
			{
				return mSottoCDC;
			}
			set
			{
				if (mSottoCDC != value)
				{
					RaiseNotifyPropertyChanging("SottoCDC");
					mSottoCDC = value;
					RaiseNotifyPropertyChanged("SottoCDC");
				}
			}
		}

		/// <summary>
		/// RicalcolaPercentualiRighe writes it rounded to two decimals. A zero value is rejected by
		/// the header's validation when GestioneDettagli is off.
		/// </summary>
		private decimal mPercentuale;
		[DataMember(Name = "RMACdc4")]
		[Column(Name = "Percentuale")]
		public decimal Percentuale
		{
			get
			{
				return mPercentuale;
			}
			set
			{
				if (mPercentuale != value)
				{
					RaiseNotifyPropertyChanging("Percentuale");
					mPercentuale = value;
					RaiseNotifyPropertyChanged("Percentuale");
				}
			}
		}
		
		private bool mRettifica;
		[DataMember(Name = "RMACdc5")]
		[Column(Name = "Rettifica")]
		public bool Rettifica
		{
			get
			{
				return mRettifica;
			}
			set
			{
				if (mRettifica != value)
				{
					RaiseNotifyPropertyChanging("Rettifica");
					mRettifica = value;
					RaiseNotifyPropertyChanged("Rettifica");
				}
			}
		}

		/// <summary>
		/// Both link ids are plain ints that default to 0 until assigned.
		/// </summary>
		private int mLinkIdRigaPrimaNota;
		[DataMember]
		[Column(Name = "LinkIdRigaPrimaNota")]
		public int LinkIdRigaPrimaNota
		{
			get
			{
				return mLinkIdRigaPrimaNota;
			}

			set
			{
				if (mLinkIdRigaPrimaNota != value)
				{
					RaiseNotifyPropertyChanging("LinkIdRigaPrimaNota");
					mLinkIdRigaPrimaNota = value;
					RaiseNotifyPropertyChanged("LinkIdRigaPrimaNota");
				}
			}
		}

		private int mLinkIdRiga;
		[DataMember]
		[Column(Name = "LinkIdRiga")]
		public int LinkIdRiga
		{
			get
			{
				return mLinkIdRiga;
			}

			set
			{
				if (mLinkIdRiga != value)
				{
					RaiseNotifyPropertyChanging("LinkIdRiga");
					mLinkIdRiga = value;
					RaiseNotifyPropertyChanged("LinkIdRiga");
				}
			}
		}

		private DateTime mDataCompetenza;
		[DataMember]
		[Required]
		[Column(Name = "DataCompetenza")]
		public DateTime DataCompetenza
		{
			get
			{
				return mDataCompetenza;
			}

			set
			{
				if (mDataCompetenza != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenza");
					mDataCompetenza = value;
					RaiseNotifyPropertyChanged("DataCompetenza");
				}
			}
		}

		private decimal mCostoAttivitaVB;
		[DataMember]
		[Column(Name = "CostoAttivitaVB")]
		public decimal CostoAttivitaVB
		{
			get
			{
				return mCostoAttivitaVB;
			}

			set
			{
				if (mCostoAttivitaVB != value)
				{
					RaiseNotifyPropertyChanging("CostoAttivitaVB");
					mCostoAttivitaVB = value;
					RaiseNotifyPropertyChanged("CostoAttivitaVB");
				}
			}
		}

		private decimal mRicavoPassivitaVB;
		[DataMember]
		[Column(Name = "RicavoPassivitaVB")]
		public decimal RicavoPassivitaVB
		{
			get
			{
				return mRicavoPassivitaVB;
			}

			set
			{
				if (mRicavoPassivitaVB != value)
				{
					RaiseNotifyPropertyChanging("RicavoPassivitaVB");
					mRicavoPassivitaVB = value;
					RaiseNotifyPropertyChanged("RicavoPassivitaVB");
				}
			}
		}

		/// <summary>
		/// Serialized only, with no column mapping and no change notification.
		/// </summary>
		[DataMember]
		public ES.TipoRipartoCdcCom TipoRipartoCdc { get; set; }
	}
}
