/*
 * Carries the data of a widget entity: a RigheBanche TempTable, a BancaDitta id, the TipoRapporto
 * and TipoDocumento enums, and three decimal amounts, Castelletto, Impegno and Residuo. Each
 * property stores its own field and raises the inherited changing and changed notifications only
 * on a real change. No code here derives Residuo from the other two amounts; all three are set
 * independently.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class UtilizzoCastellettoInfoEntity : AbstractWidgetEntity
	{
		private TempTable mRigheBanche;
		private int mBancaDitta;
		private TipoRapporto mTipoRapporto;
		private TipologiaDocumento mTipoDocumento;
		private decimal mCastelletto;
		private decimal mImpegno;
		private decimal mResiduo;

		[DataMember]
		public TempTable RigheBanche
		{
			get { return mRigheBanche; }
			set
			{
				// Replacing the table with another instance notifies. Editing rows of the same
				// instance raises nothing here unless TempTable overloads !=.
				if (mRigheBanche != value)
				{
					this.RaiseNotifyPropertyChanging("RigheBanche");
					mRigheBanche = value;
					this.RaiseNotifyPropertyChanged("RigheBanche");
				}
			}
		}

		[DataMember]
		public int BancaDitta
		{
			get { return mBancaDitta; }
			set
			{
				if (mBancaDitta != value)
				{
					this.RaiseNotifyPropertyChanging("BancaDitta");
					mBancaDitta = value;
					this.RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}

		[DataMember]
		public TipoRapporto TipoRapporto
		{
			get { return mTipoRapporto; }
			set
			{
				if (mTipoRapporto != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRapporto");
					mTipoRapporto = value;
					this.RaiseNotifyPropertyChanged("TipoRapporto");
				}
			}
		}

		[DataMember]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set
			{
				if (mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		[DataMember]
		public decimal Castelletto
		{
			get { return mCastelletto; }
			set
			{
				// Decimal != compares value, not scale. Replacing 100.0 with 100.00 is treated as
				// no change, and the stored value keeps its scale as 100.0.
				if (mCastelletto != value)
				{
					this.RaiseNotifyPropertyChanging("Castelletto");
					mCastelletto = value;
					this.RaiseNotifyPropertyChanged("Castelletto");
				}
			}
		}

		[DataMember]
		public decimal Impegno
		{
			get { return mImpegno; }
			set
			{
				if (mImpegno != value)
				{
					this.RaiseNotifyPropertyChanging("Impegno");
					mImpegno = value;
					this.RaiseNotifyPropertyChanged("Impegno");
				}
			}
		}
		[DataMember]
		public decimal Residuo
		{
			get { return mResiduo; }
			set
			{
				if (mResiduo != value)
				{
					this.RaiseNotifyPropertyChanging("Residuo");
					mResiduo = value;
					this.RaiseNotifyPropertyChanged("Residuo");
				}
			}
		}

	}

}
