/*
 * Holds the header of an analytic accounting movement and leaves the rows and the Classe value to
 * a concrete subclass. Most fields sit behind properties that raise a changing notification, store
 * the value and then raise a changed notification, and they do nothing when the new value equals
 * the current one. CalcolaTotali reads the rows through GetRigheMovimentoAnalitico and writes
 * TotMovimento. The Set methods fill the protected EDI properties from outside. The base document
 * properties return fixed values, Classe, or a value derived from the entity state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	//
	// Entity MovimentoAnaliticoEntity
	//
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public abstract class MovimentoAnaliticoEntity : DocumentoEntityBase
	{
		#region Costanti.

		#endregion

		#region Attributi.

		/// <summary>
		/// Backing fields for the notifying properties below; assigning them directly skips the
		/// change notifications.
		/// </summary>
		private int mNumeroRegistrazione;
		private TipologiaDocumento mTipoDocumentoCollegato;
		private TipoMovimentoAnalitico mTipologiaMovimento;
		private int mIdDocCollegato;
		private string mCommento;
		private DateTime mDataCompetenza;
		private DateTime mDataRegistrazione;
		private TipoRipartoAnalitico mTipoRipartizione;
		private string mRiferimento;
		private bool mMovimentoManuale;
		private decimal mTotMovimento;

		#endregion

		#region Proprietà.

		/// <summary>
		/// Serialized as MA20 but implemented by each subclass; its value is also what
		/// CodiceNumerazione returns.
		/// </summary>
		[DataMember(Name = "MA20")]
		public abstract string Classe
		{
			get;
			set;
		}

		#endregion

		#region Costruttori.

		public MovimentoAnaliticoEntity()
		{
		}

		#endregion

		#region Proprietà.

		/// <summary>
		/// The DataMember names such as MA1 are the serialized keys, so renaming a key breaks data
		/// written under the old one, while renaming the property alone does not.
		/// </summary>
		[DataMember(Name = "MA1")]
		[NoTemplate]
		[Column(Name = "NrReg")]
		public Int32 NumeroRegistrazione
		{
			get { return mNumeroRegistrazione; }
			set
			{
				if (mNumeroRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("NumeroRegistrazione");
					mNumeroRegistrazione = value;
					RaiseNotifyPropertyChanged("NumeroRegistrazione");
				}
			}
		}

		[DataMember(Name = "MA2")]
		[NoTemplate]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumentoCollegato
		{
			get { return mTipoDocumentoCollegato; }
			set
			{
				if (mTipoDocumentoCollegato != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
					mTipoDocumentoCollegato = value;
					RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
				}
			}
		}

		[DataMember(Name = "MA3")]
		[Column(Name = "TipoMovimento")]
		public TipoMovimentoAnalitico TipologiaMovimento
		{
			get { return mTipologiaMovimento; }
			set
			{
				if (mTipologiaMovimento != value)
				{
					RaiseNotifyPropertyChanging("TipologiaMovimento");
					mTipologiaMovimento = value;
					RaiseNotifyPropertyChanged("TipologiaMovimento");
				}
			}
		}

		[DataMember(Name = "MA4")]
		[Column(Name = "IdDoc")]
		public Int32 IdDocCollegato
		{
			get { return mIdDocCollegato; }
			set
			{
				if (mIdDocCollegato != value)
				{
					RaiseNotifyPropertyChanging("IdDocCollegato");
					mIdDocCollegato = value;
					RaiseNotifyPropertyChanged("IdDocCollegato");
				}
			}
		}

		[DataMember(Name = "MA5")]
		[Column(Name = "Commento")]
		[StringLen(50)]
		public string Commento
		{
			get { return mCommento; }
			set
			{
				if (mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}

		[DataMember(Name = "MA6")]
		[Required]
		[Column(Name = "DataComp")]
		public DateTime DataCompetenza
		{
			get { return mDataCompetenza; }
			set
			{
				if (mDataCompetenza != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenza");
					mDataCompetenza = value;
					RaiseNotifyPropertyChanged("DataCompetenza");
				}
			}
		}

		/// <summary>
		/// Overrides the base property but keeps its own field, so it follows the same
		/// notify-on-change pattern as the rest.
		/// </summary>
		[DataMember(Name = "MA7")]
		[Required]
		[Column(Name = "DataReg")]
		public override DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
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

		[DataMember(Name = "MA8")]
		[Column(Name = "TipoRipartizione")]
		public TipoRipartoAnalitico TipoRipartizione
		{
			get { return mTipoRipartizione; }
			set
			{
				if (mTipoRipartizione != value)
				{
					RaiseNotifyPropertyChanging("TipoRipartizione");
					mTipoRipartizione = value;
					RaiseNotifyPropertyChanged("TipoRipartizione");
				}
			}
		}

		[DataMember(Name = "MA9")]
		[Column(Name = "Riferimento")]
		public string Riferimento
		{
			get { return mRiferimento; }
			set
			{
				if (mRiferimento != value)
				{
					RaiseNotifyPropertyChanging("Riferimento");
					mRiferimento = value;
					RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}

		[DataMember(Name = "MA10")]
		[Column(Name = "MovimentoManuale")]
		public bool MovimentoManuale
		{
			get { return mMovimentoManuale; }
			set
			{
				if (mMovimentoManuale != value)
				{
					RaiseNotifyPropertyChanging("MovimentoManuale");
					mMovimentoManuale = value;
					RaiseNotifyPropertyChanged("MovimentoManuale");
				}
			}
		}

		/// <summary>
		/// Outside the class hierarchy, these three can be set only through SetCambioEDI,
		/// SetParametriAziendaAnaliticaEDI and SetEsercizio, because their setters are protected;
		/// they raise no change notifications.
		/// </summary>
		[DataMember(Name = "MA12")]
		public Cambio CambioEDI { get; protected set; }
		[DataMember(Name = "MA13")]
		public ParametriAziendaAnalitica ParametriAnaliticaEDI { get; protected set; }
		[DataMember(Name = "MA21")]
		public Esercizio EsercizioEDI { get; protected set; }

		[DataMember(Name = "MA14")]
		public decimal TotMovimento
		{
			get { return mTotMovimento; }
			set
			{
				if (mTotMovimento != value)
				{
					RaiseNotifyPropertyChanging("TotMovimento");
					mTotMovimento = value;
					RaiseNotifyPropertyChanged("TotMovimento");
				}
			}
		}

		/// <summary>
		/// Plain auto-properties: unlike the field-backed ones above, changes here raise no
		/// notifications.
		/// </summary>
		[DataMember(Name = "MA15")]
		public override DateTime DataDocumento { get; set; }

		[DataMember(Name = "MA16")]
		public override string NumeroDocumento { get; set; }

		[DataMember(Name = "MA17")]
		public override int IdAnagrafica { get; set; }

		[DataMember(Name = "MA18")]
		public override int Protocollo { get; set; }

		public override TipoRegistro TipoRegistro
		{
			// Fixed for every subclass, as is TipoFamiglia below.
			get { return TipoRegistro.Fatture; }
		}

		public override string CodiceNumerazione
		{
			get { return Classe; }
		}

		public override TipoFamigliaDocumento TipoFamiglia
		{
			get { return TipoFamigliaDocumento.Fattura; }
		}

		public override bool NumerazioneDaAssegnare
		{
			// True only while the entity is in the Added state, so a movement that is loaded or
			// modified reports no numbering to assign.
			get { return EntityState == CardEntityState.Added; }
		}

		[DataMember(Name = "MA19")]
		public bool AbilitaGestioneDateValidita { get; set; }

		#endregion

		#region Metodi.

		/// <summary>
		/// Cast is lazy: an element that is not a T throws InvalidCastException only when the
		/// sequence is enumerated, not when this method returns.
		/// </summary>
		public IEnumerable<T> GetRigheMovimentoAnalitico<T>()
		{
			return GetRigheMovimentoAnalitico().Cast<T>(); ;
		}

		public abstract IList GetRigheMovimentoAnalitico();

		/// <summary>
		/// Adds each row's cost and revenue together rather than netting them: rows (CostoVB 100,
		/// RicavoVB 0) and (0, 40) give TotMovimento 140. An empty row list gives 0, and any row
		/// that is not a RigaMovimentoAnalitico makes the cast throw.
		/// </summary>
		public virtual void CalcolaTotali()
		{
			// Calcolo del totale movimento.
			TotMovimento = GetRigheMovimentoAnalitico<RigaMovimentoAnalitico>()
				.Sum(r => r.CostoVB + r.RicavoVB);
		}

		public void SetCambioEDI(Cambio cambio)
		{
			CambioEDI = cambio;
		}

		public void SetParametriAziendaAnaliticaEDI(ParametriAziendaAnalitica parametriAnalitica)
		{
			ParametriAnaliticaEDI = parametriAnalitica;
		}

		public void SetEsercizio(Esercizio esercizio)
		{
			EsercizioEDI = esercizio;
		}

		/// <summary>
		/// Adds no messages, so this level imposes no validation of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#endregion
	}
}
