/*
 * Groups one settable property per manager type of the consolidation module in a single object.
 * Nothing here creates or assigns them, so each property stays null until something sets it.
 */
namespace Pellarex.Consolidati
{
	/// <summary>
	/// All five manager classes defined alongside this one appear among these 29 properties, next
	/// to others such as TipiScritture and Ammortamenti.
	/// </summary>
	public class ManagerLocator
	{
		public TipiScrittureManager TipiScritture { get; set; }

		public CausaliScrittureManager CausaliScritture { get; set; }

		/// <summary>
		/// Several property names, such as PeriodiBilanci, CausaliScritture, ScrittureBilanci and
		/// PianoDeiContiAggregato, coincide with strings the other managers pass as ViewName or to
		/// ShowCard.
		/// </summary>
		public PeriodiBilanciManager PeriodiBilanci { get; set; }

		public ScrittureBilanciManager ScrittureBilanci { get; set; }

		public PianoDeiContiAggregatoManager PianoDeiContiAggregato { get; set; }

		public PerimetroConsolidamentoManager PerimetroConsolidamento { get; set; }

		public NotaIntegrativaTipoTabelleManager NotaIntegrativaTipoTabelle { get; set; }

		public NotaIntegrativaTabelleManager NotaIntegrativaTabelle { get; set; }

		public NotaIntegrativaDatiManager NotaIntegrativaDati { get; set; }

		public SelezioneBilancioConsolidatiManager SelezioneBilancioConsolidati { get; set; }

		public BilancioVerificaManager BilancioVerifica { get; set; }

		public BilancioQuadraturaIntercompanyManager BilancioQuadraturaIntercompany { get; set; }

		public BilancioConsolidatoManager BilancioConsolidato { get; set; }

		public BilancioNotaIntegrativaManager BilancioNotaIntegrativa { get; set; }

		public CancellazioneScrittureManager CancellazioneScritture { get; set; }

		public PartecipazioniManager Partecipazioni { get; set; }

		public AmmortamentiManager Ammortamenti { get; set; }

		public ParametriAziendaConsolidatiManager ParametriAziendaConsolidati { get; set; }

		public EliminazionePartecipazioniManager EliminazionePartecipazioni { get; set; }

		public ScrittureAmmortamentiManager ScrittureAmmortamenti { get; set; }

		public DettaglioScrittureBilanciManager DettaglioScrittureBilanci { get; set; }

		public ImportazioneBilanciManager ImportazioneBilanci { get; set; }

		public CambiConsolidatiManager CambiConsolidati { get; set; }

		public ModelliBilanciManager ModelliBilanci { get; set; }

		public EliminazioneIntercompanyManager EliminazioneIntercompany { get; set; }

		public SchedaContoVideoManager SchedaContoVideo { get; set; }

		public DuplicazioneScrittureManager DuplicazioneScritture { get; set; }

		public AggiornaPerimetroAziendaleManager AggiornaPerimetroAziendale { get; set; }

		public NotaIntegrativaDettaglioContiManager NotaIntegrativaDettaglioConti { get; set; }
	}
}
