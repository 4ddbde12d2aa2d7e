/*
 * Holds one row of a preventivo, keyed by IdPreventivo and NrRiga, with a description, an expected
 * delivery date, imponibile, imposta and total amounts, cost and revenue values and a margin. Each
 * property is a data-contract member mapped through its Column Name. Each setter calls
 * RaiseNotifyPropertyChanging, stores the value and calls RaiseNotifyPropertyChanged, but only
 * when the value actually changes.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class RigaPreventivoCruscottoOperativoCommessa : AbstractTempTableItem
	{

		private int mIdPreventivo;
		/// <summary>
		/// Shares the IdPreventivo column name with TestaPreventivoCruscottoOperativoCommessa.
		/// </summary>
		[DataMember,
		Column(Name = "IdPreventivo")]
		public int IdPreventivo
		{
			get { return mIdPreventivo; }
			set
			{
				if (this.mIdPreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("IdPreventivo");
					this.mIdPreventivo = value;
					this.RaiseNotifyPropertyChanged("IdPreventivo");
				}
			}
		}

		private int mNrRiga;
		[DataMember,
		Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if (this.mNrRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NrRiga");
					this.mNrRiga = value;
					this.RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		private string mDescrizione;
		[DataMember,
		Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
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





		/// <summary>
		/// DateTime inequality compares ticks and ignores Kind, so the same instant with a
		/// different Kind is silent and keeps the old Kind. A new row holds DateTime.MinValue here,
		/// because the field has no initializer.
		/// </summary>
		private DateTime mDataPrevistaConsegna;
		[DataMember,
		Column(Name = "DataPrevistaConsegna")]
		public DateTime DataPrevistaConsegna
		{
			get { return mDataPrevistaConsegna; }
			set
			{
				if (this.mDataPrevistaConsegna != value)
				{
					this.RaiseNotifyPropertyChanging("DataPrevistaConsegna");
					this.mDataPrevistaConsegna = value;
					this.RaiseNotifyPropertyChanged("DataPrevistaConsegna");
				}
			}
		}

		/// <summary>
		/// Imponibile, Imposta and Totale are set independently. For example, setting Imponibile to
		/// 100 and Imposta to 22 leaves Totale at 0 until it is assigned.
		/// </summary>
		private decimal mImponibile;
		[DataMember,
		Column(Name = "Imponibile")]
		public decimal Imponibile
		{
			get { return mImponibile; }
			set
			{
				if (this.mImponibile != value)
				{
					this.RaiseNotifyPropertyChanging("Imponibile");
					this.mImponibile = value;
					this.RaiseNotifyPropertyChanged("Imponibile");
				}
			}
		}

		private decimal mImposta;
		[DataMember,
		Column(Name = "Imposta")]
		public decimal Imposta
		{
			get { return mImposta; }
			set
			{
				if (this.mImposta != value)
				{
					this.RaiseNotifyPropertyChanging("Imposta");
					this.mImposta = value;
					this.RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}

		private decimal mTotale;
		[DataMember,
		Column(Name = "Totale")]
		public decimal Totale
		{
			get { return mTotale; }
			set
			{
				if (this.mTotale != value)
				{
					this.RaiseNotifyPropertyChanging("Totale");
					this.mTotale = value;
					this.RaiseNotifyPropertyChanged("Totale");
				}
			}
		}

		private decimal mCostoVB;
		[DataMember,
		Column(Name = "CostoVB")]
		public decimal CostoVB
		{
			get { return mCostoVB; }
			set
			{
				if (this.mCostoVB != value)
				{
					this.RaiseNotifyPropertyChanging("CostoVB");
					this.mCostoVB = value;
					this.RaiseNotifyPropertyChanged("CostoVB");
				}
			}
		}

		private decimal mRicavoVB;
		[DataMember,
		Column(Name = "RicavoVB")]
		public decimal RicavoVB
		{
			get { return mRicavoVB; }
			set
			{
				if (this.mRicavoVB != value)
				{
					this.RaiseNotifyPropertyChanging("RicavoVB");
					this.mRicavoVB = value;
					this.RaiseNotifyPropertyChanged("RicavoVB");
				}
			}
		}

		/// <summary>
		/// Margine is stored as given and is not computed from CostoVB and RicavoVB, so changing
		/// either of those leaves it untouched.
		/// </summary>
		private decimal mMargine;
		[DataMember,
		Column(Name = "Margine")]
		public decimal Margine
		{
			get { return mMargine; }
			set
			{
				if (this.mMargine != value)
				{
					this.RaiseNotifyPropertyChanging("Margine");
					this.mMargine = value;
					this.RaiseNotifyPropertyChanged("Margine");
				}
			}
		}

		/// <summary>
		/// Sets nothing, so amounts start at zero, Descrizione at null and the date at
		/// DateTime.MinValue.
		/// </summary>
		public RigaPreventivoCruscottoOperativoCommessa() { }
	}
}
