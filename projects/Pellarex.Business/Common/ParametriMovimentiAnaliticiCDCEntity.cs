/*
 * Builds cost-center analytic movements for a document or journal entry from the default rows and
 * lookup tables held in this object, in two shapes. GeneraMovimentiAnalitici and
 * GeneraMovimentiAnaliticiSpese return a master/detail list with one head per default row, plus
 * detail rows taken from an allocation model when one is found.
 * GeneraMovimentoAnaliticoDettagliato instead fills a single movement with one row per default
 * row, then expense rows, then sets totals and corrects the last row by any remaining difference.
 * When asked to consider the current situation, each generator starts from the movements already
 * stored in its properties and adds only rows the Get*DaAggiungere filters report as missing.
 * Amount signs go through UtilityGestionale.AggiustaSegnoImporto, and lookups in ContiInformazioni
 * and TipoRipartoCdc expect every code used to be a key.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Each DataMember carries a short explicit Name, so a C# property can be renamed without
    /// changing the serialized form, while changing a Name does change it; the prefixes "PCdc" and
    /// "Pdc" are distinct names as written.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriMovimentiAnaliticiCDCEntity : GenericParamEntity
    {

        /// <summary>
        /// DataContractSerializer builds instances without running constructors, so these empty
        /// dictionaries exist only for objects created in code; their protected setters mean
        /// callers fill them rather than replace them.
        /// </summary>
        public ParametriMovimentiAnaliticiCDCEntity()
        {
            // Keyed by allocation model code as found in
            // ParametriDefaultRigaPerCDC.ModelloRiparto; the generators check ContainsKey before
            // reading it, and a missing code leaves the head without rows.
            ModelliDiRiparto = new Dictionary<string, ModelloDiRiparto>();
            // Keyed by accounting account code and indexed without a check in the generators,
            // GetRigaMovimento and AggiungiRigheSpese, so every CodConto of a default row used
            // there must be present or a KeyNotFoundException is thrown.
            ContiInformazioni = new Dictionary<string, PianoDeiConti>();
            // Keyed by cost center code; the journal-entry branch of the detailed movement and
            // CompletaInfoAnalitiche index it directly, so each cost center they meet must be a
            // key.
            TipoRipartoCdc = new Dictionary<string, TipoRipartoCdcCom>();
        }

        /// <summary>
        /// Copied into IdDoc of every generated head.
        /// </summary>
        [DataMember(Name = "PCdc01")]
        public int IdDocumento { get; set; }

        [DataMember(Name = "PCdc02")]
        public RiferimentoLinkMovSpeseCdcEntity RiferimentoLinkMovSpeseCdcEntity { get; set; }

        /// <summary>
        /// The three PrimaNota values select the journal-entry branches, linking by accounting row;
        /// every other value selects the document branches, linking by document rows.
        /// </summary>
        [DataMember(Name = "PCdc03")]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember(Name = "PCdc04")]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember(Name = "PCdc05")]
        public bool OnlyBrowsing { get; set; }

        /// <summary>
        /// True for the same three journal-entry kinds that the generators test inline.
        /// </summary>
        public bool ModaleDaPrimaNota { get { return TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaSpesa 
                || TipoDocumento == TipologiaDocumento.PrimaNotaVendite; } }

        /// <summary>
        /// With ForzaContoAnaliticoSeNonValorizzatoCdc, a value of Sincronizza_trasparente lets a
        /// row with no analytic account fall back to the accounting account, provided the account
        /// has IsContoAnaliticoCDC set.
        /// </summary>
        [DataMember(Name = "PCdc06")]
        public TipoContoAnalitico TipoPianoContiAnalitica { get; set; }

        [DataMember(Name = "PCdc07")]
        public bool ForzaContoAnaliticoSeNonValorizzatoCdc { get; set; }

        /// <summary>
        /// Copied, with DataCompetenza, onto each generated head.
        /// </summary>
        [DataMember(Name = "PCdc08")]
        public DateTime DataRegistrazione { get; set; }

        [DataMember(Name = "PCdc09")]
        public DateTime DataCompetenza { get; set; }

        /// <summary>
        /// Fallback cost center and sub center used when a default row supplies none.
        /// </summary>
        [DataMember(Name = "PCdc10")]
        public string CentroDiCosto { get; set; }

        [DataMember(Name = "PCdc11")]
        public string SottocentroDiCosto { get; set; }

        [DataMember(Name = "PCdc12")]
        public bool AttivaDettagliAnaliticaCdC { get; set; }

        [DataMember(Name = "PCdc13")]       
        public Dictionary<string, ModelloDiRiparto> ModelliDiRiparto { get; protected set; }

        [DataMember(Name = "PCdc14")]
        public Dictionary<string, PianoDeiConti> ContiInformazioni { get; protected set; }

        /// <summary>
        /// Source rows for the main movements; the detailed movement's head total is always summed
        /// over all of them, including rows already present in an existing movement.
        /// </summary>
        [DataMember(Name = "PCdc15")]
        public List<ParametriDefaultRigaPerCDC> DefaultRighe { get; set; }

        /// <summary>
        /// Expense source rows; existing expense heads are matched to them by TipoSpesa and detail
        /// rows by IdRiga.
        /// </summary>
        [DataMember(Name = "PCdc16")]
        public List<ParametriDefaultRigaPerCDC> DefaultRigheSpese { get; set; }

        /// <summary>
        /// Current master/detail movements; being non-null is what SituazioneCorrenteDefinita
        /// reports.
        /// </summary>
        [DataMember(Name = "PCdc17")]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity,RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCDC { get; set; }

        [DataMember(Name = "PCdc18")]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCDCSpese { get; set; }
        
        /// <summary>
        /// When true the detailed movement also receives expense rows and their totals.
        /// </summary>
        [DataMember(Name = "PCdc19")]
        public bool ConsideraSpese { get; set; }

        /// <summary>
        /// Copied onto each generated detail row.
        /// </summary>
        [DataMember(Name = "Pdc20")]
        public bool Rettifica { get; set; }        

        /// <summary>
        /// Existing detailed movement; when present and the current situation is considered,
        /// generation starts from it and appends rows to it instead of building a new head.
        /// </summary>
        [DataMember(Name = "Pdc21")]
        public MovimentoAnaliticoCdc MovimentoAnaliticoDettagliatoCDC { get; set; }

        [DataMember(Name = "Pdc22")]
        public bool GestioneDettagli { get; set; }

        /// <summary>
        /// Copied to the new detailed head through FillTesta and to every row built from an
        /// allocation model.
        /// </summary>
        [DataMember(Name = "Pdc23")]
        public string CausaleAnalitica { get; set; }

        /// <summary>
        /// Its integer value is used as a multiplier for amounts in the detailed movement, and it
        /// is compared with each row's SegnoCausaleAnaliticaRiga to decide sign flips.
        /// </summary>
        [DataMember(Name = "Pdc24")]
        public Segno Segno { get; set; }

        /// <summary>
        /// In the detailed movement Costo places amounts in CostoVB and Ricavo in RicavoVB; any
        /// other value leaves both unset on the non-ANASegueCOGE path.
        /// </summary>
        [DataMember(Name = "Pdc25")]
        public TipoRipartoAnalitico TipoRipartizione { get; set; }

        [DataMember(Name = "Pdc26")]
        public TipoAnagraficaOperativa TipoAnagrafica { get; set; }

        [DataMember(Name = "Pdc27")]
        public TipoRegistro TipoRegistro { get; set; }

        [DataMember(Name = "Pdc28")]
        public string CategoriaCliFor { get; set; }

        [DataMember(Name = "Pdc29")]
        public int IdAnagrafica { get; set; }

        [DataMember(Name = "Pdc30")]
        public string CategoriaMerceologica { get; set; }

        [DataMember(Name = "Pdc31")]
        public TipoArticolo TipoArticolo { get; set; }

        [DataMember(Name = "Pdc32")]
        public string Articolo { get; set; }

        /// <summary>
        /// ContoSpecifico gives every expense row ContoSpeseSpecifico and its description; other
        /// values take the analytic account of the expense row's accounting account.
        /// </summary>
        [DataMember(Name = "Pdc33")]
        public TipoContoSpeseAnalitica TipoContoSpesa { get; set; }

        [DataMember(Name = "Pdc34")]
        public string ContoSpeseSpecifico { get; set; }

        [DataMember(Name = "Pdc35")]
        public string DescrizioneContoSpeseSpecifico { get; set; }

        [DataMember(Name = "Pdc36")]
        public decimal TotaleIndetraibileVB { get; set; }

        [DataMember(Name = "Pdc37")]
        public decimal ImportoScontoVB { get; set; }

        [DataMember(Name = "Pdc38")]
        public decimal ImportoMaggiorazioneVB { get; set; }

        [DataMember(Name = "Pdc39")]
        public int IdPrimaNota { get; set; }

        /// <summary>
        /// May be null; callers of AggiustaSegnoImporto then pass TipoRegistro.Nessuno and
        /// Segno.Positivo in its place.
        /// </summary>
        [DataMember(Name = "Pdc40")]
        public CausaliContabili CausaleContabile { get; set; }

        [DataMember(Name = "PCdc41")]
        public Dictionary<string, TipoRipartoCdcCom> TipoRipartoCdc { get; protected set; }

        [DataMember(Name = "PCdc42")]
        public int IdMovCDC { get; set; }

        [DataMember(Name = "Pdc43")]
        public decimal DeltaImponibileVB { get; set; }

        [DataMember(Name = "Pdc44")]
        public bool UltimoContoGeneraAnalitica { get; set; }

        [DataMember(Name = "Pdc45")]
        public decimal TotaleIndetraibileVBRigheDocumento { get; set; }

        [DataMember(Name = "Pdc46")]
        public string ContoAnalitico { get; set; }

        [DataMember(Name = "Pdc47")]
        public Segno SegnoCausaleAnaliticaRiga { get; set; }

        /// <summary>
        /// Switches the detailed movement from sign-adjusted amounts placed by TipoRipartizione to
        /// amounts placed by balance section, totals from Costi minus Ricavi, and a different rule
        /// for the final correction.
        /// </summary>
        [DataMember(Name = "Pdc48")]
        public bool ANASegueCOGE { get; set; }

        [DataMember(Name = "Pdc49")]
        public int NrRigaContabileCliFor { get; set; }

        [DataMember(Name = "Pdc50")]
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }

        public bool SituazioneCorrenteDefinita { get { return MovimentiAnaliticiCDC != null; } }

        public bool SituazioneCorrenteSpeseDefinita { get { return MovimentiAnaliticiCDCSpese != null; } }

        public bool SituazioneCorrenteDettagliataDefinita { get { return MovimentoAnaliticoDettagliatoCDC != null; } }

        /// <summary>
        /// Returns heads (existing ones first when consideraSituazioneCorrente is true, then one
        /// new head per default row still to add) with their detail rows, linked by IdRelation;
        /// without considering the current situation every default row becomes a new head and
        /// nothing existing is kept.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GeneraMovimentiAnalitici(bool consideraSituazioneCorrente)
        {
            // Stay empty unless the current situation is considered and defined, in which case
            // they are replaced by the existing heads and rows.
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeEsistenti = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeEsistenti = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            IEnumerable<ParametriDefaultRigaPerCDC> lista = DefaultRighe;
            // New heads get IdRelation values from here on, starting after the highest existing
            // one so that relations never collide; e.g. existing 1, 2 and 4 give 5, 6, ...
            int countRelation = 1;
            if (consideraSituazioneCorrente)
            {
                if (SituazioneCorrenteDefinita)
                {
                    testeEsistenti = MovimentiAnaliticiCDC.Master.ToList();
                    // Rows in Deleted state are left out of the returned list.
                    righeEsistenti = MovimentiAnaliticiCDC.UnfilteredSlave.Where(r => r.State != EntityState.Deleted).ToList();
                    // Only for documents are existing heads refreshed from DefaultRighe;
                    // journal-entry heads keep their stored totals.
                    if (TipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva && TipoDocumento != TipologiaDocumento.PrimaNotaSpesa && TipoDocumento != TipologiaDocumento.PrimaNotaVendite)
                    {
                        foreach (var testa in testeEsistenti)
                        {
                            // Matches on the head's first document row id, so a head with an empty
                            // IdRigheDoc makes First throw; the first default row grouping that id
                            // wins.
                            ParametriDefaultRigaPerCDC defaultRighe = DefaultRighe.Where(r => r.IdRigheDoc.Contains(testa.IdRigheDoc.First())).FirstOrDefault();
                            if (defaultRighe != null)
                            {
                                testa.IdRigheDoc = defaultRighe.IdRigheDoc;
                                testa.TotaleImportoVB = defaultRighe.Importo;
                                // Negates the amount when section and split type disagree: Ricavi
                                // with a split other than Ricavo, or any other section with a
                                // split other than Costo. E.g. Importo 100, section Costi, split
                                // Ricavo gives -100; a split of Nessuno always negates.
                                if ((defaultRighe.SezioneBilancio == SezioneBilancio.Ricavi && testa.TipoRipartizione != TipoRipartoAnalitico.Ricavo) 
                                    || (defaultRighe.SezioneBilancio != SezioneBilancio.Ricavi && testa.TipoRipartizione != TipoRipartoAnalitico.Costo))
                                    testa.TotaleImportoVB *= -1;
                            }
                            // Runs for every existing head, matched or not; e.g. total 100 with 80
                            // already allocated gives a difference of 20.
                            testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
                        }
                    }
                }
                // Journal entries add rows whose IdRiga matches no head's IdRigaContabile;
                // documents add rows sharing no document row id with any head.
                if (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaSpesa || TipoDocumento == TipologiaDocumento.PrimaNotaVendite)
                    lista = GetRigheDaAggiungere();
                else
                    lista = GetRigheMovimentiAutomatici();

                if (testeEsistenti.Count() > 0)
                    countRelation = testeEsistenti.Max(t => t.IdRelation) + 1;
            }

            // One new head per default row, with IdRelation taken from the running counter.
            foreach (var rigaDefault in lista)
            {
                TestaMovimentoAnaliticoCdcCollegatoEntity testa = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                testa.IdRelation = countRelation++;
                testa.IdMovCDC = rigaDefault.IdMovCDC;
                testa.IdDoc = IdDocumento;
                // Journal-entry heads are linked to the accounting row by id and number.
                if (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaSpesa || TipoDocumento == TipologiaDocumento.PrimaNotaVendite)
                {
                    testa.IdRigaContabile = rigaDefault.IdRiga;
                    testa.NrRigaContabile = rigaDefault.NrRiga;
                }
                testa.CodContoContabile = rigaDefault.CodConto;
                // Throws if ContiInformazioni lacks the default row's account code.
                testa.Descrizione = ContiInformazioni[rigaDefault.CodConto].Descrizione;
                testa.DataRegistrazione = DataRegistrazione;
                testa.DataCompetenza = DataCompetenza;
                testa.SezioneBilancio = rigaDefault.SezioneBilancio;
                // Raw amount and split Nessuno stay on the head unless a known allocation model
                // replaces them below.
                testa.TotaleImportoVB = rigaDefault.Importo;
                testa.TipoRipartizione = TipoRipartoAnalitico.Nessuno;
                if (testa.TipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva && testa.TipoDocumento != TipologiaDocumento.PrimaNotaSpesa && TipoDocumento != TipologiaDocumento.PrimaNotaVendite)
                    testa.IdRigheDoc = rigaDefault.IdRigheDoc;
                // A model code absent from ModelliDiRiparto leaves the head with the raw code,
                // split Nessuno, no rows, and a difference equal to its total minus its unset
                // MovimentoVB.
                if (!string.IsNullOrWhiteSpace(rigaDefault.ModelloRiparto))
                {
                    testa.CodiceModelloRiparto = rigaDefault.ModelloRiparto;
                    if (ModelliDiRiparto.ContainsKey(testa.CodiceModelloRiparto))
                    {
                        var modelloDiRiparto = ModelliDiRiparto[testa.CodiceModelloRiparto];
                        testa.CodiceModelloRiparto = modelloDiRiparto.CodRiparto;
                        testa.TipoRipartizione = modelloDiRiparto.TipoRipartizione;
                        // The adjusted total is copied into MovimentoVB, so the difference
                        // computed below is zero for heads allocated through a model.
                        testa.TotaleImportoVB = UtilityGestionale.AggiustaSegnoImporto(rigaDefault.SezioneBilancio, testa.TotaleImportoVB, rigaDefault.Saldo,
                            CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, testa.TipoRipartizione);
                        testa.MovimentoVB = testa.TotaleImportoVB;
                        // Rows for this head share its IdRelation and are appended to the same row
                        // list returned below.
                        righeEsistenti.AddRange(GetRigheMovimento(testa, modelloDiRiparto, rigaDefault));
                    }
                }
                testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
                testeEsistenti.Add(testa);
            }

            // The PropertyRelation binds each head to its rows through the integer IdRelation on
            // both sides.
            return new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testeEsistenti, righeEsistenti,
                new PropertyRelation(nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.IdRelation), nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.IdRelation), DataType.Int));
        }

        /// <summary>
        /// Returns expense rows whose IdRiga is not the LinkIdRiga of any row of the existing
        /// detailed movement. The query is lazy, so it is evaluated when enumerated, against the
        /// rows present at that moment, including rows appended earlier in the same pass.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCDC> GetRigheSpeseDaAggiungere()
        {
            if (SituazioneCorrenteDettagliataDefinita)
                return DefaultRigheSpese.Where((r) => !MovimentoAnaliticoDettagliatoCDC.Righe.Any((t) => t.LinkIdRiga == r.IdRiga));
            else
                return DefaultRigheSpese;
        }

        /// <summary>
        /// Builds or extends one detailed movement: rows from default rows not yet linked, then
        /// optional expense rows, then the head total, then a correction on the last row by
        /// ScostamentoVB when the head is not manual.
        /// </summary>
        public MovimentoAnaliticoCdc GeneraMovimentoAnaliticoDettagliato(bool consideraSituazioneCorrente)
        {            
            MovimentoAnaliticoCdc movimentoAnaliticoCdcDettagli = new MovimentoAnaliticoCdc();
            IEnumerable<ParametriDefaultRigaPerCDC> listaDefaultRighe = DefaultRighe;
            IEnumerable<ParametriDefaultRigaPerCDC> listaSpeseDefaultDaaggiungere = DefaultRigheSpese;
            // Scratch accumulators reused for per-row amounts and for the running totals in each
            // phase.
            decimal i = 0, totDare = 0;
            if (consideraSituazioneCorrente)
            {
                // An existing movement is reused as is, without FillTesta, so its head keeps its
                // own sign, split type and causal code.
                if (SituazioneCorrenteDettagliataDefinita)
                    movimentoAnaliticoCdcDettagli = MovimentoAnaliticoDettagliatoCDC;
                else
                    FillTesta(movimentoAnaliticoCdcDettagli.Testa);
                // Computed whenever the current situation is considered; with no existing movement
                // it yields all DefaultRighe.
                listaDefaultRighe = GetRigheDettaglioDaAggiungere();
                if (ConsideraSpese)
                    listaSpeseDefaultDaaggiungere = GetRigheSpeseDaAggiungere();
            }
            else
                FillTesta(movimentoAnaliticoCdcDettagli.Testa);

            // Numbering continues after the highest NumeroRiga; rows numbered 1, 2 and 5 make the
            // next one 6, and an empty movement starts at 1.
            int numeroRiga = movimentoAnaliticoCdcDettagli.Righe.Count() > 0 ? movimentoAnaliticoCdcDettagli.Righe.Max(r => r.NumeroRiga) + 1 : 1;
            foreach (ParametriDefaultRigaPerCDC rigaDefault in listaDefaultRighe)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                PianoDeiConti pianoDeiContiEDI = null;
                riga.NumeroRiga = numeroRiga++;
                riga.CodLineaProdotto = rigaDefault.LineaProdotto;
                riga.CodUnitaBusiness = rigaDefault.UnitaBusiness;
                riga.CodiceCDC = rigaDefault.CentroDiCosto;
                riga.CodSottoCdc = rigaDefault.SottoCentroDiCosto;
                // Falls back to the class-level cost center when the default row has none.
                if (string.IsNullOrEmpty(riga.CodiceCDC))
                {
                    riga.CodiceCDC = CentroDiCosto;
                    riga.CodSottoCdc = SottocentroDiCosto;
                }               
                riga.IdMovCDC = movimentoAnaliticoCdcDettagli.Testa.IdMovCDC;
                riga.DataCompetenza = rigaDefault.DataCompetenza;
                riga.SegnoCausaleAnaliticaRigaOriginale = rigaDefault.SegnoCausaleAnaliticaRiga;
                // Journal-entry rows link to the accounting row and may lose their cost center by
                // the rule below; document rows take article, quantity and unit cost instead.
                if (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaSpesa || TipoDocumento == TipologiaDocumento.PrimaNotaVendite)
                {
                    pianoDeiContiEDI = ContiInformazioni[rigaDefault.CodConto];
                    riga.LinkIdRigaPrimaNota = rigaDefault.IdRiga;
                    riga.LinkNrRigaPrimaNota = rigaDefault.NrRiga;
                    if (!string.IsNullOrWhiteSpace(rigaDefault.CentroDiCosto))
                    {
                        // The row's cost center is kept only if it accepts the split type:
                        // Entrambi always, Costi only with Costo, Ricavi only with Ricavo. E.g. a
                        // center marked Ricavi with split Costo is cleared to empty.
                        if ((TipoRipartoCdc[rigaDefault.CentroDiCosto] == TipoRipartoCdcCom.Entrambi) || (TipoRipartoCdc[rigaDefault.CentroDiCosto] == TipoRipartoCdcCom.Costi && TipoRipartizione == TipoRipartoAnalitico.Costo)
                            || (TipoRipartoCdc[rigaDefault.CentroDiCosto] == TipoRipartoCdcCom.Ricavi && TipoRipartizione == TipoRipartoAnalitico.Ricavo))
                        {
                            riga.CodiceCDC = rigaDefault.CentroDiCosto;
                            riga.CodSottoCdc = rigaDefault.SottoCentroDiCosto;
                        }
                        else
                        {
                            riga.CodiceCDC = string.Empty;
                            riga.CodSottoCdc = string.Empty;
                        }
                    }                        
                    riga.ContoAnalitico = rigaDefault.ContoAnaliticoCdc;
                    riga.DescrizioneContoAnalitico = rigaDefault.DescrizioneContoAnaliticoCdc;
                    // Fills the cost center from the account when still empty and applies the
                    // analytic account fallback.
                    CompletaInfoAnalitiche(riga, pianoDeiContiEDI);
                    riga.Rettifica = Rettifica;
                    // Journal-entry rows take the head's causal code; document rows take the
                    // default row's own.
                    riga.CausaleAnalitica = movimentoAnaliticoCdcDettagli.Testa.CausaleAnalitica;
                }
                else
                {
                    riga.LinkIdRiga = rigaDefault.IdRiga;
                    riga.LinkNrRiga = rigaDefault.NrRiga;
                    riga.ContoAnalitico = rigaDefault.ContoAnaliticoCdc;
                    riga.DescrizioneContoAnalitico = rigaDefault.DescrizioneContoAnaliticoCdc;
                    riga.Articolo = rigaDefault.Articolo;
                    riga.CodUnitaMisura = rigaDefault.UnitaMisura;
                    // Unit cost is negated when the head sign differs from the row's causal sign;
                    // e.g. 5 with differing signs becomes -5.
                    riga.CostoUnitario = movimentoAnaliticoCdcDettagli.Testa.Segno == rigaDefault.SegnoCausaleAnaliticaRiga ? rigaDefault.ValoreUnitario : -1 * rigaDefault.ValoreUnitario;
                    riga.Quantita = rigaDefault.Quantita;
                    riga.CategoriaMerceologica = rigaDefault.CategoriaMerceologica;
                    // Sets the cost center again from the default row, replacing the class-level
                    // fallback chosen above even when the row's values are empty.
                    riga.CodiceCDC = rigaDefault.CentroDiCosto;
                    riga.CodSottoCdc = rigaDefault.SottoCentroDiCosto;
                    riga.DescrizioneLinkIdRiga = GetDescrizioneLinkIDRiga(riga.LinkNrRiga);
                    riga.CausaleAnalitica = rigaDefault.CodCausaleAnalitica;
                }

                // Amount is sign-adjusted, multiplied by the head sign's integer value, then
                // negated when the head sign differs from the row's causal sign, and stored by
                // split type.
                if(!ANASegueCOGE)
                {
                    i = UtilityGestionale.AggiustaSegnoImporto(rigaDefault.SezioneBilancio, rigaDefault.Importo, rigaDefault.Saldo,
                    CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, TipoRipartizione);

                    switch (TipoRipartizione)
                    {
                        case TipoRipartoAnalitico.Costo:
                            riga.CostoVB = i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                            riga.CostoVB = movimentoAnaliticoCdcDettagli.Testa.Segno == rigaDefault.SegnoCausaleAnaliticaRiga ? riga.CostoVB : riga.CostoVB * -1;
                            break;
                        case TipoRipartoAnalitico.Ricavo:
                            riga.RicavoVB = i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                            riga.RicavoVB = movimentoAnaliticoCdcDettagli.Testa.Segno == rigaDefault.SegnoCausaleAnaliticaRiga ? riga.RicavoVB : riga.RicavoVB * -1;
                            break;
                    }
                }
                else
                {
                    //Gestita l'eventualità che sezioni di bilancio vengono gestite come nel caso del Dare/Avere dove 
                    //i Dare si considerano positivi e gli Avere negativi e di conseguenza nel tipo di ripartizione la quadratura
                    //non verifica più in base al segno

                    SezioneBilancio cosiSezione = rigaDefault.SezioneBilancio;
                    
                    // A row with no section is placed by its balance: positive Saldo goes to
                    // CostoVB, zero or negative to RicavoVB. Otherwise Ricavi with a positive
                    // amount or Costi with a negative one go to RicavoVB, all else to CostoVB;
                    // e.g. Costi with -30 gives RicavoVB 30.
                    if (rigaDefault.SezioneBilancio == SezioneBilancio.Nessuno)
                    {
                        //se il movimento prevede un riferimento sezione di bilancio allora 
                        //ho un saldo e identifico la sezione con la logica del saldo stesso
                        //diversamente (div=0) allora  uso quanto indicato dalla sezione di bilancio
                        if (rigaDefault.Saldo > 0)
                            riga.CostoVB = Math.Abs(rigaDefault.Importo);
                        else
                            riga.RicavoVB = Math.Abs(rigaDefault.Importo);
                    }
                    else if (cosiSezione == SezioneBilancio.Ricavi && rigaDefault.Importo > 0
                            || cosiSezione == SezioneBilancio.Costi && rigaDefault.Importo < 0)
                        riga.RicavoVB = Math.Abs(rigaDefault.Importo);
                    else
                        riga.CostoVB = Math.Abs(rigaDefault.Importo);
                }

                // Appended at once, so lazy filters enumerated later in this method see this row.
                movimentoAnaliticoCdcDettagli.Righe.Add(riga);
            }

            totDare = 0;
            i = 0;

            // The head total is assigned on every iteration from the running sum, so only the last
            // assignment counts; with no default rows the head total is left as it was. E.g.
            // adjusted amounts 100 and 50 with matching signs give 150 times the head sign's
            // integer value.
            if (!ANASegueCOGE)
            {
                foreach (ParametriDefaultRigaPerCDC riga in DefaultRighe)
                {
                    totDare = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo,
                    CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, TipoRipartizione);
                    totDare = movimentoAnaliticoCdcDettagli.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? totDare : totDare * -1;
                    i += totDare;
                    movimentoAnaliticoCdcDettagli.Testa.TotaleImportoVB = i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                }
            }
            else
            {
                // Raw Costi amounts minus raw Ricavi amounts; rows with any other section do not
                // count. E.g. Costi 100 and Ricavi 30 give 70.
                var totDareSezione = DefaultRighe.Where(a => a.SezioneBilancio == SezioneBilancio.Costi).Sum(c => c.Importo);
                var totAvereSezione = DefaultRighe.Where(a => a.SezioneBilancio == SezioneBilancio.Ricavi).Sum(c => c.Importo);
                i = totDareSezione - totAvereSezione;
                movimentoAnaliticoCdcDettagli.Testa.TotaleImportoVB = i;
            }

            // Expense rows are appended and their total is added to the head total, summed over
            // all DefaultRigheSpese rather than only the ones appended.
            if (ConsideraSpese)
            {
                AggiungiRigheSpese(movimentoAnaliticoCdcDettagli, listaSpeseDefaultDaaggiungere);

                totDare = 0;
                i = 0;

                if (!ANASegueCOGE)
                {
                    // Unlike the main rows, expense amounts are not flipped by each row's causal
                    // sign; the head sign multiplies the sum once after the loop.
                    foreach (ParametriDefaultRigaPerCDC riga in DefaultRigheSpese)
                    {
                        totDare = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo,
                        CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, TipoRipartizione);
                        i += totDare;
                    }

                    movimentoAnaliticoCdcDettagli.Testa.TotaleImportoVB += i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                }
                else
                {
                    var totDareSezione = DefaultRigheSpese.Where(a => a.SezioneBilancio == SezioneBilancio.Costi).Sum(c => c.Importo);
                    var totAvereSezione = DefaultRigheSpese.Where(a => a.SezioneBilancio == SezioneBilancio.Ricavi).Sum(c => c.Importo);
                    i = totDareSezione - totAvereSezione;
                    movimentoAnaliticoCdcDettagli.Testa.TotaleImportoVB += i;
                }
            }

            // Called before ScostamentoVB is checked below, and again once the last row has been
            // corrected.
            movimentoAnaliticoCdcDettagli.CalcoloTotaleMovimento(ANASegueCOGE);

            // Heads marked manual get no correction and no second call to CalcoloTotaleMovimento.
            if (!movimentoAnaliticoCdcDettagli.Testa.MovimentoManuale)
            {
                if (movimentoAnaliticoCdcDettagli.Testa.ScostamentoVB != 0)
                {
                    // The whole difference goes onto the last row in the list, whether it came
                    // from the default rows or from the expenses.
                    var rigaAnalitica = movimentoAnaliticoCdcDettagli.Righe.Last();
                    if (rigaAnalitica != null)
                    {
                        if (!ANASegueCOGE)
                        {

                            // Only Costo and Ricavo splits receive the difference; other split
                            // types leave the row unchanged.
                            switch (TipoRipartizione)
                            {
                                case TipoRipartoAnalitico.Costo:
                                    rigaAnalitica.CostoVB += movimentoAnaliticoCdcDettagli.Testa.ScostamentoVB;
                                    break;
                                case TipoRipartoAnalitico.Ricavo:
                                    rigaAnalitica.RicavoVB += movimentoAnaliticoCdcDettagli.Testa.ScostamentoVB;
                                    break;
                            }
                        }
                        else
                        {
                            // Adds the difference to costs when revenues exceed costs, otherwise
                            // to revenues; equal sums go to revenues.
                            if (movimentoAnaliticoCdcDettagli.Righe.Sum(a => a.RicavoVB) > movimentoAnaliticoCdcDettagli.Righe.Sum(a => a.CostoVB))
                            {
                                rigaAnalitica.CostoVB += movimentoAnaliticoCdcDettagli.Testa.ScostamentoVB;
                            }
                            else
                            {
                                rigaAnalitica.RicavoVB += movimentoAnaliticoCdcDettagli.Testa.ScostamentoVB;
                            }
                        }
                    }
                }
                movimentoAnaliticoCdcDettagli.CalcoloTotaleMovimento(ANASegueCOGE);
            }

            return movimentoAnaliticoCdcDettagli;
        }

        /// <summary>
        /// Called only from the journal-entry branch with the account looked up from
        /// ContiInformazioni, which is dereferenced here and must be non-null.
        /// </summary>
        private void CompletaInfoAnalitiche(RigaMovimentoAnaliticoCdcCollegatoEntity riga, PianoDeiConti pianoDeiContiEDI)
        {            
            // Takes the account's cost center only for rows still without one, and applies the
            // same admission rule as the generator: Entrambi always, Costi with Costo, Ricavi with
            // Ricavo, otherwise empty.
            if (string.IsNullOrEmpty(riga.CodiceCDC) && !string.IsNullOrWhiteSpace(pianoDeiContiEDI.CodCdc))
            {
                if((TipoRipartoCdc[pianoDeiContiEDI.CodCdc] == TipoRipartoCdcCom.Entrambi) || (TipoRipartoCdc[pianoDeiContiEDI.CodCdc] == TipoRipartoCdcCom.Costi && TipoRipartizione == TipoRipartoAnalitico.Costo) 
                    || (TipoRipartoCdc[pianoDeiContiEDI.CodCdc] == TipoRipartoCdcCom.Ricavi && TipoRipartizione == TipoRipartoAnalitico.Ricavo))
                {
                    riga.CodiceCDC = pianoDeiContiEDI.CodCdc;
                    riga.CodSottoCdc = pianoDeiContiEDI.CodSottoCdc;
                }
                else
                {
                    riga.CodiceCDC = string.Empty;
                    riga.CodSottoCdc = string.Empty;
                }
            }

            // With no analytic account, transparent synchronization, the force flag on and an
            // account marked as analytic, the accounting account itself becomes the analytic
            // account.
            if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCdc && pianoDeiContiEDI.IsContoAnaliticoCDC)
            {
                riga.ContoAnalitico = pianoDeiContiEDI.Conto;
                riga.DescrizioneContoAnalitico = pianoDeiContiEDI.Descrizione;
            }
        }

        /// <summary>
        /// Appends one row per expense default row, numbered after the current highest NumeroRiga,
        /// so it must run after the main rows to keep numbers increasing.
        /// </summary>
        private void AggiungiRigheSpese(MovimentoAnaliticoCdc movimentoAnaliticoCdcDettagli, IEnumerable<ParametriDefaultRigaPerCDC> righeSpeseDaAggiungere)
        {
            int numeroRiga = movimentoAnaliticoCdcDettagli.Righe.Count() > 0 ? movimentoAnaliticoCdcDettagli.Righe.Max(r => r.NumeroRiga) + 1 : 1;
            decimal i = 0;
            foreach (var rigaDefault in righeSpeseDaAggiungere)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                riga.NumeroRiga = numeroRiga++;
                riga.CodLineaProdotto = rigaDefault.LineaProdotto;
                riga.CodUnitaBusiness = rigaDefault.UnitaBusiness;
                riga.CodiceCDC = rigaDefault.CentroDiCosto;
                riga.CodSottoCdc = rigaDefault.SottoCentroDiCosto;
                riga.IdMovCDC = movimentoAnaliticoCdcDettagli.Testa.IdMovCDC;
                riga.DataCompetenza = rigaDefault.DataCompetenza;
                riga.CausaleAnalitica = rigaDefault.CodCausaleAnalitica;
                riga.LinkIdRiga = rigaDefault.IdRiga;
                // Built from the row id; GetDescrizioneLinkIDRiga turns -1 to -6 into fixed
                // expense labels and positive values into a row number text.
                riga.DescrizioneLinkIdRiga = GetDescrizioneLinkIDRiga(riga.LinkIdRiga);
                if (TipoContoSpesa == TipoContoSpeseAnalitica.ContoSpecifico)
                {
                    riga.ContoAnalitico = ContoSpeseSpecifico;
                    riga.DescrizioneContoAnalitico = DescrizioneContoSpeseSpecifico;
                }
                else
                {
                    PianoDeiConti pianoDeiContiEDI = null;
                    // Throws if the expense row's account code is missing from ContiInformazioni.
                    pianoDeiContiEDI = ContiInformazioni[rigaDefault.CodConto];
                    riga.ContoAnalitico = pianoDeiContiEDI.CodContoANACdc;
                    riga.DescrizioneContoAnalitico = pianoDeiContiEDI.DescrizioneContoANACdc;
                    if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCdc && pianoDeiContiEDI.IsContoAnaliticoCDC)
                    {
                        riga.ContoAnalitico = pianoDeiContiEDI.Conto;
                        riga.DescrizioneContoAnalitico = pianoDeiContiEDI.Descrizione;
                    }
                }

                // Sign-adjusted amount times the head sign's integer value, with no flip against
                // the row's causal sign; split types other than Costo and Ricavo leave both
                // amounts unset.
                if (!ANASegueCOGE)
                {
                    i = UtilityGestionale.AggiustaSegnoImporto(rigaDefault.SezioneBilancio, rigaDefault.Importo, rigaDefault.Saldo,
                    CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, TipoRipartizione);

                    switch (TipoRipartizione)
                    {
                        case TipoRipartoAnalitico.Costo:
                            riga.CostoVB = i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                            break;
                        case TipoRipartoAnalitico.Ricavo:
                            riga.RicavoVB = i * (int)movimentoAnaliticoCdcDettagli.Testa.Segno;
                            break;
                    }
                }
                else
                {
                    //Gestita l'eventualità che sezioni di bilancio vengono gestite come nel caso del Dare/Avere dove 
                    //i Dare si considerano positivi e gli Avere negativi e di conseguenza nel tipo di ripartizione la quadratura
                    //non verifica più in base al segno
                    if (rigaDefault.SezioneBilancio == SezioneBilancio.Ricavi)
                        riga.RicavoVB = rigaDefault.Importo;
                    else
                        riga.CostoVB = rigaDefault.Importo;
                }

                movimentoAnaliticoCdcDettagli.Righe.Add(riga);
            }
        }

        /// <summary>
        /// Maps -1 to -6 to fixed expense labels and any positive number to "Riga Nr. n " with a
        /// trailing space; e.g. 7 gives "Riga Nr. 7 ", while zero and values below -6 give an empty
        /// string.
        /// </summary>
        public string GetDescrizioneLinkIDRiga(int linkNrRiga)
        {
            switch (linkNrRiga)
            {
                case -1:
                    return "Spese Bolli";
                case -4:
                    return "Spese Imballo";
                case -2:
                    return "Spese Incasso";
                case -3:
                    return "Spese Spedizione";
                case -5:
                    return "Spese Accessorie";
                case -6:
                    return "Spese Varie";
                default:
                    if (linkNrRiga > 0)
                        return string.Format("Riga Nr. {0} ", linkNrRiga);
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies document, date, causal code, split and sign settings onto a new head; IdMovCDC is
        /// taken only when a detailed movement already exists.
        /// </summary>
        private void FillTesta(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            if (SituazioneCorrenteDettagliataDefinita)
                testa.IdMovCDC = MovimentoAnaliticoDettagliatoCDC.Testa.IdMovCDC;
            testa.IdDoc = IdDocumento;
            testa.TipoDocumento = TipoDocumento;
            testa.DataRegistrazione = DataRegistrazione;
            testa.DataCompetenza = DataCompetenza;
            testa.CausaleAnalitica = CausaleAnalitica;
            testa.TipoRipartizione = TipoRipartizione;
            testa.Segno = Segno;
        }

        /// <summary>
        /// Expense counterpart of GeneraMovimentiAnalitici: heads and default rows are matched by
        /// TipoSpesa instead of row ids, and existing heads are refreshed for every document type.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GeneraMovimentiAnaliticiSpese(bool consideraSituazioneCorrenteSpese)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeEsistenti = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeEsistenti = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            IEnumerable<ParametriDefaultRigaPerCDC> lista = DefaultRigheSpese;
            int countRelation = 1;
            if (consideraSituazioneCorrenteSpese)
            {
                if (SituazioneCorrenteSpeseDefinita)
                {
                    testeEsistenti = MovimentiAnaliticiCDCSpese.Master.ToList();
                    righeEsistenti = MovimentiAnaliticiCDCSpese.UnfilteredSlave.Where(r => r.State != EntityState.Deleted).ToList();
                    foreach (var testa in testeEsistenti)
                    {
                        // First throws if no expense default row has the head's TipoSpesa, so
                        // every existing expense head needs a matching row.
                        ParametriDefaultRigaPerCDC defaultRighe = DefaultRigheSpese.First(s => s.TipoSpesa == testa.TipoSpesa);
                        testa.TotaleImportoVB = defaultRighe.Importo;
                        // Refreshed using the head's own split type, so a head with split Nessuno
                        // gets whatever AggiustaSegnoImporto returns for that value.
                        testa.TotaleImportoVB = UtilityGestionale.AggiustaSegnoImporto(defaultRighe.SezioneBilancio, testa.TotaleImportoVB, defaultRighe.Saldo,
                            CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, testa.TipoRipartizione);
                        testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
                    }
                }
                // Adds only expense default rows whose TipoSpesa no existing head already has.
                lista = GetSpeseDaAggiungere();

                if (testeEsistenti.Count() > 0)
                    countRelation = testeEsistenti.Max(t => t.IdRelation) + 1;
            }
            
            foreach (var rigaDefault in lista)
            {
                TestaMovimentoAnaliticoCdcCollegatoEntity testa = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                testa.IdRelation = countRelation++;
                testa.IdMovCDC = rigaDefault.IdMovCDC;
                testa.IdDoc = IdDocumento;
                testa.CodContoContabile = rigaDefault.CodConto;
                testa.Descrizione = ContiInformazioni[rigaDefault.CodConto].Descrizione;
                testa.DataRegistrazione = DataRegistrazione;
                testa.DataCompetenza = DataCompetenza;
                testa.SezioneBilancio = rigaDefault.SezioneBilancio;
                testa.TotaleImportoVB = rigaDefault.Importo;
                // Stored so that later calls can recognise this head through GetSpeseDaAggiungere
                // and the refresh above.
                testa.TipoSpesa = rigaDefault.TipoSpesa;
                testa.TipoRipartizione = TipoRipartoAnalitico.Nessuno;
                if (!string.IsNullOrWhiteSpace(rigaDefault.ModelloRiparto))
                {
                    testa.CodiceModelloRiparto = rigaDefault.ModelloRiparto;
                    // As for main heads, an unknown model code leaves the head with split Nessuno
                    // and no rows.
                    if (ModelliDiRiparto.ContainsKey(testa.CodiceModelloRiparto))
                    {
                        var modelloDiRiparto = ModelliDiRiparto[testa.CodiceModelloRiparto];
                        testa.CodiceModelloRiparto = modelloDiRiparto.CodRiparto;
                        testa.TipoRipartizione = modelloDiRiparto.TipoRipartizione;
                        testa.TotaleImportoVB = UtilityGestionale.AggiustaSegnoImporto(rigaDefault.SezioneBilancio, testa.TotaleImportoVB, rigaDefault.Saldo,
                            CausaleContabile != null ? CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, CausaleContabile != null ? CausaleContabile.SegnoIVA : Segno.Positivo, testa.TipoRipartizione);
                        testa.MovimentoVB = testa.TotaleImportoVB;
                        righeEsistenti.AddRange(GetRigheMovimento(testa, modelloDiRiparto, rigaDefault));
                    }
                }
                testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
                testeEsistenti.Add(testa);
            }

            return new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testeEsistenti, righeEsistenti,
                new PropertyRelation(nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.IdRelation), nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.IdRelation), DataType.Int));
        }

        /// <summary>
        /// Builds a single row that takes the head's whole MovimentoVB at 100 percent, with fixed
        /// id and number 1.
        /// </summary>
        public RigaMovimentoAnaliticoCdcCollegatoEntity GetRigaMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa, ParametriDefaultRigaPerCDC rigaDefault)
        {
            RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
            riga.IdRelation = testa.IdRelation;
            riga.IdMovCDC = testa.IdMovCDC;            
            riga.IdRiga = 1;
            riga.NumeroRiga = 1;
            // Cost center priority: the account's own, with its default sub center; then the
            // default row's; then the class-level fallback.
            if (!string.IsNullOrWhiteSpace(ContiInformazioni[testa.CodContoContabile].CodCdc))
            {
                riga.CodiceCDC = ContiInformazioni[testa.CodContoContabile].CodCdc;
                riga.CodSottoCdc = ContiInformazioni[testa.CodContoContabile].CodSottoCdcDefault;
            }
            else if (!string.IsNullOrWhiteSpace(rigaDefault.CentroDiCosto))
            {
                riga.CodiceCDC = rigaDefault.CentroDiCosto;
                riga.CodSottoCdc = rigaDefault.SottoCentroDiCosto;
            }
            else
            {
                riga.CodiceCDC = CentroDiCosto;
                riga.CodSottoCdc = SottocentroDiCosto;
            }
            // The default row's analytic account wins; otherwise the account's analytic account is
            // used, and the fallback below may still fill an empty result.
            if (!string.IsNullOrWhiteSpace(rigaDefault.ContoAnaliticoCdc))
            {
                riga.ContoAnalitico = rigaDefault.ContoAnaliticoCdc;
                riga.DescrizioneContoAnalitico = rigaDefault.DescrizioneContoAnaliticoCdc;
            }
            else
            {
                riga.ContoAnalitico = ContiInformazioni[testa.CodContoContabile].CodContoANACdc;
                riga.DescrizioneContoAnalitico = ContiInformazioni[testa.CodContoContabile].DescrizioneContoANACdc;
            }
            if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCdc && ContiInformazioni[testa.CodContoContabile].IsContoAnaliticoCDC)
            {
                riga.ContoAnalitico = testa.CodContoContabile;
                riga.DescrizioneContoAnalitico = ContiInformazioni[testa.CodContoContabile].Descrizione;
            }
            riga.Percentuale = 100;
            riga.CodUnitaBusiness = rigaDefault.UnitaBusiness;
            riga.CodLineaProdotto = rigaDefault.LineaProdotto;
            riga.Rettifica = Rettifica;
            // Only Costo and Ricavo heads get an amount; other split types leave both unset.
            switch (testa.TipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    riga.CostoVB = testa.MovimentoVB;
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    riga.RicavoVB = testa.MovimentoVB;
                    break;
            }

            return riga;
        }

        /// <summary>
        /// Journal-entry rows not yet linked by any head's IdRigaContabile; like the other filters,
        /// the query is lazy.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCDC> GetRigheDaAggiungere()
        {
            if (!SituazioneCorrenteDefinita)
                return DefaultRighe;
            else
                return DefaultRighe.Where((r) => !MovimentiAnaliticiCDC.Master.Any((t) => t.IdRigaContabile == r.IdRiga));
        }

        /// <summary>
        /// For documents, any existing detail row with LinkIdRiga 0 excludes every default row, so
        /// nothing is added; otherwise default rows already linked are skipped.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCDC> GetRigheDettaglioDaAggiungere()
        {
            if (SituazioneCorrenteDettagliataDefinita)
            {
                if (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaSpesa || TipoDocumento == TipologiaDocumento.PrimaNotaVendite)
                    return DefaultRighe.Where((r) => !MovimentoAnaliticoDettagliatoCDC.Righe.Any(t =>
                        t.LinkIdRigaPrimaNota == r.IdRiga));
                else
                    return DefaultRighe.Where((r) => !MovimentoAnaliticoDettagliatoCDC.Righe.Any(t =>
                        t.LinkIdRiga == r.IdRiga || t.LinkIdRiga == 0));
            }    
            else
                return DefaultRighe;
        }

        /// <summary>
        /// Expense rows whose TipoSpesa no existing expense head already has.
        /// </summary>
        private IEnumerable<ParametriDefaultRigaPerCDC> GetSpeseDaAggiungere()
        {
            if (!SituazioneCorrenteSpeseDefinita)
                return DefaultRigheSpese;
            else
                return DefaultRigheSpese.Where((r) => !MovimentiAnaliticiCDCSpese.Master.Any((t) => t.TipoSpesa == r.TipoSpesa));
        }

        /// <summary>
        /// Excludes a default row if any of its document row ids already belongs to any head; e.g.
        /// a head covering 3 and 4 excludes a default row covering 4 and 5.
        /// </summary>
        public IEnumerable<ParametriDefaultRigaPerCDC> GetRigheMovimentiAutomatici()
        {
            if (SituazioneCorrenteDefinita)
            {
                List<int> righeDocManuali = null;
                righeDocManuali = MovimentiAnaliticiCDC.Master.SelectMany(t => t.IdRigheDoc).ToList();
                return DefaultRighe.Where((r) => !r.IdRigheDoc.Intersect(righeDocManuali).Any());
            }
            else
                return DefaultRighe;
        }

        /// <summary>
        /// Spreads the head's MovimentoVB over the model's lines by percentage, numbering rows from
        /// 1 within the head; e.g. 200 at 30 percent gives 60. The row amounts total MovimentoVB
        /// only when the percentages total 100.
        /// </summary>
        private List<RigaMovimentoAnaliticoCdcCollegatoEntity> GetRigheMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa, ModelloDiRiparto modelloDiRiparto, ParametriDefaultRigaPerCDC rigaDefault)
        {
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            int numeroRiga = 1;
            foreach (var rigaModello in modelloDiRiparto.RigheModelloDiRiparto)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                riga.IdRelation = testa.IdRelation;
                riga.IdMovCDC = testa.IdMovCDC;
                riga.IdRiga = numeroRiga;
                riga.NumeroRiga = numeroRiga;
                riga.CodiceCDC = rigaModello.CodCDC;
                riga.CodSottoCdc = rigaModello.CodSottoCdc;          
                riga.ContoAnalitico = rigaModello.CodContoAnalitico;
                riga.DescrizioneContoAnalitico = rigaModello.DescrizioneContoAnalitico;
                // Same analytic account fallback as elsewhere, checked against the head's
                // accounting account, which must be in ContiInformazioni.
                if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) && TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente && ForzaContoAnaliticoSeNonValorizzatoCdc && ContiInformazioni[testa.CodContoContabile].IsContoAnaliticoCDC)
                {
                    riga.ContoAnalitico = testa.CodContoContabile;
                    riga.DescrizioneContoAnalitico = ContiInformazioni[testa.CodContoContabile].Descrizione;
                }
                riga.Percentuale = rigaModello.PercRiparto;
                riga.CodUnitaBusiness = rigaDefault.UnitaBusiness;
                riga.CodLineaProdotto = rigaDefault.LineaProdotto;
                riga.Rettifica = Rettifica;
                riga.CausaleAnalitica = CausaleAnalitica;
                switch (testa.TipoRipartizione)
                {
                    case TipoRipartoAnalitico.Costo:
                        riga.CostoVB = testa.MovimentoVB * rigaModello.PercRiparto / 100;
                        break;
                    case TipoRipartoAnalitico.Ricavo:
                        riga.RicavoVB = testa.MovimentoVB * rigaModello.PercRiparto / 100;
                        break;
                }
                righe.Add(riga);
                numeroRiga++;
            }
            return righe;
        }
    }
}
