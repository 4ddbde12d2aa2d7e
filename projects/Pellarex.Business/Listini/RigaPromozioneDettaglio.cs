/*
 * Describes one promotion detail row as a temp-table item: type, descriptions, unit value, a fixed
 * discount amount, four percentage discounts, and total and paid quantities. Each property maps to
 * the column of the same name and raises changing and changed notifications only when the new
 * value differs from the stored one. No relation among the values is enforced here.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Enum = Pellarex.Enum;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPromozioneDettaglio : AbstractTempTableItem
    {
		private Enum.TipoPromozione mTipoPromozione;
		private string mDescrizione;
		private string mDescrizioneValidita;
		/// <summary>
		/// Decimal equality ignores scale: if 1.0 is stored, setting 1.00 counts as unchanged,
		/// raises nothing and keeps 1.0, so later formatting shows one decimal place.
		/// </summary>
		private decimal mValoreUnitario;
		private decimal mImportoSconto;
		/// <summary>
		/// The four percentages are separate fields; nothing here combines them or limits their
		/// range, so negative values or values above 100 are stored as given.
		/// </summary>
		private decimal mPercentualeSconto1;
		private decimal mPercentualeSconto2;
		private decimal mPercentualeSconto3;
		private decimal mPercentualeSconto4;
		/// <summary>
		/// The quantities are independent: QtaPagata may be set above QtaTotale with no check at
		/// this level.
		/// </summary>
		private decimal mQtaTotale;
		private decimal mQtaPagata;

		[DataMember]
		[Column(Name = "TipoPromozione")]
		public Enum.TipoPromozione TipoPromozione
		{
			get { return mTipoPromozione; }
			set
			{
				if (mTipoPromozione != value)
				{
					RaiseNotifyPropertyChanging("TipoPromozione");
					mTipoPromozione = value;
					RaiseNotifyPropertyChanged("TipoPromozione");
				}
			}
		}
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				// Strings compare by content, so going from null to an empty string counts as a
				// change and raises both events.
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		[DataMember]
		[Column(Name = "DescrizioneValidita")]
		public string DescrizioneValidita
		{
			get { return mDescrizioneValidita; }
			set
			{
				if (mDescrizioneValidita != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneValidita");
					mDescrizioneValidita = value;
					RaiseNotifyPropertyChanged("DescrizioneValidita");
				}
			}
		}
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set
			{
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}
		[DataMember]
		[Column(Name = "ImportoSconto")]
		public decimal ImportoSconto
		{
			get { return mImportoSconto; }
			set
			{
				if (mImportoSconto != value)
				{
					RaiseNotifyPropertyChanging("ImportoSconto");
					mImportoSconto = value;
					RaiseNotifyPropertyChanged("ImportoSconto");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercentualeSconto1")]
		public decimal PercentualeSconto1
		{
			get { return mPercentualeSconto1; }
			set
			{
				if (mPercentualeSconto1 != value)
				{
					RaiseNotifyPropertyChanging("PercentualeSconto1");
					mPercentualeSconto1 = value;
					RaiseNotifyPropertyChanged("PercentualeSconto1");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercentualeSconto2")]
		public decimal PercentualeSconto2
		{
			get { return mPercentualeSconto2; }
			set
			{
				if (mPercentualeSconto2 != value)
				{
					RaiseNotifyPropertyChanging("PercentualeSconto2");
					mPercentualeSconto2 = value;
					RaiseNotifyPropertyChanged("PercentualeSconto2");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercentualeSconto3")]
		public decimal PercentualeSconto3
		{
			get { return mPercentualeSconto3; }
			set
			{
				if (mPercentualeSconto3 != value)
				{
					RaiseNotifyPropertyChanging("PercentualeSconto3");
					mPercentualeSconto3 = value;
					RaiseNotifyPropertyChanged("PercentualeSconto3");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercentualeSconto4")]
		public decimal PercentualeSconto4
		{
			get { return mPercentualeSconto4; }
			set
			{
				if (mPercentualeSconto4 != value)
				{
					RaiseNotifyPropertyChanging("PercentualeSconto4");
					mPercentualeSconto4 = value;
					RaiseNotifyPropertyChanged("PercentualeSconto4");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaTotale")]
		public decimal QtaTotale
		{
			get { return mQtaTotale; }
			set
			{
				// The order is changing, store, changed, so a handler on the changing event still
				// sees the old quantity.
				if (mQtaTotale != value)
				{
					RaiseNotifyPropertyChanging("QtaTotale");
					mQtaTotale = value;
					RaiseNotifyPropertyChanged("QtaTotale");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaPagata")]
		public decimal QtaPagata
		{
			get { return mQtaPagata; }
			set
			{
				if (mQtaPagata != value)
				{
					RaiseNotifyPropertyChanging("QtaPagata");
					mQtaPagata = value;
					RaiseNotifyPropertyChanged("QtaPagata");
				}
			}
		}
	}
}
