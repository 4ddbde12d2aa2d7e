/*
 * Holds a large set of named values as a serializable entity: dates, codes, identifiers, amounts,
 * flags, two table-typed values and several lists. Most values live in private backing fields.
 * Their property setters follow one pattern: compare the incoming value with the stored one, and
 * only if it differs raise a changing notification, store it, then raise a changed notification,
 * using methods inherited from AbstractModalEntity. A closing group of auto-properties is
 * serialized too but skips that notification step. Validation is passed unchanged to the base
 * class, so nothing here checks lengths, ranges or how one value relates to another.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Trasporti {
	/// <summary>
	/// The explicit namespace makes DataContractSerializer write and expect these members under
	/// that namespace. Changing it means payloads produced with the old namespace no longer bind to
	/// this type. Only members marked DataMember are serialized; the private fields are not
	/// serialized on their own.
	/// </summary>
	[DataContract(Namespace ="http://www.pellarex.it/entity")]
	
	
	public class ImportatorePerRitiriFornitoreEntity : AbstractModalEntity {
		/// <summary>
		/// Each backing field is reached through the property with the same name minus the m
		/// prefix. Writing a field directly, even from inside this class, skips both notifications,
		/// so anything listening on the property would miss the change.
		/// </summary>
		string mProprietaSorgente;
		string mProprietaDestinazione;
		TipologiaDocumento mSource;
		TipologiaDocumento mDestination;
		string mCausaleRitiro;
		short mPriorita;
		/// <summary>
		/// Nothing initialises the date fields, so an untouched date reads back as
		/// DateTime.MinValue, never null. A first assignment of DateTime.MinValue therefore counts
		/// as no change and raises nothing.
		/// </summary>
		DateTime mDataPresuntaConsegna;
		DateTime mDataDocumento;
		DateTime mDataRegistrazionePadre;
		int mIdAnagraficaPadre;
		DateTime mDataDocumentoPadre;
		string mNumeroDocumento;
		int mIdDocumento;
		int mControparte;
		int mIdVettore;
		TipoPosizioneNote mPosizioneNote;
		string mArticolo;
		/// <summary>
		/// A decimal field starts at 0m. See the QuantitaDaImportare setter for how decimal
		/// equality decides whether a notification fires.
		/// </summary>
		decimal mQuantitaDaImportare;
		bool mInviaQuantitaRichiesta;
		bool mSoloRigheDaEvadere;
		bool mConsideraNote;
		bool mNonImportareCausaleDepositoRiga;
		bool mControlloIntegrita;
		bool mAggiornaSoloRighe;
		bool mOrdinaPerDocumento;
		string mDivisa;
		string mNumerazione;
		string mCondizionePagamentoFiltro;
		string mCondizionePagamento;
		short mStatoOrdine;
		string mTipologieFatturazione;
		int mIdIndirizzoSpedizioneMerce;
		string mIndirizzoSpedizioneSpecifico;
		string mCap;
		string mCitta;
		string mProvincia;
		string mCodiceProprieta;
		TipologiaDocumento mTipoDocumento;
		decimal mFixing;
		bool mResoTerzista;
		string mArea;
		bool mIntra;
		string mCausaleIntra;
		int mBancaCliFor;
		int mBancaDitta;
		string mPartita;
		int mAgente;
		bool mSoggettoDichiarazioneIntento;
		bool mScadenzeModificate;
		bool mInSospensione;
		string mDeposito1;
		string mCausaleMagazzino1;
		DateTime mDataIva;
		TipoFamigliaDocumento mTipoFamiglia;
		TipoFamigliaDocumento mTipoFamigliaSource;
		bool mSoloRighe;
		int mSoloRigheCombo;
		bool mValoreUnitarioIvato;
		bool mSoloOfferteValide;
		bool mCalcoliSuImponibile;
		bool mAddebitaBolli;
		bool mAddebitaSpeseIncasso;
		decimal mSpeseBolli;
		decimal mSpeseIncasso;
		decimal mSconto;
		decimal mMaggiorazione;
		short mIndirizzoFattura;
		string mAspetto;
		string mCausaleTrasporto;
		string mPorto;
		int mVettore1;
		int mVettore2;
		int mVettore3;
		short mIndirizzoMerce;
		string mTrasporto;
		string mSezionaleIva;
		bool mAccontoInCassa;
		bool mReverseCharge;
		bool mUltimoFornitore;
		bool mIsFornitorePreferenziale;
		int mFornitorePreferenziale;
		TipoFornitore mTipoFornitore;
		int mControparteDestination;
		string mCodiceCIG;
		string mCodiceCUP;
		string mCategoria;
		string mReparto;
		string mCommessa;
		string mSottocommessa;
		/// <summary>
		/// The two table fields start null. They change only when a whole object is assigned
		/// through TesteRighe or Righe. Edits made inside an existing table pass through no setter
		/// here and raise no notification from this class.
		/// </summary>
		TempTable1N mTesteRighe;
		TempTable mRighe;
		bool mEscludiDaElenco;
		bool mTestaImportata;
		/// <summary>
		/// DataMember puts the property into the serialized form. DataParameter is the marker
		/// carried by most properties in this class; IdVettore and the last groups differ, as noted
		/// there.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public string ProprietaSorgente {
			get { return mProprietaSorgente; }
			set {
				// String != compares contents ordinally and case-sensitively. Assigning "ABC" over
				// "ABC" raises nothing, "abc" over "ABC" raises both notifications, and null over
				// "" also counts as a change.
				if (mProprietaSorgente != value) {
					// Changing is raised before the field is written, so a handler reading the
					// getter still sees the old value. Changed is raised after the write, so it
					// sees the new one. Reordering these lines would hand handlers the wrong
					// value.
					RaiseNotifyPropertyChanging("ProprietaSorgente");
					mProprietaSorgente = value;
					// The string literal must match the property name exactly. A rename that
					// misses the literal would notify under a name that no binding on the renamed
					// property listens for.
					RaiseNotifyPropertyChanged("ProprietaSorgente");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public string ProprietaDestinazione {
			get { return mProprietaDestinazione; }
			set {
				if (mProprietaDestinazione != value) {
					RaiseNotifyPropertyChanging("ProprietaDestinazione");
					mProprietaDestinazione = value;
					RaiseNotifyPropertyChanged("ProprietaDestinazione");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public TipologiaDocumento Source {
			get { return mSource; }
			set {
				// Enum inequality compares the underlying integers. A numeric value cast to
				// TipologiaDocumento that matches no declared member is stored and notified like
				// any other, because the setter does not check it against the defined values.
				if (mSource != value) {
					RaiseNotifyPropertyChanging("Source");
					mSource = value;
					RaiseNotifyPropertyChanged("Source");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public TipologiaDocumento Destination {
			get { return mDestination; }
			set {
				if (mDestination != value) {
					RaiseNotifyPropertyChanging("Destination");
					mDestination = value;
					RaiseNotifyPropertyChanged("Destination");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public string CausaleRitiro {
			get { return mCausaleRitiro; }
			set {
				if (mCausaleRitiro != value) {
					RaiseNotifyPropertyChanging("CausaleRitiro");
					mCausaleRitiro = value;
					RaiseNotifyPropertyChanged("CausaleRitiro");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public short Priorita {
			get { return mPriorita; }
			set {
				if (mPriorita != value) {
					RaiseNotifyPropertyChanging("Priorita");
					mPriorita = value;
					RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public DateTime DataPresuntaConsegna {
			get { return mDataPresuntaConsegna; }
			set {
				// DateTime != compares ticks only and ignores Kind. A local and a UTC value with
				// the same ticks count as equal, so the setter keeps the old value and its Kind,
				// and raises nothing.
				if (mDataPresuntaConsegna != value) {
					RaiseNotifyPropertyChanging("DataPresuntaConsegna");
					mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegna");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public DateTime DataDocumento {
			get { return mDataDocumento; }
			set {
				if (mDataDocumento != value) {
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public DateTime DataRegistrazionePadre {
			get { return mDataRegistrazionePadre; }
			set {
				if (mDataRegistrazionePadre != value) {
					RaiseNotifyPropertyChanging("DataRegistrazionePadre");
					mDataRegistrazionePadre = value;
					RaiseNotifyPropertyChanged("DataRegistrazionePadre");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int IdAnagraficaPadre {
			get { return mIdAnagraficaPadre; }
			set {
				if (mIdAnagraficaPadre != value) {
					RaiseNotifyPropertyChanging("IdAnagraficaPadre");
					mIdAnagraficaPadre = value;
					RaiseNotifyPropertyChanged("IdAnagraficaPadre");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public DateTime DataDocumentoPadre {
			get { return mDataDocumentoPadre; }
			set {
				if (mDataDocumentoPadre != value) {
					RaiseNotifyPropertyChanging("DataDocumentoPadre");
					mDataDocumentoPadre = value;
					RaiseNotifyPropertyChanged("DataDocumentoPadre");
				}
			}
		}
		/// <summary>
		/// StringLen(20) only declares a maximum length. This setter neither trims nor rejects, so
		/// a 25-character string is stored whole and notified; any length check happens wherever
		/// the attribute is read.
		/// </summary>
		[DataMember]
		[StringLen(20)]
		[DataParameter()]
		public string NumeroDocumento {
			get { return mNumeroDocumento; }
			set {
				if (mNumeroDocumento != value) {
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int IdDocumento {
			get { return mIdDocumento; }
			set {
				if (mIdDocumento != value) {
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int Controparte {
			get { return mControparte; }
			set {
				if (mControparte != value) {
					RaiseNotifyPropertyChanging("Controparte");
					mControparte = value;
					RaiseNotifyPropertyChanged("Controparte");
				}
			}
		}
		/// <summary>
		/// This property carries Column(Name="IdVettore") in place of the DataParameter marker its
		/// neighbours use. Its setter follows the same compare, notify, store, notify pattern.
		/// </summary>
		[DataMember]
		[Column(Name="IdVettore")]
		public int IdVettore {
			get { return mIdVettore; }
			set {
				if (mIdVettore != value) {
					RaiseNotifyPropertyChanging("IdVettore");
					mIdVettore = value;
					RaiseNotifyPropertyChanged("IdVettore");
				}
			}
		}
		/// <summary>
		/// PosizioneNote is an enum and follows the same rules as Source: any underlying value is
		/// accepted and only a different integer raises notifications.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public TipoPosizioneNote PosizioneNote {
			get { return mPosizioneNote; }
			set {
				if (mPosizioneNote != value) {
					RaiseNotifyPropertyChanging("PosizioneNote");
					mPosizioneNote = value;
					RaiseNotifyPropertyChanged("PosizioneNote");
				}
			}
		}
		[DataMember]
		[StringLen(50)]
		[DataParameter()]
		public string Articolo {
			get { return mArticolo; }
			set {
				if (mArticolo != value) {
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public decimal QuantitaDaImportare {
			get { return mQuantitaDaImportare; }
			set {
				if (mQuantitaDaImportare != value) {
					RaiseNotifyPropertyChanging("QuantitaDaImportare");
					mQuantitaDaImportare = value;
					RaiseNotifyPropertyChanged("QuantitaDaImportare");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool InviaQuantitaRichiesta {
			get { return mInviaQuantitaRichiesta; }
			set {
				if (mInviaQuantitaRichiesta != value) {
					RaiseNotifyPropertyChanging("InviaQuantitaRichiesta");
					mInviaQuantitaRichiesta = value;
					RaiseNotifyPropertyChanged("InviaQuantitaRichiesta");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool SoloRigheDaEvadere {
			get { return mSoloRigheDaEvadere; }
			set {
				if (mSoloRigheDaEvadere != value) {
					RaiseNotifyPropertyChanging("SoloRigheDaEvadere");
					mSoloRigheDaEvadere = value;
					RaiseNotifyPropertyChanged("SoloRigheDaEvadere");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ConsideraNote {
			get { return mConsideraNote; }
			set {
				if (mConsideraNote != value) {
					RaiseNotifyPropertyChanging("ConsideraNote");
					mConsideraNote = value;
					RaiseNotifyPropertyChanged("ConsideraNote");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool NonImportareCausaleDepositoRiga {
			get { return mNonImportareCausaleDepositoRiga; }
			set {
				if (mNonImportareCausaleDepositoRiga != value) {
					RaiseNotifyPropertyChanging("NonImportareCausaleDepositoRiga");
					mNonImportareCausaleDepositoRiga = value;
					RaiseNotifyPropertyChanged("NonImportareCausaleDepositoRiga");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ControlloIntegrita {
			get { return mControlloIntegrita; }
			set {
				if (mControlloIntegrita != value) {
					RaiseNotifyPropertyChanging("ControlloIntegrita");
					mControlloIntegrita = value;
					RaiseNotifyPropertyChanged("ControlloIntegrita");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool AggiornaSoloRighe {
			get { return mAggiornaSoloRighe; }
			set {
				if (mAggiornaSoloRighe != value) {
					RaiseNotifyPropertyChanging("AggiornaSoloRighe");
					mAggiornaSoloRighe = value;
					RaiseNotifyPropertyChanged("AggiornaSoloRighe");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool OrdinaPerDocumento {
			get { return mOrdinaPerDocumento; }
			set {
				if (mOrdinaPerDocumento != value) {
					RaiseNotifyPropertyChanging("OrdinaPerDocumento");
					mOrdinaPerDocumento = value;
					RaiseNotifyPropertyChanged("OrdinaPerDocumento");
				}
			}
		}
		/// <summary>
		/// Divisa declares a maximum of 4 characters through StringLen. As with the other string
		/// properties, this setter does not enforce it.
		/// </summary>
		[DataMember]
		[StringLen(4)]
		[DataParameter()]
		public string Divisa {
			get { return mDivisa; }
			set {
				if (mDivisa != value) {
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Numerazione {
			get { return mNumerazione; }
			set {
				if (mNumerazione != value) {
					RaiseNotifyPropertyChanging("Numerazione");
					mNumerazione = value;
					RaiseNotifyPropertyChanged("Numerazione");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CondizionePagamentoFiltro {
			get { return mCondizionePagamentoFiltro; }
			set {
				if (mCondizionePagamentoFiltro != value) {
					RaiseNotifyPropertyChanging("CondizionePagamentoFiltro");
					mCondizionePagamentoFiltro = value;
					RaiseNotifyPropertyChanged("CondizionePagamentoFiltro");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CondizionePagamento {
			get { return mCondizionePagamento; }
			set {
				if (mCondizionePagamento != value) {
					RaiseNotifyPropertyChanging("CondizionePagamento");
					mCondizionePagamento = value;
					RaiseNotifyPropertyChanged("CondizionePagamento");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public short StatoOrdine {
			get { return mStatoOrdine; }
			set {
				if (mStatoOrdine != value) {
					RaiseNotifyPropertyChanging("StatoOrdine");
					mStatoOrdine = value;
					RaiseNotifyPropertyChanged("StatoOrdine");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string TipologieFatturazione {
			get { return mTipologieFatturazione; }
			set {
				if (mTipologieFatturazione != value) {
					RaiseNotifyPropertyChanging("TipologieFatturazione");
					mTipologieFatturazione = value;
					RaiseNotifyPropertyChanged("TipologieFatturazione");
				}
			}
		}
		/// <summary>
		/// IdIndirizzoSpedizioneMerce, IndirizzoSpedizioneSpecifico, Cap, Citta, Provincia and
		/// IndirizzoMerce are independent fields. Changing one leaves the others untouched, so no
		/// notification fires for the ones not assigned.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public int IdIndirizzoSpedizioneMerce {
			get { return mIdIndirizzoSpedizioneMerce; }
			set {
				if (mIdIndirizzoSpedizioneMerce != value) {
					RaiseNotifyPropertyChanging("IdIndirizzoSpedizioneMerce");
					mIdIndirizzoSpedizioneMerce = value;
					RaiseNotifyPropertyChanged("IdIndirizzoSpedizioneMerce");
				}
			}
		}
		[DataMember]
		[StringLen(60)]
		[DataParameter()]
		public string IndirizzoSpedizioneSpecifico {
			get { return mIndirizzoSpedizioneSpecifico; }
			set {
				if (mIndirizzoSpedizioneSpecifico != value) {
					RaiseNotifyPropertyChanging("IndirizzoSpedizioneSpecifico");
					mIndirizzoSpedizioneSpecifico = value;
					RaiseNotifyPropertyChanged("IndirizzoSpedizioneSpecifico");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Cap {
			get { return mCap; }
			set {
				if (mCap != value) {
					RaiseNotifyPropertyChanging("Cap");
					mCap = value;
					RaiseNotifyPropertyChanged("Cap");
				}
			}
		}
		[DataMember]
		[StringLen(60)]
		[DataParameter()]
		public string Citta {
			get { return mCitta; }
			set {
				if (mCitta != value) {
					RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					RaiseNotifyPropertyChanged("Citta");
				}
			}
		}
		[DataMember]
		[StringLen(3)]
		[DataParameter()]
		public string Provincia {
			get { return mProvincia; }
			set {
				if (mProvincia != value) {
					RaiseNotifyPropertyChanging("Provincia");
					mProvincia = value;
					RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CodiceProprieta {
			get { return mCodiceProprieta; }
			set {
				if (mCodiceProprieta != value) {
					RaiseNotifyPropertyChanging("CodiceProprieta");
					mCodiceProprieta = value;
					RaiseNotifyPropertyChanged("CodiceProprieta");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public TipologiaDocumento TipoDocumento {
			get { return mTipoDocumento; }
			set {
				if (mTipoDocumento != value) {
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		/// <summary>
		/// Fixing accepts any decimal, including zero and negative values. Because it is kept apart
		/// from CambioDocumentoEDI and Divisa, none of these updates another.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public decimal Fixing {
			get { return mFixing; }
			set {
				if (mFixing != value) {
					RaiseNotifyPropertyChanging("Fixing");
					mFixing = value;
					RaiseNotifyPropertyChanged("Fixing");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ResoTerzista {
			get { return mResoTerzista; }
			set {
				if (mResoTerzista != value) {
					RaiseNotifyPropertyChanging("ResoTerzista");
					mResoTerzista = value;
					RaiseNotifyPropertyChanged("ResoTerzista");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Area {
			get { return mArea; }
			set {
				if (mArea != value) {
					RaiseNotifyPropertyChanging("Area");
					mArea = value;
					RaiseNotifyPropertyChanged("Area");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool Intra {
			get { return mIntra; }
			set {
				if (mIntra != value) {
					RaiseNotifyPropertyChanging("Intra");
					mIntra = value;
					RaiseNotifyPropertyChanged("Intra");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CausaleIntra {
			get { return mCausaleIntra; }
			set {
				if (mCausaleIntra != value) {
					RaiseNotifyPropertyChanging("CausaleIntra");
					mCausaleIntra = value;
					RaiseNotifyPropertyChanged("CausaleIntra");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int BancaCliFor {
			get { return mBancaCliFor; }
			set {
				if (mBancaCliFor != value) {
					RaiseNotifyPropertyChanging("BancaCliFor");
					mBancaCliFor = value;
					RaiseNotifyPropertyChanged("BancaCliFor");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int BancaDitta {
			get { return mBancaDitta; }
			set {
				if (mBancaDitta != value) {
					RaiseNotifyPropertyChanging("BancaDitta");
					mBancaDitta = value;
					RaiseNotifyPropertyChanged("BancaDitta");
				}
			}
		}
		/// <summary>
		/// Partita declares 26 characters, the longest limit among the short codes here. It is
		/// still only declared, not checked, in this setter.
		/// </summary>
		[DataMember]
		[StringLen(26)]
		[DataParameter()]
		public string Partita {
			get { return mPartita; }
			set {
				if (mPartita != value) {
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int Agente {
			get { return mAgente; }
			set {
				if (mAgente != value) {
					RaiseNotifyPropertyChanging("Agente");
					mAgente = value;
					RaiseNotifyPropertyChanged("Agente");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool SoggettoDichiarazioneIntento {
			get { return mSoggettoDichiarazioneIntento; }
			set {
				if (mSoggettoDichiarazioneIntento != value) {
					RaiseNotifyPropertyChanging("SoggettoDichiarazioneIntento");
					mSoggettoDichiarazioneIntento = value;
					RaiseNotifyPropertyChanged("SoggettoDichiarazioneIntento");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ScadenzeModificate {
			get { return mScadenzeModificate; }
			set {
				if (mScadenzeModificate != value) {
					RaiseNotifyPropertyChanging("ScadenzeModificate");
					mScadenzeModificate = value;
					RaiseNotifyPropertyChanged("ScadenzeModificate");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool InSospensione {
			get { return mInSospensione; }
			set {
				if (mInSospensione != value) {
					RaiseNotifyPropertyChanging("InSospensione");
					mInSospensione = value;
					RaiseNotifyPropertyChanged("InSospensione");
				}
			}
		}
		/// <summary>
		/// Deposito1 and CausaleMagazzino1 are plain strings, each limited by declaration to 10
		/// characters. They are set independently of CausaleRitiro and CausaleTrasporto.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Deposito1 {
			get { return mDeposito1; }
			set {
				if (mDeposito1 != value) {
					RaiseNotifyPropertyChanging("Deposito1");
					mDeposito1 = value;
					RaiseNotifyPropertyChanged("Deposito1");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CausaleMagazzino1 {
			get { return mCausaleMagazzino1; }
			set {
				if (mCausaleMagazzino1 != value) {
					RaiseNotifyPropertyChanging("CausaleMagazzino1");
					mCausaleMagazzino1 = value;
					RaiseNotifyPropertyChanged("CausaleMagazzino1");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public DateTime DataIva {
			get { return mDataIva; }
			set {
				if (mDataIva != value) {
					RaiseNotifyPropertyChanging("DataIva");
					mDataIva = value;
					RaiseNotifyPropertyChanged("DataIva");
				}
			}
		}
		/// <summary>
		/// TipoFamiglia and TipoFamigliaSource are separate values of TipoFamigliaDocumento. The
		/// class does not derive either from Source, Destination or TipoDocumento.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public TipoFamigliaDocumento TipoFamiglia {
			get { return mTipoFamiglia; }
			set {
				if (mTipoFamiglia != value) {
					RaiseNotifyPropertyChanging("TipoFamiglia");
					mTipoFamiglia = value;
					RaiseNotifyPropertyChanged("TipoFamiglia");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public TipoFamigliaDocumento TipoFamigliaSource {
			get { return mTipoFamigliaSource; }
			set {
				if (mTipoFamigliaSource != value) {
					RaiseNotifyPropertyChanging("TipoFamigliaSource");
					mTipoFamigliaSource = value;
					RaiseNotifyPropertyChanged("TipoFamigliaSource");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool SoloRighe {
			get { return mSoloRighe; }
			set {
				if (mSoloRighe != value) {
					RaiseNotifyPropertyChanging("SoloRighe");
					mSoloRighe = value;
					RaiseNotifyPropertyChanged("SoloRighe");
				}
			}
		}
		/// <summary>
		/// SoloRigheCombo is an int held next to the SoloRighe flag and the SoloRigheDaEvadere
		/// flag. None of the three setters touches the others, so they can disagree unless the
		/// caller keeps them aligned.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public int SoloRigheCombo {
			get { return mSoloRigheCombo; }
			set {
				if (mSoloRigheCombo != value) {
					RaiseNotifyPropertyChanging("SoloRigheCombo");
					mSoloRigheCombo = value;
					RaiseNotifyPropertyChanged("SoloRigheCombo");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ValoreUnitarioIvato {
			get { return mValoreUnitarioIvato; }
			set {
				if (mValoreUnitarioIvato != value) {
					RaiseNotifyPropertyChanging("ValoreUnitarioIvato");
					mValoreUnitarioIvato = value;
					RaiseNotifyPropertyChanged("ValoreUnitarioIvato");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool SoloOfferteValide {
			get { return mSoloOfferteValide; }
			set {
				if (mSoloOfferteValide != value) {
					RaiseNotifyPropertyChanging("SoloOfferteValide");
					mSoloOfferteValide = value;
					RaiseNotifyPropertyChanged("SoloOfferteValide");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool CalcoliSuImponibile {
			get { return mCalcoliSuImponibile; }
			set {
				if (mCalcoliSuImponibile != value) {
					RaiseNotifyPropertyChanging("CalcoliSuImponibile");
					mCalcoliSuImponibile = value;
					RaiseNotifyPropertyChanged("CalcoliSuImponibile");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool AddebitaBolli {
			get { return mAddebitaBolli; }
			set {
				if (mAddebitaBolli != value) {
					RaiseNotifyPropertyChanging("AddebitaBolli");
					mAddebitaBolli = value;
					RaiseNotifyPropertyChanged("AddebitaBolli");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool AddebitaSpeseIncasso {
			get { return mAddebitaSpeseIncasso; }
			set {
				if (mAddebitaSpeseIncasso != value) {
					RaiseNotifyPropertyChanging("AddebitaSpeseIncasso");
					mAddebitaSpeseIncasso = value;
					RaiseNotifyPropertyChanged("AddebitaSpeseIncasso");
				}
			}
		}
		/// <summary>
		/// SpeseBolli and SpeseIncasso are stored whatever AddebitaBolli and AddebitaSpeseIncasso
		/// say. Clearing a flag does not reset the matching amount.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public decimal SpeseBolli {
			get { return mSpeseBolli; }
			set {
				if (mSpeseBolli != value) {
					RaiseNotifyPropertyChanging("SpeseBolli");
					mSpeseBolli = value;
					RaiseNotifyPropertyChanged("SpeseBolli");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public decimal SpeseIncasso {
			get { return mSpeseIncasso; }
			set {
				if (mSpeseIncasso != value) {
					RaiseNotifyPropertyChanging("SpeseIncasso");
					mSpeseIncasso = value;
					RaiseNotifyPropertyChanged("SpeseIncasso");
				}
			}
		}
		/// <summary>
		/// Sconto and Maggiorazione accept any decimal, negative included, and neither affects the
		/// other.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public decimal Sconto {
			get { return mSconto; }
			set {
				if (mSconto != value) {
					RaiseNotifyPropertyChanging("Sconto");
					mSconto = value;
					RaiseNotifyPropertyChanged("Sconto");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public decimal Maggiorazione {
			get { return mMaggiorazione; }
			set {
				if (mMaggiorazione != value) {
					RaiseNotifyPropertyChanging("Maggiorazione");
					mMaggiorazione = value;
					RaiseNotifyPropertyChanged("Maggiorazione");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public short IndirizzoFattura {
			get { return mIndirizzoFattura; }
			set {
				if (mIndirizzoFattura != value) {
					RaiseNotifyPropertyChanging("IndirizzoFattura");
					mIndirizzoFattura = value;
					RaiseNotifyPropertyChanged("IndirizzoFattura");
				}
			}
		}
		[DataMember]
		[StringLen(40)]
		[DataParameter()]
		public string Aspetto {
			get { return mAspetto; }
			set {
				if (mAspetto != value) {
					RaiseNotifyPropertyChanging("Aspetto");
					mAspetto = value;
					RaiseNotifyPropertyChanged("Aspetto");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CausaleTrasporto {
			get { return mCausaleTrasporto; }
			set {
				if (mCausaleTrasporto != value) {
					RaiseNotifyPropertyChanging("CausaleTrasporto");
					mCausaleTrasporto = value;
					RaiseNotifyPropertyChanged("CausaleTrasporto");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Porto {
			get { return mPorto; }
			set {
				if (mPorto != value) {
					RaiseNotifyPropertyChanging("Porto");
					mPorto = value;
					RaiseNotifyPropertyChanged("Porto");
				}
			}
		}
		/// <summary>
		/// Vettore1, Vettore2 and Vettore3 are stored apart from IdVettore. Assigning one of them
		/// does not change IdVettore or raise its notification.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public int Vettore1 {
			get { return mVettore1; }
			set {
				if (mVettore1 != value) {
					RaiseNotifyPropertyChanging("Vettore1");
					mVettore1 = value;
					RaiseNotifyPropertyChanged("Vettore1");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int Vettore2 {
			get { return mVettore2; }
			set {
				if (mVettore2 != value) {
					RaiseNotifyPropertyChanging("Vettore2");
					mVettore2 = value;
					RaiseNotifyPropertyChanged("Vettore2");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int Vettore3 {
			get { return mVettore3; }
			set {
				if (mVettore3 != value) {
					RaiseNotifyPropertyChanging("Vettore3");
					mVettore3 = value;
					RaiseNotifyPropertyChanged("Vettore3");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public short IndirizzoMerce {
			get { return mIndirizzoMerce; }
			set {
				if (mIndirizzoMerce != value) {
					RaiseNotifyPropertyChanging("IndirizzoMerce");
					mIndirizzoMerce = value;
					RaiseNotifyPropertyChanged("IndirizzoMerce");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Trasporto {
			get { return mTrasporto; }
			set {
				if (mTrasporto != value) {
					RaiseNotifyPropertyChanging("Trasporto");
					mTrasporto = value;
					RaiseNotifyPropertyChanged("Trasporto");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public string SezionaleIva {
			get { return mSezionaleIva; }
			set {
				if (mSezionaleIva != value) {
					RaiseNotifyPropertyChanging("SezionaleIva");
					mSezionaleIva = value;
					RaiseNotifyPropertyChanged("SezionaleIva");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool AccontoInCassa {
			get { return mAccontoInCassa; }
			set {
				if (mAccontoInCassa != value) {
					RaiseNotifyPropertyChanging("AccontoInCassa");
					mAccontoInCassa = value;
					RaiseNotifyPropertyChanged("AccontoInCassa");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool ReverseCharge {
			get { return mReverseCharge; }
			set {
				if (mReverseCharge != value) {
					RaiseNotifyPropertyChanging("ReverseCharge");
					mReverseCharge = value;
					RaiseNotifyPropertyChanged("ReverseCharge");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public bool UltimoFornitore {
			get { return mUltimoFornitore; }
			set {
				if (mUltimoFornitore != value) {
					RaiseNotifyPropertyChanging("UltimoFornitore");
					mUltimoFornitore = value;
					RaiseNotifyPropertyChanged("UltimoFornitore");
				}
			}
		}
		/// <summary>
		/// The IsFornitorePreferenziale flag and the FornitorePreferenziale number are not coupled.
		/// Setting the flag false leaves the number as it was.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public bool IsFornitorePreferenziale {
			get { return mIsFornitorePreferenziale; }
			set {
				if (mIsFornitorePreferenziale != value) {
					RaiseNotifyPropertyChanging("IsFornitorePreferenziale");
					mIsFornitorePreferenziale = value;
					RaiseNotifyPropertyChanged("IsFornitorePreferenziale");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public int FornitorePreferenziale {
			get { return mFornitorePreferenziale; }
			set {
				if (mFornitorePreferenziale != value) {
					RaiseNotifyPropertyChanging("FornitorePreferenziale");
					mFornitorePreferenziale = value;
					RaiseNotifyPropertyChanged("FornitorePreferenziale");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public TipoFornitore TipoFornitore {
			get { return mTipoFornitore; }
			set {
				if (mTipoFornitore != value) {
					RaiseNotifyPropertyChanging("TipoFornitore");
					mTipoFornitore = value;
					RaiseNotifyPropertyChanged("TipoFornitore");
				}
			}
		}
		/// <summary>
		/// ControparteDestination is independent of Controparte; both start at 0 and are set
		/// separately.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public int ControparteDestination {
			get { return mControparteDestination; }
			set {
				if (mControparteDestination != value) {
					RaiseNotifyPropertyChanging("ControparteDestination");
					mControparteDestination = value;
					RaiseNotifyPropertyChanged("ControparteDestination");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CodiceCIG {
			get { return mCodiceCIG; }
			set {
				if (mCodiceCIG != value) {
					RaiseNotifyPropertyChanging("CodiceCIG");
					mCodiceCIG = value;
					RaiseNotifyPropertyChanged("CodiceCIG");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string CodiceCUP {
			get { return mCodiceCUP; }
			set {
				if (mCodiceCUP != value) {
					RaiseNotifyPropertyChanging("CodiceCUP");
					mCodiceCUP = value;
					RaiseNotifyPropertyChanged("CodiceCUP");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Categoria {
			get { return mCategoria; }
			set {
				if (mCategoria != value) {
					RaiseNotifyPropertyChanging("Categoria");
					mCategoria = value;
					RaiseNotifyPropertyChanged("Categoria");
				}
			}
		}
		[DataMember]
		[StringLen(10)]
		[DataParameter()]
		public string Reparto {
			get { return mReparto; }
			set {
				if (mReparto != value) {
					RaiseNotifyPropertyChanging("Reparto");
					mReparto = value;
					RaiseNotifyPropertyChanged("Reparto");
				}
			}
		}
		/// <summary>
		/// Commessa and Sottocommessa carry no StringLen, so no maximum length is declared for
		/// them, unlike most code strings above.
		/// </summary>
		[DataMember]
		[DataParameter()]
		public string Commessa {
			get { return mCommessa; }
			set {
				if (mCommessa != value) {
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
		[DataMember]
		[DataParameter()]
		public string Sottocommessa {
			get { return mSottocommessa; }
			set {
				if (mSottocommessa != value) {
					RaiseNotifyPropertyChanging("Sottocommessa");
					mSottocommessa = value;
					RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}
		/// <summary>
		/// This property has DataMember but no DataParameter. The != check uses the equality
		/// defined by TempTable1N, which is reference equality unless the type overloads it.
		/// Assigning the same instance raises nothing; a different instance raises both
		/// notifications.
		/// </summary>
		[DataMember]
		public TempTable1N TesteRighe {
			get { return mTesteRighe; }
			set {
				if (mTesteRighe != value) {
					RaiseNotifyPropertyChanging("TesteRighe");
					mTesteRighe = value;
					RaiseNotifyPropertyChanged("TesteRighe");
				}
			}
		}
		/// <summary>
		/// Righe follows the same rules as TesteRighe. Its value is a TempTable, the same type as
		/// RighePregresso below, yet the two are stored and set independently.
		/// </summary>
		[DataMember]
		public TempTable Righe {
			get { return mRighe; }
			set {
				if (mRighe != value) {
					RaiseNotifyPropertyChanging("Righe");
					mRighe = value;
					RaiseNotifyPropertyChanged("Righe");
				}
			}
		}
		/// <summary>
		/// EscludiDaElenco and TestaImportata are serialized flags without the DataParameter
		/// marker. Otherwise they behave like the flags above.
		/// </summary>
		[DataMember]
		public bool EscludiDaElenco {
			get { return mEscludiDaElenco; }
			set {
				if (mEscludiDaElenco != value) {
					RaiseNotifyPropertyChanging("EscludiDaElenco");
					mEscludiDaElenco = value;
					RaiseNotifyPropertyChanged("EscludiDaElenco");
				}
			}
		}
		[DataMember]
		public bool TestaImportata {
			get { return mTestaImportata; }
			set {
				if (mTestaImportata != value) {
					RaiseNotifyPropertyChanging("TestaImportata");
					mTestaImportata = value;
					RaiseNotifyPropertyChanged("TestaImportata");
				}
			}
		}
		/// <summary>
		/// From here on the members are auto-properties. They are serialized, but their setters
		/// raise no changing or changed notification, so listeners bound to them are never told of
		/// a new value.
		/// </summary>
		[DataMember]
		public TempTable RighePregresso { get; set; }
		/// <summary>
		/// Both lists are null until assigned. Adding, removing or replacing items inside a list
		/// raises nothing here, and only reassigning the property replaces the reference.
		/// </summary>
		[DataMember]
		public List<RigaDocumentoFornitoreImportatore> RigheDocumentoList { get; set; }
		/// <summary>
		/// CambioDocumentoEDI starts null and is not linked to Divisa or Fixing, so setting it
		/// leaves those values as they are.
		/// </summary>
		[DataMember]
		public Cambio CambioDocumentoEDI { get; set; }
		[DataMember]
		public List<CampoTrasformazioneSorgenteFornitore> CampiTrasformazioneSorgenteList { get; set; }
		[DataMember]
		public bool Leads { get; set; }
		[DataMember]
		public bool NumerazioneDaImpostare { get; set; }
		/// <summary>
		/// TipoRegistro is an enum auto-property. It starts at 0 and, unlike the enum properties
		/// above, changes silently.
		/// </summary>
		[DataMember]
		public TipoRegistro TipoRegistro { get; set; }
		[DataMember]
		public bool ChiusuraAValore { get; set; }
		[DataMember]
		public bool RiassegnaLinkNote { get; set; }
		/// <summary>
		/// Adds no checks of its own and only forwards to the base, so any message placed in
		/// messageList comes from base validation. To add checks, keep the base call so its
		/// messages still appear before the new ones.
		/// </summary>
		protected override void OnIsValid(MessageList messageList) {
			base.OnIsValid(messageList);
		}

	}
}
