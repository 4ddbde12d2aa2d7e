/*
 * Holds one quality declaration with its rows, per-sample scores and traffic lights, and works out
 * the overall outcome in Esito. SetModulo and SetLivelloIspezione copy module and inspection-level
 * settings into protected-set properties. SetEsitoTotale reads those settings, so they need to be
 * in place before it runs. SetEsitoTotale walks samples 1 to NrTotaleCampioni, asking
 * GetPunteggioCampione and GetSemaforoCampione for each one; both filter
 * RigheDichiarazioneUnfiltered by sample number. The results are stored in PunteggiCampioni and
 * SemaforiCampioni, then combined into Punteggio and Esito.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	/// <summary>
	/// Members with a Column attribute carry a column name; the others, such as NrTotaleCampioni,
	/// Articolo and the storico fields, are only data members.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DichiarazioneEntity : AbstractModalEntity
	{
		#region Data members

		[DataMember]
		[Column(Name = "IdDichiarazione")]
		public Int32 IdDichiarazione
		{
			get { return mIdDichiarazione; }
			// Notifications fire only when the value really changes: changing before the field is
			// written, changed after it. Assigning the same value raises nothing; every notifying
			// property below follows this pattern.
			set {
				if (mIdDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("IdDichiarazione");
					mIdDichiarazione = value;
					RaiseNotifyPropertyChanged("IdDichiarazione");
				}
			}
		}
		private Int32 mIdDichiarazione;

		[DataMember]
		[Column(Name = "TipoChiamante")]
		public TipoChiamanteDichiarazione TipoChiamante
		{
			get { return mTipoChiamante; }
			set {
				if (mTipoChiamante != value)
				{
					RaiseNotifyPropertyChanging("TipoChiamante");
					mTipoChiamante = value;
					RaiseNotifyPropertyChanged("TipoChiamante");
				}
			}
		}
		private TipoChiamanteDichiarazione mTipoChiamante;

		[DataMember]
		[Column(Name = "IdChiamante")]
		public Int32 IdChiamante
		{
			get { return mIdChiamante; }
			set {
				if (mIdChiamante != value)
				{
					RaiseNotifyPropertyChanging("IdChiamante");
					mIdChiamante = value;
					RaiseNotifyPropertyChanged("IdChiamante");
				}
			}
		}
		private Int32 mIdChiamante;

		[DataMember]
		[Column(Name = "IdRigaChiamante")]
		public Int32 IdRigaChiamante
		{
			get { return mIdRigaChiamante; }
			set {
				if (mIdRigaChiamante != value)
				{
					RaiseNotifyPropertyChanging("IdRigaChiamante");
					mIdRigaChiamante = value;
					RaiseNotifyPropertyChanged("IdRigaChiamante");
				}
			}
		}
		private Int32 mIdRigaChiamante;

		[DataMember]
		[Column(Name = "IdModulo")]
		public Int32 IdModulo
		{
			get { return mIdModulo; }
			set {
				if (mIdModulo != value)
				{
					RaiseNotifyPropertyChanging("IdModulo");
					mIdModulo = value;
					RaiseNotifyPropertyChanged("IdModulo");
				}
			}
		}
		private Int32 mIdModulo;

		/// <summary>
		/// The sample number treated as current; SetPunteggioCampioneCorrente and
		/// SetSemaforoCampioneCorrente read it.
		/// </summary>
		[DataMember]
		[Column(Name = "NrCampione")]
		public Int32 NrCampione
		{
			get { return mNrCampione; }
			set {
				if (mNrCampione != value)
				{
					RaiseNotifyPropertyChanging("NrCampione");
					mNrCampione = value;
					RaiseNotifyPropertyChanged("NrCampione");
				}
			}
		}
		private Int32 mNrCampione;

		/// <summary>
		/// Upper bound of the sample loops in SetEsitoTotale. At zero, both per-sample lists stay
		/// empty and Punteggio becomes 0.
		/// </summary>
		[DataMember]
		public Int32 NrTotaleCampioni
		{
			get { return mNrTotaleCampioni; }
			set {
				if (mNrTotaleCampioni != value)
				{
					RaiseNotifyPropertyChanging("NrTotaleCampioni");
					mNrTotaleCampioni = value;
					RaiseNotifyPropertyChanged("NrTotaleCampioni");
				}
			}
		}
		private Int32 mNrTotaleCampioni;

		[DataMember]
		public String Articolo
		{
			get { return mArticolo; }
			set {
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		private String mArticolo;

		[DataMember]
		public Int32 IdDettaglio
		{
			get { return mIdDettaglio; }
			set {
				if (mIdDettaglio != value)
				{
					RaiseNotifyPropertyChanging("IdDettaglio");
					mIdDettaglio = value;
					RaiseNotifyPropertyChanged("IdDettaglio");
				}
			}
		}
		private Int32 mIdDettaglio;

		[DataMember]
		public String Dettaglio
		{
			get { return mDettaglio; }
			set {
				if (mDettaglio != value)
				{
					RaiseNotifyPropertyChanging("Dettaglio");
					mDettaglio = value;
					RaiseNotifyPropertyChanged("Dettaglio");
				}
			}
		}
		private String mDettaglio;
        
		[DataMember]
		[Column(Name = "Esito")]
		public Esito Esito
		{
			get { return mEsito; }
			set {
				if (mEsito != value)
				{
					RaiseNotifyPropertyChanging("Esito");
					mEsito = value;
					RaiseNotifyPropertyChanged("Esito");
				}
			}
		}
		private Esito mEsito;

		[DataMember]
		[Column(Name = "Punteggio")]
		public Int32 Punteggio
		{
			get { return mPunteggio; }
			set {
				if (mPunteggio != value)
				{
					RaiseNotifyPropertyChanging("Punteggio");
					mPunteggio = value;
					RaiseNotifyPropertyChanged("Punteggio");
				}
			}
		}
		private Int32 mPunteggio;

		/// <summary>
		/// Written by SetPunteggioCampioneCorrente with the score of sample NrCampione.
		/// </summary>
		[DataMember]
		public Int32 PunteggioCampioneCorrente
		{
			get { return mPunteggioCampioneCorrente; }
			set {
				if (mPunteggioCampioneCorrente != value)
				{
					RaiseNotifyPropertyChanging("PunteggioCampioneCorrente");
					mPunteggioCampioneCorrente = value;
					RaiseNotifyPropertyChanged("PunteggioCampioneCorrente");
				}
			}
		}
		private Int32 mPunteggioCampioneCorrente;

		/// <summary>
		/// In simplified mode GetSemaforoCampione returns this value for every sample number, so it
		/// becomes the light of all samples.
		/// </summary>
		[DataMember]
		public TipoSemaforo SemaforoCampioneCorrente
		{
			get { return mSemaforoCampioneCorrente; }
			set {
				if (mSemaforoCampioneCorrente != value)
				{
					RaiseNotifyPropertyChanging("SemaforoCampioneCorrente");
					mSemaforoCampioneCorrente = value;
					RaiseNotifyPropertyChanged("SemaforoCampioneCorrente");
				}
			}
		}
		private TipoSemaforo mSemaforoCampioneCorrente;

		[DataMember]
		public String ArticoloStorico
		{
			get { return mArticoloStorico; }
			set {
				if (mArticoloStorico != value)
				{
					RaiseNotifyPropertyChanging("ArticoloStorico");
					mArticoloStorico = value;
					RaiseNotifyPropertyChanged("ArticoloStorico");
				}
			}
		}
		private String mArticoloStorico;

		[DataMember]
		public Int32 IdAnagraficaStorico
		{
			get { return mIdAnagraficaStorico; }
			set {
				if (mIdAnagraficaStorico != value)
				{
					RaiseNotifyPropertyChanging("IdAnagraficaStorico");
					mIdAnagraficaStorico = value;
					RaiseNotifyPropertyChanged("IdAnagraficaStorico");
				}
			}
		}
		private Int32 mIdAnagraficaStorico;

		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataStorico
		{
			get { return mDataStorico; }
			set {
				if (mDataStorico != value)
				{
					RaiseNotifyPropertyChanging("DataStorico");
					mDataStorico = value;
					RaiseNotifyPropertyChanged("DataStorico");
				}
			}
		}
		private DateTime mDataStorico;

		[DataMember]
		public String LivelloIspezioneStorico
		{
			get { return mLivelloIspezioneStorico; }
			set {
				if (mLivelloIspezioneStorico != value)
				{
					RaiseNotifyPropertyChanging("LivelloIspezioneStorico");
					mLivelloIspezioneStorico = value;
					RaiseNotifyPropertyChanged("LivelloIspezioneStorico");
				}
			}
		}
		private String mLivelloIspezioneStorico;

		[DataMember]
		public Boolean ImportaSuTuttiCampioni
		{
			get { return mImportaSuTuttiCampioni; }
			set {
				if (mImportaSuTuttiCampioni != value)
				{
					RaiseNotifyPropertyChanging("ImportaSuTuttiCampioni");
					mImportaSuTuttiCampioni = value;
					RaiseNotifyPropertyChanged("ImportaSuTuttiCampioni");
				}
			}
		}
		private Boolean mImportaSuTuttiCampioni;

		[DataMember]
		public RigaAllegatoDocumentazione AllegatoSelezionato { get; set; }

		/// <summary>
		/// Set only through SetModulo, together with the other protected-set module settings below.
		/// </summary>
		[DataMember]
		public TipoModulo TipoModulo { get; protected set; }

		[DataMember]
		public Boolean Semplificato { get; protected set; }

		[DataMember]
		public Boolean CalcoloPunteggio { get; protected set; }

		[DataMember]
		public Int32 PuntiMinVerde { get; protected set; }

		[DataMember]
		public Int32 PuntiMinGiallo { get; protected set; }

		[DataMember]
		public Int32 DecimaliMisure { get; protected set; }

		[DataMember]
		public Int32 NrGialliAmmessi { get; protected set; }

		[DataMember]
		public TipoDichiarazione TipoDichiarazione { get; set; }

		/// <summary>
		/// Rebuilt on each SetEsitoTotale; index 0 holds sample 1, index 1 sample 2, and so on.
		/// </summary>
		[DataMember]
		public List<Int32> PunteggiCampioni { get; set; }

		[DataMember]
		public List<TipoSemaforo> SemaforiCampioni { get; set; }

		[DataMember]
		public DateTime DataFineValidita { get; set; }

		[DataMember]
		public Int32 MesiValidita { get; set; }

		[DataMember]
		public Boolean GestitoLotti { get; set; }

		[DataMember]
		public Boolean GestitoMatricole { get; set; }

		[DataMember]
		public String LivelloIspezione { get; set; }

		/// <summary>
		/// Assigned only by SetLivelloIspezione; SetEsitoTotale reads its rejection and acceptance
		/// percentages for Piano declarations.
		/// </summary>
		[DataMember]
		public LivelloIspezione LivelloIspezioneEDI { get; protected set; }

		[DataMember]
		public TipoLivelloIspezione TipoLivelloIspezione { get; set; }

		[DataMember]
		public CardEntityState EntityState { get; set; }

		[DataMember]
		public Int32 IdDichiarazioneStoricoSelected { get; set; }

		[DataMember]
		public Int32 IdModuloPerCalcoloPercentuale { get; set; }

		/// <summary>
		/// Master rows are linked to attachment rows by matching IdRiga with IdRigaDichiarazione,
		/// as set up in InitializeRighe.
		/// </summary>
		[DataMember]
		public ObservableList1N<RigaDichiarazione, RigaAllegatoDocumentazione> RigheDichiarazione
		{
            get { return this.mRigheDichiarazione; }
			set {
                if (this.mRigheDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("RigheDichiarazione");
                    this.mRigheDichiarazione = value;
                    RaiseNotifyPropertyChanged("RigheDichiarazione");
                }
            }
		}
		private ObservableList1N<RigaDichiarazione, RigaAllegatoDocumentazione> mRigheDichiarazione;

		/// <summary>
		/// Source for all per-sample score and light calculations, whereas OnIsValid checks
		/// RigheDichiarazione.Master instead.
		/// </summary>
		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazioneUnfiltered { get; set; }

		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazionePerCalcoloPercentuale { get; set; }

		[DataMember]
		public List<RigaAllegatoDocumentazione> AllegatiDichiarazioni { get; set; }

		[DataMember]
		public TempTable1N RigheStorico
		{
			get { return this.mRigheStorico; }
			set {
                if (this.mRigheStorico != value)
                {
                    RaiseNotifyPropertyChanging("RigheStorico");
                    this.mRigheStorico = value;
                    RaiseNotifyPropertyChanged("RigheStorico");
                }
            }
		}
		private TempTable1N mRigheStorico;

		#endregion Data members

		#region	Methods

		/// <summary>
		/// Every list starts empty, so the sums and filters in the methods below run without null
		/// checks on a fresh entity.
		/// </summary>
		public DichiarazioneEntity()
		{
			InitializeRighe(new List<RigaDichiarazione>(), new List<RigaAllegatoDocumentazione>());
			RigheDichiarazioneUnfiltered = new List<RigaDichiarazione>();
			PunteggiCampioni = new List<Int32>();
			SemaforiCampioni = new List<TipoSemaforo>();
			AllegatiDichiarazioni = new List<RigaAllegatoDocumentazione>();
			RigheDichiarazionePerCalcoloPercentuale = new List<RigaDichiarazione>();
		}

		/// <summary>
		/// Replaces the whole row collection with a new instance, so the RigheDichiarazione setter
		/// always raises its notifications here.
		/// </summary>
		public void InitializeRighe(List<RigaDichiarazione> master, List<RigaAllegatoDocumentazione> slave)
		{
			RigheDichiarazione = new ObservableList1N<RigaDichiarazione, RigaAllegatoDocumentazione>(master, slave, new PropertyRelation("IdRiga", "IdRigaDichiarazione", DataType.Int));
		}

		/// <summary>
		/// After the base checks, only Semplice modules are checked, and only the first row whose
		/// Punteggio exceeds PunteggioMassimo is reported. For example, a row with maximum 10 and
		/// score 12 adds one message naming its NrRiga and 10.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			RigaDichiarazione rigaPunteggioMinore = null;
			if (TipoModulo == TipoModulo.Semplice)
				rigaPunteggioMinore = RigheDichiarazione.Master.FirstOrDefault(a => a.Punteggio > a.PunteggioMassimo);

			if (rigaPunteggioMinore != null)
				messageList.Add(new MessageItem(String.Format("Il punteggio sulla riga {0} supera il valore massimo ({1})", rigaPunteggioMinore.NrRiga, rigaPunteggioMinore.PunteggioMassimo), -1));
		}

		/// <summary>
		/// Sets Esito from the per-sample results. The full path also refreshes the current-sample
		/// fields and Punteggio, while the simplified path only rebuilds the lists and combines the
		/// lights.
		/// </summary>
		public virtual void SetEsitoTotale()
		{
			if (Semplificato == false)
			{
				// Fresh lists are built each time, so repeated calls never accumulate old entries.
				PunteggiCampioni = new List<Int32>();
				SemaforiCampioni = new List<TipoSemaforo>();

				for (Int32 i = 1; i <= NrTotaleCampioni; i++)
				{
					PunteggiCampioni.Add(GetPunteggioCampione(i));
					SemaforiCampioni.Add(GetSemaforoCampione(i));
				}

				// Run after the loop so the current-sample fields match the values just computed.
				SetPunteggioCampioneCorrente();
				SetSemaforoCampioneCorrente();

				// Total score over all samples; for example, three samples scoring 10, 8 and 7
				// give 25.
				Punteggio = this.PunteggiCampioni.Sum();

				// The percentage rule applies only to Piano declarations whose inspection level
				// has both thresholds above zero. Every other case falls back to combining the
				// lights.
				if (TipoDichiarazione == TipoDichiarazione.Piano && LivelloIspezioneEDI.PercDifettiRifiuto > 0 && LivelloIspezioneEDI.PercDifettiAccettazione > 0)
				{
					// The count is converted to Decimal first, so the percentage keeps its
					// fraction. For example, 1 red light out of 3 samples gives 33.33, not 33.
					// NrTotaleCampioni must be above zero here.
					Decimal percentuale = ((Decimal)this.SemaforiCampioni.Where(a => a == TipoSemaforo.Rosso).Count() * 100) / NrTotaleCampioni;

					// Checks run in order: above the rejection threshold is negative, at or below
					// the acceptance threshold is positive, anything between is pending. With
					// rejection 30 and acceptance 10, 33.33 gives Negativo, 20 gives Sospeso and
					// 10 gives Positivo.
					if (percentuale > LivelloIspezioneEDI.PercDifettiRifiuto)
						Esito = Esito.Negativo;
					else if (percentuale <= LivelloIspezioneEDI.PercDifettiAccettazione)
						Esito = Esito.Positivo;
					else
						Esito = Esito.Sospeso;
				}
				else
				{
					// Only Verde and Rosso map to a definite outcome; any other combined light
					// leaves Esito at Nessuno.
					TipoSemaforo semaforoTotale = Common.UtilityGestionale.GetSemaforoTotale(this.SemaforiCampioni, TipoModulo, NrGialliAmmessi);

					if (semaforoTotale == TipoSemaforo.Verde)
						Esito = Esito.Positivo;
					else if (semaforoTotale == TipoSemaforo.Rosso)
						Esito = Esito.Negativo;
					else
						Esito = Esito.Nessuno;
				}

				// Overrides whatever was decided above. A sample gets Nessuno when any of its rows
				// is not compiled, so one incomplete sample blanks the whole outcome.
				if (SemaforiCampioni.Contains(TipoSemaforo.Nessuno))
				{
					Esito = Esito.Nessuno;
					return;
				}
			}
			else
			{
				// Simplified path: no current-sample refresh and no Punteggio update. Each light
				// comes from SemaforoCampioneCorrente, so every entry in SemaforiCampioni holds
				// the same value.
				PunteggiCampioni = new List<Int32>();
				SemaforiCampioni = new List<TipoSemaforo>();

				for (Int32 i = 1; i <= NrTotaleCampioni; i++)
				{
					PunteggiCampioni.Add(GetPunteggioCampione(i));
					SemaforiCampioni.Add(GetSemaforoCampione(i));
				}

				TipoSemaforo semaforo = Common.UtilityGestionale.GetSemaforoTotale(SemaforiCampioni, TipoModulo, NrGialliAmmessi);

				if (semaforo == TipoSemaforo.Verde)
				{
					Esito = Esito.Positivo;
					return;
				}

				if (semaforo == TipoSemaforo.Rosso)
				{
					Esito = Esito.Negativo;
					return;
				}

				Esito = Esito.Nessuno;
			}
		}

		/// <summary>
		/// Copies module settings used later by the score and light calculations; nothing is
		/// recomputed here, so SetEsitoTotale must run again to reflect new settings.
		/// </summary>
		public void SetModulo(Modulo modulo)
		{
			TipoModulo = modulo.TipoModulo;
			Semplificato = modulo.Semplificato;
			CalcoloPunteggio = modulo.CalcoloPunteggio;
			PuntiMinGiallo = modulo.PuntiMinGiallo;
			PuntiMinVerde = modulo.PuntiMinVerde;
			DecimaliMisure = modulo.DecimaliMisure;
			NrGialliAmmessi = modulo.NrGialliAmmessi;
			DataFineValidita = modulo.FineValidita;
			MesiValidita = modulo.MesiValidita;
		}

		public void SetLivelloIspezione(LivelloIspezione livelloIspezione)
		{
			LivelloIspezioneEDI = livelloIspezione;
		}
		
		/// <summary>
		/// A sample number with no rows yields 0.
		/// </summary>
		public void SetPunteggioCampioneCorrente()
		{
			PunteggioCampioneCorrente = GetPunteggioCampione(NrCampione);
		}

		/// <summary>
		/// Non-Piano declarations always get Nessuno. In simplified mode the Piano branch returns
		/// the field's own value, so it stays unchanged.
		/// </summary>
		public void SetSemaforoCampioneCorrente()
		{
			if (TipoDichiarazione == TipoDichiarazione.Piano)
				SemaforoCampioneCorrente = GetSemaforoCampione(NrCampione);
			else
				SemaforoCampioneCorrente = TipoSemaforo.Nessuno;
		}

		/// <summary>
		/// Non-Analitico modules sum every row of the sample. Analitico modules drop Misura rows,
		/// or keep only those flagged UsaPunteggio when CalcoloPunteggio is on. For example, a
		/// Punti row of 5 and a flagged Misura row of 3 give 8 with CalcoloPunteggio, 5 without.
		/// </summary>
		protected virtual Int32 GetPunteggioCampione(Int32 nrCampione)
		{
			Int32 punteggio = 0;

			List<RigaDichiarazione> righeCampione = RigheDichiarazioneUnfiltered.Where(a => a.NrCampione == nrCampione).ToList();

			if (TipoModulo != TipoModulo.Analitico)
			{
				punteggio += righeCampione.Sum(a => a.Punteggio);
			}
			else
			{
				if (CalcoloPunteggio)
				{
					punteggio += righeCampione.Where(a => a.TipoRisposta != TipoRisposta.Misura || (a.TipoRisposta == TipoRisposta.Misura && a.UsaPunteggio)).Sum(a => a.Punteggio);
				}
				else
				{
					punteggio += righeCampione.Where(a => a.TipoRisposta != TipoRisposta.Misura).Sum(a => a.Punteggio);
				}
			}
			
			return punteggio;
		}

		/// <summary>
		/// Full mode derives the light from the sample's rows; simplified mode just echoes the
		/// current light.
		/// </summary>
		protected virtual TipoSemaforo GetSemaforoCampione(Int32 nrCampione)
		{
			if (Semplificato == false)
			{
				// A single uncompiled row makes the sample's light Nessuno. A sample with no rows
				// at all passes this check.
				if (RigheDichiarazioneUnfiltered.Where(a => a.NrCampione == nrCampione).Any(a => a.IsRigaCompilata == false))
					return TipoSemaforo.Nessuno;

                List<TipoSemaforo> semafori = new List<TipoSemaforo>();

				List<RigaDichiarazione> righeDichiarazioneUnfiltered = RigheDichiarazioneUnfiltered.Where(a => a.NrCampione == nrCampione && a.IsRigaCompilata).ToList();
				IEnumerable<RigaDichiarazione> righe_check_punteggio = righeDichiarazioneUnfiltered.Where(a => a.TipoRisposta == TipoRisposta.Punti);
				IEnumerable<RigaDichiarazione> righeAnalitico = righeDichiarazioneUnfiltered.Where(a => a.TipoRisposta == TipoRisposta.Misura);
				IEnumerable<RigaDichiarazione> righePF = righeDichiarazioneUnfiltered.Where(a => a.TipoRisposta == TipoRisposta.Difetto);

				// Non-Analitico modules return Verde whenever every row of the sample is compiled.
				if (TipoModulo == TipoModulo.Analitico)
				{
					// Without score calculation, each Misura row contributes its own stored light.
					if (CalcoloPunteggio == false)
					{
						List<TipoSemaforo> lsSemafori = new List<TipoSemaforo>();

						foreach (RigaDichiarazione riga in righeAnalitico.Where(a => a.IsRigaCompilata))
						{
							lsSemafori.Add(riga.TipoSemaforo);
						}

						semafori.AddRange(lsSemafori);
					}
					else
					{
						// This sum includes every Misura row, unlike GetPunteggioCampione, which
						// keeps only flagged ones. With PuntiMinGiallo 50 and PuntiMinVerde 80, 40
						// gives Rosso, 60 Giallo and 85 Verde.
						Int32 punteggio = righeAnalitico.Sum(a => a.Punteggio) + righe_check_punteggio.Sum(a => a.Punteggio);

						TipoSemaforo tipoSemaforo = TipoSemaforo.Rosso;

						if (punteggio >= PuntiMinGiallo)
						{
							tipoSemaforo = TipoSemaforo.Giallo;
						}

						if (punteggio >= PuntiMinVerde)
						{
							tipoSemaforo = TipoSemaforo.Verde;
						}

						// The score light is added only when the sample has Punti or Misura rows,
						// so a sample with only Difetto rows is judged by those alone.
						if (righe_check_punteggio.Count() > 0 || (CalcoloPunteggio == true && righeAnalitico.Count() > 0))
							semafori.Add(tipoSemaforo);
					}

					List<TipoSemaforo> lsSemafori2 = new List<TipoSemaforo>();

					// Each Difetto row is judged by its Misura against the yellow and green
					// ranges, both inclusive. Green is tested last, so a value inside both ranges
					// becomes Verde. With yellow 5–15 and green 8–12, 10 gives Verde, 14 Giallo
					// and 20 Rosso.
					foreach (RigaDichiarazione riga in righePF.Where(a => a.IsRigaCompilata))
					{
						TipoSemaforo tipoSemaforo = TipoSemaforo.Rosso;

						if (riga.Misura >= riga.ValoreMinimoGiallo && riga.Misura <= riga.ValoreMassimoGiallo)
						{
							tipoSemaforo = TipoSemaforo.Giallo;
						}

						if (riga.Misura >= riga.ValoreMinimoVerde && riga.Misura <= riga.ValoreMassimoVerde)
						{
							tipoSemaforo = TipoSemaforo.Verde;
						}

						lsSemafori2.Add(tipoSemaforo);
					}

					if (lsSemafori2.Count > 0)
					{
						semafori.AddRange(lsSemafori2);
					}

					// All lights collected for the sample are combined, allowing NrGialliAmmessi
					// yellows.
					return Common.UtilityGestionale.GetSemaforoTotale(semafori, TipoModulo, NrGialliAmmessi);
				}
				else
				{
					return TipoSemaforo.Verde;
				}
			}
			else
			{
				// Ignores nrCampione and returns the current light for every sample.
				return SemaforoCampioneCorrente;
			}
		}

		#endregion Methods
	}
}
