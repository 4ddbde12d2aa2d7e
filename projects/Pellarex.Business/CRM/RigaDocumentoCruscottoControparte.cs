/*
 * Represents one accounting document line on the counterparty dashboard, serialized under the
 * short member names RC01 to RC11. Column attributes name the source columns, which often differ
 * from the property names. IdDocumento, ValoreUnitario and Imponibile override members of
 * RigaDocumentoCommonCruscottoControparte, so code working through the base type reads and writes
 * this class's fields. Every setter skips unchanged values; otherwise it raises changing, stores,
 * then raises changed. No amount is derived from another: Imponibile, Imposta and Totale are kept
 * exactly as set, with no check that they agree.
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
	public class RigaDocumentoCruscottoControparte : RigaDocumentoCommonCruscottoControparte
	{
		private Int32 mIdDocumento; 
		private TipoRigaDocumento mTipoRiga; 
		private string mArticolo; 
		private string mDescrizione; 
		private decimal mValoreUnitario; 
		private string mIva; 
		private string mConto;
		private decimal mImponibile;
		private decimal mImposta;
		private decimal mTotale;
		private string mStatoOfferta;

		/// <summary>
		/// Proprietario del campo MovIvaId
		/// </summary>
		[DataMember(Name = "RC01")]
		[Column(Name = "IdDoc")]
		public override Int32 IdDocumento // MovIvaId % Entity.RigaDocumento.IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				// The serialized name is RC01, not IdDocumento, so renaming the property leaves
				// the data contract unchanged, while changing the Name breaks exchange with peers
				// that expect RC01.
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");

					mIdDocumento = value;

					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Tipo
		/// </summary>
		[DataMember(Name = "RC02")]
		[Column(Name = "TipoRiga")]
		public TipoRigaDocumento TipoRiga // MovIvaTipo % Entity.RigaDocumento.TipoRiga
		{
			get
			{
				return mTipoRiga;
			}
			set
			{
				// Enum values compare by their underlying number, so a numeric value with no named
				// TipoRigaDocumento member is still stored and notified.
				if (mTipoRiga != value)
				{
					RaiseNotifyPropertyChanging("TipoRiga");

					mTipoRiga = value;

					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo CodArt
		/// </summary>
		[DataMember(Name = "RC03")]
		[Column(Name = "CodArt")]
		public string Articolo // MovIvaCodArt % Entity.RigaDocumento.Articolo
		{
			get
			{
				return mArticolo;
			}
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");

					mArticolo = value;

					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Descrizione
		/// </summary>
		[DataMember(Name = "RC04")]
		[Column(Name = "Descrizione")]
		public string Descrizione // MovIvaDescrizione % Entity.RigaDocumento.Descrizione
		{
			get
			{
				return mDescrizione;
			}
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

		/// <summary>
		/// Proprietario del campo ValoreUnitario
		/// </summary>
		[DataMember(Name = "RC05")]
		[Column(Name = "ValoreUnitario")]
		public override decimal ValoreUnitario // MovIvaValUnit % Entity.RigaDocumento.ValoreUnitario
		{
			get
			{
				return mValoreUnitario;
			}
			set
			{
				// Decimal inequality ignores scale: with 10.0m stored, setting 10.00m counts as
				// equal, raises nothing and keeps 10.0m, which shows if the value is formatted
				// with its scale.
				if (mValoreUnitario != value)
				{
					RaiseNotifyPropertyChanging("ValoreUnitario");

					mValoreUnitario = value;

					RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Iva
		/// </summary>
		[DataMember(Name = "RC06")]
		[Column(Name = "CodIva")]
		public string Iva // MovIvaIva % Entity.RigaDocumento.Iva
		{
			get
			{
				return mIva;
			}
			set
			{
				// String inequality is ordinal and case sensitive, so changing "a" to "A" raises
				// events while null to null does not; null and the empty string count as
				// different.
				if (mIva != value)
				{
					RaiseNotifyPropertyChanging("Iva");

					mIva = value;

					RaiseNotifyPropertyChanged("Iva");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Conto
		/// </summary>
		[DataMember(Name = "RC07")]
		[Column(Name = "CodConto")]
		public string Conto // MovIvaConto % Entity.RigaDocumento.Conto
		{
			get
			{
				return mConto;
			}
			set
			{
				if (mConto != value)
				{
					RaiseNotifyPropertyChanging("Conto");

					mConto = value;

					RaiseNotifyPropertyChanged("Conto");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Imponibile
		/// </summary>
		[DataMember(Name = "RC08")]
		[Column(Name = "Imponibile")]
		public override decimal Imponibile // MovIvaImponibile % Entity.RigaDocumento.Imponibile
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

		/// <summary>
		/// Proprietario del campo Imposta
		/// </summary>
		[DataMember(Name = "RC09")]
		[Column(Name = "Imposta")]
		public decimal Imposta // MovIvaImposta % Entity.RigaDocumento.Imposta
		{
			get
			{
				return mImposta;
			}
			set
			{
				// Unlike Imponibile, this property is not an override, so it is reached through
				// this class rather than through the common base type.
				if (mImposta != value)
				{
					RaiseNotifyPropertyChanging("Imposta");

					mImposta = value;

					RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo Totale
		/// </summary>
		[DataMember(Name = "RC10")]
		[Column(Name = "Totale")]
		public decimal Totale // MovIvaTotale % Entity.RigaDocumento.Totale
		{
			get
			{
				return mTotale;
			}
			set
			{
				if (mTotale != value)
				{
					RaiseNotifyPropertyChanging("Totale");

					mTotale = value;

					RaiseNotifyPropertyChanged("Totale");
				}
			}
		}

		/// <summary>
		/// Proprietario del campo StatoOfferta
		/// </summary>
		[DataMember(Name = "RC11")]
		[Column(Name = "StatoOfferta")]
		public string StatoOfferta
		{
			get
			{
				return mStatoOfferta;
			}
			set
			{
				// StatoOfferta is a free string; nothing here limits it to a set of known values.
				if (mStatoOfferta != value)
				{
					RaiseNotifyPropertyChanging("StatoOfferta");

					mStatoOfferta = value;

					RaiseNotifyPropertyChanged("StatoOfferta");
				}
			}
		}
	}
}
