/*
 * Describes one barcode label type as a card entity, with a data contract and database column
 * mappings. Every property setter raises a changing notification, assigns the field and then
 * raises a changed notification, and does nothing when the new value equals the current one.
 * OnIsValid adds an error to the supplied MessageList for each rule the current values break.
 */
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipoEtichetteBarCodeEntity : AbstractCardEntity
	{
		#region [ Variabili Locali ]

		private String mTipoEtichetta;
		private String mDescrizione;
		private Boolean mSchemaBarCodeSoloDocumenti;
		private TipoBarCode mTipoBarCode;
		private TipoLinguaggioStampante mTipoLinguaggioStampante;
		private String mSchemaImportazioneBarCode;
		private Boolean mUsaEtichettaDaFileSystem;
		private String mEtichetta;
		private String mEtichettaBase64;
		private Boolean mNoCanc;
		private Boolean mPredefinito;

		#endregion

		/// <summary>
		/// The two checks are independent, so both errors can be added in one call. For example,
		/// TipoBarCode Ean13 with SchemaImportazioneBarCode set to "  " counts as blank and adds
		/// the first error; other barcode types may leave the schema empty. When the label is not
		/// read from the file system, EtichettaBase64 must be non-empty. Whitespace alone passes
		/// this check, and the error is reported under the field name "Etichetta".
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if(string.IsNullOrWhiteSpace(SchemaImportazioneBarCode))
			{
				if(TipoBarCode == TipoBarCode.Ean13 || TipoBarCode == TipoBarCode.Ean8)
				{
					messageList.Add(new MessageItem("Impostare lo Schema Importazione BarCode", -1, "SchemaImportazioneBarCode", MessageType.Error));
				}
			}

			if(!UsaEtichettaDaFileSystem && string.IsNullOrEmpty(EtichettaBase64))
			{
				messageList.Add(new MessageItem("Impostare la definizione dell'Etichetta", -1, "Etichetta", MessageType.Error));
			}
		}

		/// <summary>
		/// Maps to the column CodTipoEtichetta. The changing event fires before the assignment, so
		/// its handlers still see the old value, and the changed event fires after it.
		/// </summary>
		[DataMember]
		[Column(Name = "CodTipoEtichetta")]
		public String TipoEtichetta
        {
			get { return mTipoEtichetta; }
			set
            {
				if(mTipoEtichetta != value)
                {
					this.RaiseNotifyPropertyChanging("TipoEtichetta");
					mTipoEtichetta = value;
					this.RaiseNotifyPropertyChanged("TipoEtichetta");
				}
            }
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public String Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if(mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione" );
				}
			}
		}

		[DataMember]
		[Column(Name = "SchemaBarCodeSoloDocumenti")]
		public Boolean SchemaBarCodeSoloDocumenti
		{
			get { return mSchemaBarCodeSoloDocumenti; }
			set
			{
				if(mSchemaBarCodeSoloDocumenti != value)
				{
					this.RaiseNotifyPropertyChanging("SchemaBarCodeSoloDocumenti");
					mSchemaBarCodeSoloDocumenti = value;
					this.RaiseNotifyPropertyChanged("SchemaBarCodeSoloDocumenti" );
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoBarCode")]
		public TipoBarCode TipoBarCode
		{
			get { return mTipoBarCode; }
			set
			{
				if(mTipoBarCode != value)
				{
					this.RaiseNotifyPropertyChanging("TipoBarCode");
					mTipoBarCode = value;
					this.RaiseNotifyPropertyChanged("TipoBarCode" );
				}
			}
		}

		/// <summary>
		/// Required on an enum property; the default enum value still counts as a value assigned to
		/// it.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoLinguaggioStampante")]
		[Required]
		public TipoLinguaggioStampante TipoLinguaggioStampante
		{
			get { return mTipoLinguaggioStampante; }
			set
			{
				if(mTipoLinguaggioStampante != value)
				{
					this.RaiseNotifyPropertyChanging("TipoLinguaggioStampante");
					mTipoLinguaggioStampante = value;
					this.RaiseNotifyPropertyChanged("TipoLinguaggioStampante" );
				}
			}
		}

		[DataMember]
		[Column(Name = "SchemaImportazioneBarCode")]
		public String SchemaImportazioneBarCode
		{
			get { return mSchemaImportazioneBarCode; }
			set
			{
				if(mSchemaImportazioneBarCode != value)
				{
					this.RaiseNotifyPropertyChanging("SchemaImportazioneBarCode");
					mSchemaImportazioneBarCode = value;
					this.RaiseNotifyPropertyChanged("SchemaImportazioneBarCode" );
				}
			}
		}

		[DataMember]
		[Column(Name = "UsaEtichettaDaFileSystem")]
		public Boolean UsaEtichettaDaFileSystem
		{
			get { return mUsaEtichettaDaFileSystem; }
			set
			{
				if(mUsaEtichettaDaFileSystem != value)
				{
					this.RaiseNotifyPropertyChanging("UsaEtichettaDaFileSystem");
					mUsaEtichettaDaFileSystem = value;
					this.RaiseNotifyPropertyChanged("UsaEtichettaDaFileSystem" );
				}
			}
		}

		/// <summary>
		/// Etichetta has a column mapping but no DataMember, so it is persisted but not part of the
		/// serialized contract. Validation does not check it.
		/// </summary>
		[Column(Name = "Etichetta")]
		public String Etichetta
		{
			get { return mEtichetta; }
			set
			{
				if(mEtichetta != value)
				{
					this.RaiseNotifyPropertyChanging("Etichetta");
					mEtichetta = value;
					this.RaiseNotifyPropertyChanged("Etichetta" );
				}
			}
		}

		/// <summary>
		/// This is the label definition checked in OnIsValid whenever UsaEtichettaDaFileSystem is
		/// false.
		/// </summary>
		[DataMember]
		[Column(Name = "EtichettaBase64")]
		public String EtichettaBase64
		{
			get { return mEtichettaBase64; }
			set
			{
				if(mEtichettaBase64 != value)
				{
					this.RaiseNotifyPropertyChanging("EtichettaBase64");
					mEtichettaBase64 = value;
					this.RaiseNotifyPropertyChanged("EtichettaBase64" );
				}
			}
		}

		[DataMember]
		[Column(Name = "NoCanc")]
		public Boolean NoCanc
		{
			get { return mNoCanc; }
			set
			{
				if(mNoCanc != value)
				{
					this.RaiseNotifyPropertyChanging("NoCanc");
					mNoCanc = value;
					this.RaiseNotifyPropertyChanged("NoCanc" );
				}
			}
		}

		[DataMember]
		[Column(Name = "Predefinito")]
		public Boolean Predefinito
		{
			get { return mPredefinito; }
			set
			{
				if(mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging("Predefinito");
					mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito" );
				}
			}
		}
	}
}

#pragma warning restore 1591
