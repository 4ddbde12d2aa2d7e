/*
 * Defines a serializable parameter entity for barcode label printing, plus the row type that a
 * label run works on. StampaEtichetteBarCodeEntity holds the selection values (paired ...Da/...A
 * fields for article, lot and serial), the label settings and a TempTable of rows.
 * RigaEtichetteBarCode maps one row to named columns. Every setter in both classes compares first,
 * then raises the changing notification, assigns, and raises the changed notification, so
 * assigning the current value notifies no one. SetTipoEtichettaBarCode copies a label type's
 * settings into the entity through those setters, and the Base64 helpers convert between UTF-8
 * text and Base64.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// The DataContract namespace is part of the serialized contract: client and service must use
	/// the same value, so changing it breaks the exchange even if every DataMember stays the same.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StampaEtichetteBarCodeEntity : CategorieArticoliActionViewEntity
	{
		public StampaEtichetteBarCodeEntity()
		{
			var tipoEtichettaBarCodeEDI = new TipoEtichettaBarCode();
		}

		/// <summary>
		/// A free string, separate from TipoBarCode; SetTipoEtichettaBarCode does not assign it, so
		/// callers that change the label type must set it themselves if needed.
		/// </summary>
		string mTipoEtichetteBarCode;
		[DataMember]
		public string TipoEtichetteBarCode
		{
			get
			{
				return mTipoEtichetteBarCode;
			}
			set
			{
				// String != compares by value, so assigning an equal string held in a different
				// instance raises nothing; the changing event fires before the assignment, so
				// handlers still read the old value.
				if (mTipoEtichetteBarCode != value)
				{
					RaiseNotifyPropertyChanging("TipoEtichetteBarCode");
					mTipoEtichetteBarCode = value;
					RaiseNotifyPropertyChanged("TipoEtichetteBarCode");
				}
			}
		}

		/// <summary>
		/// Like TipoEtichetteBarCode and TipoLinguaggioStampante, this has no DataParameter
		/// attribute, so it is not among the properties tagged for the "Refresh" group.
		/// </summary>
		Pellarex.Enum.TipoStampaEtichetteBarCode mTipoStampaEtichetteBarCode;
		[DataMember]
		public Pellarex.Enum.TipoStampaEtichetteBarCode TipoStampaEtichetteBarCode
		{
			get
			{
				return mTipoStampaEtichetteBarCode;
			}
			set
			{
				if (mTipoStampaEtichetteBarCode != value)
				{
					RaiseNotifyPropertyChanging("TipoStampaEtichetteBarCode");
					mTipoStampaEtichetteBarCode = value;
					RaiseNotifyPropertyChanged("TipoStampaEtichetteBarCode");
				}
			}
		}

		/// <summary>
		/// Tagged for the "Refresh" group and also overwritten by SetTipoEtichettaBarCode, so
		/// changing the label type can change this tagged value.
		/// </summary>
		Pellarex.Enum.TipoBarCode mTipoBarCode;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "TipoBarCode")]
		public Pellarex.Enum.TipoBarCode TipoBarCode
		{
			get
			{
				return mTipoBarCode;
			}
			set
			{
				if (mTipoBarCode != value)
				{
					RaiseNotifyPropertyChanging("TipoBarCode");
					mTipoBarCode = value;
					RaiseNotifyPropertyChanged("TipoBarCode");
				}
			}
		}

		/// <summary>
		/// Filled from the label type in SetTipoEtichettaBarCode; it is not in the "Refresh" group.
		/// </summary>
		Pellarex.Enum.TipoLinguaggioStampante mTipoLinguaggioStampante;
		[DataMember]
		public Pellarex.Enum.TipoLinguaggioStampante TipoLinguaggioStampante
		{
			get
			{
				return mTipoLinguaggioStampante;
			}
			set
			{
				if (mTipoLinguaggioStampante != value)
				{
					RaiseNotifyPropertyChanging("TipoLinguaggioStampante");
					mTipoLinguaggioStampante = value;
					RaiseNotifyPropertyChanged("TipoLinguaggioStampante");
				}
			}
		}

		/// <summary>
		/// This is only the schema's string value; the schema object itself is returned separately
		/// through the out parameter of SetTipoEtichettaBarCode.
		/// </summary>
		string mSchemaImportazioneBarCode;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "SchemaImportazioneBarCode")]
		public string SchemaImportazioneBarCode
		{
			get
			{
				return mSchemaImportazioneBarCode;
			}
			set
			{
				if (mSchemaImportazioneBarCode != value)
				{
					RaiseNotifyPropertyChanging("SchemaImportazioneBarCode");
					mSchemaImportazioneBarCode = value;
					RaiseNotifyPropertyChanged("SchemaImportazioneBarCode");
				}
			}
		}

		/// <summary>
		/// An int that starts at 0 when never set; no lower bound is enforced here, so zero or
		/// negative values pass through unchanged.
		/// </summary>
		int mNumeroCopie;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "NumeroCopie")]
		public int NumeroCopie
		{
			get
			{
				return mNumeroCopie;
			}
			set
			{
				if (mNumeroCopie != value)
				{
					RaiseNotifyPropertyChanging("NumeroCopie");
					mNumeroCopie = value;
					RaiseNotifyPropertyChanged("NumeroCopie");
				}
			}
		}

		/// <summary>
		/// Unlike the other selection values, ArticoloDa and ArticoloA carry Column and
		/// StringLen(50) rather than DataParameter; the 50-character limit matches
		/// RigaEtichetteBarCode.Articolo.
		/// </summary>
		string mArticoloDa;
		[DataMember]
		[Column(Name = "ArticoloDa")]
		[StringLen(50)]
		public string ArticoloDa
		{
			get
			{
				return mArticoloDa;
			}
			set
			{
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		string mArticoloA;
		[DataMember]
		[Column(Name = "ArticoloA")]
		[StringLen(50)]
		public string ArticoloA
		{
			get
			{
				return mArticoloA;
			}
			set
			{
				if (mArticoloA != value)
				{
					RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

		/// <summary>
		/// StringLen(1024) matches the Descrizione column of RigaEtichetteBarCode, so a value that
		/// fits here also fits a row.
		/// </summary>
		string mDescrizione;
		[DataMember]
		[StringLen(1024)]
		[DataParameter(Group = "Refresh", Name = "Descrizione")]
		public string Descrizione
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
		/// IdLottoDa and IdLottoA are plain ints that default to 0; nothing in this class checks
		/// that Da is not greater than A.
		/// </summary>
		int mIdLottoDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "IdLottoDa")]
		public int IdLottoDa
		{
			get
			{
				return mIdLottoDa;
			}
			set
			{
				if (mIdLottoDa != value)
				{
					RaiseNotifyPropertyChanging("IdLottoDa");
					mIdLottoDa = value;
					RaiseNotifyPropertyChanged("IdLottoDa");
				}
			}
		}

		int mIdLottoA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "IdLottoA")]
		public int IdLottoA
		{
			get
			{
				return mIdLottoA;
			}
			set
			{
				if (mIdLottoA != value)
				{
					RaiseNotifyPropertyChanging("IdLottoA");
					mIdLottoA = value;
					RaiseNotifyPropertyChanged("IdLottoA");
				}
			}
		}

		/// <summary>
		/// The four lot dates carry DynamicDate with DefaultValue None, but the four serial dates
		/// below do not; an unset DateTime holds DateTime.MinValue.
		/// </summary>
		DateTime mDataProduzioneLottoDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataProduzioneLottoDa")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataProduzioneLottoDa
		{
			get
			{
				return mDataProduzioneLottoDa;
			}
			set
			{
				if (mDataProduzioneLottoDa != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneLottoDa");
					mDataProduzioneLottoDa = value;
					RaiseNotifyPropertyChanged("DataProduzioneLottoDa");
				}
			}
		}

		DateTime mDataProduzioneLottoA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataProduzioneLottoA")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataProduzioneLottoA
		{
			get
			{
				return mDataProduzioneLottoA;
			}
			set
			{
				if (mDataProduzioneLottoA != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneLottoA");
					mDataProduzioneLottoA = value;
					RaiseNotifyPropertyChanged("DataProduzioneLottoA");
				}
			}
		}

		DateTime mDataScadenzaLottoDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataScadenzaLottoDa")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataScadenzaLottoDa
		{
			get
			{
				return mDataScadenzaLottoDa;
			}
			set
			{
				if (mDataScadenzaLottoDa != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaLottoDa");
					mDataScadenzaLottoDa = value;
					RaiseNotifyPropertyChanged("DataScadenzaLottoDa");
				}
			}
		}

		DateTime mDataScadenzaLottoA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataScadenzaLottoA")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataScadenzaLottoA
		{
			get
			{
				return mDataScadenzaLottoA;
			}
			set
			{
				if (mDataScadenzaLottoA != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaLottoA");
					mDataScadenzaLottoA = value;
					RaiseNotifyPropertyChanged("DataScadenzaLottoA");
				}
			}
		}

		/// <summary>
		/// The serial-number pair mirrors the lot pair: ints that default to 0, with no ordering
		/// check here.
		/// </summary>
		int mIdMatricolaDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "IdMatricolaDa")]
		public int IdMatricolaDa
		{
			get
			{
				return mIdMatricolaDa;
			}
			set
			{
				if (mIdMatricolaDa != value)
				{
					RaiseNotifyPropertyChanging("IdMatricolaDa");
					mIdMatricolaDa = value;
					RaiseNotifyPropertyChanged("IdMatricolaDa");
				}
			}
		}

		int mIdMatricolaA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "IdMatricolaA")]
		public int IdMatricolaA
		{
			get
			{
				return mIdMatricolaA;
			}
			set
			{
				if (mIdMatricolaA != value)
				{
					RaiseNotifyPropertyChanging("IdMatricolaA");
					mIdMatricolaA = value;
					RaiseNotifyPropertyChanged("IdMatricolaA");
				}
			}
		}

		/// <summary>
		/// The serial dates have DataParameter only, with no DynamicDate attribute, unlike the
		/// matching lot dates.
		/// </summary>
		DateTime mDataProduzioneMatricolaDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataProduzioneMatricolaDa")]
		public DateTime DataProduzioneMatricolaDa
		{
			get
			{
				return mDataProduzioneMatricolaDa;
			}
			set
			{
				if (mDataProduzioneMatricolaDa != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneMatricolaDa");
					mDataProduzioneMatricolaDa = value;
					RaiseNotifyPropertyChanged("DataProduzioneMatricolaDa");
				}
			}
		}

		DateTime mDataProduzioneMatricolaA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataProduzioneMatricolaA")]
		public DateTime DataProduzioneMatricolaA
		{
			get
			{
				return mDataProduzioneMatricolaA;
			}
			set
			{
				if (mDataProduzioneMatricolaA != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneMatricolaA");
					mDataProduzioneMatricolaA = value;
					RaiseNotifyPropertyChanged("DataProduzioneMatricolaA");
				}
			}
		}

		DateTime mDataScadenzaMatricolaDa;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataScadenzaMatricolaDa")]
		public DateTime DataScadenzaMatricolaDa
		{
			get
			{
				return mDataScadenzaMatricolaDa;
			}
			set
			{
				if (mDataScadenzaMatricolaDa != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaMatricolaDa");
					mDataScadenzaMatricolaDa = value;
					RaiseNotifyPropertyChanged("DataScadenzaMatricolaDa");
				}
			}
		}

		DateTime mDataScadenzaMatricolaA;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataScadenzaMatricolaA")]
		public DateTime DataScadenzaMatricolaA
		{
			get
			{
				return mDataScadenzaMatricolaA;
			}
			set
			{
				if (mDataScadenzaMatricolaA != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaMatricolaA");
					mDataScadenzaMatricolaA = value;
					RaiseNotifyPropertyChanged("DataScadenzaMatricolaA");
				}
			}
		}

		/// <summary>
		/// A bool in the "Refresh" group; it defaults to false when never assigned.
		/// </summary>
		bool mConsideraDateValidita;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "ConsideraDateValidita")]
		public bool ConsideraDateValidita
		{
			get
			{
				return mConsideraDateValidita;
			}
			set
			{
				if (mConsideraDateValidita != value)
				{
					RaiseNotifyPropertyChanging("ConsideraDateValidita");
					mConsideraDateValidita = value;
					RaiseNotifyPropertyChanged("ConsideraDateValidita");
				}
			}
		}

		/// <summary>
		/// A single DateTime rather than a Da/A pair; it defaults to DateTime.MinValue when never
		/// set.
		/// </summary>
		DateTime mDataCalcolo;
		[DataMember]
		[DataParameter(Group = "Refresh", Name = "DataCalcolo")]
		public DateTime DataCalcolo
		{
			get
			{
				return mDataCalcolo;
			}
			set
			{
				if (mDataCalcolo != value)
				{
					RaiseNotifyPropertyChanging("DataCalcolo");
					mDataCalcolo = value;
					RaiseNotifyPropertyChanged("DataCalcolo");
				}
			}
		}

		/// <summary>
		/// Carries the rows as a whole table inside the serialized entity; it has no DataParameter
		/// and is not assigned by SetTipoEtichettaBarCode.
		/// </summary>
		TempTable mRigheEtichetteBarCode;
		[DataMember]
		public TempTable RigheEtichetteBarCode
		{
			get
			{
				return mRigheEtichetteBarCode;
			}
			set
			{
				if (mRigheEtichetteBarCode != value)
				{
					RaiseNotifyPropertyChanging("RigheEtichetteBarCode");
					mRigheEtichetteBarCode = value;
					RaiseNotifyPropertyChanged("RigheEtichetteBarCode");
				}
			}
		}

		/// <summary>
		/// UsaEtichettaDaFileSystem and Etichetta are both copied from the label type in
		/// SetTipoEtichettaBarCode, so they change together when that method runs.
		/// </summary>
		bool mUsaEtichettaDaFileSystem;
		[DataMember]
		public bool UsaEtichettaDaFileSystem
		{
			get
			{
				return mUsaEtichettaDaFileSystem;
			}
			set
			{
				if (mUsaEtichettaDaFileSystem != value)
				{
					RaiseNotifyPropertyChanging("UsaEtichettaDaFileSystem");
					mUsaEtichettaDaFileSystem = value;
					RaiseNotifyPropertyChanged("UsaEtichettaDaFileSystem");
				}
			}
		}

		string mEtichetta;
		[DataMember]
		public string Etichetta
		{
			get
			{
				return mEtichetta;
			}
			set
			{
				if (mEtichetta != value)
				{
					RaiseNotifyPropertyChanging("Etichetta");
					mEtichetta = value;
					RaiseNotifyPropertyChanged("Etichetta");
				}
			}
		}

		#region custom validate
		/// <summary>
		/// Adds no entity-specific checks: the messageList receives nothing from this override, so
		/// no selection range or copy count is checked here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion

		#region ModificaTipoEtichetta
		/// <summary>
		/// Copies five settings from the label type through the public setters, so only values that
		/// actually differ raise notifications. TipoEtichetteBarCode and TipoStampaEtichetteBarCode
		/// are left untouched. If tipoEtichettaBarCodeEDI is null, the first read throws before any
		/// property is assigned.
		/// </summary>
		public void SetTipoEtichettaBarCode(TipoEtichettaBarCode tipoEtichettaBarCodeEDI, out SchemaImportazioneFile schemaImportazioneEDI)
		{
			TipoBarCode = tipoEtichettaBarCodeEDI.TipoBarCode;
			TipoLinguaggioStampante = tipoEtichettaBarCodeEDI.TipoLinguaggioStampante;
			// Copies the schema's string value into a tagged entity property; the schema object is
			// handed back separately at the end.
			SchemaImportazioneBarCode = tipoEtichettaBarCodeEDI.SchemaImportazioneBarCode;

			UsaEtichettaDaFileSystem = tipoEtichettaBarCodeEDI.UsaEtichettaDaFileSystem;
			Etichetta = tipoEtichettaBarCodeEDI.Etichetta;
			// The out value is assigned last, after all five property assignments; the entity
			// keeps no reference to the schema object.
			schemaImportazioneEDI = tipoEtichettaBarCodeEDI.schemaImportazioneEDI;
		}
		#endregion


		#region base 64

		/// <summary>
		/// Encodes the string's UTF-8 bytes, so non-ASCII characters take more than one byte each;
		/// for example "Hi" gives bytes 0x48 0x69, which encode to "SGk=". The output length is 4
		/// times ceil(bytes/3). A null input throws from GetBytes. The method uses no instance
		/// state.
		/// </summary>
		public string Base64Encode(string plainText)
		{
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			return System.Convert.ToBase64String(plainTextBytes);
		}

		/// <summary>
		/// Reverses Base64Encode: "SGk=" decodes to bytes 0x48 0x69, then to "Hi". Input that is
		/// not valid Base64 throws FormatException, and byte sequences that are not valid UTF-8
		/// decode to replacement characters rather than throwing.
		/// </summary>
		public string Base64Decode(string base64EncodedData)
		{
			var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
			return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
		}

		#endregion
	}


	/// <summary>
	/// One row of label data; the Column attributes give the column name for each property, and two
	/// of them differ from the property name (UnitaMisura maps to CodUnMis, CodiceCollo to
	/// CodCollo), so renaming a property does not rename its column.
	/// </summary>
	public class RigaEtichetteBarCode : AbstractTempTableItem
	{
		public RigaEtichetteBarCode() { }

		/// <summary>
		/// NumeroCopie, Articolo, Descrizione, TipoBarCode and BarCode carry only Column, while
		/// every property after BarCode also has DataMember.
		/// </summary>
		int mNumeroCopie;
		[Column(Name = "NumeroCopie")]
		public int NumeroCopie
		{
			get
			{
				return mNumeroCopie;
			}
			set
			{
				if (mNumeroCopie != value)
				{
					RaiseNotifyPropertyChanging("NumeroCopie");
					mNumeroCopie = value;
					RaiseNotifyPropertyChanged("NumeroCopie");
				}
			}
		}

		/// <summary>
		/// StringLen(50) matches ArticoloDa and ArticoloA on the entity.
		/// </summary>
		string mArticolo;
		[Column(Name = "Articolo")]
		[StringLen(50)]
		public string Articolo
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

		string mDescrizione;
		[Column(Name = "Descrizione")]
		[StringLen(1024)]
		public string Descrizione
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
		/// Uses the same enum as the entity's TipoBarCode, so a row can hold its own barcode type
		/// next to the entity-wide one.
		/// </summary>
		Pellarex.Enum.TipoBarCode mTipoBarCode;
		[Column(Name = "TipoBarCode")]
		public Pellarex.Enum.TipoBarCode TipoBarCode
		{
			get
			{
				return mTipoBarCode;
			}
			set
			{
				if (mTipoBarCode != value)
				{
					RaiseNotifyPropertyChanging("TipoBarCode");
					mTipoBarCode = value;
					RaiseNotifyPropertyChanged("TipoBarCode");
				}
			}
		}

		/// <summary>
		/// No StringLen is declared here, unlike Articolo and Descrizione.
		/// </summary>
		string mBarCode;
		[Column(Name = "BarCode")]
		public string BarCode
		{
			get
			{
				return mBarCode;
			}
			set
			{
				if (mBarCode != value)
				{
					RaiseNotifyPropertyChanging("BarCode");
					mBarCode = value;
					RaiseNotifyPropertyChanged("BarCode");
				}
			}
		}

		/// <summary>
		/// IdLotto and Lotto are kept separately: the int alongside a string value, each with its
		/// own column.
		/// </summary>
		int mIdLotto;
		[DataMember]
		[Column(Name = "IdLotto")]
		public int IdLotto
		{
			get
			{
				return mIdLotto;
			}
			set
			{
				if (mIdLotto != value)
				{
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}

		string mLotto;
		[DataMember]
		[Column(Name = "Lotto")]
		public string Lotto
		{
			get
			{
				return mLotto;
			}
			set
			{
				if (mLotto != value)
				{
					RaiseNotifyPropertyChanging("Lotto");
					mLotto = value;
					RaiseNotifyPropertyChanged("Lotto");
				}
			}
		}

		/// <summary>
		/// Unset dates hold DateTime.MinValue, the same as on the entity.
		/// </summary>
		DateTime mDataProduzioneLotto;
		[DataMember]
		[Column(Name = "DataProduzioneLotto")]
		public DateTime DataProduzioneLotto
		{
			get
			{
				return mDataProduzioneLotto;
			}
			set
			{
				if (mDataProduzioneLotto != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneLotto");
					mDataProduzioneLotto = value;
					RaiseNotifyPropertyChanged("DataProduzioneLotto");
				}
			}
		}

		DateTime mDataScadenzaLotto;
		[DataMember]
		[Column(Name = "DataScadenzaLotto")]
		public DateTime DataScadenzaLotto
		{
			get
			{
				return mDataScadenzaLotto;
			}
			set
			{
				if (mDataScadenzaLotto != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaLotto");
					mDataScadenzaLotto = value;
					RaiseNotifyPropertyChanged("DataScadenzaLotto");
				}
			}
		}

		/// <summary>
		/// IdMatricola and Matricola are paired the same way as IdLotto and Lotto.
		/// </summary>
		int mIdMatricola;
		[DataMember]
		[Column(Name = "IdMatricola")]
		public int IdMatricola
		{
			get
			{
				return mIdMatricola;
			}
			set
			{
				if (mIdMatricola != value)
				{
					RaiseNotifyPropertyChanging("IdMatricola");
					mIdMatricola = value;
					RaiseNotifyPropertyChanged("IdMatricola");
				}
			}
		}

		string mMatricola;
		[DataMember]
		[Column(Name = "Matricola")]
		public string Matricola
		{
			get
			{
				return mMatricola;
			}
			set
			{
				if (mMatricola != value)
				{
					RaiseNotifyPropertyChanging("Matricola");
					mMatricola = value;
					RaiseNotifyPropertyChanged("Matricola");
				}
			}
		}

		DateTime mDataProduzioneMatricola;
		[DataMember]
		[Column(Name = "DataProduzioneMatricola")]
		public DateTime DataProduzioneMatricola
		{
			get
			{
				return mDataProduzioneMatricola;
			}
			set
			{
				if (mDataProduzioneMatricola != value)
				{
					RaiseNotifyPropertyChanging("DataProduzioneMatricola");
					mDataProduzioneMatricola = value;
					RaiseNotifyPropertyChanged("DataProduzioneMatricola");
				}
			}
		}

		DateTime mDataScadenzaMatricola;
		[DataMember]
		[Column(Name = "DataScadenzaMatricola")]
		public DateTime DataScadenzaMatricola
		{
			get
			{
				return mDataScadenzaMatricola;
			}
			set
			{
				if (mDataScadenzaMatricola != value)
				{
					RaiseNotifyPropertyChanging("DataScadenzaMatricola");
					mDataScadenzaMatricola = value;
					RaiseNotifyPropertyChanged("DataScadenzaMatricola");
				}
			}
		}

		/// <summary>
		/// The column name is CodUnMis, not UnitaMisura; the mapping depends on the Column
		/// attribute, not on the property name.
		/// </summary>
		string mUnitaMisura;
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string UnitaMisura
		{
			get
			{
				return mUnitaMisura;
			}
			set
			{
				if (mUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		/// <summary>
		/// A decimal with no bound or sign check in this setter.
		/// </summary>
		decimal mQuantita;
		[DataMember]
		[Column(Name = "Quantita")]
		public decimal Quantita
		{
			get
			{
				return mQuantita;
			}
			set
			{
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		decimal mValoreUnitario;
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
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
		/// The property is named TipoDocumento, but its enum type is TipologiaDocumento and its
		/// column is TipoDocumento.
		/// </summary>
		Pellarex.Enum.TipologiaDocumento mTipoDocumento;
		[DataMember]
		[Column(Name = "TipoDocumento")]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		int mIdDocumento;
		[DataMember]
		[Column(Name = "IdDocumento")]
		public int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// DataRegistrazione and DataDocumento are independent DateTime columns; nothing here
		/// relates one to the other.
		/// </summary>
		DateTime mDataRegistrazione;
		[DataMember]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		DateTime mDataDocumento;
		[DataMember]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// A string, so document numbers keep leading zeros or letters as given.
		/// </summary>
		string mNumeroDocumento;
		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// The column name is CodCollo, while the property is CodiceCollo.
		/// </summary>
		string mCodiceCollo;
		[DataMember]
		[Column(Name = "CodCollo")]
		public string CodiceCollo
		{
			get
			{
				return mCodiceCollo;
			}
			set
			{
				if (mCodiceCollo != value)
				{
					RaiseNotifyPropertyChanging("CodiceCollo");
					mCodiceCollo = value;
					RaiseNotifyPropertyChanged("CodiceCollo");
				}
			}
		}
	}
}
