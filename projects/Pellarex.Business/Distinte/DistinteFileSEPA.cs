/*
 * Holds one row of data used to build a SEPA file. Each property wraps a private field, is a
 * data-contract member and carries a Column name equal to its own name. A setter acts only when
 * the new value differs from the stored one: it raises the changing notification, stores the
 * value, then raises the changed notification. No setter validates, trims, rounds or updates any
 * other property.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DistinteFileSEPA : AbstractTempTableItem
	{
		/// <summary>
		/// Nothing here initializes the fields, so they start at type defaults: zero for the Int16,
		/// Int32 and decimal fields, DateTime.MinValue for the dates, and null for the strings.
		/// </summary>
		private global::System.Int16 mNrRata;
		private global::System.Int16 mStatoEffetti;
		private global::System.Int16 mTipoRata;
		private global::System.Int16 mIdTipologiaPagamento;
		private global::System.Int16 mTipoClienteDebitore;
		private global::System.Int16 mTipoSequenza;
		private global::System.Int32 mIdScadenza;
		private global::System.Int32 mIdDistinta;
		private global::System.Int32 mIdAnagrafica;
		private global::System.Int32 mIdBancaCliente;
		private global::System.Int32 mIdBancaDitta;
		private global::System.Decimal mDareVB;
		private global::System.Decimal mAvereVB;
		private global::System.Decimal mSaldoVB;
		private global::System.DateTime mDataScadenza;
		private global::System.DateTime mDataDoc;
		private global::System.DateTime mDataSottoscrizione;
		private global::System.String mRagioneSociale;
		private global::System.String mPartita;
		private global::System.String mCodiceCup;
		private global::System.String mCodiceCig;
		private global::System.String mAnnotazioni;
		private global::System.String mNumeroDocumento;
		private global::System.String mCausale;
		private global::System.String mCodCUC;
		private global::System.String mCittaCliente;
		private global::System.String mPaeseCliente;
		private global::System.String mIndirizzoCliente;
		private global::System.String mCodFiscOPartIva;
		private global::System.String mIBANBancaCliente;
		private global::System.String mBancaDitta;
		private global::System.String mBancaCliente;
		private global::System.String mCircuitoBancario;
		private global::System.String mAbi;
		private global::System.String mCab;
		private global::System.String mCodClienteDebitore;

		/// <summary>
		/// Int16 holds -32768 to 32767. A caller assigning a wider int needs a cast, which in an
		/// unchecked context wraps silently: 40000 becomes -25536.
		/// </summary>
		[DataMember]
		[Column(Name = "NrRata")]
		public global::System.Int16 NrRata
		{
			get { return this.mNrRata; }
			set
			{
				// Assigning the value already stored raises nothing, so setting NrRata to 3 twice
				// produces a single pair of notifications.
				if (this.mNrRata != value)
				{
					// The changing notification fires while the field still holds the old value,
					// so a handler reading the getter sees the previous number.
					this.RaiseNotifyPropertyChanging("NrRata");
					this.mNrRata = value;
					// The changed notification fires after the store, so a handler reading the
					// getter sees the new value.
					this.RaiseNotifyPropertyChanged("NrRata");
				}
			}
		}

		/// <summary>
		/// The name passed to the notifications is a string literal. Renaming the property without
		/// editing both literals would report a name that no longer exists.
		/// </summary>
		[DataMember]
		[Column(Name = "StatoEffetti")]
		public global::System.Int16 StatoEffetti
		{
			get { return this.mStatoEffetti; }
			set
			{
				if (this.mStatoEffetti != value)
				{
					this.RaiseNotifyPropertyChanging("StatoEffetti");
					this.mStatoEffetti = value;
					this.RaiseNotifyPropertyChanged("StatoEffetti");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoRata")]
		public global::System.Int16 TipoRata
		{
			get { return this.mTipoRata; }
			set
			{
				if (this.mTipoRata != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRata");
					this.mTipoRata = value;
					this.RaiseNotifyPropertyChanged("TipoRata");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdTipologiaPagamento")]
		public global::System.Int16 IdTipologiaPagamento
		{
			get { return this.mIdTipologiaPagamento; }
			set
			{
				if (this.mIdTipologiaPagamento != value)
				{
					this.RaiseNotifyPropertyChanging("IdTipologiaPagamento");
					this.mIdTipologiaPagamento = value;
					this.RaiseNotifyPropertyChanged("IdTipologiaPagamento");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoClienteDebitore")]
		public global::System.Int16 TipoClienteDebitore
		{
			get { return this.mTipoClienteDebitore; }
			set
			{
				if (this.mTipoClienteDebitore != value)
				{
					this.RaiseNotifyPropertyChanging("TipoClienteDebitore");
					this.mTipoClienteDebitore = value;
					this.RaiseNotifyPropertyChanged("TipoClienteDebitore");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoSequenza")]
		public global::System.Int16 TipoSequenza
		{
			get { return this.mTipoSequenza; }
			set
			{
				if (this.mTipoSequenza != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSequenza");
					this.mTipoSequenza = value;
					this.RaiseNotifyPropertyChanged("TipoSequenza");
				}
			}
		}

		/// <summary>
		/// Data-contract deserialization assigns members through these setters. Every member whose
		/// incoming value differs from its default therefore raises both notifications during
		/// loading.
		/// </summary>
		[DataMember]
		[Column(Name = "IdScadenza")]
		public global::System.Int32 IdScadenza
		{
			get { return this.mIdScadenza; }
			set
			{
				if (this.mIdScadenza != value)
				{
					this.RaiseNotifyPropertyChanging("IdScadenza");
					this.mIdScadenza = value;
					this.RaiseNotifyPropertyChanged("IdScadenza");
				}
			}
		}

		/// <summary>
		/// An instance whose IdDistinta was never set reports 0, which the getter cannot tell apart
		/// from a real 0.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDistinta")]
		public global::System.Int32 IdDistinta
		{
			get { return this.mIdDistinta; }
			set
			{
				if (this.mIdDistinta != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistinta");
					this.mIdDistinta = value;
					this.RaiseNotifyPropertyChanged("IdDistinta");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public global::System.Int32 IdAnagrafica
		{
			get { return this.mIdAnagrafica; }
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

		[DataMember]
		[Column(Name = "IdBancaCliente")]
		public global::System.Int32 IdBancaCliente
		{
			get { return this.mIdBancaCliente; }
			set
			{
				if (this.mIdBancaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("IdBancaCliente");
					this.mIdBancaCliente = value;
					this.RaiseNotifyPropertyChanged("IdBancaCliente");
				}
			}
		}

		/// <summary>
		/// The numeric id and the BancaDitta string are stored independently, so changing one
		/// leaves the other as it was.
		/// </summary>
		[DataMember]
		[Column(Name = "IdBancaDitta")]
		public global::System.Int32 IdBancaDitta
		{
			get { return this.mIdBancaDitta; }
			set
			{
				if (this.mIdBancaDitta != value)
				{
					this.RaiseNotifyPropertyChanging("IdBancaDitta");
					this.mIdBancaDitta = value;
					this.RaiseNotifyPropertyChanged("IdBancaDitta");
				}
			}
		}

		/// <summary>
		/// Decimal comparison is numeric, so 1.0m equals 1.00m. Assigning 1.00m over a stored 1.0m
		/// raises nothing and keeps the old scale in the field.
		/// </summary>
		[DataMember]
		[Column(Name = "DareVB")]
		public global::System.Decimal DareVB
		{
			get { return this.mDareVB; }
			set
			{
				if (this.mDareVB != value)
				{
					this.RaiseNotifyPropertyChanging("DareVB");
					this.mDareVB = value;
					this.RaiseNotifyPropertyChanged("DareVB");
				}
			}
		}

		/// <summary>
		/// No rounding or sign check happens here: a negative amount or one with more than two
		/// decimals is stored as given.
		/// </summary>
		[DataMember]
		[Column(Name = "AvereVB")]
		public global::System.Decimal AvereVB
		{
			get { return this.mAvereVB; }
			set
			{
				if (this.mAvereVB != value)
				{
					this.RaiseNotifyPropertyChanging("AvereVB");
					this.mAvereVB = value;
					this.RaiseNotifyPropertyChanged("AvereVB");
				}
			}
		}

		/// <summary>
		/// SaldoVB is a separate field. Setting DareVB or AvereVB does not recompute it, so keeping
		/// the three consistent is up to the caller.
		/// </summary>
		[DataMember]
		[Column(Name = "SaldoVB")]
		public global::System.Decimal SaldoVB
		{
			get { return this.mSaldoVB; }
			set
			{
				if (this.mSaldoVB != value)
				{
					this.RaiseNotifyPropertyChanging("SaldoVB");
					this.mSaldoVB = value;
					this.RaiseNotifyPropertyChanged("SaldoVB");
				}
			}
		}

		/// <summary>
		/// DateTime inequality compares ticks only and ignores Kind. A UTC value and a local value
		/// with the same ticks count as equal, and the stored Kind is kept.
		/// </summary>
		[DataMember]
		[Column(Name = "DataScadenza")]
		public global::System.DateTime DataScadenza
		{
			get { return this.mDataScadenza; }
			set
			{
				if (this.mDataScadenza != value)
				{
					this.RaiseNotifyPropertyChanging("DataScadenza");
					this.mDataScadenza = value;
					this.RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		/// <summary>
		/// Until assigned, DataDoc holds DateTime.MinValue, not a null, since the type is not
		/// nullable.
		/// </summary>
		[DataMember]
		[Column(Name = "DataDoc")]
		public global::System.DateTime DataDoc
		{
			get { return this.mDataDoc; }
			set
			{
				if (this.mDataDoc != value)
				{
					this.RaiseNotifyPropertyChanging("DataDoc");
					this.mDataDoc = value;
					this.RaiseNotifyPropertyChanged("DataDoc");
				}
			}
		}

		/// <summary>
		/// The full value, time of day included, is stored. Two assignments on the same day with
		/// different times both raise notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "DataSottoscrizione")]
		public global::System.DateTime DataSottoscrizione
		{
			get { return this.mDataSottoscrizione; }
			set
			{
				if (this.mDataSottoscrizione != value)
				{
					this.RaiseNotifyPropertyChanging("DataSottoscrizione");
					this.mDataSottoscrizione = value;
					this.RaiseNotifyPropertyChanged("DataSottoscrizione");
				}
			}
		}

		/// <summary>
		/// String inequality is ordinal and case-sensitive, so changing "abc" to "ABC" raises both
		/// notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "RagioneSociale")]
		public global::System.String RagioneSociale
		{
			get { return this.mRagioneSociale; }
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
		/// Null and the empty string differ here, so assigning "" over an unset value raises both
		/// notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "Partita")]
		public global::System.String Partita
		{
			get { return this.mPartita; }
			set
			{
				if (this.mPartita != value)
				{
					this.RaiseNotifyPropertyChanging("Partita");
					this.mPartita = value;
					this.RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		/// <summary>
		/// No length or format check is applied; any string, including null, is accepted.
		/// </summary>
		[DataMember]
		[Column(Name = "CodiceCup")]
		public global::System.String CodiceCup
		{
			get { return this.mCodiceCup; }
			set
			{
				if (this.mCodiceCup != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCup");
					this.mCodiceCup = value;
					this.RaiseNotifyPropertyChanged("CodiceCup");
				}
			}
		}

		/// <summary>
		/// Whitespace is not trimmed, so "X " and "X" are different values and switching between
		/// them raises notifications.
		/// </summary>
		[DataMember]
		[Column(Name = "CodiceCig")]
		public global::System.String CodiceCig
		{
			get { return this.mCodiceCig; }
			set
			{
				if (this.mCodiceCig != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCig");
					this.mCodiceCig = value;
					this.RaiseNotifyPropertyChanged("CodiceCig");
				}
			}
		}

		/// <summary>
		/// Strings compare by content, not by reference. Assigning an equal string from another
		/// instance raises nothing and keeps the stored instance.
		/// </summary>
		[DataMember]
		[Column(Name = "Annotazioni")]
		public global::System.String Annotazioni
		{
			get { return this.mAnnotazioni; }
			set
			{
				if (this.mAnnotazioni != value)
				{
					this.RaiseNotifyPropertyChanging("Annotazioni");
					this.mAnnotazioni = value;
					this.RaiseNotifyPropertyChanged("Annotazioni");
				}
			}
		}

		/// <summary>
		/// Being a string, the number keeps leading zeros: "007" and "7" are different values.
		/// </summary>
		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public global::System.String NumeroDocumento
		{
			get { return this.mNumeroDocumento; }
			set
			{
				if (this.mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					this.mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		[DataMember]
		[Column(Name = "Causale")]
		public global::System.String Causale
		{
			get { return this.mCausale; }
			set
			{
				if (this.mCausale != value)
				{
					this.RaiseNotifyPropertyChanging("Causale");
					this.mCausale = value;
					this.RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		/// <summary>
		/// CreateGrpHdr reads the code from mInfoSEPA.BancaDitta.CodiceCUC, not from this property,
		/// so setting CodCUC does not change the group header.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCUC")]
		public global::System.String CodCUC
		{
			get { return this.mCodCUC; }
			set
			{
				if (this.mCodCUC != value)
				{
					this.RaiseNotifyPropertyChanging("CodCUC");
					this.mCodCUC = value;
					this.RaiseNotifyPropertyChanged("CodCUC");
				}
			}
		}

		[DataMember]
		[Column(Name = "CittaCliente")]
		public global::System.String CittaCliente
		{
			get { return this.mCittaCliente; }
			set
			{
				if (this.mCittaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("CittaCliente");
					this.mCittaCliente = value;
					this.RaiseNotifyPropertyChanged("CittaCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "PaeseCliente")]
		public global::System.String PaeseCliente
		{
			get { return this.mPaeseCliente; }
			set
			{
				if (this.mPaeseCliente != value)
				{
					this.RaiseNotifyPropertyChanging("PaeseCliente");
					this.mPaeseCliente = value;
					this.RaiseNotifyPropertyChanged("PaeseCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "IndirizzoCliente")]
		public global::System.String IndirizzoCliente
		{
			get { return this.mIndirizzoCliente; }
			set
			{
				if (this.mIndirizzoCliente != value)
				{
					this.RaiseNotifyPropertyChanging("IndirizzoCliente");
					this.mIndirizzoCliente = value;
					this.RaiseNotifyPropertyChanged("IndirizzoCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodFiscOPartIva")]
		public global::System.String CodFiscOPartIva
		{
			get { return this.mCodFiscOPartIva; }
			set
			{
				if (this.mCodFiscOPartIva != value)
				{
					this.RaiseNotifyPropertyChanging("CodFiscOPartIva");
					this.mCodFiscOPartIva = value;
					this.RaiseNotifyPropertyChanged("CodFiscOPartIva");
				}
			}
		}

		/// <summary>
		/// The IBAN is stored exactly as given. Nothing here composes or pads it, unlike the string
		/// GetIBANBancaDitta builds from its six parts.
		/// </summary>
		[DataMember]
		[Column(Name = "IBANBancaCliente")]
		public global::System.String IBANBancaCliente
		{
			get { return this.mIBANBancaCliente; }
			set
			{
				if (this.mIBANBancaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("IBANBancaCliente");
					this.mIBANBancaCliente = value;
					this.RaiseNotifyPropertyChanged("IBANBancaCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "BancaDitta")]
		public global::System.String BancaDitta
		{
			get { return this.mBancaDitta; }
			set
			{
				if (this.mBancaDitta != value)
				{
					this.RaiseNotifyPropertyChanging("BancaDitta");
					this.mBancaDitta = value;
					this.RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}

		[DataMember]
		[Column(Name = "BancaCliente")]
		public global::System.String BancaCliente
		{
			get { return this.mBancaCliente; }
			set
			{
				if (this.mBancaCliente != value)
				{
					this.RaiseNotifyPropertyChanging("BancaCliente");
					this.mBancaCliente = value;
					this.RaiseNotifyPropertyChanged("BancaCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "CircuitoBancario")]
		public global::System.String CircuitoBancario
		{
			get { return this.mCircuitoBancario; }
			set
			{
				if (this.mCircuitoBancario != value)
				{
					this.RaiseNotifyPropertyChanging("CircuitoBancario");
					this.mCircuitoBancario = value;
					this.RaiseNotifyPropertyChanged("CircuitoBancario");
				}
			}
		}

		/// <summary>
		/// Kept as text, so leading zeros survive: "01234" and "1234" are different values.
		/// </summary>
		[DataMember]
		[Column(Name = "Abi")]
		public global::System.String Abi
		{
			get { return this.mAbi; }
			set
			{
				if (this.mAbi != value)
				{
					this.RaiseNotifyPropertyChanging("Abi");
					this.mAbi = value;
					this.RaiseNotifyPropertyChanged("Abi");
				}
			}
		}

		/// <summary>
		/// Like Abi, stored as text with leading zeros preserved and no length check.
		/// </summary>
		[DataMember]
		[Column(Name = "Cab")]
		public global::System.String Cab
		{
			get { return this.mCab; }
			set
			{
				if (this.mCab != value)
				{
					this.RaiseNotifyPropertyChanging("Cab");
					this.mCab = value;
					this.RaiseNotifyPropertyChanged("Cab");
				}
			}
		}

		/// <summary>
		/// The code is free text with no link to TipoClienteDebitore. Setting one does not affect
		/// the other.
		/// </summary>
		[DataMember]
		[Column(Name = "CodClienteDebitore")]
		public global::System.String CodClienteDebitore
		{
			get { return this.mCodClienteDebitore; }
			set
			{
				if (this.mCodClienteDebitore != value)
				{
					this.RaiseNotifyPropertyChanging("CodClienteDebitore");
					this.mCodClienteDebitore = value;
					this.RaiseNotifyPropertyChanged("CodClienteDebitore");
				}
			}
		}
	}
}
