/*
 * Serializable data entities for a production master plan (MPS): a document row whose properties
 * map to table columns and short serialized names, settings and option objects for the plan, a
 * factory calendar record, and a bill-of-materials explosion result that exposes its base
 * collections as typed lists. Row setters notify observers only when the value actually changes;
 * the other classes use plain auto-properties with no notification.
 */
namespace Pellarex.Produzione
{
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;

	using Pellarex.EstroAF;
	using System.Runtime.Serialization;

	#region Entities

	#region RigaDocumentoPianoMPS
	/// <summary>
	/// Each mapped property follows one pattern: compare with the current backing field, raise the
	/// changing notification, assign, then raise the changed notification. Assigning an equal value
	/// fires neither event. Serialized names are short codes (RMPS01, RMPS02…) independent of
	/// property names, so renaming a DataMember Name changes the wire contract while renaming the
	/// property does not.
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public sealed class RigaDocumentoPianoMPS : Pellarex.Common.RigaDocumentoBase
	{
		public RigaDocumentoPianoMPS()
		{
		}

		/// <summary>
		/// The column is IdMPS, not IdDocumento, so persistence code must use that name for this
		/// row type. The property also carries the NoTemplate attribute, as QuantitaEvasa does.
		/// </summary>
		[Pellarex.EstroAF.NoTemplate]
		[DataMember(Name = "RMPS01")]
		[Column(Name="IdMPS")]
		public override Int32 IdDocumento
		{
			get { return mIdDocumento; }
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
		/// Unlike IdDocumento, this override declares a Column but no DataMember of its own.
		/// </summary>
		[Column(Name="NrRiga")]
		public override Int32 NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if (mNumeroRiga != value)
				{
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		[DataMember(Name = "RMPS02")]
		[Column(Name="Priorita")]
		public  Int16 Priorita
		{
			get { return mPriorita; }
			set
			{
				if (mPriorita != value)
				{
					RaiseNotifyPropertyChanging("Priorita");
					mPriorita = value;
					RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}

		/// <summary>
		/// Declared with new, not override: code holding the row as RigaDocumentoBase reaches the
		/// base member rather than this one. A value set through one reference type is not seen
		/// through the other, because this property keeps its own mProvenienza field.
		/// </summary>
		[DataMember(Name = "RMPS03")]
		[Column(Name="Provenienza")]
		public new TipoProvenienza Provenienza
		{
			get { return mProvenienza; }
			set
			{
				if (mProvenienza != value)
				{
					RaiseNotifyPropertyChanging("Provenienza");
					mProvenienza = value;
					RaiseNotifyPropertyChanged("Provenienza");
				}
			}
		}

		[DataMember(Name = "RMPS04")]
		[Column(Name="Note")]
		public string Note
		{
			get { return mNote; }
			set
			{
				// String inequality compares content, so a change from null to an empty string
				// counts as a change and raises both events.
				if (mNote != value)
				{
					RaiseNotifyPropertyChanging("Note");
					mNote = value;
					RaiseNotifyPropertyChanged("Note");
				}
			}
		}

		[DataMember(Name = "RMPS05")]
		[Column(Name="DataPresConsegna")]
		public DateTime DataPresConsegna
		{
			get { return mDataPresConsegna; }
			set
			{
				// DateTime equality compares ticks and ignores Kind, so a value with the same
				// ticks but a different Kind raises no notification and leaves the stored Kind
				// unchanged.
				if (mDataPresConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPresConsegna");
					mDataPresConsegna = value;
					RaiseNotifyPropertyChanged("DataPresConsegna");
				}
			}
		}

		/// <summary>
		/// The RMPS13 name sits between RMPS05 and RMPS06. Without an explicit Order, serialization
		/// order comes from the names, not from the order of declaration.
		/// </summary>
		[DataMember(Name = "RMPS13")]
		[Column(Name="CodCausaleAnalitica")]
		public string CausaleAnalitica
		{
			get { return mCausaleAnalitica; }
			set
			{
				if (mCausaleAnalitica != value)
				{
					RaiseNotifyPropertyChanging("CausaleAnalitica");
					mCausaleAnalitica = value;
					RaiseNotifyPropertyChanged("CausaleAnalitica");
				}
			}
		}

		[DataMember(Name = "RMPS06")]
		[Column(Name="CodCommessa")]
		public string Commessa
		{
			get { return mCommessa; }
			set
			{
				if (mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		[DataMember(Name = "RMPS07")]
		[Column(Name="CodSottocommessa")]
		public string SottoCommessa
		{
			get { return mSottoCommessa; }
			set
			{
				if (mSottoCommessa != value)
				{
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}

		/// <summary>
		/// The getter always returns Produzione, and the setter ignores the incoming value. A
		/// deserialized or assigned value such as another row type never changes what is read. No
		/// notification is raised, and there is no Column mapping.
		/// </summary>
		[DataMember(Name = "RMPS08")]
		public override TipoRigaDocumento TipoRiga
		{
			get { return TipoRigaDocumento.Produzione; }
			set { this.mTipoRiga = TipoRigaDocumento.Produzione; }
		}

		[DataMember(Name = "RMPS09")]
		[Column(Name="IdRevisioneSL")]
		public int IdRevisioneSemilavorato
		{
			get { return mIdRevisioneSemilavorato; }
			set
			{
				if (mIdRevisioneSemilavorato != value)
				{
					RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
					mIdRevisioneSemilavorato = value;
					RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
				}
			}
		}

		[DataMember(Name = "RMPS10")]
		[Column(Name="IdConfigurazione")]
		public int IdConfigurazione
		{
			get { return mIdConfigurazione; }
			set
			{
				if (mIdConfigurazione != value)
				{
					RaiseNotifyPropertyChanging("IdConfigurazione");
					mIdConfigurazione = value;
					RaiseNotifyPropertyChanged("IdConfigurazione");
				}
			}
		}

		/// <summary>
		/// QuantitaEvasa is the only decimal quantity here with the NoTemplate attribute.
		/// </summary>
		[Pellarex.EstroAF.NoTemplate]
		[DataMember(Name = "RMPS11")]
		[Column(Name="QtaEvasa")]
		public decimal QuantitaEvasa
		{
			get { return mQuantitaEvasa; }
			set
			{
				if (mQuantitaEvasa != value)
				{
					RaiseNotifyPropertyChanging("QuantitaEvasa");
					mQuantitaEvasa = value;
					RaiseNotifyPropertyChanged("QuantitaEvasa");
				}
			}
		}

		[DataMember(Name = "RMPS12")]
		[Column(Name="CodDepDefault")]
		public string DepositoDefault
		{
			get { return mDepositoDefault; }
			set
			{
				if (mDepositoDefault != value)
				{
					RaiseNotifyPropertyChanging("DepositoDefault");
					mDepositoDefault = value;
					RaiseNotifyPropertyChanged("DepositoDefault");
				}
			}
		}

		[DataMember(Name = "RMPS14")]
		[Column(Name = "BloccataDaChiusuraProduzioneOrigine")]
		public bool BloccataDaChiusuraProduzioneOrigine
		{
			get { return mBloccataDaChiusuraProduzioneOrigine; }
			set
			{
				if (mBloccataDaChiusuraProduzioneOrigine != value)
				{
					RaiseNotifyPropertyChanging("BloccataDaChiusuraProduzioneOrigine");
					mBloccataDaChiusuraProduzioneOrigine = value;
					RaiseNotifyPropertyChanged("BloccataDaChiusuraProduzioneOrigine");
				}
			}
		}

		/// <summary>
		/// The Old* properties (RMPS15–RMPS21) follow the same notify pattern. Nothing in this
		/// class copies current values into them, so whoever loads or edits the row must set them
		/// explicitly.
		/// </summary>
		[DataMember(Name = "RMPS15")]
		[Column(Name="OldBloccataDaChiusuraProduzioneOrigine")]
		public bool OldBloccataDaChiusuraProduzioneOrigine
		{
			get { return mOldBloccataDaChiusuraProduzioneOrigine; }
			set
			{
				if (mOldBloccataDaChiusuraProduzioneOrigine != value)
				{
					RaiseNotifyPropertyChanging("OldBloccataDaChiusuraProduzioneOrigine");
					mOldBloccataDaChiusuraProduzioneOrigine = value;
					RaiseNotifyPropertyChanged("OldBloccataDaChiusuraProduzioneOrigine");
				}
			}
		}

		[DataMember(Name = "RMPS16")]
		[Column(Name = "OldCodArt")]
		public string OldArticolo
		{
			get { return mOldArticolo; }
			set
			{
				if (mOldArticolo != value)
				{
					RaiseNotifyPropertyChanging("OldArticolo");
					mOldArticolo = value;
					RaiseNotifyPropertyChanged("OldArticolo");
				}
			}
		}

		[DataMember(Name = "RMPS17")]
		[Column(Name="OldQta")]
		public decimal OldQuantita
		{
			get { return mOldQuantita; }
			set
			{
				if (mOldQuantita != value)
				{
					RaiseNotifyPropertyChanging("OldQuantita");
					mOldQuantita = value;
					RaiseNotifyPropertyChanged("OldQuantita");
				}
			}
		}

		[DataMember(Name = "RMPS18")]
		[Column(Name="OldQtaBase")]
		public decimal OldQuantitaBase
		{
			get { return mOldQuantitaBase; }
			set
			{
				if (mOldQuantitaBase != value)
				{
					RaiseNotifyPropertyChanging("OldQuantitaBase");
					mOldQuantitaBase = value;
					RaiseNotifyPropertyChanged("OldQuantitaBase");
				}
			}
		}

		[DataMember(Name = "RMPS19")]
		[Column(Name="OldFattoreConversione")]
		public decimal OldFattoreConversione
		{
			get { return mOldFattoreConversione; }
			set
			{
				if (mOldFattoreConversione != value)
				{
					RaiseNotifyPropertyChanging("OldFattoreConversione");
					mOldFattoreConversione = value;
					RaiseNotifyPropertyChanged("OldFattoreConversione");
				}
			}
		}

		[DataMember(Name = "RMPS20")]
		[Column(Name="OldCodUnMis")]
		public string OldUnitaMisura
		{
			get { return mOldUnitaMisura; }
			set
			{
				if (mOldUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("OldUnitaMisura");
					mOldUnitaMisura = value;
					RaiseNotifyPropertyChanged("OldUnitaMisura");
				}
			}
		}

		[DataMember(Name = "RMPS21")]
		[Column(Name="OldCodUnMisBase")]
		public string OldUnitaMisuraBase
		{
			get { return mOldUnitaMisuraBase; }
			set
			{
				if (mOldUnitaMisuraBase != value)
				{
					RaiseNotifyPropertyChanging("OldUnitaMisuraBase");
					mOldUnitaMisuraBase = value;
					RaiseNotifyPropertyChanged("OldUnitaMisuraBase");
				}
			}
		}

		#region Members

		/// <summary>
		/// The constructor is empty, so until set these hold language defaults: 0 for numbers, null
		/// for strings, false for flags, and DateTime.MinValue for the delivery date.
		/// </summary>
		private Int32 mIdDocumento;
		private Int32 mNumeroRiga;
		private Int16 mPriorita;
		private TipoProvenienza mProvenienza;
		private String mNote;
		private DateTime mDataPresConsegna;
		private string mCausaleAnalitica;
		private String mCommessa;
		private String mSottoCommessa;
		private TipoRigaDocumento mTipoRiga;
		private Int32 mIdRevisioneSemilavorato;
		private Int32 mIdConfigurazione;
		private Decimal mQuantitaEvasa;
		private String mDepositoDefault;
		private bool mBloccataDaChiusuraProduzioneOrigine;
		private bool mOldBloccataDaChiusuraProduzioneOrigine;
		private string mOldArticolo;
		private decimal mOldQuantita;
		private decimal mOldQuantitaBase;
		private decimal mOldFattoreConversione;
		private string mOldUnitaMisura;
		private string mOldUnitaMisuraBase;
		#endregion
	}
	#endregion
	#endregion

	#region ImpostazioniMPS
	/// <summary>
	/// Plan settings built on ImpostazioniBase. The causal and deposit values are plain
	/// auto-properties with no change notification.
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class ImpostazioniMPS : Common.ImpostazioniBase
	{
		/// <summary>
		/// Copies only the causal code and the edit-lock flag from the company production
		/// parameters and leaves the other settings unchanged. A null argument throws on the first
		/// read.
		/// </summary>
		public void SetParametriProduzione(Common.ParametriAziendaProduzione aziendaProd)
		{
			Causale = aziendaProd.CausaleCaricoPF;
			BloccaModificaRigaOrdineProdotta = aziendaProd.BloccaModificaRigaOrdineProdotta;
		}

		#region Causale Movimento

		[DataMember(Name = "IM01")]
		public string Causale { get; set; }

		[DataMember(Name = "IM02")]
		public bool Causale_MovimentoDaDepositoADeposito { get; set; }

		[DataMember(Name = "IM03")]
		public Segno Causale_FlagQtaDisponibile { get; set; }

		[DataMember(Name = "IM04")]
		public bool Causale_MovimentoAValore { get; set; }

		#endregion

		#region Deposito

		[DataMember(Name = "IM05")]
		public string Deposito { get; set; }

		[DataMember(Name = "IM06")]
		public bool Deposito_GestisceUbicazioni { get; set; }

		[DataMember(Name = "IM07")]
		public short Deposito_NumeroCoordinate { get; set; }

		[DataMember(Name = "IM08")]
		public bool Deposito_UbicazioniFacoltative { get; set; }

		[DataMember(Name = "IM09")]
		public bool BloccaModificaRigaOrdineProdotta { get; set; }

		#endregion

		/// <summary>
		/// Reads always return false, whatever was assigned. The setter still stores the value in
		/// the base field, which is visible only to code that reads the field directly.
		/// </summary>
		public override bool DettagliMovimentazioneObbligatori
		{
			get
			{
				return false;
			}

			set
			{
				mDettagliMovimentazioneObbligatori = value;
			}
		}

	}
	#endregion

	#region OpzioniPianoMPS

	/// <summary>
	/// Plan options, currently a single numbering flag, serialized under the name O1.
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class OpzioniPianoMPS
	{
		[DataMember(Name = "O1")]
		public bool NumeraDocumento { get; set; }
	}

	#endregion

	#region CalendarioFabbrica

	/// <summary>
	/// The DataMember attributes carry no Name, so the serialized names are the property names
	/// themselves. Only CodiceCalendario maps to a differently named column (CodCalendario).
	/// </summary>
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class CalendarioFabbrica : Pellarex.EstroAF.EntityDataInfoBase
	{
		[DataMember]
		[Column(Name = "CodCalendario")]
		public string CodiceCalendario { get; set; }

		[DataMember]
		[Column(Name = "TipoCalendario")]
		public TipoCalendarioProduzione TipoCalendario { get; set; }

		[DataMember]
		[Column(Name = "CapacitaGiornaliera")]
		public int CapacitaGiornaliera { get; set; }
	}

	#endregion

	#region EsplosioneDistintaBase
	/// <summary>
	/// KnownType lets the serializer accept production link results in place of the base element
	/// type.
	/// </summary>
	[KnownType(typeof(RigaDocumentoOrdineProduzioneLegamiResult))]
	public class EsplosioneDistintaBaseEntityDataInfoProduzione : Pellarex.Common.EsplosioneDistintaBaseEntityDataInfo
	{
		/// <summary>
		/// Each read builds a new list by casting every element of the base collection. Adding to
		/// the returned list does not change the base data, and the setter discards values, so
		/// deserialized content is lost. An element of another type throws InvalidCastException,
		/// and a null base collection throws ArgumentNullException.
		/// </summary>
		[DataMember]
		public List<RigaDocumentoOrdineProduzioneLegamiResult> RigheDocumentoResult { get { return ((System.Collections.IEnumerable)base.RigheDocumentoResult).Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(); } set { } }
		/// <summary>
		/// This list reads base.RigheDocumentoFasiResult, whose name differs from this property's.
		/// It has the same copy-on-read and discard-on-write behaviour as RigheDocumentoResult.
		/// </summary>
		[DataMember]
		public List<Pellarex.Common.RigaFaseDistintaBaseResult> RigheFaseDocumentoResult { get { return ((System.Collections.IEnumerable)base.RigheDocumentoFasiResult).Cast<Pellarex.Common.RigaFaseDistintaBaseResult>().ToList(); } set { } }
	}
	#endregion
}
