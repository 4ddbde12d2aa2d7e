/*
 * Defines the row type for commessa movements. It extends RigaMovimentoAnalitico with the parent
 * movement id, commessa and sottocommessa codes, two link ids, a competence date and a movement
 * type. Each backed property calls RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged
 * around the assignment only when the value differs, so repeated identical sets are silent.
 * MovimentoAnaliticoCommessaEntity.OnIsValid checks CodCommessa and CodContoAnalitico on these
 * rows, and SplitRigaMovimento copies most of these properties into a new row.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoCommessa : RigaMovimentoAnalitico
	{
		#region Properties
		#region Fields

		private int mIdMovimentoAnalitico;
		private string mCodCommessa;
		private string mCodSottocommessa;
		/// <summary>
		/// The explicit 0 initializers equal the int default, so a freshly created row reports 0
		/// for both links until they are assigned.
		/// </summary>
		private Int32 mLinkIdRigaPrimaNota = 0;
		private Int32 mLinkIdRiga = 0;
		private DateTime mDataCompetenza;
		private TipoMovimentoAnalitico mTipoMovimento;

		#endregion Fields

		#region IdMovimentoAnalitico

		/// <summary>
		/// This overrides the base id and maps it to IdMovCommessa, the same column the header's
		/// IdDocumento uses.
		/// </summary>
		[DataMember(Name ="RACom1")]
		[Column(Name = "IdMovCommessa")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging( "IdMovimentoAnalitico" );
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged( "IdMovimentoAnalitico" );
				}
			}
		}
		#endregion
		#region CodCommessa

		/// <summary>
		/// Sets and gets the CodCommessa property.
		/// </summary>
		[DataMember(Name = "RACom2")]
		[Column(Name = "CodCommessa")]
		public string CodCommessa
		{
			get { return mCodCommessa; }
			set
			{
				if (mCodCommessa != value)
				{
					RaiseNotifyPropertyChanging( "CodCommessa" );
					mCodCommessa = value;
					RaiseNotifyPropertyChanged( "CodCommessa" );
				}
			}
		}

		#endregion
		#region CodSottocommessa

		/// <summary>
		/// Sets and gets the CodSottocommessa property.
		/// </summary>
		[DataMember(Name = "RACom3")]
		[Column(Name = "CodSottocommessa")]
		public string CodSottocommessa
		{
			get { return mCodSottocommessa; }
			set
			{
				if (mCodSottocommessa != value)
				{
					RaiseNotifyPropertyChanging( "CodSottocommessa" );
					mCodSottocommessa = value;
					RaiseNotifyPropertyChanged( "CodSottocommessa" );
				}
			}
		}
		#endregion

		#region LinkIdRigaPrimaNota - Id Riga movimento link alla riga prima nota

		/// <summary>
		/// The serialized aliases in this class differ from the header's aliases, so header and row
		/// members do not share names on the wire.
		/// </summary>
		[DataMember(Name ="RACom4")]
		[Column( Name = "LinkIdRigaPrimaNota" )]
		public Int32 LinkIdRigaPrimaNota
		{
			get { return mLinkIdRigaPrimaNota; }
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

		#endregion LinkIdRigaPrimaNota

		#region LinkIdRiga - Id Riga movimento link alla riga documento SAL

		[DataMember(Name ="RACom5")]
		[Column( Name = "LinkIdRiga" )]
		public int LinkIdRiga
		{
			get { return mLinkIdRiga; }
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

		#endregion LinkIdRiga

		#region DataCompetenza - Data di competenza del costo

		/// <summary>
		/// DateTime is non-nullable, so an unset row holds DateTime.MinValue rather than null
		/// despite the Required attribute.
		/// </summary>
		[DataMember]
		[Column( Name = "DataCompetenza" )]
		[Required]
		public DateTime DataCompetenza
		{
			get { return mDataCompetenza; }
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
		#endregion DataCompetenza

		#region CodTipoMovimento
		/// <summary>
		/// The enum keeps its zero value until assigned, and SplitRigaMovimento copies it to split
		/// rows.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoMovimento" )]
		public TipoMovimentoAnalitico TipoMovimento
		{
			get { return mTipoMovimento; }
			set
			{
				if (mTipoMovimento != value)
				{
					RaiseNotifyPropertyChanging("TipoMovimento");
					mTipoMovimento = value;
					RaiseNotifyPropertyChanged("TipoMovimento");
				}
			}
		}
		#endregion

		#region TipoRipartoCommessa

		/// <summary>
		/// This auto-property has no Column mapping and raises no change notification, and
		/// SplitRigaMovimento does not copy it.
		/// </summary>
		[DataMember]
		public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

		#endregion TipoRipartoCommessa

		#endregion Properties
	}
}
