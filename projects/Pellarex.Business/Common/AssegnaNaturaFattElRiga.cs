/*
 * Stores six values, each kept in a private field behind a property: nature, VAT code,
 * description, taxable amount, tax and VAT chargeability. Every setter follows the same pattern.
 * It calls RaiseNotifyPropertyChanging, writes the field, then calls RaiseNotifyPropertyChanged,
 * and only when the new value differs, so each real change produces exactly one pair of
 * notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// Entity per gestire FatturaElettronicaRiga di tipo natura.
	/// </summary>
	public class AssegnaNaturaFattElRiga : AbstractUpdatableEntity
	{
		#region fields
		/// <summary>
		/// Strings start as null and decimals as 0, so a fresh instance reports null, not an empty
		/// string, until a value is assigned.
		/// </summary>
		string mNatura = default(string);
		string mCodIva = default(string);
		string mDescrizione = default(string);
		decimal mImponibileImporto = default(decimal);
		decimal mImposta = default(decimal);
		string mEsigibilitaIva = default(string);
		#endregion

		#region properties
		[DataMember]
		public System.String Natura
		{
			get { return mNatura; }
			set
			{
				// String != compares by content, ordinally and case-sensitively. Assigning an
				// equal copy raises nothing, while changing "A" to "a" counts as a change.
				if (mNatura != value)
				{
					RaiseNotifyPropertyChanging("Natura");
					mNatura = value;
					RaiseNotifyPropertyChanged("Natura");
				}
			}
		}
		[DataMember]
		public System.String CodIva
		{
			get { return mCodIva; }
			set
			{
				if (mCodIva != value)
				{
					RaiseNotifyPropertyChanging("CodIva");
					mCodIva = value;
					RaiseNotifyPropertyChanged("CodIva");
				}
			}
		}
		[DataMember]
		public System.String Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		[DataMember]
		public System.Decimal ImponibileImporto
		{
			get { return mImponibileImporto; }
			set
			{
				// Decimal comparison is by numeric value. Setting 1.00 over 1.0 raises no
				// notification and keeps the stored 1.0 with its original scale.
				if (mImponibileImporto != value)
				{
					RaiseNotifyPropertyChanging("ImponibileImporto");
					mImponibileImporto = value;
					RaiseNotifyPropertyChanged("ImponibileImporto");
				}
			}
		}
		[DataMember]
		public System.Decimal Imposta
		{
			get { return mImposta; }
			set
			{
				if (mImposta != value)
				{
					RaiseNotifyPropertyChanging("Imposta");
					mImposta = value;
					RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}
		[DataMember]
		public System.String EsigibilitaIva
		{
			get { return mEsigibilitaIva; }
			set
			{
				if (mEsigibilitaIva != value)
				{
					RaiseNotifyPropertyChanging("EsigibilitaIva");
					mEsigibilitaIva = value;
					RaiseNotifyPropertyChanged("EsigibilitaIva");
				}
			}
		}
		#endregion

	}
}
