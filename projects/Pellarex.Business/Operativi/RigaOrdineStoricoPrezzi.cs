/*
 * A temp-table item holding one past order-price row: document number and date, unit of measure,
 * currency, unit value, discounts, purchase value, quantity, counterparty, document type and
 * payment terms. Each property is a data member tied to a result column by a Column attribute.
 * Every setter follows one pattern: it compares the new value with the stored field, and only on a
 * real change raises the inherited changing notification, stores the value, then raises the
 * changed notification.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaOrdineStoricoPrezzi : AbstractTempTableItem
	{
		#region Fields

		/// <summary>
		/// Backing fields for the data members. Reference fields start as null and decimals as 0,
		/// while the DateTime, enum and int fields keep their type defaults until a setter runs.
		/// </summary>
		private string mNumeroDocumento = null;
		private System.DateTime mDataDocumento;
		private string mUnitaMisura = null;
		private string mDivisa = null;
		private decimal mValoreUnitario = 0;
		private decimal mScontoAValore = 0;
		private decimal mSconto1 = 0;
		private decimal mSconto2 = 0;
		private decimal mSconto3 = 0;
		private decimal mSconto4 = 0;
		private decimal mValoreAcquistoVB = 0;
		private decimal mQuantita = 0;
		private string mRagioneSociale = null;
		private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
		private int mIdAnagrafica;
		private string mCodPagamento = null;
	    private string mDescrizionePagamento = null;


        #endregion //Fields

        #region DataMembers

        /// <summary>
        /// StringLen(20) declares a 20-character length for the document number next to its column
        /// mapping.
        /// </summary>
        [DataMember]
		[StringLen(20)]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return this.mNumeroDocumento;
			}
			set
			{
				// Comparing before writing stops a repeated assignment of the same value from
				// firing notifications. For strings, != compares content, so assigning equal text
				// is a no-op.
				if (this.mNumeroDocumento != value)
				{
					// Changing is raised before the field is written and Changed after it, so
					// listeners can observe the old value first and the new value second.
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					this.mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataDocumento")]
		public System.DateTime DataDocumento
		{
			get
			{
				return this.mDataDocumento;
			}
			set
			{
				// DateTime comparison is by value, so setting the same date again raises nothing.
				if (this.mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					this.mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "UnitaMisura")]
		public string UnitaMisura
		{
			get
			{
				return this.mUnitaMisura;
			}
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					this.mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		[DataMember]
		[Column(Name = "Divisa")]
		public string Divisa
		{
			get
			{
				return this.mDivisa;
			}
			set
			{
				if (this.mDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("Divisa");
					this.mDivisa = value;
					this.RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get
			{
				return this.mValoreUnitario;
			}
			set
			{
				if (this.mValoreUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario");
					this.mValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		[DataMember]
		[Column(Name = "ScontoAValore")]
		public decimal ScontoAValore
		{
			get
			{
				return this.mScontoAValore;
			}
			set
			{
				if (this.mScontoAValore != value)
				{
					this.RaiseNotifyPropertyChanging("ScontoAValore");
					this.mScontoAValore = value;
					this.RaiseNotifyPropertyChanged("ScontoAValore");
				}
			}
		}

		/// <summary>
		/// The column is PercSconto1 while the property and its notifications use Sconto1. Sconto2
		/// to Sconto4 below follow the same split with PercSconto2 to PercSconto4, so a rename must
		/// keep both names straight.
		/// </summary>
		[DataMember]
		[Column(Name = "PercSconto1")]
		public decimal Sconto1
		{
			get
			{
				return this.mSconto1;
			}
			set
			{
				if (this.mSconto1 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto1");
					this.mSconto1 = value;
					this.RaiseNotifyPropertyChanged("Sconto1");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercSconto2")]
		public decimal Sconto2
		{
			get
			{
				return this.mSconto2;
			}
			set
			{
				if (this.mSconto2 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto2");
					this.mSconto2 = value;
					this.RaiseNotifyPropertyChanged("Sconto2");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercSconto3")]
		public decimal Sconto3
		{
			get
			{
				return this.mSconto3;
			}
			set
			{
				if (this.mSconto3 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto3");
					this.mSconto3 = value;
					this.RaiseNotifyPropertyChanged("Sconto3");
				}
			}
		}
		[DataMember]
		[Column(Name = "PercSconto4")]
		public decimal Sconto4
		{
			get
			{
				return this.mSconto4;
			}
			set
			{
				if (this.mSconto4 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto4");
					this.mSconto4 = value;
					this.RaiseNotifyPropertyChanged("Sconto4");
				}
			}
		}

		[DataMember]
		[Column(Name = "ValoreAcquistoVB")]
		public decimal ValoreAcquistoVB
		{
			get
			{
				return this.mValoreAcquistoVB;
			}
			set
			{
				if (this.mValoreAcquistoVB != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreAcquistoVB");
					this.mValoreAcquistoVB = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquistoVB");
				}
			}
		}

		/// <summary>
		/// The Qta column feeds Quantita, and the notifications carry the name Quantita, not the
		/// column name.
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get
			{
				return this.mQuantita;
			}
			set
			{
				if (this.mQuantita != value)
				{
					this.RaiseNotifyPropertyChanging("Quantita");
					this.mQuantita = value;
					this.RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}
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
		/// <summary>
		/// The enum is compared with !=, so only a different TipologiaDocumento value triggers the
		/// notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoDocumento")]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get
			{
				return this.mTipoDocumento;
			}
			set
			{
				if (this.mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					this.mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// IdAnagrafica defaults to 0. Setting 0 on a fresh row equals the default, so no
		/// notification is raised.
		/// </summary>
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// The payment code and the payment description are separate columns. Nothing in this class
		/// keeps the two consistent with each other.
		/// </summary>
		[DataMember]
		[Column(Name = "CodPagamento")]
		public string CodPagamento
		{
			get
			{
				return this.mCodPagamento;
			}
			set
			{
				if (this.mCodPagamento != value)
				{
					this.RaiseNotifyPropertyChanging("CodPagamento");
					this.mCodPagamento = value;
					this.RaiseNotifyPropertyChanged("CodPagamento");
				}
			}
		}

		[DataMember]
		[Column(Name = "DescrizionePagamento")]
		public string DescrizionePagamento
		{
			get
			{
				return this.mDescrizionePagamento;
			}
			set
			{
				if (this.mDescrizionePagamento != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizionePagamento");
					this.mDescrizionePagamento = value;
					this.RaiseNotifyPropertyChanged("DescrizionePagamento");
				}
			}
		}


		#endregion //DataMembers
	}
}
