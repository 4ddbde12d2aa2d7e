/*
 * Represents one warehouse movement line on the counterparty dashboard, serialized as RM01 to
 * RM05. IdDocumento, ValoreUnitario and Imponibile override members of
 * RigaDocumentoCommonCruscottoControparte and read the columns IdMovMag, ValUnit and ImpRiga, so
 * base-typed code sees warehouse values under the shared names. QuantitaBase and
 * FattoreConversione are stored as given; no member multiplies them or relates them to Imponibile.
 * Setters raise changing, store, then raise changed, and only for a different value.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	/// Classe specifica usata nel cruscotto del controparte
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaDocumentoMagazzinoCruscottoControparte : RigaDocumentoCommonCruscottoControparte
	{
		private Int32 mIdDocumento; 
		private decimal mQuantitaBase; 
		private decimal mFattoreConversione; 
		private decimal mValoreUnitario; 
		private decimal mImponibile;

		/// <summary>
		/// Proprietario del campo MovMagId
		/// </summary>
		[DataMember(Name = "RM01")]
		[Column(Name = "IdMovMag")]
		public override Int32 IdDocumento // MovMagId % Entity.RigaDocumentoMagazzino.IdDocMagazzino
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				// The shared name IdDocumento here holds the value of column IdMovMag, while the
				// accounting row class fills it from column IdDoc.
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");

					mIdDocumento = value;

					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo QtaBase
		/// </summary>
		[DataMember(Name = "RM02")]
		[Column(Name = "QtaBase")]
		public decimal QuantitaBase // QtaBase % Entity.RigaDocumentoMagazzino.QuantitaBase
		{
			get
			{
				return mQuantitaBase;
			}
			set
			{
				if (mQuantitaBase != value)
				{
					RaiseNotifyPropertyChanging("QuantitaBase");

					mQuantitaBase = value;

					RaiseNotifyPropertyChanged("QuantitaBase");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo FattoreConversione
		/// </summary>
		[DataMember(Name = "RM03")]
		[Column(Name = "FattoreConversione")]
		public decimal FattoreConversione // FattoreConversione % Entity.RigaDocumentoMagazzino.FattoreConversione
		{
			get
			{
				return mFattoreConversione;
			}
			set
			{
				// Decimal comparison ignores scale, so setting 1.0m after 1m raises no events and
				// the stored value keeps its first scale.
				if (mFattoreConversione != value)
				{
					RaiseNotifyPropertyChanging("FattoreConversione");

					mFattoreConversione = value;

					RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo ValUnit
		/// </summary>
		[DataMember(Name = "RM04")]
		[Column(Name = "ValUnit")]
		public override decimal ValoreUnitario // ValUnit % Entity.RigaDocumentoMagazzino.ValoreUnitario
		{
			get
			{
				return mValoreUnitario;
			}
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
		/// <summary>
		/// Proprietario del campo ImpRiga
		/// </summary>
		[DataMember(Name = "RM05")]
		[Column(Name = "ImpRiga")]
		public override decimal Imponibile // ImpRiga % Entity.RigaDocumentoMagazzino.Imponibile
		{
			get
			{
				return mImponibile;
			}
			set
			{
				if (mImponibile != value)
				{
					RaiseNotifyPropertyChanging("Imponibile");

					mImponibile = value;

					RaiseNotifyPropertyChanged("Imponibile");
				}
			}
		}
	}
}
