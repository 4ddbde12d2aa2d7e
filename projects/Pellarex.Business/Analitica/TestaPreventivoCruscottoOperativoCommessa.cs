/*
 * Holds the head data of a preventivo: its identifiers, registration and expected delivery dates,
 * a number, a company name, its total and imposta, two causale codes and a progress state. Each
 * property is a data-contract member mapped through its Column Name. Each setter raises the
 * inherited changing notification, writes the field and raises the changed notification, skipping
 * all three when the value is unchanged.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class TestaPreventivoCruscottoOperativoCommessa : AbstractTempTableItem
	{

		private int mIdPreventivo;
		/// <summary>
		/// Shares the IdPreventivo column name with the rows of
		/// RigaPreventivoCruscottoOperativoCommessa.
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

		private int mIdMovCommessa;
		/// <summary>
		/// This head carries both IdPreventivo and IdMovCommessa; the latter uses the same column
		/// name as both extracontabile classes. Nothing here keeps the two identifiers consistent.
		/// </summary>
		[DataMember,
		Column(Name = "IdMovCommessa")]
		public int IdMovCommessa
		{
			get { return mIdMovCommessa; }
			set
			{
				if (this.mIdMovCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("IdMovCommessa");
					this.mIdMovCommessa = value;
					this.RaiseNotifyPropertyChanged("IdMovCommessa");
				}
			}
		}

		private DateTime mDataRegistrazione;
		/// <summary>
		/// Unlike the DataReg column in TestaExtracontabileCruscottoOperativoCommessa, this maps to
		/// DataRegistrazione. DateTime comparison ignores Kind, so assigning a value that differs
		/// only in Kind is silent.
		/// </summary>
		[DataMember,
		Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (this.mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					this.mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		private string mNumeroPreventivo;
		/// <summary>
		/// NumeroPreventivo is a string, unlike NumeroRegistrazione in the other head class. It
		/// compares by content, and null differs from the empty string.
		/// </summary>
		[DataMember,
		Column(Name = "NumeroPreventivo")]
		public string NumeroPreventivo
		{
			get { return mNumeroPreventivo; }
			set
			{
				if (this.mNumeroPreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroPreventivo");
					this.mNumeroPreventivo = value;
					this.RaiseNotifyPropertyChanged("NumeroPreventivo");
				}
			}
		}

		private string mRagioneSociale;
		[DataMember,
		Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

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

		private decimal mTotalePreventivo;
		/// <summary>
		/// TotalePreventivo and Imposta are stored as given. Nothing here derives one from the
		/// other or sums the Totale values of the rows.
		/// </summary>
		[DataMember,
		 Column(Name = "TotalePreventivo")]
		public decimal TotalePreventivo
		{
			get { return mTotalePreventivo; }
			set
			{
				if (this.mTotalePreventivo != value)
				{
					this.RaiseNotifyPropertyChanging("TotalePreventivo");
					this.mTotalePreventivo = value;
					this.RaiseNotifyPropertyChanged("TotalePreventivo");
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



		private string mCodCausaleCosto;
		/// <summary>
		/// The cost and revenue causale codes are independent strings; both may be null, and
		/// nothing checks that they differ.
		/// </summary>
		[DataMember,
		Column(Name = "CodCausaleCosto")]
		public string CodCausaleCosto
		{
			get { return mCodCausaleCosto; }
			set
			{
				if (this.mCodCausaleCosto != value)
				{
					this.RaiseNotifyPropertyChanging("CodCausaleCosto");
					this.mCodCausaleCosto = value;
					this.RaiseNotifyPropertyChanged("CodCausaleCosto");
				}
			}
		}

		private string mCodCausaleRicavo;
		[DataMember,
		Column(Name = "CodCausaleRicavo")]
		public string CodCausaleRicavo
		{
			get { return mCodCausaleRicavo; }
			set
			{
				if (this.mCodCausaleRicavo != value)
				{
					this.RaiseNotifyPropertyChanging("CodCausaleRicavo");
					this.mCodCausaleRicavo = value;
					this.RaiseNotifyPropertyChanged("CodCausaleRicavo");
				}
			}
		}

		private StatoAvanzamentoPreventivo mStatoAvanzamento;
		/// <summary>
		/// A new head holds the zero value of StatoAvanzamentoPreventivo until a state is assigned.
		/// </summary>
		[DataMember,
		Column(Name = "StatoAvanzamento")]
		public StatoAvanzamentoPreventivo StatoAvanzamento
		{
			get { return mStatoAvanzamento; }
			set
			{
				if (this.mStatoAvanzamento != value)
				{
					this.RaiseNotifyPropertyChanging("StatoAvanzamento");
					this.mStatoAvanzamento = value;
					this.RaiseNotifyPropertyChanged("StatoAvanzamento");
				}
			}
		}



		/// <summary>
		/// Sets nothing, so both dates start at DateTime.MinValue, the strings at null and the
		/// amounts and identifiers at zero.
		/// </summary>
		public TestaPreventivoCruscottoOperativoCommessa() { }
	}
}
