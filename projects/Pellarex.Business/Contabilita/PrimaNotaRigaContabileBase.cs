/*
 * Holds one accounting row of a journal entry: account, subject, currency and rate, debit and
 * credit amounts, analytic-accounting flags and asset data. Most properties raise a changing and a
 * changed notification only when the new value differs, and the auto-properties raise none. The
 * SetRigaContabile* methods fill the row from a RigaContabileResult in a fixed order:
 * chart-of-accounts data through SetDatiPianoDeiConti, then the subject, then
 * CompletaDatiMancantiRigaContabile, which reads both of these to derive the description, subject
 * and currency fields. SetCambioRiga and SetDatiCespite add exchange and asset data, and the
 * HasRighe* methods look for analytic rows that point back to this row's IdRiga.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Pellarex.Cespiti;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Serialized members use short names, R1 to R62, while Column attributes give storage names
	/// that can differ from the property name, for example CodiceConto stored as CodConto.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class PrimaNotaRigaContabileBase : AbstractUpdatableEntity
	{
		#region Membri privati
		/// <summary>
		/// Backing fields for the notifying properties; the auto-properties further down have no
		/// field here.
		/// </summary>
		private string mInfoContoPk;
		private int mIdPrimaNota;
		private int mIdRiga;
		private int mNumeroRiga;
		private TipoRigaPrimaNota mTipoRiga;
		private string mCodiceConto;
		private TipoAnagraficaOperativa mTipoAnagrafica;
		private int mIdAnagrafica;
		private string mCodiceDivisa;
		private decimal mFixing;
		private decimal mImportoDare;
		private decimal mImportoAvere;
		private decimal mImportoDareVB;
		private decimal mImportoAvereVB;
		private string mPartita;
		private string mCommento;
		private int mIdScadenza;
		private int mIdParcella;
		private string mCodiceCespite;
		private bool mEntePubblico;
		private bool mContoInfragruppo;
		private string mCodAzienda;
		private bool mSoggettoSplitPayment;
		private int mIdCliForSplitPayment;
		private bool mVerificata;
		private DatiCespitiResult mDatiCespiti;
		private string mDescrizione;
		private TipoRata mTipoScadenzaCollegata;
		private string mDescrizioneContoContabile;
		private InfoAnagrafica mInformazioniAnagrafica;
		private CaratteristicheConto mCaratteristicheConto;
		private string mCategoriaCespite;
		private string mCodiceCespiteTemporaneo;
		private bool mPercipiente;
		private bool mGeneraMovimentoAnaliticoCDC;
		private bool mGeneraMovimentoAnaliticoCom;
		private string mRagioneSociale;
		private bool mFiscalitaAgevolata;
		private int mIdFiscalitaAgevolata;
		private string mContoAnalitico;
		private string mCentroDiCosto;
		private string mSottocentroDiCosto;
		private string mDescrizioneContoAnalitico;
		private DateTime mDataBlocco;
		#endregion

		/// <summary>
		/// DatiCespiti starts non-null so that SetDatiCespite can write into it directly; it writes
		/// through DatiCespiti without creating it.
		/// </summary>
		public PrimaNotaRigaContabileBase()
		{
			DatiCespiti = new DatiCespitiResult();
		}

		#region Metodi per la destrutturazione dell'xml di epr1
		/// <summary>
		/// Each analytic flag is the AND of the account setting and the causale setting, so the
		/// account enabling cost-centre movements while causaleGeneraCDC is false gives false.
		/// pianoDeiConti must not be null.
		/// </summary>
		public void SetInfoAnalitica(PianoDeiConti pianoDeiConti, bool causaleGeneraCom, bool causaleGeneraCDC)
		{
			GeneraMovimentoAnaliticoCDC = pianoDeiConti.GeneraMovimentoAnaliticoCDC && causaleGeneraCDC;
			GeneraMovimentoAnaliticoCom = pianoDeiConti.GeneraMovimentoAnaliticoCom && causaleGeneraCom;
			CodModelloRiparto = pianoDeiConti.ModelloRiparto;
		}

		/// <summary>
		/// Copies the account's analytic flags unchanged with no causale filter;
		/// SetDatiPianoDeiConti uses this overload.
		/// </summary>
		public void SetInfoAnalitica(PianoDeiConti pianoDeiConti)
		{
			GeneraMovimentoAnaliticoCDC = pianoDeiConti.GeneraMovimentoAnaliticoCDC;
			GeneraMovimentoAnaliticoCom = pianoDeiConti.GeneraMovimentoAnaliticoCom;
			CodModelloRiparto = pianoDeiConti.ModelloRiparto;
		}

		/// <summary>
		/// A null infoRiga leaves the row untouched. Chart data goes in first because
		/// CompletaDatiMancantiRigaContabile reads DescrizioneContoContabile. A null InfoSoggetto
		/// keeps the subject already on the row. This path copies no account code or amounts.
		/// </summary>
		public void SetRigaContabileResult(RigaContabileResult infoRiga)
		{
			if (infoRiga != null)
			{
				if (infoRiga.PianoDeiContiEDI != null)
				{
					SetDatiPianoDeiConti(infoRiga);
				}

				if (infoRiga.InfoSoggetto != null)
				{
					InformazioniAnagrafica = infoRiga.InfoSoggetto;
				}

				// Replacing DatiCespiti drops any asset data loaded earlier and raises a
				// DatiCespiti change notification.
				DatiCespiti = new DatiCespitiResult();

				CompletaDatiMancantiRigaContabile(infoRiga);
			}
		}

		/// <summary>
		/// Same steps as SetRigaContabileResult, except that the existing DatiCespiti, and so any
		/// asset data already set, is kept.
		/// </summary>
		public void SetRigaContabileResultFromImportoIva(RigaContabileResult infoRiga)
		{
			if (infoRiga != null)
			{
				if (infoRiga.PianoDeiContiEDI != null)
				{
					SetDatiPianoDeiConti(infoRiga);
				}

				if (infoRiga.InfoSoggetto != null)
				{
					InformazioniAnagrafica = infoRiga.InfoSoggetto;
				}

				CompletaDatiMancantiRigaContabile(infoRiga);
			}
		}

		/// <summary>
		/// infoRiga has no null check here, so the caller must pass a non-null value. Unlike the
		/// other two loaders, this one also copies the account code, amounts, partita and comment.
		/// </summary>
		public void SetRigaContabileXlsResult(RigaContabileResult infoRiga)
		{
			if (infoRiga.PianoDeiContiEDI != null)
			{
				SetDatiPianoDeiConti(infoRiga);
			}

			if (infoRiga.InfoSoggetto != null)
			{
				InformazioniAnagrafica = infoRiga.InfoSoggetto;
			}
			// This account code can still be replaced in CompletaDatiMancantiRigaContabile: by the
			// subject's account when the subject is valid, or by an empty string when there is no
			// subject and no account description.
			CodiceConto = infoRiga.CodiceConto;
			// TipoAnagrafica changes only when a subject is supplied. It decides which branch
			// CompletaDatiMancantiRigaContabile takes.
			TipoAnagrafica = infoRiga.InfoSoggetto != null ? infoRiga.InfoSoggetto.TipoAnagrafica : TipoAnagrafica;
			ImportoDare = infoRiga.ImportoDare;
			ImportoAvere = infoRiga.ImportoAvere;
			ImportoDareVB = infoRiga.ImportoDareVB;
			ImportoAvereVB = infoRiga.ImportoAvereVB;
			Partita = infoRiga.Partita;
			Commento = infoRiga.Commento;

			DatiCespiti = new DatiCespitiResult();

			CompletaDatiMancantiRigaContabile(infoRiga);
		}
		/// <summary>
		///  fa il check se esistono record filtrati in entità RigaMovimentoAnaliticoComCollegatoEntity con LinkIdRigaPrimaNota = alla riga corrente
		/// </summary>
		/// <param name="movimentoAnaliticoCom"></param>
		/// <returns></returns>
		public bool HasRigheComCollegate(MovimentoAnaliticoCom movimentoAnaliticoCom)
		{
			// Righe must be non-null. An IdRiga of 0 would also match rows whose
			// LinkIdRigaPrimaNota is 0.
			return movimentoAnaliticoCom != null && movimentoAnaliticoCom.Righe.Count(r => r.LinkIdRigaPrimaNota == IdRiga) > 0;
		}
		/// <summary>
		/// fa il check se esistono record filtrati nell entità TestaMovimentoAnaliticoCdcCollegatoEntity con l idrigacontabile = alla riga corrente (parametro)
		/// </summary>
		/// <param name="movimentiAnaliticiCdc"></param>
		/// <returns></returns>
		public bool HasRigheCdcCollegate(ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCdc)
		{
			// Unlike the other two checks, this one looks at the header (Master) list and matches
			// on IdRigaContabile, not on the detail rows.
			return movimentiAnaliticiCdc != null && movimentiAnaliticiCdc.Master.Count(t => t.IdRigaContabile == IdRiga) > 0;
		}
		/// <summary>
		/// fa il check se esistono record filtrati in entità RigaMovimentoAnaliticoCdcCollegatoEntity con LinkIdRigaPrimaNota = alla riga corrente
		/// </summary>
		/// <param name="movimentoAnaliticoCdcDettagli"></param>
		/// <returns></returns>
		public bool HasRigheCdcDettagliCollegate(MovimentoAnaliticoCdc movimentoAnaliticoCdcDettagli)
		{
			// Same check as HasRigheComCollegate, applied to the cost-centre movement's detail
			// rows.
			return movimentoAnaliticoCdcDettagli != null && movimentoAnaliticoCdcDettagli.Righe.Count(r => r.LinkIdRigaPrimaNota == IdRiga) > 0;
		}

		/// <summary>
		/// infoRiga.PianoDeiContiEDI must be non-null; every caller in this class checks it first.
		/// Analytic flags come through the one-argument SetInfoAnalitica, so no causale filter is
		/// applied here.
		/// </summary>
		public void SetDatiPianoDeiConti(RigaContabileResult infoRiga)
		{
			DescrizioneContoContabile = infoRiga.PianoDeiContiEDI.Descrizione;
			CaratteristicheConto = infoRiga.PianoDeiContiEDI.CaratteristicheConto;
			CategoriaCespite = infoRiga.PianoDeiContiEDI.CategoriaCespite;
			GeneraRateiRisconti = infoRiga.PianoDeiContiEDI.GeneraRateiRisconti;
			NumeroGiorniRateiRisconti = infoRiga.PianoDeiContiEDI.NumeroGiorniRateiRisconti;
			SetInfoAnalitica(infoRiga.PianoDeiContiEDI);
			SezioneBilancio = infoRiga.PianoDeiContiEDI.SezioneBilancio;
			GeneraScadenze = infoRiga.PianoDeiContiEDI.GeneraScadenze;
			// Any account type other than TipoConto.Normale marks the row as NotSottoconto.
			NotSottoconto = infoRiga.PianoDeiContiEDI.TipoContoContabile != TipoConto.Normale;
			DataBlocco = infoRiga.PianoDeiContiEDI.DataBlocco;
			// The account's currency goes into DivisaContoContabile even when empty. CodiceDivisa
			// takes it later only if it is non-empty and the row has no subject type.
			DivisaContoContabile = infoRiga.PianoDeiContiEDI.CodDivisa;
		}
		#endregion

		/// <summary>
		/// The Cambio is stored even when null. In that case CodiceDivisa and Fixing keep their
		/// previous values.
		/// </summary>
		public void SetCambioRiga(Cambio cambio)
		{
			CambioEDI = cambio;
			if (CambioEDI != null)
			{
				CodiceDivisa = CambioEDI.ValutaDocumento.Divisa;
				Fixing = CambioEDI.Fixing;
			}
		}

		/// <summary>
		/// Picks one of four branches. With no subject type, the account description is used and
		/// IdAnagrafica is cleared. With a valid subject whose id is not zero, the subject's data
		/// is copied. With a subject type but no usable subject and no account description, the
		/// fields are emptied. Otherwise only the account description is used. For example, a
		/// non-Nessuna type with InformazioniAnagrafica null and an empty DescrizioneContoContabile
		/// ends with Descrizione, RagioneSociale and CodiceConto empty and IdAnagrafica 0.
		/// </summary>
		private void CompletaDatiMancantiRigaContabile(RigaContabileResult infoRiga)
		{
			if (TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
			{
				Descrizione = DescrizioneContoContabile;
				IdAnagrafica = 0;
				if (infoRiga.PianoDeiContiEDI != null)
				{
					ContoInfragruppo = infoRiga.PianoDeiContiEDI.Infragruppo;
					// Here the account's currency overrides any currency already set, but only
					// when the account has one. In the subject branch the precedence is reversed.
					if (!String.IsNullOrEmpty(infoRiga.PianoDeiContiEDI.CodDivisa))
					{
						CodiceDivisa = infoRiga.PianoDeiContiEDI.CodDivisa;
					}
				}
			}
			else if (InformazioniAnagrafica != null && InformazioniAnagrafica.IsValid && InformazioniAnagrafica.IdAnagrafica != 0)
			{
				// Both Descrizione and RagioneSociale take the subject's name, and the account
				// code is replaced by the subject's own account.
				Descrizione = InformazioniAnagrafica.RagioneSociale;
				RagioneSociale = InformazioniAnagrafica.RagioneSociale;
				CodiceConto = InformazioniAnagrafica.Conto;
				IdAnagrafica = InformazioniAnagrafica.IdAnagrafica;
				Percipiente = InformazioniAnagrafica.Percipiente;
				FiscalitaAgevolata = InformazioniAnagrafica.FiscalitaAgevolata;
				ContoInfragruppo = InformazioniAnagrafica.SoggettoInfragruppo;
				// A currency already on the row, for example from SetCambioRiga, wins over the
				// subject's currency.
				if (String.IsNullOrEmpty(CodiceDivisa))
				{
					CodiceDivisa = InformazioniAnagrafica.Divisa;
				}
				CodAzienda = InformazioniAnagrafica.CodAzienda;
			}
			else if (String.IsNullOrEmpty(DescrizioneContoContabile))
			{
				Descrizione = String.Empty;
				RagioneSociale = String.Empty;
				CodiceConto = String.Empty;
				IdAnagrafica = 0;
			}
			else
			{
				Descrizione = DescrizioneContoContabile;
			}
			// Applied after every branch, so these two flags always reflect the latest infoRiga.
			EntePubblico = infoRiga.EntePubblico;
			SoggettoSplitPayment = infoRiga.SoggettoSplitPayment;
		}

		#region Membri pubblici
		/// <summary>
		/// Every notifying setter follows the same steps: compare, raise changing, assign, raise
		/// changed. Assigning an equal value raises nothing.
		/// </summary>
		[DataMember(Name = "R1")]
		[Column("InfoContoPk")]
		public string InfoContoPk
		{
			get { return mInfoContoPk; }
			set
			{
				if (mInfoContoPk != value)
				{
					RaiseNotifyPropertyChanging("InfoContoPk");
					mInfoContoPk = value;
					RaiseNotifyPropertyChanged("InfoContoPk");
				}
			}
		}

		[NoTemplate]
		[DataMember(Name = "R2")]
		[Column(Name = "IdPrimaNota")]
		public int IdPrimaNota
		{
			get { return mIdPrimaNota; }
			set
			{
				if (mIdPrimaNota != value)
				{
					RaiseNotifyPropertyChanging("IdPrimaNota");
					mIdPrimaNota = value;
					RaiseNotifyPropertyChanged("IdPrimaNota");
				}
			}
		}

		[DataMember(Name = "R3")]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember(Name = "R4")]
		[Column(Name = "NumeroRiga")]
		public int NumeroRiga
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

		[DataMember(Name = "R5")]
		[Column(Name = "TipoRiga")]
		public TipoRigaPrimaNota TipoRiga
		{
			get { return mTipoRiga; }
			set
			{
				if (mTipoRiga != value)
				{
					RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		/// <summary>
		/// Also notifies InfoConto, because InfoConto reads and writes this same value.
		/// </summary>
		[DataMember(Name = "R6")]
		[Column(Name = "CodConto")]
		public string CodiceConto
		{
			get { return mCodiceConto; }
			set
			{
				if (mCodiceConto != value)
				{
					RaiseNotifyPropertyChanging("CodiceConto");
					RaiseNotifyPropertyChanging("InfoConto");
					mCodiceConto = value;
					RaiseNotifyPropertyChanged("CodiceConto");
					RaiseNotifyPropertyChanged("InfoConto");
				}
			}
		}

		/// <summary>
		/// An alias of CodiceConto with no DataMember or Column. It is neither serialized nor
		/// stored on its own.
		/// </summary>
		public string InfoConto
		{
			get { return CodiceConto; }
			set { CodiceConto = value; }
		}

		/// <summary>
		/// Compared with TipoAnagraficaOperativa.Nessuna in CompletaDatiMancantiRigaContabile to
		/// choose between account-based and subject-based completion.
		/// </summary>
		[DataMember(Name = "R7")]
		[Column(Name = "TipoCliFor")]
		public TipoAnagraficaOperativa TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		/// <summary>
		/// Reset to 0 whenever the row ends up without a usable subject.
		/// </summary>
		[DataMember(Name = "R8")]
		[Column(Name = "IdCliFor")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// Can come from SetCambioRiga, from the account's currency, or from the subject's
		/// currency. The order of those calls decides which source wins.
		/// </summary>
		[DataMember(Name = "R9")]
		[Column(Name = "CodDivisa")]
		public string CodiceDivisa
		{
			get { return mCodiceDivisa; }
			set
			{
				if (mCodiceDivisa != value)
				{
					RaiseNotifyPropertyChanging("CodiceDivisa");
					mCodiceDivisa = value;
					RaiseNotifyPropertyChanged("CodiceDivisa");
				}
			}
		}

		/// <summary>
		/// Filled from the Cambio in SetCambioRiga.
		/// </summary>
		[DataMember(Name = "R10")]
		[Column(Name = "Fixing")]
		public decimal Fixing
		{
			get { return mFixing; }
			set
			{
				if (mFixing != value)
				{
					RaiseNotifyPropertyChanging("Fixing");
					mFixing = value;
					RaiseNotifyPropertyChanged("Fixing");
				}
			}
		}

		/// <summary>
		/// Of the loaders, only SetRigaContabileXlsResult copies the four amount fields from
		/// infoRiga.
		/// </summary>
		[DataMember(Name = "R11")]
		[Column(Name = "ImportoDare")]
		public decimal ImportoDare
		{
			get { return mImportoDare; }
			set
			{
				if (mImportoDare != value)
				{
					RaiseNotifyPropertyChanging("ImportoDare");
					mImportoDare = value;
					RaiseNotifyPropertyChanged("ImportoDare");
				}
			}
		}

		[DataMember(Name = "R12")]
		[Column(Name = "ImportoAvere")]
		public decimal ImportoAvere
		{
			get { return mImportoAvere; }
			set
			{
				if (mImportoAvere != value)
				{
					RaiseNotifyPropertyChanging("ImportoAvere");
					mImportoAvere = value;
					RaiseNotifyPropertyChanged("ImportoAvere");
				}
			}
		}

		[DataMember(Name = "R13")]
		[Column(Name = "ImportoDareVB")]
		public decimal ImportoDareVB
		{
			get { return mImportoDareVB; }
			set
			{
				if (mImportoDareVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoDareVB");
					mImportoDareVB = value;
					RaiseNotifyPropertyChanged("ImportoDareVB");
				}
			}
		}

		[DataMember(Name = "R14")]
		[Column(Name = "ImportoAvereVB")]
		public decimal ImportoAvereVB
		{
			get { return mImportoAvereVB; }
			set
			{
				if (mImportoAvereVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoAvereVB");
					mImportoAvereVB = value;
					RaiseNotifyPropertyChanged("ImportoAvereVB");
				}
			}
		}

		[DataMember(Name = "R15")]
		[Column(Name = "Partita")]
		public string Partita
		{
			get { return mPartita; }
			set
			{
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		[DataMember(Name = "R16")]
		[Column(Name = "Commento")]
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

		[DataMember(Name = "R18")]
		[Column(Name = "IdScadenza")]
		public int IdScadenza
		{
			get { return mIdScadenza; }
			set
			{
				if (mIdScadenza != value)
				{
					RaiseNotifyPropertyChanging("IdScadenza");
					mIdScadenza = value;
					RaiseNotifyPropertyChanged("IdScadenza");
				}
			}
		}

		[DataMember(Name = "R19")]
		[Column(Name = "IdParcella")]
		public int IdParcella
		{
			get { return mIdParcella; }
			set
			{
				if (mIdParcella != value)
				{
					RaiseNotifyPropertyChanging("IdParcella");
					mIdParcella = value;
					RaiseNotifyPropertyChanged("IdParcella");
				}
			}
		}

		[DataMember(Name = "R33")]
		[Column(Name = "CodCespite")]
		[NoTemplate]
		public string CodiceCespite
		{
			get { return mCodiceCespite; }
			set
			{
				if (mCodiceCespite != value)
				{
					RaiseNotifyPropertyChanging("CodiceCespite");
					mCodiceCespite = value;
					RaiseNotifyPropertyChanged("CodiceCespite");
				}
			}
		}

		/// <summary>
		/// Overwritten from infoRiga on every call to CompletaDatiMancantiRigaContabile.
		/// </summary>
		[DataMember(Name = "R41")]
		[Column(Name = "EntePubblico")]
		[NoTemplate]
		public bool EntePubblico
		{
			get { return mEntePubblico; }
			set
			{
				if (mEntePubblico != value)
				{
					RaiseNotifyPropertyChanging("EntePubblico");
					mEntePubblico = value;
					RaiseNotifyPropertyChanged("EntePubblico");
				}
			}
		}

		/// <summary>
		/// Notifications use the name Infragruppo, the column name, not ContoInfragruppo, so a
		/// listener filtering on the property name will not match them.
		/// </summary>
		[DataMember(Name = "R47")]
		[Column(Name = "Infragruppo")]
		[NoTemplate]
		public bool ContoInfragruppo
		{
			get { return mContoInfragruppo; }
			set
			{
				if (mContoInfragruppo != value)
				{
					RaiseNotifyPropertyChanging("Infragruppo");
					mContoInfragruppo = value;
					RaiseNotifyPropertyChanged("Infragruppo");
				}
			}
		}

		[DataMember(Name = "R51")]
		[Column(Name = "CodAzienda")]
		public string CodAzienda
		{
			get { return mCodAzienda; }
			set
			{
				if (mCodAzienda != value)
				{
					RaiseNotifyPropertyChanging("CodAzienda");
					mCodAzienda = value;
					RaiseNotifyPropertyChanged("CodAzienda");
				}
			}
		}

		[DataMember(Name = "R50")]
		[Column(Name = "SoggettoSplitPayment")]
		[NoTemplate]
		public bool SoggettoSplitPayment
		{
			get { return mSoggettoSplitPayment; }
			set
			{
				if (mSoggettoSplitPayment != value)
				{
					RaiseNotifyPropertyChanging("SoggettoSplitPayment");
					mSoggettoSplitPayment = value;
					RaiseNotifyPropertyChanged("SoggettoSplitPayment");
				}
			}
		}

		/// <summary>
		/// DataMember without a Name, so this member is serialized under its property name instead
		/// of an R code.
		/// </summary>
		[DataMember]
		[Column(Name = "IdCliForSplitPayment")]
		public int IdCliForSplitPayment
		{
			get { return mIdCliForSplitPayment; }
			set
			{
				if (mIdCliForSplitPayment != value)
				{
					RaiseNotifyPropertyChanging("IdCliForSplitPayment");
					mIdCliForSplitPayment = value;
					RaiseNotifyPropertyChanged("IdCliForSplitPayment");
				}
			}
		}

		[DataMember(Name = "R61")]
		[Column(Name = "Verificata")]
		[NoTemplate]
		public bool Verificata
		{
			get { return mVerificata; }
			set
			{
				if (mVerificata != value)
				{
					RaiseNotifyPropertyChanging("Verificata");
					mVerificata = value;
					RaiseNotifyPropertyChanged("Verificata");
				}
			}
		}

		/// <summary>
		/// The equality check is by reference, so setting a new object with the same contents still
		/// raises notifications.
		/// </summary>
		[DataMember]
		public DatiCespitiResult DatiCespiti
		{
			get { return mDatiCespiti; }
			set
			{
				if (mDatiCespiti != value)
				{
					RaiseNotifyPropertyChanging("DatiCespiti");
					mDatiCespiti = value;
					RaiseNotifyPropertyChanged("DatiCespiti");
				}
			}
		}

		/// <summary>
		/// Chosen by CompletaDatiMancantiRigaContabile from either the subject's name or the
		/// account description.
		/// </summary>
		[DataMember(Name = "R27")]
		[Column(Name = "Descrizione")]
		public string Descrizione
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

		[DataMember(Name = "R28")]
		[Column(Name = "TipoScadenzaCollegata")]
		public TipoRata TipoScadenzaCollegata
		{
			get { return mTipoScadenzaCollegata; }
			set
			{
				if (mTipoScadenzaCollegata != value)
				{
					RaiseNotifyPropertyChanging("TipoScadenzaCollegata");
					mTipoScadenzaCollegata = value;
					RaiseNotifyPropertyChanged("TipoScadenzaCollegata");
				}
			}
		}

		/// <summary>
		/// Set from the chart of accounts. An empty value sends the subject-type path into the
		/// branch that clears the row's subject fields.
		/// </summary>
		[DataMember(Name = "R29")]
		[Column(Name = "DescrizioneContoContabile")]
		public string DescrizioneContoContabile
		{
			get { return mDescrizioneContoContabile; }
			set
			{
				if (mDescrizioneContoContabile != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneContoContabile");
					mDescrizioneContoContabile = value;
					RaiseNotifyPropertyChanged("DescrizioneContoContabile");
				}
			}
		}

		/// <summary>
		/// Serialized but has no Column attribute. The loaders replace it only when infoRiga
		/// carries a non-null subject.
		/// </summary>
		[DataMember(Name = "R30")]
		public InfoAnagrafica InformazioniAnagrafica
		{
			get { return mInformazioniAnagrafica; }
			set
			{
				if (mInformazioniAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("InformazioniAnagrafica");
					mInformazioniAnagrafica = value;
					RaiseNotifyPropertyChanged("InformazioniAnagrafica");
				}
			}
		}

		[DataMember(Name = "R31")]
		[Column(Name = "CaratteristicheConto")]
		public CaratteristicheConto CaratteristicheConto
		{
			get { return mCaratteristicheConto; }
			set
			{
				if (mCaratteristicheConto != value)
				{
					RaiseNotifyPropertyChanging("CaratteristicheConto");
					mCaratteristicheConto = value;
					RaiseNotifyPropertyChanged("CaratteristicheConto");
				}
			}
		}

		[DataMember(Name = "R32")]
		[Column(Name = "CategoriaCespite")]
		public string CategoriaCespite
		{
			get { return mCategoriaCespite; }
			set
			{
				if (mCategoriaCespite != value)
				{
					RaiseNotifyPropertyChanging("CategoriaCespite");
					mCategoriaCespite = value;
					RaiseNotifyPropertyChanged("CategoriaCespite");
				}
			}
		}

		/// <summary>
		/// Serialized with no Column attribute, unlike CodiceCespite.
		/// </summary>
		[DataMember(Name = "R34")]
		public string CodiceCespiteTemporaneo
		{
			get { return mCodiceCespiteTemporaneo; }
			set
			{
				if (mCodiceCespiteTemporaneo != value)
				{
					RaiseNotifyPropertyChanging("CodiceCespiteTemporaneo");
					mCodiceCespiteTemporaneo = value;
					RaiseNotifyPropertyChanged("CodiceCespiteTemporaneo");
				}
			}
		}

		[DataMember(Name = "R35")]
		[Column(Name = "Percipiente")]
		public bool Percipiente
		{
			get { return mPercipiente; }
			set
			{
				if (mPercipiente != value)
				{
					RaiseNotifyPropertyChanging("Percipiente");
					mPercipiente = value;
					RaiseNotifyPropertyChanged("Percipiente");
				}
			}
		}

		/// <summary>
		/// Set through SetInfoAnalitica, optionally combined with the causale's setting.
		/// </summary>
		[DataMember(Name = "R38")]
		[Column(Name = "GeneraMovCdc")]
		public bool GeneraMovimentoAnaliticoCDC
		{
			get { return mGeneraMovimentoAnaliticoCDC; }
			set
			{
				if (mGeneraMovimentoAnaliticoCDC != value)
				{
					RaiseNotifyPropertyChanging("GeneraMovimentoAnaliticoCDC");
					mGeneraMovimentoAnaliticoCDC = value;
					RaiseNotifyPropertyChanged("GeneraMovimentoAnaliticoCDC");
				}
			}
		}

		[DataMember(Name = "R42")]
		[Column(Name = "GeneraMovCom")]
		public bool GeneraMovimentoAnaliticoCom
		{
			get { return mGeneraMovimentoAnaliticoCom; }
			set
			{
				if (mGeneraMovimentoAnaliticoCom != value)
				{
					RaiseNotifyPropertyChanging("GeneraMovimentoAnaliticoCom");
					mGeneraMovimentoAnaliticoCom = value;
					RaiseNotifyPropertyChanged("GeneraMovimentoAnaliticoCom");
				}
			}
		}

		/// <summary>
		/// Auto-properties from here on raise no change notifications. Most are filled by
		/// SetDatiPianoDeiConti.
		/// </summary>
		[DataMember(Name = "R36")]
		[Column(Name = "GeneraRateiRisconti")]
		public bool GeneraRateiRisconti { get; set; }

		/// <summary>
		/// The setter is protected, so only this class and derived classes can set it, as
		/// SetDatiPianoDeiConti does.
		/// </summary>
		[DataMember(Name = "R37")]
		[Column(Name = "NrGiorniRateiRisconti")]
		public short NumeroGiorniRateiRisconti { get; protected set; }

		[DataMember(Name = "R39")]
		[Column(Name = "CodRipartoAna")]
		public string CodModelloRiparto { get; set; }

		[DataMember(Name = "R40")]
		[Column(Name = "SezioneBilancio")]
		public SezioneBilancio SezioneBilancio { get; set; }

		[DataMember(Name = "R43")]
		[Column(Name = "GeneraScadenze")]
		public bool GeneraScadenze { get; set; }

		[DataMember(Name = "R44")]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		[DataMember(Name = "R45")]
		[Column(Name = "FiscalitaAgevolata")]
		public bool FiscalitaAgevolata
		{
			get { return mFiscalitaAgevolata; }
			set
			{
				if (mFiscalitaAgevolata != value)
				{
					RaiseNotifyPropertyChanging("FiscalitaAgevolata");
					mFiscalitaAgevolata = value;
					RaiseNotifyPropertyChanged("FiscalitaAgevolata");
				}
			}
		}

		[DataMember(Name = "R46")]
		[Column(Name = "IdFiscalitaAgevolata")]
		public int IdFiscalitaAgevolata
		{
			get { return mIdFiscalitaAgevolata; }
			set
			{
				if (mIdFiscalitaAgevolata != value)
				{
					RaiseNotifyPropertyChanging("IdFiscalitaAgevolata");
					mIdFiscalitaAgevolata = value;
					RaiseNotifyPropertyChanged("IdFiscalitaAgevolata");
				}
			}
		}

		/// <summary>
		/// Assigned by SetCambioRiga, which also copies the currency and fixing out of it.
		/// </summary>
		[DataMember(Name = "R48")]
		public Cambio CambioEDI { get; set; }

		[DataMember(Name = "R49")]
		[Column(Name = "DivisaContoContabile")]
		public string DivisaContoContabile { get; set; }

		/// <summary>
		/// Derived in SetDatiPianoDeiConti from the account type, and not mapped to a column.
		/// </summary>
		[DataMember(Name = "R54")]
		public bool NotSottoconto { get; set; }

		/// <summary>
		/// Serialized analytic totals with no Column attribute. No code in this class sets them.
		/// </summary>
		[DataMember(Name = "R55")]
		public decimal TotaleAnaliticaRigaCom { get; set; }

		[DataMember(Name = "R56")]
		public decimal TotaleAnaliticaRigaCdc { get; set; }

		[DataMember(Name = "R57")]
		[Column(Name = "ContoAnalitico")]
		public string ContoAnalitico
		{
			get { return mContoAnalitico; }
			set
			{
				if (mContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("ContoAnalitico");
					mContoAnalitico = value;
					RaiseNotifyPropertyChanged("ContoAnalitico");
				}
			}
		}

		[DataMember(Name = "R58")]
		[Column(Name = "CentroDiCosto")]
		public string CentroDiCosto
		{
			get { return mCentroDiCosto; }
			set
			{
				if (mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		[DataMember(Name = "R59")]
		[Column(Name = "SottocentroDiCosto")]
		public string SottocentroDiCosto
		{
			get { return mSottocentroDiCosto; }
			set
			{
				if (mSottocentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("SottocentroDiCosto");
					mSottocentroDiCosto = value;
					RaiseNotifyPropertyChanged("SottocentroDiCosto");
				}
			}
		}

		[DataMember(Name = "R60")]
		[Column(Name = "DescrizioneContoAnalitico")]
		public string DescrizioneContoAnalitico
		{
			get { return mDescrizioneContoAnalitico; }
			set
			{
				if (mDescrizioneContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
					mDescrizioneContoAnalitico = value;
					RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
				}
			}
		}

		/// <summary>
		/// Copied from the chart of accounts in SetDatiPianoDeiConti.
		/// </summary>
		[DataMember(Name = "R62")]
		[Column(Name = "DataBlocco")]
		public DateTime DataBlocco
		{
			get { return mDataBlocco; }
			set
			{
				if (mDataBlocco != value)
				{
					RaiseNotifyPropertyChanging("DataBlocco");
					mDataBlocco = value;
					RaiseNotifyPropertyChanged("DataBlocco");
				}
			}
		}

		#endregion

		#region Metodi chiamati da altri progetti utility

		/// <summary>
		/// Does nothing when the asset is not valid. cespite and DatiCespiti must both be non-null.
		/// The historical cost comes from importoDiRiga, not from the asset record.
		/// </summary>
		public void SetDatiCespite(CespitiInAmmortamento cespite,decimal importoDiRiga)
		{
			if (cespite.IsValid)
			{
				DatiCespiti.AbilitaAmmCivilistico = cespite.AbilitaAmmortamentoCivilistico;
				DatiCespiti.AnagraficaCespite = cespite.CodiceAnagrafica;
				DatiCespiti.Categoria = cespite.Categoria;
				DatiCespiti.Classe = cespite.Classe;
				DatiCespiti.CostoStoricoVB = importoDiRiga;
				DatiCespiti.DataFineVitaUtile = cespite.DataFineVitaUtile;
				DatiCespiti.DataInizioVitaUtile = cespite.DataInizioVitaUtile;
				DatiCespiti.Descrizione = cespite.Descrizione;
				DatiCespiti.DurataVitaUtile = cespite.DurataVitaUtile;
				DatiCespiti.PercentualeCivilistica = cespite.PercCivilistica;
				DatiCespiti.PercentualeFiscale = cespite.PercFiscale;
				DatiCespiti.SottoClasse = cespite.SottoClasse;
				// The asset code is stored on the row itself and raises a notification, while the
				// other asset values go into DatiCespiti, which raises none from here.
				CodiceCespite = cespite.CodCespite;
				DatiCespiti.QtaAcquisto = cespite.QuantitaAcquisto;
				DatiCespiti.ManutenzioneOrdinaria = cespite.ManutenzioneOrdinaria;
				DatiCespiti.PercentualeDeducibile = cespite.PercDeducibile;
				DatiCespiti.ContributoConcedente = cespite.ContributoConcedente;
				DatiCespiti.DurataConcessione = cespite.DurataConcessione;
				DatiCespiti.TipoAmmortamento = cespite.TipoAmmortamento;
				DatiCespiti.CentroDiCosto = cespite.CentroDiCosto;
				DatiCespiti.Sottocentro = cespite.Sottocentro;
			}
		}

		#endregion
	}
}
