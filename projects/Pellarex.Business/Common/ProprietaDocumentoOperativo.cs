/*
 * Holds the settings for operational documents, which derived types such as
 * ProprietaDocumentoAcquisto extend. They cover numbered price, discount and counterpart slots,
 * warehouse and deposit codes, offer states, explosion options and display flags. Almost every
 * property is tied both to a storage column through Column and to a short contract name through
 * DataMember. CausaleContabileEDI and ProprietaPNEDI have no column; in this class they are
 * assigned only by the constructor and the two Set methods. Most setters are protected, except
 * EsplosioneAutomaticaRAEE and the PO119 to PO125 group, which any caller can set.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// Column arguments written with nameof follow the property name, so renaming such a property
	/// also renames its column, while literal arguments such as "TipoValUnitario1" keep the column
	/// fixed; DataMember names keep the contract stable across property renames.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	[EDICachable(CardItemNames = new[] { "ProprietaDocEme", "ProprietaDocRic" })]
	public class ProprietaDocumentoOperativo : ProprietaDocumento
	{
		[DataMember(Name = "PO01")]
		[Column(Name = nameof(TipoDocumento))]
		public TipologiaDocumento TipoDocumento { get; protected set; }

		[DataMember(Name = "PO02")]
		[Column(Name = nameof(TipoValoreUnitario))]
		public TipoValoreUnitario TipoValoreUnitario { get; protected set; }

		// First of four TipoPrezzoProdotto slots, Prezzo1 to Prezzo4, read from TipoValUnitario1
		// to TipoValUnitario4; this class only stores them and gives the slot number no meaning of
		// its own.
		[DataMember(Name = "PO03")]
		[Column(Name = "TipoValUnitario1")]
		public TipoPrezzoProdotto Prezzo1 { get; protected set; }

		[DataMember(Name = "PO04")]
		[Column(Name = "TipoValUnitario2")]
		public TipoPrezzoProdotto Prezzo2 { get; protected set; }

		[DataMember(Name = "PO05")]
		[Column(Name = "TipoValUnitario3")]
		public TipoPrezzoProdotto Prezzo3 { get; protected set; }

		[DataMember(Name = "PO06")]
		[Column(Name = "TipoValUnitario4")]
		public TipoPrezzoProdotto Prezzo4 { get; protected set; }

		// Six TipoScontoProdotto slots follow the same numbered pattern, mapped to TipoSconto1 to
		// TipoSconto6 and contract names PO07 to PO12.
		[DataMember(Name = "PO07")]
		[Column(Name = "TipoSconto1")]
		public TipoScontoProdotto Sconto1 { get; protected set; }

		[DataMember(Name = "PO08")]
		[Column(Name = "TipoSconto2")]
		public TipoScontoProdotto Sconto2 { get; protected set; }

		[DataMember(Name = "PO09")]
		[Column(Name = "TipoSconto3")]
		public TipoScontoProdotto Sconto3 { get; protected set; }

		[DataMember(Name = "PO10")]
		[Column(Name = "TipoSconto4")]
		public TipoScontoProdotto Sconto4 { get; protected set; }

		[DataMember(Name = "PO11")]
		[Column(Name = "TipoSconto5")]
		public TipoScontoProdotto Sconto5 { get; protected set; }

		[DataMember(Name = "PO12")]
		[Column(Name = "TipoSconto6")]
		public TipoScontoProdotto Sconto6 { get; protected set; }

		// Four TipoDefaultContropartita slots, plus the Contropartita code below them; the enums
		// and the code are separate values and nothing here checks one against the other.
		[DataMember(Name = "PO13")]
		[Column(Name = "TipoContropartita1")]
		public TipoDefaultContropartita Contropartita1 { get; protected set; }

		[DataMember(Name = "PO14")]
		[Column(Name = "TipoContropartita2")]
		public TipoDefaultContropartita Contropartita2 { get; protected set; }

		[DataMember(Name = "PO15")]
		[Column(Name = "TipoContropartita3")]
		public TipoDefaultContropartita Contropartita3 { get; protected set; }

		[DataMember(Name = "PO16")]
		[Column(Name = "TipoContropartita4")]
		public TipoDefaultContropartita Contropartita4 { get; protected set; }

		[DataMember(Name = "PO17")]
		[Column(Name = "CodContropartita")]
		public string Contropartita { get; protected set; }

		[DataMember(Name = "PO18")]
		[Column(Name = "CodCausaleCont")]
		public string CausaleContabile { get; protected set; }

		[DataMember(Name = "PO19")]
		[Column(Name = "CodClasse")]
		public string ClasseOrdine { get; protected set; }

		[DataMember(Name = "PO20")]
		[Column(Name = "CodClasseOfferta")]
		public string ClasseOfferta { get; protected set; }

		[DataMember(Name = "PO21")]
		[Column(Name = "CodBollettario")]
		public string Bollettario { get; protected set; }

		[DataMember(Name = "PO22")]
		[Column(Name = "CodCausIntra")]
		public string CausaleIntrastat { get; protected set; }

		[DataMember(Name = "PO23")]
		[Column(Name = "CodCausIntraMag")]
		public string CausaleIntraDaMagazzino { get; protected set; }

		[DataMember(Name = "PO24")]
		[Column(Name = "CodCausaleMag")]
		public string CausaleMagazzino1 { get; protected set; }

		[DataMember(Name = "PO25")]
		[Column(Name = "CodCausale2")]
		public string CausaleMagazzino2 { get; protected set; }

		[DataMember(Name = "PO26")]
		[Column(Name = "CodDepDefault")]
		public string DepositoDaMagazzino { get; protected set; }

		[DataMember(Name = "PO27")]
		[Column(Name = "MovDaDepADep")]
		public bool MovimentoDaDepositoADeposito { get; protected set; }

		[DataMember(Name = "PO28")]
		[Column(Name = "CodDep")]
		public string Deposito1 { get; protected set; }

		[DataMember(Name = "PO29")]
		[Column(Name = "CodDep2")]
		public string Deposito2 { get; protected set; }

		[DataMember(Name = "PO30")]
		[Column(Name = "CodProprietaPN")]
		public string ProprietaPN { get; protected set; }

		[DataMember(Name = "PO31")]
		[Column(Name = nameof(CalcoliSuImponibile))]
		public bool CalcoliSuImponibile { get; protected set; }

		[DataMember(Name = "PO32")]
		[Column(Name = nameof(SezionaleIva))]
		public string SezionaleIva { get; protected set; }

		[DataMember(Name = "PO33")]
		[Column(Name = nameof(ConsideraInStatistiche))]
		public bool ConsideraInStatistiche { get; protected set; }

		[DataMember(Name = "PO34")]
		[Column(Name = "CheckCodIvaConto")]
		public bool CheckCodiceIvaConto { get; protected set; }

		// Carries DataMember but no Column, so the column mapping never fills it; the constructor
		// starts it as an empty CausaliContabili and SetCausaleContabile replaces it.
		[DataMember(Name = "PO35")]
		public CausaliContabili CausaleContabileEDI { get; protected set; }

		// The three offer-state ints are read from columns whose names begin with Id; only the
		// emission state also has a text, DescrizioneStatoOffertaEmissione (PO61).
		[DataMember(Name = "PO36")]
		[Column(Name = "IdStatoOffertaEmissione")]
		public int StatoOffertaEmissione { get; protected set; }

		[DataMember(Name = "PO37")]
		[Column(Name = "IdStatoOffertaTrasformazioneParz")]
		public int StatoOffertaTrasformazioneParziale { get; protected set; }

		[DataMember(Name = "PO38")]
		[Column(Name = "IdStatoOffertaTrasformazione")]
		public int StatoOffertaTrasformazione { get; protected set; }

		[DataMember(Name = "PO39")]
		[Column(Name = nameof(MostraPesiColliCubaggio))]
		public bool MostraPesiColliCubaggio { get; protected set; }

		// Contract names P040 to P044 are spelled with a zero after P, unlike the PO prefix used
		// elsewhere, so anything matching these members by contract name has to use that exact
		// spelling.
		[DataMember(Name = "P040")]
		[Column(Name = "CodCausaleAnaComDefault")]
		public string CodCausaleCommessa { get; protected set; }

		[DataMember(Name = "P041")]
		[Column(Name = nameof(ClasseDefaultMovimentiCDC))]
		public string ClasseDefaultMovimentiCDC { get; protected set; }

		[DataMember(Name = "P042")]
		[Column(Name = nameof(ClasseDefaultMovimentiCom))]
		public string ClasseDefaultMovimentiCom { get; protected set; }

		[DataMember(Name = "P043")]
		[Column(Name = nameof(DuplicaMovimentiAnaliticiCdc))]
		public bool DuplicaMovimentiAnaliticiCdc { get; protected set; }

		[DataMember(Name = "P044")]
		[Column(Name = nameof(DuplicaMovimentiAnaliticiCom))]
		public bool DuplicaMovimentiAnaliticiCom { get; protected set; }

		[DataMember(Name = "PO61")]
		[Column(Name = nameof(DescrizioneStatoOffertaEmissione))]
		public string DescrizioneStatoOffertaEmissione { get; protected set; }

		// Virtual and without a Column, so in this class it exists only in the contract and
		// defaults to false; ProprietaDocumentoAcquisto overrides it to bind a column.
		[DataMember(Name = "PO62")]
		public virtual bool NoteInTesta { get; protected set; } = false;

		// Has a public setter, as do PO119 to PO125, so any caller can change it; the other
		// properties are assignable only from this class and its subclasses.
		[DataMember(Name = "PO63")]
		[Column(Name = nameof(EsplosioneAutomaticaRAEE))]
		public bool EsplosioneAutomaticaRAEE { get; set; }

		// Has no column, like CausaleContabileEDI, but the constructor leaves it null and it stays
		// null until SetProprietaPN is called, so readers have to handle null; the ProprietaPN
		// code (PO30) is stored separately.
		[DataMember(Name = "PO65")]
		public ProprietaDocumentoContabile ProprietaPNEDI { get; protected set; }

		[DataMember(Name = "PO64")]
		[Column(Name = "CodSchema")]
		public string SchemaImportazioneFile { get; protected set; }

		// Same pattern as NoteInTesta: it is contract-only here, defaults to false, and gets a
		// column only through the override in ProprietaDocumentoAcquisto.
		[DataMember(Name = "PO66")]
		public virtual bool UtilizzaDataRegistrazioneInConsegna { get; protected set; } = false;

		[DataMember(Name = "PO67")]
		[Column(Name = nameof(ConsideraPromozioni))]
		public bool ConsideraPromozioni { get; protected set; }

		[DataMember(Name = "PO68")]
		[Column(Name = nameof(DuplicaScadenze))]
		public bool DuplicaScadenze { get; protected set; }

		[DataMember(Name = "PO69")]
		[Column(Name = nameof(DuplicaIntrastat))]
		public bool DuplicaIntrastat { get; protected set; }

		[DataMember(Name = "PO70")]
		[Column(Name = nameof(DuplicaFiscalita))]
		public bool DuplicaFiscalita { get; protected set; }

		[DataMember(Name = "PO72")]
		[Column(Name = nameof(ControlliMagazzinoConferma))]
		public bool ControlliMagazzinoConferma { get; protected set; }

		// TipoControllo and TipoIndiceScaricoAutomatico (PO122) share the
		// TipoControlloDisponibilita type but are stored in separate columns and set
		// independently.
		[DataMember(Name = "PO74")]
		[Column(Name = nameof(TipoControllo))]
		public TipoControlloDisponibilita TipoControllo { get; protected set; }

		[DataMember(Name = "PO75")]
		[Column(Name = nameof(DataListinoDaDataConsegna))]
		public bool DataListinoDaDataConsegna { get; protected set; }

		[DataMember(Name = "PO78")]
		[Column(Name = "AggiornaCliFor")]
		public bool AggiornaProdottiControparte { get; protected set; }

		[DataMember(Name = "PO79")]
		[Column(Name = "RicValRigheImp")]
		public bool RicalcolaValoriRighe { get; protected set; }

		[DataMember(Name = "PO80")]
		[Column(Name = nameof(GestisciDescrizioniAggiuntive))]
		public bool GestisciDescrizioniAggiuntive { get; protected set; }

		[DataMember(Name = "PO81")]
		[Column(Name = nameof(TipoGestioneDescrizioni))]
		public TipoGestioneDescrizioni TipoGestioneDescrizioni { get; protected set; }

		[DataMember(Name = "PO83")]
		[Column(Name = nameof(ControlloDataConsegna))]
		public bool ControlloDataConsegna { get; protected set; }

		[DataMember(Name = "PO84")]
		[Column(Name = nameof(Accompagnatoria))]
		public bool Accompagnatoria { get; protected set; }

		[DataMember(Name = "PO85")]
		[Column(Name = "CodSchemaXls")]
		public string SchemaImportazioneFileXls { get; protected set; }

		[DataMember(Name = "PO86")]
		[Column(Name = nameof(DettagliMovimentazioneObbligatori))]
		public bool DettagliMovimentazioneObbligatori { get; protected set; }


		[DataMember(Name = "PO87")]
		[Column(Name = nameof(ScontoZeroSignificativo))]
		public bool ScontoZeroSignificativo { get; protected set; }


		[DataMember(Name = "PO88")]
		[Column(Name = "ValorizzaPF")]
		public bool ValorizzaProdottoFinito { get; protected set; }


		// The property name is used as written; its column is ConsideraPerScarto.
		[DataMember(Name = "PO91")]
		[Column(Name = "ConsideraPerScarto")]
		public bool ConsideraPerentualeScarto { get; protected set; }

		[DataMember(Name = "PO92")]
		[Column(Name = nameof(ConsideraProvenienza))]
		public bool ConsideraProvenienza { get; protected set; }

		[DataMember(Name = "PO93")]
		[Column(Name = nameof(ConsideraDateValidita))]
		public bool ConsideraDateValidita { get; protected set; }

		// Semilavorati, MateriePrime, Note, Costi and Fasi drop the Considera prefix that their
		// columns carry, so trace them to storage by the column name.
		[DataMember(Name = "PO94")]
		[Column(Name = "ConsideraSL")]
		public bool Semilavorati { get; protected set; }

		[DataMember(Name = "PO95")]
		[Column(Name = "ConsideraMP")]
		public bool MateriePrime { get; protected set; }

		[DataMember(Name = "PO96")]
		[Column(Name = "ConsideraNote")]
		public bool Note { get; protected set; }

		[DataMember(Name = "PO97")]
		[Column(Name = "ConsideraCosti")]
		public bool Costi { get; protected set; }

		[DataMember(Name = "PO98")]
		[Column(Name = "ConsideraFasi")]
		public bool Fasi { get; protected set; }

		[DataMember(Name = "PO99")]
		[Column(Name = "ConsideraStop")]
		public bool ConsideraStopEsplosione { get; protected set; }

		[DataMember(Name = "PO100")]
		[Column(Name = nameof(ConsideraLivelli))]
		public bool ConsideraLivelli { get; protected set; }

		// Stored independently of ConsideraLivelli; no check here bounds its range or ties it to
		// that flag, and it is 0 until a value is assigned.
		[DataMember(Name = "PO101")]
		[Column(Name = nameof(Livello))]
		public int Livello { get; protected set; }

		[DataMember(Name = "PO102")]
		[Column(Name = nameof(TrasformaPFServizio))]
		public bool TrasformaPFServizio { get; protected set; }

		[DataMember(Name = "PO103")]
		[Column(Name = nameof(TrasformaPFNota))]
		public bool TrasformaPFNota { get; protected set; }

		[DataMember(Name = "PO104")]
		[Column(Name = nameof(EsplodiSLNota))]
		public bool EsplodiSLNota { get; protected set; }

		[DataMember(Name = "PO105")]
		[Column(Name = nameof(EsplodiMPNota))]
		public bool EsplodiMPNota { get; protected set; }

		[DataMember(Name = "PO106")]
		[Column(Name = nameof(TipoPrimaNota))]
		public TipoPrimaNotaContabileDoc TipoPrimaNota { get; protected set; }

		[DataMember(Name = "PO107")]
		[Column(Name = nameof(DuplicaRateiRisconti))]
		public bool DuplicaRateiRisconti { get; protected set; }

		// The TipoPrezzoLavorazione and TipoScontoLavorazione slots follow the numbered Prezzo and
		// Sconto pattern above, three of each instead of four and six.
		[DataMember(Name = "PO108")]
		[Column(Name = "TipoValUnitLavorazione1")]
		public TipoPrezzoLavorazione ValoreLavorazione1 { get; protected set; }

		[DataMember(Name = "PO109")]
		[Column(Name = "TipoValUnitLavorazione2")]
		public TipoPrezzoLavorazione ValoreLavorazione2 { get; protected set; }

		[DataMember(Name = "PO110")]
		[Column(Name = "TipoValUnitLavorazione3")]
		public TipoPrezzoLavorazione ValoreLavorazione3 { get; protected set; }

		[DataMember(Name = "PO111")]
		[Column(Name = "TipoSconto1Lav")]
		public TipoScontoLavorazione ScontoLavorazione1 { get; protected set; }

		[DataMember(Name = "PO112")]
		[Column(Name = "TipoSconto2Lav")]
		public TipoScontoLavorazione ScontoLavorazione2 { get; protected set; }

		[DataMember(Name = "PO113")]
		[Column(Name = "TipoSconto3Lav")]
		public TipoScontoLavorazione ScontoLavorazione3 { get; protected set; }

		// Three TipoFornitoreAcquisto slots whose columns take the property names through nameof.
		[DataMember(Name = "PO114")]
		[Column(Name = nameof(TipoFornitoreAcquisto1))]
		public TipoFornitoreAcquisto TipoFornitoreAcquisto1 { get; protected set; }


		[DataMember(Name = "PO115")]
		[Column(Name = nameof(TipoFornitoreAcquisto2))]
		public TipoFornitoreAcquisto TipoFornitoreAcquisto2 { get; protected set; }

		[DataMember(Name = "PO116")]
		[Column(Name = nameof(TipoFornitoreAcquisto3))]
		public TipoFornitoreAcquisto TipoFornitoreAcquisto3 { get; protected set; }

		[DataMember(Name = "PO117")]
		[Column(Name = nameof(ScaricaDettagliAutomatici))]
		public bool ScaricaDettagliAutomatici { get; protected set; }

		[DataMember(Name = "PO118")]
		[Column(Name = nameof(CaricaDettagliAutomatici))]
		public bool CaricaDettagliAutomatici { get; protected set; }

		[DataMember(Name = "PO119")]
		[Column(Name = nameof(VisualizzaDisponibile))]
		public bool VisualizzaDisponibile { get; set; }

		[DataMember(Name = "PO120")]
		[Column(Name=nameof(VisualizzaPresuntoDisponibile))]
		public bool VisualizzaPresuntoDisponibile { get; set; }

		[DataMember(Name = "PO121")]
		[Column(Name = nameof(VisualizzaVendibile))]
		public bool VisualizzaVendibile { get; set; }

		[DataMember(Name = "PO122")]
		[Column(Name = nameof(TipoIndiceScaricoAutomatico))]
		public TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set; }

		[DataMember(Name = "PO123")]
		[Column(Name = nameof(ClasseAutorizzazione))]
		public string ClasseAutorizzazione { get; set; }

		[DataMember(Name = "PO124")]
		[Column(Name = nameof(ControlloSottoscortaSalvataggio))]
		public bool ControlloSottoscortaSalvataggio { get; set; }

		[DataMember(Name = "PO125")]
		[Column(Name = "CodCausaleOmaggi")]
		public string CausaleOmaggi { get; set; }

		// Starts CausaleContabileEDI as an empty instance, so it is non-null after normal
		// construction; if DataContractSerializer rebuilds the object, the constructor does not
		// run and the value comes from the payload instead.
		public ProprietaDocumentoOperativo()
		{
			this.CausaleContabileEDI = new CausaliContabili();
		}

		// The public way to replace the contract-only CausaleContabileEDI; there is no null check,
		// so passing null clears the instance the constructor set.
		public void SetCausaleContabile(CausaliContabili causaleContabile)
		{
			this.CausaleContabileEDI = causaleContabile;
		}

		// Assigns ProprietaPNEDI as given, null included, and leaves the ProprietaPN code
		// untouched, so keeping the object and the code consistent is up to the caller.
		public void SetProprietaPN(ProprietaDocumentoContabile proprietaPN)
		{
			this.ProprietaPNEDI = proprietaPN;
		}
	}
}
