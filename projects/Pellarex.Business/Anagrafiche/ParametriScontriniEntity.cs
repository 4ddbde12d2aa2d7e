/*
 * Defines a serializable, column-mapped settings entity: a flat set of string codes, integer ids,
 * flags and enum values, plus a collection of ParametriRigaCassa rows. Each property setter
 * compares, raises a changing notification, stores the value and raises a changed notification, so
 * listeners see only real edits and in a fixed order. OnIsValid, a protected override reached from
 * code in AbstractCardEntity or a subclass, fills a caller-supplied MessageList. It adds errors
 * for required codes first, then for codes required only when MagazzinoInTempoReale is set, and
 * then runs a per-row rule and a duplicate check on RigheCassa. Its own statements only append
 * messages; they neither throw nor modify the entity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using System;

namespace Pellarex.Anagrafiche {
	/// <summary>
	/// The data contract namespace is part of the serialized identity of every member. Any peer
	/// that exchanges this type must use the same value, so altering it stops endpoints on either
	/// side of the change from reading each other's data.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class ParametriScontriniEntity : AbstractCardEntity {

		/// <summary>
		/// This is the collection of child rows, serialized with the entity but, unlike the scalar
		/// settings below, with no Column attribute. OnIsValid runs both its row rule and its
		/// duplicate check on this collection, so it should be assigned before validation. The
		/// setter is a plain auto-property and raises no notification, so replacing the whole
		/// collection is not reported to listeners.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<ParametriRigaCassa> RigheCassa { get; set; }

		#region property

		/// <summary>
		/// IdParametri is the only short-typed id in the class, so it is limited to -32768 through
		/// 32767; all the other ids are int.
		/// </summary>
		private short mIdParametri;
		[DataMember]
		[Column(Name="IdParametri")]
		public short IdParametri {
			get { return this.mIdParametri; }
			// Every setter in this region has this shape: compare with the stored value, and only
			// when they differ raise the changing event, assign, then raise the changed event.
			// This order lets a changing listener still read the old value and a changed listener
			// read the new one. Assigning the current value again raises nothing. The event name
			// is a string literal, so renaming the property without updating the literal sends
			// notifications under a name that no longer exists.
			set {
				if(mIdParametri != value) {
					this.RaiseNotifyPropertyChanging("IdParametri");
					this.mIdParametri = value;
					this.RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}

		/// <summary>
		/// Like every int id here, an unset IdListino holds the language default 0. OnIsValid
		/// checks no id, so 0 passes validation.
		/// </summary>
		private int mIdListino;
		[DataMember]
		[Column(Name="IdListino")]
		public int IdListino {
			get { return this.mIdListino; }
			set {
				if(mIdListino != value) {
					this.RaiseNotifyPropertyChanging("IdListino");
					this.mIdListino = value;
					this.RaiseNotifyPropertyChanged("IdListino");
				}
			}
		}

		/// <summary>
		/// IdCassaContantiDefault is one of seven IdCassa...Default settings (contanti, assegno,
		/// carta credito, POS, buono pasto, corrispettivi, non riscosso). All of them use the same
		/// setter pattern, and none is checked by OnIsValid.
		/// </summary>
		private int mIdCassaContantiDefault;
		[DataMember]
		[Column(Name="IdCassaContantiDefault")]
		public int IdCassaContantiDefault {
			get { return this.mIdCassaContantiDefault; }
			set {
				if(mIdCassaContantiDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaContantiDefault");
					this.mIdCassaContantiDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaContantiDefault");
				}
			}
		}

		private int mIdCassaAssegnoDefault;
		[DataMember]
		[Column(Name="IdCassaAssegnoDefault")]
		public int IdCassaAssegnoDefault {
			get { return this.mIdCassaAssegnoDefault; }
			set {
				if(mIdCassaAssegnoDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaAssegnoDefault");
					this.mIdCassaAssegnoDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaAssegnoDefault");
				}
			}
		}

		private int mIdCassaCartaCreditoDefault;
		[DataMember]
		[Column(Name="IdCassaCartaCreditoDefault")]
		public int IdCassaCartaCreditoDefault {
			get { return this.mIdCassaCartaCreditoDefault; }
			set {
				if(mIdCassaCartaCreditoDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaCartaCreditoDefault");
					this.mIdCassaCartaCreditoDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaCartaCreditoDefault");
				}
			}
		}

		private int mIdCassaPOSDefault;
		[DataMember]
		[Column(Name="IdCassaPOSDefault")]
		public int IdCassaPOSDefault {
			get { return this.mIdCassaPOSDefault; }
			set {
				if(mIdCassaPOSDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaPOSDefault");
					this.mIdCassaPOSDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaPOSDefault");
				}
			}
		}

		/// <summary>
		/// Despite its name, IdBancaDittaDefaultPOS is an independent int and no code in this class
		/// links it to IdCassaPOSDefault or CodPagamentoPOS.
		/// </summary>
		private int mIdBancaDittaDefaultPOS;
		[DataMember]
		[Column(Name="IdBancaDittaDefaultPOS")]
		public int IdBancaDittaDefaultPOS {
			get { return this.mIdBancaDittaDefaultPOS; }
			set {
				if(mIdBancaDittaDefaultPOS != value) {
					this.RaiseNotifyPropertyChanging("IdBancaDittaDefaultPOS");
					this.mIdBancaDittaDefaultPOS = value;
					this.RaiseNotifyPropertyChanged("IdBancaDittaDefaultPOS");
				}
			}
		}

		/// <summary>
		/// This is the only property that changes what OnIsValid checks. When it is true,
		/// CodCausale, CodCausaleCliente, CodCausaleReso and CodCausaleStorno become required. When
		/// it is false, those four may stay empty.
		/// </summary>
		private bool mMagazzinoInTempoReale;
		[DataMember]
		[Column(Name="MagazzinoInTempoReale")]
		public bool MagazzinoInTempoReale {
			get { return this.mMagazzinoInTempoReale; }
			set {
				if(mMagazzinoInTempoReale != value) {
					this.RaiseNotifyPropertyChanging("MagazzinoInTempoReale");
					this.mMagazzinoInTempoReale = value;
					this.RaiseNotifyPropertyChanged("MagazzinoInTempoReale");
				}
			}
		}

		/// <summary>
		/// Predefinito and NoCanc are stored, serialized and notified like the rest, but nothing in
		/// this class reads either flag.
		/// </summary>
		private bool mPredefinito;
		[DataMember]
		[Column(Name="Predefinito")]
		public bool Predefinito {
			get { return this.mPredefinito; }
			set {
				if(mPredefinito != value) {
					this.RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}

		private bool mNoCanc;
		[DataMember]
		[Column(Name="NoCanc")]
		public bool NoCanc {
			get { return this.mNoCanc; }
			set {
				if(mNoCanc != value) {
					this.RaiseNotifyPropertyChanging("NoCanc");
					this.mNoCanc = value;
					this.RaiseNotifyPropertyChanged("NoCanc");
				}
			}
		}

		/// <summary>
		/// String setters use the != operator, which compares content ordinally and
		/// case-sensitively. As a result, null and "" count as different values and switching
		/// between them raises both notifications, while OnIsValid treats both as missing. Changing
		/// only letter case, for example from "abc" to "ABC", also counts as a change.
		/// </summary>
		private string mCodDeposito;
		[DataMember]
		[Column(Name="CodDeposito")]
		public string CodDeposito {
			get { return this.mCodDeposito; }
			set {
				if(mCodDeposito != value) {
					this.RaiseNotifyPropertyChanging("CodDeposito");
					this.mCodDeposito = value;
					this.RaiseNotifyPropertyChanged("CodDeposito");
				}
			}
		}

		/// <summary>
		/// CodCausale is required by OnIsValid only while MagazzinoInTempoReale is true.
		/// CodDeposito above is never checked.
		/// </summary>
		private string mCodCausale;
		[DataMember]
		[Column(Name="CodCausale")]
		public string CodCausale {
			get { return this.mCodCausale; }
			set {
				if(mCodCausale != value) {
					this.RaiseNotifyPropertyChanging("CodCausale");
					this.mCodCausale = value;
					this.RaiseNotifyPropertyChanged("CodCausale");
				}
			}
		}

		/// <summary>
		/// CodDepositoCliente is not validated, although its companion CodCausaleCliente is
		/// required when MagazzinoInTempoReale is true.
		/// </summary>
		private string mCodDepositoCliente;
		[DataMember]
		[Column(Name="CodDepositoCliente")]
		public string CodDepositoCliente {
			get { return this.mCodDepositoCliente; }
			set {
				if(mCodDepositoCliente != value) {
					this.RaiseNotifyPropertyChanging("CodDepositoCliente");
					this.mCodDepositoCliente = value;
					this.RaiseNotifyPropertyChanged("CodDepositoCliente");
				}
			}
		}

		private string mCodCausaleCliente;
		[DataMember]
		[Column(Name="CodCausaleCliente")]
		public string CodCausaleCliente {
			get { return this.mCodCausaleCliente; }
			set {
				if(mCodCausaleCliente != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleCliente");
					this.mCodCausaleCliente = value;
					this.RaiseNotifyPropertyChanged("CodCausaleCliente");
				}
			}
		}

		/// <summary>
		/// CodPagamentoContanti is the only payment code that OnIsValid requires in every case. The
		/// assegno, carta credito, POS and buono pasto codes may stay empty.
		/// </summary>
		private string mCodPagamentoContanti;
		[DataMember]
		[Column(Name="CodPagamentoContanti")]
		public string CodPagamentoContanti {
			get { return this.mCodPagamentoContanti; }
			set {
				if(mCodPagamentoContanti != value) {
					this.RaiseNotifyPropertyChanging("CodPagamentoContanti");
					this.mCodPagamentoContanti = value;
					this.RaiseNotifyPropertyChanged("CodPagamentoContanti");
				}
			}
		}

		private string mCodPagamentoCartaCredito;
		[DataMember]
		[Column(Name="CodPagamentoCartaCredito")]
		public string CodPagamentoCartaCredito {
			get { return this.mCodPagamentoCartaCredito; }
			set {
				if(mCodPagamentoCartaCredito != value) {
					this.RaiseNotifyPropertyChanging("CodPagamentoCartaCredito");
					this.mCodPagamentoCartaCredito = value;
					this.RaiseNotifyPropertyChanged("CodPagamentoCartaCredito");
				}
			}
		}

		private string mCodPagamentoAssegno;
		[DataMember]
		[Column(Name="CodPagamentoAssegno")]
		public string CodPagamentoAssegno {
			get { return this.mCodPagamentoAssegno; }
			set {
				if(mCodPagamentoAssegno != value) {
					this.RaiseNotifyPropertyChanging("CodPagamentoAssegno");
					this.mCodPagamentoAssegno = value;
					this.RaiseNotifyPropertyChanged("CodPagamentoAssegno");
				}
			}
		}

		private string mCodPagamentoPOS;
		[DataMember]
		[Column(Name="CodPagamentoPOS")]
		public string CodPagamentoPOS {
			get { return this.mCodPagamentoPOS; }
			set {
				if(mCodPagamentoPOS != value) {
					this.RaiseNotifyPropertyChanging("CodPagamentoPOS");
					this.mCodPagamentoPOS = value;
					this.RaiseNotifyPropertyChanged("CodPagamentoPOS");
				}
			}
		}

		private string mCodTipoScontrino;
		[DataMember]
		[Column(Name="CodTipoScontrino")]
		public string CodTipoScontrino {
			get { return this.mCodTipoScontrino; }
			set {
				if(mCodTipoScontrino != value) {
					this.RaiseNotifyPropertyChanging("CodTipoScontrino");
					this.mCodTipoScontrino = value;
					this.RaiseNotifyPropertyChanged("CodTipoScontrino");
				}
			}
		}

		private string mCodIva;
		[DataMember]
		[Column(Name="CodIva")]
		public string CodIva {
			get { return this.mCodIva; }
			set {
				if(mCodIva != value) {
					this.RaiseNotifyPropertyChanging("CodIva");
					this.mCodIva = value;
					this.RaiseNotifyPropertyChanged("CodIva");
				}
			}
		}

		/// <summary>
		/// SezionaleIvaDefault is required unconditionally, and blank or whitespace-only values
		/// fail validation.
		/// </summary>
		private string mSezionaleIvaDefault;
		[DataMember]
		[Column(Name="SezionaleIvaDefault")]
		public string SezionaleIvaDefault {
			get { return this.mSezionaleIvaDefault; }
			set {
				if(mSezionaleIvaDefault != value) {
					this.RaiseNotifyPropertyChanging("SezionaleIvaDefault");
					this.mSezionaleIvaDefault = value;
					this.RaiseNotifyPropertyChanged("SezionaleIvaDefault");
				}
			}
		}

		private string mCodCausaleCorrispettivi;
		[DataMember]
		[Column(Name="CodCausaleCorrispettivi")]
		public string CodCausaleCorrispettivi {
			get { return this.mCodCausaleCorrispettivi; }
			set {
				if(mCodCausaleCorrispettivi != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleCorrispettivi");
					this.mCodCausaleCorrispettivi = value;
					this.RaiseNotifyPropertyChanged("CodCausaleCorrispettivi");
				}
			}
		}

		/// <summary>
		/// CodCausaleStorni is a separate property from CodCausaleStorno further down, and from
		/// CodCausaleStornoRegistriIva. Only CodCausaleStorno is checked in OnIsValid, so keep
		/// these names apart when editing validation.
		/// </summary>
		private string mCodCausaleStorni;
		[DataMember]
		[Column(Name="CodCausaleStorni")]
		public string CodCausaleStorni {
			get { return this.mCodCausaleStorni; }
			set {
				if(mCodCausaleStorni != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleStorni");
					this.mCodCausaleStorni = value;
					this.RaiseNotifyPropertyChanged("CodCausaleStorni");
				}
			}
		}

		/// <summary>
		/// Here the column name (CodProprietaFE) differs from the property name, while the
		/// notification literal uses the property name. A rename must keep these two strings
		/// distinct.
		/// </summary>
		private string mCodProprietaFatturaEmessa;
		[DataMember]
		[Column(Name="CodProprietaFE")]
		public string CodProprietaFatturaEmessa {
			get { return this.mCodProprietaFatturaEmessa; }
			set {
				if(mCodProprietaFatturaEmessa != value) {
					this.RaiseNotifyPropertyChanging("CodProprietaFatturaEmessa");
					this.mCodProprietaFatturaEmessa = value;
					this.RaiseNotifyPropertyChanged("CodProprietaFatturaEmessa");
				}
			}
		}

		/// <summary>
		/// The column is CodProprietaFEAcc, and the notification uses the full property name.
		/// </summary>
		private string mCodProprietaFatturaEmessaAccompagnatoria;
		[DataMember]
		[Column(Name="CodProprietaFEAcc")]
		public string CodProprietaFatturaEmessaAccompagnatoria {
			get { return this.mCodProprietaFatturaEmessaAccompagnatoria; }
			set {
				if(mCodProprietaFatturaEmessaAccompagnatoria != value) {
					this.RaiseNotifyPropertyChanging("CodProprietaFatturaEmessaAccompagnatoria");
					this.mCodProprietaFatturaEmessaAccompagnatoria = value;
					this.RaiseNotifyPropertyChanged("CodProprietaFatturaEmessaAccompagnatoria");
				}
			}
		}

		/// <summary>
		/// ScontoZeroSignificativo, ConsideraPromozioni and ConsideraMatriceSconti are plain flags;
		/// no logic in this class reads them.
		/// </summary>
		private bool mScontoZeroSignificativo;
		[DataMember]
		[Column(Name="ScontoZeroSignificativo")]
		public bool ScontoZeroSignificativo {
			get { return this.mScontoZeroSignificativo; }
			set {
				if(mScontoZeroSignificativo != value) {
					this.RaiseNotifyPropertyChanging("ScontoZeroSignificativo");
					this.mScontoZeroSignificativo = value;
					this.RaiseNotifyPropertyChanged("ScontoZeroSignificativo");
				}
			}
		}

		private bool mConsideraPromozioni;
		[DataMember]
		[Column(Name="ConsideraPromozioni")]
		public bool ConsideraPromozioni {
			get { return this.mConsideraPromozioni; }
			set {
				if(mConsideraPromozioni != value) {
					this.RaiseNotifyPropertyChanging("ConsideraPromozioni");
					this.mConsideraPromozioni = value;
					this.RaiseNotifyPropertyChanged("ConsideraPromozioni");
				}
			}
		}

		private bool mConsideraMatriceSconti;
		[DataMember]
		[Column(Name="ConsideraMatriceSconti")]
		public bool ConsideraMatriceSconti {
			get { return this.mConsideraMatriceSconti; }
			set {
				if(mConsideraMatriceSconti != value) {
					this.RaiseNotifyPropertyChanging("ConsideraMatriceSconti");
					this.mConsideraMatriceSconti = value;
					this.RaiseNotifyPropertyChanged("ConsideraMatriceSconti");
				}
			}
		}

		/// <summary>
		/// The column name VisualizzaCategoriePuntoVendita lacks the "In" that the property and its
		/// notification literal carry.
		/// </summary>
		private bool mVisualizzaCategorieInPuntoVendita;
		[DataMember]
		[Column(Name="VisualizzaCategoriePuntoVendita")]
		public bool VisualizzaCategorieInPuntoVendita {
			get { return this.mVisualizzaCategorieInPuntoVendita; }
			set {
				if(mVisualizzaCategorieInPuntoVendita != value) {
					this.RaiseNotifyPropertyChanging("VisualizzaCategorieInPuntoVendita");
					this.mVisualizzaCategorieInPuntoVendita = value;
					this.RaiseNotifyPropertyChanged("VisualizzaCategorieInPuntoVendita");
				}
			}
		}

		/// <summary>
		/// CodCausaleReso is required with MagazzinoInTempoReale. The neighbouring CodDepositoReso
		/// is not checked.
		/// </summary>
		private string mCodCausaleReso;
		[DataMember]
		[Column(Name="CodCausaleReso")]
		public string CodCausaleReso {
			get { return this.mCodCausaleReso; }
			set {
				if(mCodCausaleReso != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleReso");
					this.mCodCausaleReso = value;
					this.RaiseNotifyPropertyChanged("CodCausaleReso");
				}
			}
		}

		private string mCodDepositoReso;
		[DataMember]
		[Column(Name="CodDepositoReso")]
		public string CodDepositoReso {
			get { return this.mCodDepositoReso; }
			set {
				if(mCodDepositoReso != value) {
					this.RaiseNotifyPropertyChanging("CodDepositoReso");
					this.mCodDepositoReso = value;
					this.RaiseNotifyPropertyChanged("CodDepositoReso");
				}
			}
		}

		/// <summary>
		/// The column is CodProprietaDDT, shorter than the property name used in the notifications.
		/// </summary>
		private string mCodProprietaDDTEmesso;
		[DataMember]
		[Column(Name="CodProprietaDDT")]
		public string CodProprietaDDTEmesso {
			get { return this.mCodProprietaDDTEmesso; }
			set {
				if(mCodProprietaDDTEmesso != value) {
					this.RaiseNotifyPropertyChanging("CodProprietaDDTEmesso");
					this.mCodProprietaDDTEmesso = value;
					this.RaiseNotifyPropertyChanged("CodProprietaDDTEmesso");
				}
			}
		}

		/// <summary>
		/// The property is mapped to the column WarningBloccanti. Nothing in this class reads the
		/// flag.
		/// </summary>
		private bool mWarningBloccantiInTrasformazione;
		[DataMember]
		[Column(Name="WarningBloccanti")]
		public bool WarningBloccantiInTrasformazione {
			get { return this.mWarningBloccantiInTrasformazione; }
			set {
				if(mWarningBloccantiInTrasformazione != value) {
					this.RaiseNotifyPropertyChanging("WarningBloccantiInTrasformazione");
					this.mWarningBloccantiInTrasformazione = value;
					this.RaiseNotifyPropertyChanged("WarningBloccantiInTrasformazione");
				}
			}
		}

		/// <summary>
		/// OnIsValid checks this property, not CodCausaleStorni, when MagazzinoInTempoReale is
		/// true.
		/// </summary>
		private string mCodCausaleStorno;
		[DataMember]
		[Column(Name="CodCausaleStorno")]
		public string CodCausaleStorno {
			get { return this.mCodCausaleStorno; }
			set {
				if(mCodCausaleStorno != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleStorno");
					this.mCodCausaleStorno = value;
					this.RaiseNotifyPropertyChanged("CodCausaleStorno");
				}
			}
		}

		private bool mListinoIvato;
		[DataMember]
		[Column(Name="ListinoIvato")]
		public bool ListinoIvato {
			get { return this.mListinoIvato; }
			set {
				if(mListinoIvato != value) {
					this.RaiseNotifyPropertyChanging("ListinoIvato");
					this.mListinoIvato = value;
					this.RaiseNotifyPropertyChanged("ListinoIvato");
				}
			}
		}

		private string mCodPagamentoBuonoPasto;
		[DataMember]
		[Column(Name="CodPagamentoBuonoPasto")]
		public string CodPagamentoBuonoPasto {
			get { return this.mCodPagamentoBuonoPasto; }
			set {
				if(mCodPagamentoBuonoPasto != value) {
					this.RaiseNotifyPropertyChanging("CodPagamentoBuonoPasto");
					this.mCodPagamentoBuonoPasto = value;
					this.RaiseNotifyPropertyChanged("CodPagamentoBuonoPasto");
				}
			}
		}

		private int mIdCassaBuonoPastoDefault;
		[DataMember]
		[Column(Name="IdCassaBuonoPastoDefault")]
		public int IdCassaBuonoPastoDefault {
			get { return this.mIdCassaBuonoPastoDefault; }
			set {
				if(mIdCassaBuonoPastoDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaBuonoPastoDefault");
					this.mIdCassaBuonoPastoDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaBuonoPastoDefault");
				}
			}
		}

		private int mIdCassaCorrispettiviDefault;
		[DataMember]
		[Column(Name="IdCassaCorrispettiviDefault")]
		public int IdCassaCorrispettiviDefault {
			get { return this.mIdCassaCorrispettiviDefault; }
			set {
				if(mIdCassaCorrispettiviDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaCorrispettiviDefault");
					this.mIdCassaCorrispettiviDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaCorrispettiviDefault");
				}
			}
		}

		private bool mCassaRegChiusuraFatture;
		[DataMember]
		[Column(Name="CassaRegChiusuraFatture")]
		public bool CassaRegChiusuraFatture {
			get { return this.mCassaRegChiusuraFatture; }
			set {
				if(mCassaRegChiusuraFatture != value) {
					this.RaiseNotifyPropertyChanging("CassaRegChiusuraFatture");
					this.mCassaRegChiusuraFatture = value;
					this.RaiseNotifyPropertyChanged("CassaRegChiusuraFatture");
				}
			}
		}

		/// <summary>
		/// The four ValoreAcquisto properties map to columns named TipoValoreAcquisto1 to 4. The
		/// enum != compares underlying values, and an unset field holds the enum's zero value.
		/// </summary>
		private TipoValoreAcquisto mValoreAcquisto1;
		[DataMember]
		[Column(Name="TipoValoreAcquisto1")]
		public TipoValoreAcquisto ValoreAcquisto1 {
			get { return this.mValoreAcquisto1; }
			set {
				if(mValoreAcquisto1 != value) {
					this.RaiseNotifyPropertyChanging("ValoreAcquisto1");
					this.mValoreAcquisto1 = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquisto1");
				}
			}
		}

		private TipoValoreAcquisto mValoreAcquisto2;
		[DataMember]
		[Column(Name="TipoValoreAcquisto2")]
		public TipoValoreAcquisto ValoreAcquisto2 {
			get { return this.mValoreAcquisto2; }
			set {
				if(mValoreAcquisto2 != value) {
					this.RaiseNotifyPropertyChanging("ValoreAcquisto2");
					this.mValoreAcquisto2 = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquisto2");
				}
			}
		}

		private TipoValoreAcquisto mValoreAcquisto3;
		[DataMember]
		[Column(Name="TipoValoreAcquisto3")]
		public TipoValoreAcquisto ValoreAcquisto3 {
			get { return this.mValoreAcquisto3; }
			set {
				if(mValoreAcquisto3 != value) {
					this.RaiseNotifyPropertyChanging("ValoreAcquisto3");
					this.mValoreAcquisto3 = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquisto3");
				}
			}
		}

		private TipoValoreAcquisto mValoreAcquisto4;
		[DataMember]
		[Column(Name="TipoValoreAcquisto4")]
		public TipoValoreAcquisto ValoreAcquisto4 {
			get { return this.mValoreAcquisto4; }
			set {
				if(mValoreAcquisto4 != value) {
					this.RaiseNotifyPropertyChanging("ValoreAcquisto4");
					this.mValoreAcquisto4 = value;
					this.RaiseNotifyPropertyChanged("ValoreAcquisto4");
				}
			}
		}

		/// <summary>
		/// DecodificaBarCodeVariante is stored and notified only; no barcode handling happens in
		/// this class.
		/// </summary>
		private bool mDecodificaBarCodeVariante;
		[DataMember]
		[Column(Name="DecodificaBarCodeVariante")]
		public bool DecodificaBarCodeVariante {
			get { return this.mDecodificaBarCodeVariante; }
			set {
				if(mDecodificaBarCodeVariante != value) {
					this.RaiseNotifyPropertyChanging("DecodificaBarCodeVariante");
					this.mDecodificaBarCodeVariante = value;
					this.RaiseNotifyPropertyChanged("DecodificaBarCodeVariante");
				}
			}
		}

		private int mIdCassaNonRiscossoDefault;
		[DataMember]
		[Column(Name="IdCassaNonRiscossoDefault")]
		public int IdCassaNonRiscossoDefault {
			get { return this.mIdCassaNonRiscossoDefault; }
			set {
				if(mIdCassaNonRiscossoDefault != value) {
					this.RaiseNotifyPropertyChanging("IdCassaNonRiscossoDefault");
					this.mIdCassaNonRiscossoDefault = value;
					this.RaiseNotifyPropertyChanged("IdCassaNonRiscossoDefault");
				}
			}
		}

		private string mCodCausaleGirocontoContabile;
		[DataMember]
		[Column(Name="CodCausaleGirocontoContabile")]
		public string CodCausaleGirocontoContabile {
			get { return this.mCodCausaleGirocontoContabile; }
			set {
				if(mCodCausaleGirocontoContabile != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleGirocontoContabile");
					this.mCodCausaleGirocontoContabile = value;
					this.RaiseNotifyPropertyChanged("CodCausaleGirocontoContabile");
				}
			}
		}

		/// <summary>
		/// CodCausaleStornoRegistriIva is unrelated to the storno code that validation requires and
		/// is never checked.
		/// </summary>
		private string mCodCausaleStornoRegistriIva;
		[DataMember]
		[Column(Name="CodCausaleStornoRegistriIva")]
		public string CodCausaleStornoRegistriIva {
			get { return this.mCodCausaleStornoRegistriIva; }
			set {
				if(mCodCausaleStornoRegistriIva != value) {
					this.RaiseNotifyPropertyChanging("CodCausaleStornoRegistriIva");
					this.mCodCausaleStornoRegistriIva = value;
					this.RaiseNotifyPropertyChanged("CodCausaleStornoRegistriIva");
				}
			}
		}

		/// <summary>
		/// NonArrotondareImponibile and ConsentiMultilineaInCassaTouch are flags with no logic
		/// attached here.
		/// </summary>
		private bool mNonArrotondareImponibile;
		[DataMember]
		[Column(Name="NonArrotondareImponibile")]
		public bool NonArrotondareImponibile {
			get { return this.mNonArrotondareImponibile; }
			set {
				if(mNonArrotondareImponibile != value) {
					this.RaiseNotifyPropertyChanging("NonArrotondareImponibile");
					this.mNonArrotondareImponibile = value;
					this.RaiseNotifyPropertyChanged("NonArrotondareImponibile");
				}
			}
		}

		private bool mConsentiMultilineaInCassaTouch;
		[DataMember]
		[Column(Name="ConsentiMultilineaInCassaTouch")]
		public bool ConsentiMultilineaInCassaTouch {
			get { return this.mConsentiMultilineaInCassaTouch; }
			set {
				if(mConsentiMultilineaInCassaTouch != value) {
					this.RaiseNotifyPropertyChanging("ConsentiMultilineaInCassaTouch");
					this.mConsentiMultilineaInCassaTouch = value;
					this.RaiseNotifyPropertyChanged("ConsentiMultilineaInCassaTouch");
				}
			}
		}

		/// <summary>
		/// RagioneSociale, RagioneSociale2, PartitaIva and CodiceFiscale are free strings. No
		/// length or format check runs on them in OnIsValid.
		/// </summary>
		private string mRagioneSociale;
		[DataMember]
		[Column(Name="RagioneSociale")]
		public string RagioneSociale {
			get { return this.mRagioneSociale; }
			set {
				if(mRagioneSociale != value) {
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		private string mRagioneSociale2;
		[DataMember]
		[Column(Name="RagioneSociale2")]
		public string RagioneSociale2 {
			get { return this.mRagioneSociale2; }
			set {
				if(mRagioneSociale2 != value) {
					this.RaiseNotifyPropertyChanging("RagioneSociale2");
					this.mRagioneSociale2 = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale2");
				}
			}
		}

		private string mPartitaIva;
		[DataMember]
		[Column(Name="PartitaIva")]
		public string PartitaIva {
			get { return this.mPartitaIva; }
			set {
				if(mPartitaIva != value) {
					this.RaiseNotifyPropertyChanging("PartitaIva");
					this.mPartitaIva = value;
					this.RaiseNotifyPropertyChanged("PartitaIva");
				}
			}
		}

		private string mCodiceFiscale;
		[DataMember]
		[Column(Name="CodiceFiscale")]
		public string CodiceFiscale {
			get { return this.mCodiceFiscale; }
			set {
				if(mCodiceFiscale != value) {
					this.RaiseNotifyPropertyChanging("CodiceFiscale");
					this.mCodiceFiscale = value;
					this.RaiseNotifyPropertyChanged("CodiceFiscale");
				}
			}
		}

		#endregion

		/// <summary>
		/// Every check appends on its own, so one call reports all problems together instead of
		/// stopping at the first. For example, take MagazzinoInTempoReale true,
		/// CodPagamentoContanti set, CodCausale null, CodCausaleCliente "  ", the other two codes
		/// filled and SezionaleIvaDefault empty. The list then gains, in order, two errors from the
		/// flag block and one for the sezionale, before any row message.
		/// </summary>
		protected override void OnIsValid(MessageList messageList) {
			// IsNullOrWhiteSpace treats null, "" and whitespace-only text alike, so "   " does not
			// satisfy this requirement.
			if (string.IsNullOrWhiteSpace(CodPagamentoContanti)) {
				messageList.Add(new MessageItem("Indicare una condizione di pagamento contanti.", -1, "CodPagamentoContanti", MessageType.Error));
			}

			// The four codes are checked only inside this branch, and each missing code adds its
			// own message naming that property.
			if (MagazzinoInTempoReale) {
				if (string.IsNullOrWhiteSpace(CodCausale)) {
					messageList.Add(new MessageItem("Indicare una una causale di magazzino.", -1, "CodCausale", MessageType.Error));
				}
				if (string.IsNullOrWhiteSpace(CodCausaleCliente)) {
					messageList.Add(new MessageItem("Indicare una una causale di magazzino cliente.", -1, "CodCausaleCliente", MessageType.Error));
				}
				if (string.IsNullOrWhiteSpace(CodCausaleReso)) {
					messageList.Add(new MessageItem("Indicare una una causale di magazzino per il reso.", -1, "CodCausaleReso", MessageType.Error));
				}
				if (string.IsNullOrWhiteSpace(CodCausaleStorno)) {
					messageList.Add(new MessageItem("Indicare una una causale di magazzino per lo storno.", -1, "CodCausaleStorno", MessageType.Error));
				}
			}

			if (string.IsNullOrWhiteSpace(SezionaleIvaDefault)) {
				messageList.Add(new MessageItem("Impostare il sezionale iva di default.", -1, "SezionaleIvaDefault", MessageType.Error));
			}

			// There is a single row rule. Its messages carry the row position filled into the {0}
			// placeholder, so each offending row is reported separately.
			var rowValidations = new RowValidations()
			{
				new RowValidation<ParametriRigaCassa>()
				{
					// A row is flagged only when its ModelloCassa is anything but Nessuno and its
					// Workstation is blank. For example, a row with another model and "" is
					// flagged. The same row with Nessuno and "" passes, and a row with another
					// model and a non-blank name also passes.
					Predicate = row => row.ModelloCassa != ModelloCassa.Nessuno && string.IsNullOrWhiteSpace(row.Workstation),
					Message = (row,pos) => new MessageItem("Riga: {0} - Impostare il nome Workstation", -1, MessageType.Error, new string[] { pos }),
				}
			};

			// The row rule runs before the duplicate check, so per-row messages appear in the list
			// ahead of any duplicate message.
			RigheCassa.CheckValidationRules(rowValidations, messageList);
			// The column to compare is passed as the string "Workstation". Renaming that property
			// on ParametriRigaCassa is not caught by the compiler here and needs this literal
			// updated too.
			RigheCassa.CheckDuplicatedValueRule("Workstation", new MessageItem("Workstation già specificata", -1), messageList);
		}

    }

}
