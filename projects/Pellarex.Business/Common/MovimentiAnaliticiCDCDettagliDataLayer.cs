/*
 * Reads, prepares and generates detailed cost-centre (CDC) analytic movements linked either to an
 * accounting entry (prima nota) or to an operational document. Each read path loads a header and
 * its rows with SQL, and Read combines them into a MovimentoAnaliticoCdc. Each prepare path copies
 * such a movement into a MovimentoAnaliticoCentroDiCostoEntity. Prepare_Testa runs first because
 * Prepare_Righe stamps every row with the IdDocumento that the header step sets.
 * GeneraMovimentoAnalitico picks which default rows to complete, fills in signs, accounts and cost
 * centres through CompletaParametri and CompletaParametriSpese, then lets the parameters object
 * build the movement. Most SQL texts pass through Customize_ methods before they run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;

namespace Pellarex.Common
{
    /// <summary>
    /// Data layer for CDC movements kept at detail level, built on the default CDC data layer and
    /// using its AlbeTor, ParametriAziendaAnalitica and Customize_ members.
    /// </summary>
    public class MovimentiAnaliticiCDCDettagliDataLayer : MovimentiAnaliticiCDCDefaultDataLayer
    {
        /// <summary>
        /// Protected, so only derived types create instances; itemName is passed unchanged to the
        /// base constructor.
        /// </summary>
        protected MovimentiAnaliticiCDCDettagliDataLayer(string itemName)
            :
            base(itemName)
        { }

        /// <summary>
        /// Fixes the movement kind handled by this layer to cost centres.
        /// </summary>
        protected override TipoMovimentazioneAnalitica TipoMovimentazioneAnalitica => TipoMovimentazioneAnalitica.CDC;

        /// <summary>
        /// Loads the detailed movement attached to a prima nota; Read turns a null header into a
        /// null result, so callers must handle null.
        /// </summary>
        public MovimentoAnaliticoCdc Read_PrimaNota(int idPrimaNota)
        {
            var testa = Read_PrimaNota_Testa(idPrimaNota);
            var righe = Read_PrimaNota_Righe(idPrimaNota);

            return Read(testa, righe);
        }

        /// <summary>
        /// Copies the prima nota's in-memory movement into the target entity, with the class looked
        /// up from the accounting document properties of primaNotaEntity.Proprieta.
        /// </summary>
        public virtual void Prepare_PrimaNota(PrimaNotaEntity primaNotaEntity, MovimentiCentriDiCostoCollegatiEntity movimentoCdcCollegatoEntity)
        {
            Prepare_Testa(movimentoCdcCollegatoEntity, primaNotaEntity.GetMovimentoAnaliticoCdc().Testa, primaNotaEntity.IdPrimaNota, primaNotaEntity.DataRegistrazione, primaNotaEntity.DataCompetenzaContabile,
                primaNotaEntity.TipoDocumento, this.GetClasseDefaultMovimentoCdc(TipoFamigliaDocumento.Contabile, primaNotaEntity.Proprieta));

            // Must follow Prepare_Testa, because each row takes its IdMovimentoAnalitico from the
            // IdDocumento that Prepare_Testa assigns.
            Prepare_Righe(movimentoCdcCollegatoEntity, primaNotaEntity.GetMovimentoAnaliticoCdc().Righe);
        }

        /// <summary>
        /// Loads by movement id; tipoFamiglia decides which document tables the rows are joined to
        /// and whether expense rows are added.
        /// </summary>
        public MovimentoAnaliticoCdc Read_Documento(int idMovCdc, TipoFamigliaDocumento tipoFamiglia)
        {
            var testa = Read_Documento_Testa(idMovCdc);
            var righe = Read_Documento_Righe(idMovCdc, tipoFamiglia);

            return Read(testa, righe);
        }

        /// <summary>
        /// Unlike the prima nota path, the document's own ClasseDefaultMovimentiCDC setting is
        /// tried first, and the family-specific property tables are only the fallback.
        /// </summary>
        public void Prepare_Documento(DocumentoOperativoEntity documentoOperativoEntity, MovimentiCentriDiCostoCollegatiEntity movimentoCdcCollegatoEntity)
        {
            Prepare_Testa(movimentoCdcCollegatoEntity, documentoOperativoEntity.GetMovimentoAnaliticoCdc().Testa, documentoOperativoEntity.IdDocumento, documentoOperativoEntity.DataRegistrazione, documentoOperativoEntity.DataCompetenza,
                documentoOperativoEntity.TipoDocumento, this.GetClasseDefaultMovimentoCdc(documentoOperativoEntity.TipoFamiglia, documentoOperativoEntity.Impostazioni.ClasseDefaultMovimentiCDC, documentoOperativoEntity.CodiceProprieta));

            Prepare_Righe(movimentoCdcCollegatoEntity, documentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe);
        }

        /// <summary>
        /// Produces the detailed movement for the given parameters, or null when none applies. With
        /// prepare false, every default row and expense row is completed and used. With prepare
        /// true, only rows still missing from the existing movement are used, and when nothing is
        /// missing the existing movement is returned, possibly after its totals are recalculated.
        /// </summary>
        public virtual MovimentoAnaliticoCdc GeneraMovimentoAnalitico(ParametriMovimentiAnaliticiCDCEntity parametri, bool prepare = false)
        {
            // These four analytic document types never get a generated detailed movement.
            if (parametri.TipoDocumento == TipologiaDocumento.AnaliticaContabilitaGenerale
                || parametri.TipoDocumento == TipologiaDocumento.AnaliticaContabilitaIVA
                || parametri.TipoDocumento == TipologiaDocumento.AnaliticaChiusura
                || parametri.TipoDocumento == TipologiaDocumento.AnaliticaApertura)
                return null;

            // Stops when there is no analytic causale, or when there are no default rows and the
            // expense list exists but is empty. Example: DefaultRighe empty with DefaultRigheSpese
            // null does not stop here.
            if (string.IsNullOrWhiteSpace(parametri.CausaleAnalitica) ||
                   (parametri.DefaultRighe.Count() == 0 && parametri.DefaultRigheSpese != null && parametri.DefaultRigheSpese.Count() == 0))
                return null;

            var righeDiDettaglio = new List<ParametriDefaultRigaPerCDC>();
            var righeDiDettaglioSpese = new List<ParametriDefaultRigaPerCDC>();

            // Running total of signed row amounts, used only by the total-recalculation branch
            // below.
            decimal totaleVBDettaglio = 0;
            // prepare decides between completing only the rows still to be added and rebuilding
            // from all default rows.
            if (prepare)
            {
                if (parametri.TotaleIndetraibileVB == 0)
                {
                    //Prendo le righe di dettaglio da aggiungere
                    righeDiDettaglio = parametri.GetRigheDettaglioDaAggiungere().ToList();
                    // Nothing new at detail level: either look for expense rows or only refresh
                    // the totals of the movement that already exists.
                    if (righeDiDettaglio.Count == 0)
                    {
                        if (parametri.ConsideraSpese)
                        {
                            //Controllo se devo generare righe di spese
                            righeDiDettaglioSpese = parametri.GetRigheSpeseDaAggiungere().ToList();
                            // With no expense rows to add either, the current movement (possibly
                            // null) is returned untouched and CompletaParametri is skipped.
                            if (righeDiDettaglioSpese.Count == 0)
                                return parametri.MovimentoAnaliticoDettagliatoCDC;
                        }
                        else
                        {
                            if (parametri.MovimentoAnaliticoDettagliatoCDC != null)
                            {
                                // When analytic does not follow general accounting, each default
                                // row is sign-corrected against its own causale and then against
                                // the register, VAT sign and split type before being summed.
                                // AggiustaSegnoDaCausaleRiga changes riga.Importo in place, so the
                                // rows must not be run through it twice.
                                if (!parametri.ANASegueCOGE)
                                {
                                    foreach (var riga in parametri.DefaultRighe)
                                    {
                                        AggiustaSegnoDaCausaleRiga(parametri, riga);

                                        totaleVBDettaglio += UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo,
                                            parametri.CausaleContabile == null ? TipoRegistro.Nessuno : parametri.CausaleContabile.TipoRegistro,
                                            parametri.CausaleContabile == null ? Segno.Nessuno : parametri.CausaleContabile.SegnoIVA,
                                            parametri.MovimentoAnaliticoDettagliatoCDC.Testa.TipoRipartizione);
                                    }

                                    // The sum is multiplied by the numeric value of the header's
                                    // Segno enum to give the header total.
                                    parametri.MovimentoAnaliticoDettagliatoCDC.Testa.TotaleImportoVB = totaleVBDettaglio * (decimal)parametri.MovimentoAnaliticoDettagliatoCDC.Testa.Segno;
                                }
                                else
                                {
                                    // When analytic follows general accounting, the total is costs
                                    // minus revenues. Example: costs 100 and 50 with a revenue of
                                    // 30 give 120. Rows in any other balance section are ignored.
                                    decimal importoCosto = parametri.DefaultRighe.Where(a => a.SezioneBilancio == SezioneBilancio.Costi).Sum(c => c.Importo);
                                    decimal importoRicavo = parametri.DefaultRighe.Where(a => a.SezioneBilancio == SezioneBilancio.Ricavi).Sum(c => c.Importo);
                                    totaleVBDettaglio = importoCosto - importoRicavo;

                                    parametri.MovimentoAnaliticoDettagliatoCDC.Testa.TotaleImportoVB = totaleVBDettaglio;
                                }

                                // Totals are recalculated before ScostamentoVB is read, so the
                                // difference is taken against the new TotaleImportoVB.
                                parametri.MovimentoAnaliticoDettagliatoCDC.CalcoloTotaleMovimento(parametri.ANASegueCOGE);

                                // Manual movements keep their amounts exactly as entered; only
                                // generated ones absorb the difference.
                                if (!parametri.MovimentoAnaliticoDettagliatoCDC.Testa.MovimentoManuale)
                                {
                                    if (parametri.MovimentoAnaliticoDettagliatoCDC.Testa.ScostamentoVB != 0)
                                    {
                                        // The whole remaining difference goes onto the final row.
                                        // Example: with split type Costo and ScostamentoVB 0.01,
                                        // the last row's CostoVB grows by 0.01.
                                        var lastRiga = parametri.MovimentoAnaliticoDettagliatoCDC.Righe.Last();
                                        if (lastRiga != null)
                                        {
                                            // For any split type other than Costo or Ricavo no row
                                            // is adjusted.
                                            switch(parametri.MovimentoAnaliticoDettagliatoCDC.Testa.TipoRipartizione)
                                            {
                                                case TipoRipartoAnalitico.Costo:
                                                    lastRiga.CostoVB += parametri.MovimentoAnaliticoDettagliatoCDC.Testa.ScostamentoVB;
                                                    break;
                                                case TipoRipartoAnalitico.Ricavo:
                                                    lastRiga.RicavoVB += parametri.MovimentoAnaliticoDettagliatoCDC.Testa.ScostamentoVB;
                                                    break;
                                            }
                                        }
                                    }

                                    // Second recalculation, so totals include the adjustment just
                                    // made to the last row.
                                    parametri.MovimentoAnaliticoDettagliatoCDC.CalcoloTotaleMovimento(parametri.ANASegueCOGE);
                                }
                            }

                            // Returned without going through CompletaParametri or
                            // GeneraMovimentoAnaliticoDettagliato.
                            return parametri.MovimentoAnaliticoDettagliatoCDC;
                        }
                    }
                    else
                    {
                        //Metto il segno della causale delle righe prese da documento se voglio generare solo o anche la parte di dettaglio
                        foreach (ParametriDefaultRigaPerCDC riga in parametri.DefaultRighe.Where(r => r.SegnoCausaleAnaliticaRiga == Segno.Nessuno))
                        {
                            // Only rows with no sign yet get one, taken from their own causale or
                            // Ricavo when they have none; rows that already carry a sign keep it.
                            this.SetSegnoCausaleAnaliticaRiga(riga);
                        }

                        if (parametri.ConsideraSpese)
                        {
                            //Controllo se devo generare righe di spese
                            righeDiDettaglioSpese = parametri.GetRigheSpeseDaAggiungere().ToList();
                        }
                    }
                }
                else
                {
                    //Il documento di vendita è cointestato, anche sulle righe spese devo calcolare, il totale, e aggiungere la rigadell'indetraibile
                    righeDiDettaglio = parametri.DefaultRighe;
                    // In the jointly owned case all default and expense rows are reprocessed, not
                    // just the missing ones.
                    righeDiDettaglioSpese = parametri.DefaultRigheSpese;
                }
            }
            else
            {
                // Without prepare the full default lists are completed, whether or not a movement
                // exists already.
                righeDiDettaglio = parametri.DefaultRighe;
                righeDiDettaglioSpese = parametri.DefaultRigheSpese;
            }

            // Fills header sign and split type and the per-row accounts and signs; this must
            // happen before the movement is generated from parametri.
            CompletaParametri(parametri, righeDiDettaglio);

            // Expense rows are completed only when the parameters ask for expenses to be
            // considered.
            if (parametri.ConsideraSpese)
            {
                CompletaParametriSpese(parametri, righeDiDettaglioSpese);
            }

            // The movement is built from the now-completed parametri by the parameters object
            // itself.
            return parametri.GeneraMovimentoAnaliticoDettagliato(true);
        }

        /// <summary>
        /// Appends one detail row to the prima nota's movement, first creating the header when the
        /// entity has none. Repeated calls for the same entry all add to that one header, since the
        /// header is created only on the first call.
        /// </summary>
        public void AddMovimentoAnaliticoCDCDettagli(PrimaNotaContabileEntity primaNotaEntity, decimal importoDare, decimal importoAvere, string conto,
                                                     string centroDiCosto, string sottocentro, string contoAnaliticoCdc, string causaleAnalitica,
                                                     string lineaProdotto, string lineaBusiness, int idRiga, SezioneBilancio sezioneBilancio, int idMovCdc)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCdc() == null)
            {
                // primaNotaEntity is accepted here as a PrimaNotaEntity; after this call
                // GetMovimentoAnaliticoCdc returns the new header, which the Add below relies on.
                this.CreaTestaMovimentoCdcDettagli(primaNotaEntity, idMovCdc);
            }

            RigaMovimentoAnaliticoCdcCollegatoEntity riga = this.CreaRigaMovimentoCdcDettagli(primaNotaEntity, importoDare, importoAvere, conto, centroDiCosto, sottocentro, contoAnaliticoCdc,
                                                                                              causaleAnalitica, lineaProdotto, lineaBusiness, idRiga, sezioneBilancio, idMovCdc);


            primaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Add(riga);

        }

        /// <summary>
        /// Builds one row from a prima nota line: the debit amount becomes CostoVB and the credit
        /// amount RicavoVB. The row is tied to the accounting line through LinkIdRigaPrimaNota, and
        /// its competence date is the entry's accounting competence date.
        /// </summary>
        private RigaMovimentoAnaliticoCdcCollegatoEntity CreaRigaMovimentoCdcDettagli(
            PrimaNotaContabileEntity primaNotaEntity,
            decimal importoDare,
            decimal ImportoAvere,
            string conto,
            string centroDiCosto,
            string sottocentro,
            string contoAnaliticoCdc,
            string causaleAnalitica,
            string lineaProdotto,
            string lineaBusiness,
            int idRiga,
            SezioneBilancio sezioneBilancio,
            int idMovCdc)
        {
            var rigaMovimentoAnaliticoCdcEntity = new RigaMovimentoAnaliticoCdcCollegatoEntity();

            rigaMovimentoAnaliticoCdcEntity.IdMovCDC = idMovCdc;
            rigaMovimentoAnaliticoCdcEntity.CodiceCDC = centroDiCosto;
            rigaMovimentoAnaliticoCdcEntity.CodSottoCdc = sottocentro;
            rigaMovimentoAnaliticoCdcEntity.ContoAnalitico = contoAnaliticoCdc;
            rigaMovimentoAnaliticoCdcEntity.CausaleAnalitica = causaleAnalitica;
            rigaMovimentoAnaliticoCdcEntity.CodLineaProdotto = lineaProdotto;
            rigaMovimentoAnaliticoCdcEntity.CodUnitaBusiness = lineaBusiness;
            // LinkIdRiga 0 marks a row with no document line. Read_Documento_Testa leaves such
            // rows out of TotaleImportoVB, because it sums only rows whose LinkIdRiga is not 0.
            rigaMovimentoAnaliticoCdcEntity.LinkIdRiga = 0;
            rigaMovimentoAnaliticoCdcEntity.LinkIdRigaPrimaNota = idRiga;
            rigaMovimentoAnaliticoCdcEntity.CostoVB = importoDare;
            rigaMovimentoAnaliticoCdcEntity.RicavoVB = ImportoAvere;

            // When no analytic account is given, the general-ledger account is used in its place
            // only if the plan is synchronised-transparent, forcing is enabled and the account is
            // a CDC analytic account; otherwise it stays empty.
            if (string.IsNullOrWhiteSpace(rigaMovimentoAnaliticoCdcEntity.ContoAnalitico))
            {
                // The chart-of-accounts lookup happens only on this fallback path.
                PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, conto);
                if (primaNotaEntity.Impostazioni.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente &&
                    primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc &&
                    pdc.IsContoAnaliticoCDC)
                {
                    rigaMovimentoAnaliticoCdcEntity.ContoAnalitico = conto;
                }
            }

            rigaMovimentoAnaliticoCdcEntity.DataCompetenza = primaNotaEntity.DataCompetenzaContabile;


            return rigaMovimentoAnaliticoCdcEntity;
        }

        /// <summary>
        /// Builds a new header from the prima nota's dates, id and document type. Split type and
        /// sign come from the analytic causale named by CodCausaleCommessa. The header is then
        /// attached to the entity, whose previous movement is replaced.
        /// </summary>
        public void CreaTestaMovimentoCdcDettagli(PrimaNotaEntity primaNotaEntity, int idMovCdc)
        {
            var movimentoCdcCollegatoEntity = new MovimentoAnaliticoCdc();

            movimentoCdcCollegatoEntity.Testa.DataRegistrazione = primaNotaEntity.DataRegistrazione;
            movimentoCdcCollegatoEntity.Testa.DataCompetenza = primaNotaEntity.DataCompetenzaContabile;
            movimentoCdcCollegatoEntity.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
            movimentoCdcCollegatoEntity.Testa.IdMovCDC = idMovCdc;
            movimentoCdcCollegatoEntity.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
            movimentoCdcCollegatoEntity.Testa.CausaleAnalitica = primaNotaEntity.CodCausaleCommessa;
            var causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, primaNotaEntity.CodCausaleCommessa);
            movimentoCdcCollegatoEntity.Testa.TipoRipartizione = causale.TipoRipartizione;
            movimentoCdcCollegatoEntity.Testa.Segno = causale.Segno;

            primaNotaEntity.SetMovimentoAnaliticoCdcDettagli(movimentoCdcCollegatoEntity);
        }

        /// <summary>
        /// Finds the analytic row linked to the prima nota line of a given customer or supplier.
        /// The WHERE on RC.IdPrimaNota discards rows without a matching accounting line, so the
        /// LEFT JOINs behave like inner joins. The integer values are written into the SQL text
        /// with string.Format.
        /// </summary>
        public RigaMovimentoAnaliticoCdcCollegatoEntity GetInfoAnaliticaRigaApertura(int idPrimaNota, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica)
        {
            var sql = string.Format(@"SELECT R.* FROM ANAMovCdcRighe R LEFT JOIN ANAMovCdcTesta T ON R.IdMovCdc = T.IdMovCdc  
                            LEFT JOIN COGPrimeNoteRCont RC ON RC.IdPrimaNota = T.IdDoc AND R.LinkIdRigaPrimaNota = RC.IdRiga 
                            AND RC.TipoClifor = {0} AND RC.IdCliFor = {1} 
                            WHERE RC.IdPrimaNota = {2} ", (int)tipoAnagrafica, idAnagrafica, idPrimaNota);

            var item = DataDBFactory.DBCreate().ExecuteRead<RigaMovimentoAnaliticoCdcCollegatoEntity>(sql);

            return item;
        }

        /// <summary>
        /// Same lookup, but it reaches the accounting line through its due-date record, by due-date
        /// id and instalment number; the WHERE on S again removes unmatched rows.
        /// </summary>
        public RigaMovimentoAnaliticoCdcCollegatoEntity GetInfoAnaliticaRigaApertura(int idScadenza, int nrRata)
        {
            var sql = string.Format(@"SELECT R.* FROM ANAMovCdcRighe R LEFT JOIN ANAMovCdcTesta T ON R.IdMovCdc = T.IdMovCdc  
                            LEFT JOIN COGPrimeNoteRCont RC ON RC.IdPrimaNota = T.IdDoc AND R.LinkIdRigaPrimaNota = RC.IdRiga 
                            LEFT JOIN COGScadenze S ON S.IdScadenza = RC.IdScadenza
                            WHERE S.IdScadenza = {0} AND S.NrRata = {1} ", idScadenza, nrRata);

            var item = DataDBFactory.DBCreate().ExecuteRead<RigaMovimentoAnaliticoCdcCollegatoEntity>(sql);

            return item;
        }

        /// <summary>
        /// Sets the row's sign from its causale, then negates Importo when that sign differs from
        /// the header sign. Example: header Costo, row causale Ricavo, Importo 100 becomes -100.
        /// </summary>
        private void AggiustaSegnoDaCausaleRiga(ParametriMovimentiAnaliticiCDCEntity parametri, ParametriDefaultRigaPerCDC riga)
        {
            this.SetSegnoCausaleAnaliticaRiga(riga);
            riga.Importo = parametri.MovimentoAnaliticoDettagliatoCDC.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? riga.Importo : riga.Importo * -1;
        }

        /// <summary>
        /// Rows with a blank causale are treated as Ricavo.
        /// </summary>
        private void SetSegnoCausaleAnaliticaRiga(ParametriDefaultRigaPerCDC riga)
        {
            if (!string.IsNullOrWhiteSpace(riga.CodCausaleAnalitica))
                riga.SegnoCausaleAnaliticaRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.CodCausaleAnalitica).Segno;
            else
                riga.SegnoCausaleAnaliticaRiga = Segno.Ricavo;
        }

        #region Prima Nota
        /// <summary>
        /// Reads the header of the prima nota's detailed movement. Only headers flagged with
        /// ANADettaglio are taken, and the inner join on rows means a header with no rows yields
        /// nothing.
        /// </summary>
        private TestaMovimentoAnaliticoCdcCollegatoEntity Read_PrimaNota_Testa(int idPrimaNota)
        {
            var parameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
            var sqlBuilder = new StringBuilder();

            // Segno comes from the causale's SegnoPrecompilazione, not from a column of the header
            // table.
            sqlBuilder.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.CodCausale, TMovCdc.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCdc.DataComp, ");
            sqlBuilder.Append("TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.Commento, TMovCdc.TipoDocumento, TMovCdc.IdDoc, TMovCdc.Classe, TMovCdc.MovimentoManuale, ");
            // Without ANASegueCOGE the total is the cost sum when non-zero, else the revenue sum;
            // with it, costs minus revenues. Example: costs 0 and revenues 80 give 80 in the first
            // mode and -80 in the second.
            sqlBuilder.Append(@"TotaleImportoVB = 
                    CASE WHEN PAR.ANASegueCOGE = 0 THEN 
                    (CASE WHEN SUM(RMovCdc.CostoVB) <> 0 then SUM(RMovCdc.CostoVB) 
                    ELSE
                    SUM(RMovCdc.RicavoVB) END ) ELSE (SUM(RMovCdc.CostoVB) - SUM(RMovCdc.RicavoVB)) 
                    END ");
            sqlBuilder.Append("FROM ANAMovCdcTesta TMovCdc ");
            // Matching on both id and document type keeps movements of other document kinds that
            // share the same IdDoc out of the result.
            sqlBuilder.Append("INNER JOIN COGPrimeNoteTeste PN ON (TMovCdc.IdDoc = PN.IdPrimaNota AND TMovCdc.TipoDocumento = PN.TipoDocumentoPrimaNota)  ");
            sqlBuilder.Append("INNER JOIN ANAMovCdcRighe RMovCdc on RMovCdc.IdMovCdc = TMovCdc.IdMovCdc  ");
            sqlBuilder.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCdc.CodCausale = CM.CodCausale) ");
            // The single company parameters row with IdParametri 1 supplies the ANASegueCOGE flag
            // used in the total.
            sqlBuilder.Append("JOIN STDParametriAziendaExt PAR ON PAR.IdParametri = 1 ");
            sqlBuilder.Append("WHERE PN.IdPrimaNota = @idDoc AND TMovCdc.ANADettaglio <> 0  ");
            // Every non-aggregated column, including PAR.ANASegueCOGE, must be in the GROUP BY for
            // the SUMs to be valid.
            sqlBuilder.Append("GROUP BY TMovCdc.IdMovCdc, TMovCdc.CodCausale, TMovCdc.TipoRipartizione, CM.SegnoPrecompilazione, TMovCdc.DataComp, TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.Commento, ");
            sqlBuilder.Append("TMovCdc.TipoDocumento, TMovCdc.IdDoc, TMovCdc.Classe, TMovCdc.MovimentoManuale, PAR.ANASegueCOGE ");

            var sql = Customize_Read_PrimaNota_Testa_Sql(sqlBuilder.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<TestaMovimentoAnaliticoCdcCollegatoEntity>(sql, parameter);
        }

        /// <summary>
        /// Reads the rows of every movement whose IdDoc is the prima nota, ordered by the linked
        /// accounting line. Rows whose line is missing from COGPrimeNoteRCont are dropped. A
        /// missing causale or analytic account only leaves the sign or description empty.
        /// </summary>
        private List<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota_Righe(int idPrimaNota)
        {
            var parameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
            var sqlBuilder = new StringBuilder();

            // LinkNrRigaPrimaNota exposes the accounting line number, and
            // SegnoCausaleAnaliticaRigaOriginale the sign of the row's own causale.
            sqlBuilder.Append(@"SELECT RMovCdc.IdMovCdc, RMovCdc.IdRiga, RMovCdc.NrRiga, RMovCdc.LinkIdRigaPrimaNota, LinkNrRigaPrimaNota = PNRC.NumeroRiga, RMovCdc.LinkIdRiga, 
RMovCdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, PDCA.Descrizione, RMovCdc.CostoVB, RMovCdc.RicavoVB, 
RMovCdc.Commento, RMovCdc.CodUnitaBusiness, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaMisura, RMovCdc.Qta, RMovCdc.CodArt, 
RMovCdc.CodOperaio, RMovCdc.CodRuolo, RMovCdc.CodMacchina, RMovCdc.CodLavInterna, RMovCdc.CodLavEsterna, RMovCdc.CostoUnitario, 
RMovCdc.Ore, RMovCdc.CodMerc, RMovCdc.DataCompetenza, RMovCdc.CodCausaleAnalitica, SegnoCausaleAnaliticaRigaOriginale = CM.SegnoPrecompilazione ");
            sqlBuilder.Append("FROM ANAMovCdcTesta TMovCdc ");
            sqlBuilder.Append("INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc) ");
            sqlBuilder.Append("INNER JOIN COGPrimeNoteTeste PNT ON (TMovCdc.IdDoc = PNT.IdPrimaNota AND TMovCdc.TipoDocumento = PNT.TipoDocumentoPrimaNota) ");
            sqlBuilder.Append("INNER JOIN COGPrimeNoteRCont PNRC ON (PNRC.IdPrimaNota = PNT.IdPrimaNota AND RMovCdc.LinkIdRigaPrimaNota = PNRC.IdRiga) ");
            sqlBuilder.Append("LEFT JOIN ANACausaliMovimenti CM ON CM.CodCausale = RMovCdc.CodCausaleAnalitica ");
            sqlBuilder.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCdc.CodContoAnalitico = PDCA.CodConto) ");
            sqlBuilder.Append("WHERE TMovCdc.IdDoc = @idDoc ORDER BY RMovCdc.LinkIdRigaPrimaNota");

            var sql = Customize_Read_PrimaNota_Righe_Sql(sqlBuilder.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sql, parameter);
        }
        #endregion
        #region Documento
        private TestaMovimentoAnaliticoCdcCollegatoEntity Read_Documento_Testa(int idMovCommessa)
        {
            var parameter = new DataParameter("@idMovCdc", DataType.Int, idMovCommessa);
            var sqlBuilder = new StringBuilder();

            sqlBuilder.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.CodCausale, TMovCdc.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCdc.DataComp, ");
            sqlBuilder.Append("TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.Commento, TMovCdc.TipoDocumento, TMovCdc.IdDoc, TMovCdc.Classe, TMovCdc.MovimentoManuale, ");
            // Sums CostoVB + RicavoVB over rows linked to a document line only, and returns 0 when
            // there are none. Example: rows (10, 0) and (0, 5) give 15.
            sqlBuilder.Append("TotaleImportoVB = (SELECT IsNull(SUM( RMovCdc.CostoVB + RMovCdc.RicavoVB), 0) FROM ANAMovCdcRighe RMovCdc WHERE RMovCdc.IdMovCdc = TMovCdc.IdMovCdc AND RMovCdc.LinkIdRiga <> 0) ");
            sqlBuilder.Append("FROM ANAMovCdcTesta TMovCdc ");
            sqlBuilder.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCdc.CodCausale = CM.CodCausale) ");
            sqlBuilder.Append("WHERE TMovCdc.IdMovCdc = @idMovCdc ");

            var sql = Customize_Read_Documento_Testa_Sql(sqlBuilder.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<TestaMovimentoAnaliticoCdcCollegatoEntity>(sql, parameter);
        }

        /// <summary>
        /// For sales, purchases and business documents, rows tied to document lines and expense
        /// rows are read in one UNION. Other families use only the query for non-expense rows.
        /// </summary>
        private List<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_Documento_Righe(int idMovCdc, TipoFamigliaDocumento tipoFamiglia)
        {
            var parameter = new DataParameter("@idMovCdc", DataType.Int, idMovCdc);
            var sqlBuilder = new StringBuilder();

            //Aggiunto anche le righe di spese degli acquisti e delle vendite
            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.CicloPassivo || tipoFamiglia == TipoFamigliaDocumento.Business)
            {
                sqlBuilder.Append(GetSql(tipoFamiglia, false));
                // UNION needs both SELECTs to have the same column list, which GetSql keeps by
                // emitting LinkNrRiga and DescrizioneLinkIdRiga in both cases; it also drops
                // duplicate rows.
                sqlBuilder.Append("UNION ");
                sqlBuilder.Append(GetSql(tipoFamiglia, true));
                // The hint applies to the whole UNION statement and makes the server compile a new
                // plan on each execution.
                sqlBuilder.Append(" OPTION(RECOMPILE) "); // Aggiunto per includere i nuovi campi delle col spese
            }
            else
            {
                sqlBuilder.Append(GetSql(tipoFamiglia, false));
            }

            var sql = Customize_Read_Documento_Righe_Sql(sqlBuilder.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sql, parameter);
        }

        /// <summary>
        /// Builds one SELECT over a movement's rows. With spese false it takes rows tied to
        /// document lines, joined to the sales or purchase line tables. With spese true it takes
        /// only rows whose LinkIdRiga is a TipoSpesaAnalitica value, with no document join.
        /// </summary>
        private string GetSql(TipoFamigliaDocumento tipoFamiglia, bool spese)
        {
            var sqlBuilder = new StringBuilder();

            sqlBuilder.Append("SELECT RMovCdc.IdMovCdc, RMovCdc.IdRiga, RMovCdc.NrRiga, RMovCdc.LinkIdRigaPrimaNota, RMovCdc.LinkIdRiga, ");
            if (spese)
            {
                // Expense rows have no document line, so their line number is 0.
                sqlBuilder.Append("LinkNrRiga = 0, ");
            }
            else
            {
                sqlBuilder.Append("LinkNrRiga = R.NrRiga, ");
            }
            sqlBuilder.Append(@"RMovCdc.CodCDC, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, PDCA.Descrizione, RMovCdc.CostoVB, RMovCdc.RicavoVB, 
RMovCdc.Commento, RMovCdc.CodUnitaBusiness, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaMisura, RMovCdc.Qta, RMovCdc.CodArt, 
RMovCdc.CodOperaio, RMovCdc.CodRuolo, RMovCdc.CodMacchina, RMovCdc.CodLavInterna, RMovCdc.CodLavEsterna, RMovCdc.CostoUnitario, ");
            sqlBuilder.Append("RMovCdc.Ore, RMovCdc.CodMerc, RMovCdc.DataCompetenza, RMovCdc.CodCausaleAnalitica, SegnoCausaleAnaliticaRigaOriginale = CM.SegnoPrecompilazione ");


            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.Business:
                    if (spese)
                    {
                        // Expense rows get a label chosen by their LinkIdRiga code from -1 to -6;
                        // any other code gives an empty string.
                        sqlBuilder.Append(@", DescrizioneLinkIdRiga = CASE LinkIdRiga WHEN -1 THEN 'Spese Bolli' WHEN -2" +
                                          " THEN 'Spese Incasso' WHEN -3 THEN 'Spese Spedizione' WHEN -4 THEN 'Spese Imballo' WHEN -5" +
                                          " THEN 'Spese Accessorie' WHEN -6 THEN 'Spese Varie' ELSE	'' END ");
                    }
                    else
                    {
                        // Example: a document line with NrRiga 12 is described as 'Riga Nr. 12'.
                        sqlBuilder.Append(", DescrizioneLinkIdRiga = 'Riga Nr. ' + CAST(R.NrRiga as varchar(3)) ");
                    }
                    break;
                // Purchases use the same description expressions as sales.
                case TipoFamigliaDocumento.CicloPassivo:
                    if (spese)
                    {
                        sqlBuilder.Append(@", DescrizioneLinkIdRiga = CASE LinkIdRiga WHEN -1 THEN 'Spese Bolli' WHEN -2" +
                                          " THEN 'Spese Incasso' WHEN -3 THEN 'Spese Spedizione' WHEN -4 THEN 'Spese Imballo' WHEN -5" +
                                          " THEN 'Spese Accessorie' WHEN -6 THEN 'Spese Varie' ELSE	'' END ");
                    }
                    else
                    {
                        sqlBuilder.Append(", DescrizioneLinkIdRiga = 'Riga Nr. ' + CAST(R.NrRiga as varchar(3)) ");
                    }
                    break;
            }

            sqlBuilder.Append("FROM ANAMovCdcTesta TMovCdc ");
            sqlBuilder.Append("INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc) ");

            // Inner join: rows whose CodCausaleAnalitica has no causale record are left out here,
            // unlike the prima nota row query, which keeps them.
            sqlBuilder.Append("INNER JOIN ANACausaliMovimenti CM ON CM.CodCausale = RMovCdc.CodCausaleAnalitica ");

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.Business:
                    //vendite
                    if (!spese)
                    {
                        // The sales header is found through its LinkMovimentoANACdc, and the line
                        // through the row's LinkIdRiga.
                        sqlBuilder.Append("INNER JOIN ATTDocTeste T ON (TMovCdc.IdMovCdc = T.LinkMovimentoANACdc) ");
                        sqlBuilder.Append("INNER JOIN ATTDocRighe R ON (T.IdDoc = R.IdDoc  AND RMovCdc.LinkIdRiga = R.IdRiga) ");
                    }
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    //acquisti
                    if (!spese)
                    {
                        // Same linking through the purchase header and line tables.
                        sqlBuilder.Append("INNER JOIN PASDocTeste T ON (TMovCdc.IdMovCdc = T.LinkMovimentoANACdc) ");
                        sqlBuilder.Append("INNER JOIN PASDocRighe R ON (T.IdDoc = R.IdDoc AND RMovCdc.LinkIdRiga = R.IdRiga) ");
                    }
                    break;
            }

            sqlBuilder.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCdc.CodContoAnalitico = PDCA.CodConto) ");

            sqlBuilder.Append("WHERE TMovCdc.IdMovCdc = @idMovCdc ");

            if (spese)
            {
                // Every TipoSpesaAnalitica value is written as an integer, separated by comma and
                // space. Because this part comes last in the UNION, its ORDER BY sorts the
                // combined result.
                sqlBuilder.AppendFormat("AND RMovCdc.LinkIdRiga IN ({0}) ORDER BY  RMovCdc.LinkIdRigaPrimaNota ",
                    string.Join(", ", System.Enum.GetValues(typeof(TipoSpesaAnalitica)).Cast<int>().ToList<int>()));
            }
            else
            {
                // Excludes the same code list, so a row falls into exactly one of the two parts.
                sqlBuilder.AppendFormat("AND RMovCdc.LinkIdRiga NOT IN ({0}) ",
                    string.Join(", ", System.Enum.GetValues(typeof(TipoSpesaAnalitica)).Cast<int>().ToList<int>()));
            }

            return sqlBuilder.ToString();
        }
        #endregion

        /// <summary>
        /// Null header gives null; otherwise the rows list, which may be empty, is wrapped in an
        /// ObservableList.
        /// </summary>
        private MovimentoAnaliticoCdc Read(TestaMovimentoAnaliticoCdcCollegatoEntity testa, List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe)
        {
            if (testa == null)
                return null;

            return new MovimentoAnaliticoCdc()
            {
                Testa = testa,
                Righe = new ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity>(righe)
            };
        }

        /// <summary>
        /// Completes parameters and rows before generation. Header sign and split type always come
        /// from the analytic causale. ABC-type documents cache account, split-model and cost-centre
        /// data, and resolve the analytic account through the prima nota defaults. Other documents
        /// resolve the analytic account from account, customer or supplier, and article. They also
        /// remove already inserted rows for non-deductible lines and push any non-deductible total
        /// gap onto the last such row.
        /// </summary>
        private void CompletaParametri(ParametriMovimentiAnaliticiCDCEntity parametri, List<ParametriDefaultRigaPerCDC> righeDaAggiungere)
        {
            //Prelevo le info della causale analitica
            CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, parametri.CausaleAnalitica);
            parametri.Segno = causale.Segno;
            parametri.TipoRipartizione = causale.TipoRipartizione;

            // ABC, summary and transfer analytic documents share the ABC branch.
            bool isABCDocument = parametri.TipoDocumento == TipologiaDocumento.AnaliticaABC ||
                                 parametri.TipoDocumento == TipologiaDocumento.AnaliticaResoconto ||
                                 parametri.TipoDocumento == TipologiaDocumento.AnaliticaGiroconti;

            if (isABCDocument)
            {
                foreach (ParametriDefaultRigaPerCDC riga in righeDaAggiungere)
                {
                    //Gestione info del conto
                    if (!parametri.ContiInformazioni.ContainsKey(riga.CodConto))
                    {
                        //Prelevo le informazioni sul pdc
                        PianoDeiConti pdc = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, riga.CodConto);
                        // ContiInformazioni caches one chart entry per account, so each account is
                        // read once; the cost centre's split type is recorded only when the
                        // account is seen for the first time.
                        parametri.ContiInformazioni.Add(riga.CodConto, pdc);

                        //Se ha un cdc aggiorno il tipo riporto del cdc
                        if (!string.IsNullOrWhiteSpace(pdc.CodCdc))
                            AggiornaTipoRipartoCdc(parametri, pdc.CodCdc);
                    }

                    //Gestione chiavi di riparto
                    if (!string.IsNullOrWhiteSpace(riga.ModelloRiparto) && !parametri.ModelliDiRiparto.ContainsKey(riga.ModelloRiparto))
                    {
                        //Prelevo il modello di riparto per calcolare le righe del modello
                        parametri.ModelliDiRiparto.Add(riga.ModelloRiparto, AlbeTorCommon.GetModelloDiRiparto(base.AlbeTor, riga.ModelloRiparto));
                    }

                    //Gestione del tipo di riporto del cdc a priori
                    if (!string.IsNullOrWhiteSpace(riga.CentroDiCosto))
                        AggiornaTipoRipartoCdc(parametri, riga.CentroDiCosto);

                    //Gestione dei segni delle righe
                    SetSegnoCausaleAnaliticaRiga(riga);

                    // Only rows without an analytic account are resolved. Customer and supplier
                    // rows pass anagrafica id 0, so the lookup does not use the specific party.
                    if (string.IsNullOrEmpty(riga.ContoAnaliticoCdc))
                    {
                        DefaultContoAnalitico contoAnaliticoPdC = GetContoAnaliticoPrimaNota(riga.CodConto, parametri.TipoAnagrafica, parametri.TipoRegistro,
                                                                                             (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente || riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore) ? 0 : parametri.IdAnagrafica,
                                                                                             parametri.CategoriaCliFor);
                        // The lookup result wins when it names an account. Otherwise the row's own
                        // account is used under the same three conditions as in
                        // CreaRigaMovimentoCdcDettagli, but read from the company analytic
                        // parameters. ContiInformazioni surely holds the account, since it is
                        // added earlier in the same iteration.
                        if (!string.IsNullOrEmpty(contoAnaliticoPdC.Conto))
                        {
                            riga.ContoAnaliticoCdc = contoAnaliticoPdC.Conto;
                            riga.DescrizioneContoAnaliticoCdc = contoAnaliticoPdC.Descrizione;
                        }
                        else
                        {
                            if (this.ParametriAziendaAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente &&
                                this.ParametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCdc &&
                                parametri.ContiInformazioni[riga.CodConto].IsContoAnaliticoCDC)
                            {
                                riga.ContoAnaliticoCdc = riga.CodConto;
                                riga.DescrizioneContoAnaliticoCdc = parametri.ContiInformazioni[riga.CodConto].Descrizione;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (ParametriDefaultRigaPerCDC riga in righeDaAggiungere)
                {
                    //Full Costing solo recupero la descrizione del conto analitico (posso avere i dati dal documento)
                    if (string.IsNullOrEmpty(riga.ContoAnaliticoCdc))
                    {
                        // This lookup also takes the item category, article type and article into
                        // account.
                        DefaultContoAnalitico contoAnalitico = this.GetContoAnalitico(riga.CodConto, parametri.TipoAnagrafica, parametri.TipoRegistro, parametri.CategoriaCliFor,
                                                                                      parametri.IdAnagrafica, riga.CategoriaMerceologica, riga.TipoArticolo, riga.Articolo);
                        riga.ContoAnaliticoCdc = contoAnalitico.Conto;
                        riga.DescrizioneContoAnaliticoCdc = contoAnalitico.Descrizione;
                    }
                    else
                    {
                        // When the row already has an analytic account, only its description is
                        // loaded.
                        riga.DescrizioneContoAnaliticoCdc = AlbeTorCommon.GetPianoDeiContiAnalitico(base.AlbeTor, riga.ContoAnaliticoCdc).Descrizione;
                    }

                    //Gestione dei segni delle righe
                    if (!string.IsNullOrWhiteSpace(riga.CodCausaleAnalitica))
                    {
                        // Same rule as SetSegnoCausaleAnaliticaRiga: the row's causale sign, or
                        // Ricavo when blank.
                        riga.SegnoCausaleAnaliticaRiga = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, riga.CodCausaleAnalitica).Segno;
                    }
                    else
                    {
                        riga.SegnoCausaleAnaliticaRiga = Segno.Ricavo;
                    }
                }

                decimal totaleIndetraibileVBRigheDocumento = parametri.TotaleIndetraibileVBRigheDocumento;

                // Gap between the expected non-deductible total and what the document rows carry.
                // Example: 50 expected, 48 on the rows gives 2.
                decimal diff = parametri.TotaleIndetraibileVB - totaleIndetraibileVBRigheDocumento;

                // For an existing generated movement, rows already present for a non-deductible
                // line are removed, so that line is not counted twice.
                if (parametri.MovimentoAnaliticoDettagliatoCDC != null && !parametri.MovimentoAnaliticoDettagliatoCDC.Testa.MovimentoManuale)
                {
                    foreach (ParametriDefaultRigaPerCDC riga in righeDaAggiungere.Where(r => r.Indetraibile != 0))
                    {
                        // ToList takes a snapshot first, so rows can be removed from the
                        // collection without breaking the loop.
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaInserita in parametri.MovimentoAnaliticoDettagliatoCDC.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).ToList())
                        {
                            //Elimino le righe inserite perchè arrivate dal conto specifico di spese ed arrivato anche la riga dalla riga documento che è indetraibile
                            parametri.MovimentoAnaliticoDettagliatoCDC.Righe.Remove(rigaInserita);
                        }
                    }
                }

                //Se il documento e stornato, ho un delta negativo le righe vengo inserite, e l'inverso del sottoconto speciale
                //Solo per fullcosting
                if (diff != 0)
                {
                    // The whole gap is added to the last row with a non-zero Indetraibile. In the
                    // example above, that row's Importo grows by 2.
                    righeDaAggiungere.Where(r => r.Indetraibile != 0).LastOrDefault().Importo += diff;
                }
            }
        }

        /// <summary>
        /// Caches the split type of each cost centre; the first lookup for a centre is kept.
        /// </summary>
        private void AggiornaTipoRipartoCdc(ParametriMovimentiAnaliticiCDCEntity parametri, string centroDiCosto)
        {
            if (!parametri.TipoRipartoCdc.ContainsKey(centroDiCosto))
                parametri.TipoRipartoCdc.Add(centroDiCosto, AlbeTorAnalitica.GetCentroDiCosto(base.AlbeTor, centroDiCosto).TipoRiparto);
        }

        /// <summary>
        /// Prepares expense rows: caches chart data for rows that name an account and replaces each
        /// row's cost centre and sub-centre with the resolved default. The row's current cost
        /// centre is passed in as input to that resolution.
        /// </summary>
        private void CompletaParametriSpese(ParametriMovimentiAnaliticiCDCEntity parametri, List<ParametriDefaultRigaPerCDC> righeSpeseDaAggiungere)
        {
            foreach (ParametriDefaultRigaPerCDC riga in righeSpeseDaAggiungere)
            {
                //Gestione info del conto per le righe spese di testa (Es: Spese Incasso)
                if (!string.IsNullOrWhiteSpace(riga.CodConto) && !parametri.ContiInformazioni.ContainsKey(riga.CodConto))
                    parametri.ContiInformazioni.Add(riga.CodConto, AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, riga.CodConto));

                //Forzo il cdc e l'eventuale sottocentro per le righe spese
                var defaultCDC = AlbeTorOperativo.GetDefaultCDC(AlbeTor, riga, parametri.CausaleAnalitica, true,
                    riga.Articolo, parametri.DataCompetenza, null, null, riga.CentroDiCosto, null );
                // Both values are overwritten even when the resolution returns empty ones.
                riga.CentroDiCosto = defaultCDC.CentroDiCosto;
                riga.SottoCentroDiCosto = defaultCDC.Sottocentro;
            }

            // The specific expense account's description is loaded only when such an account is
            // set.
            if (!string.IsNullOrWhiteSpace(parametri.ContoSpeseSpecifico))
                parametri.DescrizioneContoSpeseSpecifico = AlbeTorCommon.GetPianoDeiContiAnalitico(base.AlbeTor, parametri.ContoSpeseSpecifico).Descrizione;
        }

        /// <summary>
        /// Copies header data into the entity. Registration and competence dates fall back to the
        /// document's own dates when the header holds a null date. When numbering is pending, the
        /// entity's class and registration number are also set.
        /// </summary>
        private void Prepare_Testa(MovimentoAnaliticoCentroDiCostoEntity movimentoAnaliticoCdcEntity, TestaMovimentoAnaliticoCdcCollegatoEntity testa,
            int idDoc, DateTime dataRegistrazione, DateTime dataCompetenza, TipologiaDocumento tipoDocumento, string classeDefaultMovimentoCdc)
        {
            // The entity's IdDocumento becomes the analytic movement id, while the linked document
            // goes into IdDocCollegato.
            movimentoAnaliticoCdcEntity.IdDocumento = testa.IdMovCDC;
            movimentoAnaliticoCdcEntity.IdDocCollegato = idDoc;
            movimentoAnaliticoCdcEntity.TipoDocumentoCollegato = tipoDocumento;

            // Example: a header read with a null registration date takes dataRegistrazione from
            // the prima nota or document instead.
            movimentoAnaliticoCdcEntity.DataRegistrazione = DBHelper.IsNullDate(testa.DataRegistrazione) ? dataRegistrazione : testa.DataRegistrazione;
            movimentoAnaliticoCdcEntity.DataCompetenza = DBHelper.IsNullDate(testa.DataCompetenza) ? dataCompetenza : testa.DataCompetenza;

            movimentoAnaliticoCdcEntity.TipoRipartizione = testa.TipoRipartizione;
            movimentoAnaliticoCdcEntity.Commento = testa.Commento;
            movimentoAnaliticoCdcEntity.TipologiaMovimento = TipoMovimentoAnalitico.DaDocumento;
            movimentoAnaliticoCdcEntity.MovimentoManuale = testa.MovimentoManuale;

            movimentoAnaliticoCdcEntity.CausaleAnalitica = testa.CausaleAnalitica;

            // Marks the entity as managing detail rows.
            movimentoAnaliticoCdcEntity.GestioneDettagli = true;

            // Class and number are touched only when the entity still needs a number, so an
            // existing registration number is kept.
            if (movimentoAnaliticoCdcEntity.NumerazioneDaAssegnare)
            {
                // An empty class argument falls back to the company default class.
                if (string.IsNullOrWhiteSpace(classeDefaultMovimentoCdc))
                {
                    movimentoAnaliticoCdcEntity.Classe = this.ParametriAziendaAnalitica.ClasseDefaultMovimentiCDC;
                }
                else
                {
                    movimentoAnaliticoCdcEntity.Classe = classeDefaultMovimentoCdc;
                }

                // Without any class no numbering lookup is made and NumeroRegistrazione is left
                // unchanged.
                if (!string.IsNullOrWhiteSpace(movimentoAnaliticoCdcEntity.Classe))
                {
                    // The lookup uses the entity's own document type, family and register, which
                    // this method does not set.
                    NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoAnaliticoCdcEntity.TipoDocumento, movimentoAnaliticoCdcEntity.DataRegistrazione,
                        movimentoAnaliticoCdcEntity.TipoFamiglia, movimentoAnaliticoCdcEntity.TipoRegistro, movimentoAnaliticoCdcEntity.Classe);

                    // An invalid numbering also leaves the number unchanged.
                    if (numerazione.IsValid)
                        movimentoAnaliticoCdcEntity.NumeroRegistrazione = numerazione.UltimoNumero;
                }
            }

            // Runs last, so the customization sees every field set above.
            Customize_Prepare_Testa(movimentoAnaliticoCdcEntity);
        }

        /// <summary>
        /// Appends one entity row per movement row, in list order, copying analytic codes, amounts
        /// and links. The header's IdDocumento is stamped on each row, so Prepare_Testa must have
        /// run first.
        /// </summary>
        private void Prepare_Righe(MovimentoAnaliticoCentroDiCostoEntity movimentoAnaliticoCdcEntity, ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoCdcCollegato)
        {
            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in righeMovimentoAnaliticoCdcCollegato)
            {
                // The new row is attached explicitly by the Add call after the customization step.
                RigaMovimentoAnaliticoCentroDiCosto rigaMovimentoAnaliticoCdcEntity = movimentoAnaliticoCdcEntity.RigheMovimentoAnalitico.CreateRow();

                rigaMovimentoAnaliticoCdcEntity.Articolo = riga.Articolo;
                rigaMovimentoAnaliticoCdcEntity.CategoriaMerceologica = riga.CategoriaMerceologica;
                rigaMovimentoAnaliticoCdcEntity.CodiceCDC = riga.CodiceCDC;
                rigaMovimentoAnaliticoCdcEntity.CodContoAnalitico = riga.ContoAnalitico;
                rigaMovimentoAnaliticoCdcEntity.CodLineaProdotto = riga.CodLineaProdotto;
                rigaMovimentoAnaliticoCdcEntity.SottoCDC = riga.CodSottoCdc;
                rigaMovimentoAnaliticoCdcEntity.CodUnitaBusiness = riga.CodUnitaBusiness;
                rigaMovimentoAnaliticoCdcEntity.CodUnitaMisura = riga.CodUnitaMisura;
                rigaMovimentoAnaliticoCdcEntity.Commento = riga.Commento;
                rigaMovimentoAnaliticoCdcEntity.CostoUnitario = riga.CostoUnitario;
                rigaMovimentoAnaliticoCdcEntity.CostoVB = riga.CostoVB;
                rigaMovimentoAnaliticoCdcEntity.IdMovimentoAnalitico = movimentoAnaliticoCdcEntity.IdDocumento;
                rigaMovimentoAnaliticoCdcEntity.LavorazioneEsterna = riga.LavorazioneEsterna;
                rigaMovimentoAnaliticoCdcEntity.LavorazioneInterna = riga.LavorazioneInterna;
                rigaMovimentoAnaliticoCdcEntity.LinkIdRigaPrimaNota = riga.LinkIdRigaPrimaNota;
                rigaMovimentoAnaliticoCdcEntity.Macchina = riga.Macchina;
                // The row number is copied as stored, not renumbered.
                rigaMovimentoAnaliticoCdcEntity.NrRiga = riga.NumeroRiga;
                rigaMovimentoAnaliticoCdcEntity.Operaio = riga.Operaio;
                rigaMovimentoAnaliticoCdcEntity.Ore = riga.Ore;
                rigaMovimentoAnaliticoCdcEntity.Quantita = riga.Quantita;
                rigaMovimentoAnaliticoCdcEntity.RicavoVB = riga.RicavoVB;
                rigaMovimentoAnaliticoCdcEntity.Ruolo = riga.Ruolo;
                rigaMovimentoAnaliticoCdcEntity.LinkIdRiga = riga.LinkIdRiga;
                rigaMovimentoAnaliticoCdcEntity.Rettifica = riga.Rettifica;
                rigaMovimentoAnaliticoCdcEntity.DataCompetenza = riga.DataCompetenza;
                rigaMovimentoAnaliticoCdcEntity.CodCausaleAnalitica = riga.CausaleAnalitica;

                // Runs after the standard copy, so it can override any field before the row is
                // added.
                Customize_Prepare_Righe(rigaMovimentoAnaliticoCdcEntity, riga);

                movimentoAnaliticoCdcEntity.RigheMovimentoAnalitico.Add(rigaMovimentoAnaliticoCdcEntity);
                // Totals are recomputed after each row, so they are current after every addition
                // and final after the loop.
                movimentoAnaliticoCdcEntity.CalcolaTotali();
            }
        }

        /// <summary>
        /// CDC checks the cost-centre header table, and every other movement type checks
        /// the commessa table. The result is true when at least one header exists for the document.
        /// </summary>
        public bool CheckMovimentiGenerati(int idDocumentoCollegato, TipologiaDocumento tipoDocumentoCollegato, TipoMovimentazioneAnalitica tipoMovAnalitica)
        {
            // Only the column and table names are put into the text, from two fixed choices; the
            // id and document type go as parameters.
            var sql = string.Format(@"SELECT {0} FROM {1} WHERE IdDoc = @IdDoc and TipoDocumento = @TipoDocumento",
                                       tipoMovAnalitica == TipoMovimentazioneAnalitica.CDC ? "IdMovCdc" : "IdMovCommessa",
                                       tipoMovAnalitica == TipoMovimentazioneAnalitica.CDC ? "ANAMovCdcTesta" : "ANAMovCommessaTeste");

            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumentoCollegato));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumentoCollegato));

            // The rows are loaded only to be counted.
            DataTable dt = new DataTable();
            dataDb.ExecuteRead(dt, sql, parameters);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// A non-empty class passed in wins. Otherwise the class comes from the sales, purchase or
        /// accounting document properties by family, and any family that is not sales, purchase or
        /// business uses the accounting properties.
        /// </summary>
        private string GetClasseDefaultMovimentoCdc(TipoFamigliaDocumento tipoFamiglia, string classeDefaultMovimentiCdc, string proprieta)
        {
            if (string.IsNullOrWhiteSpace(classeDefaultMovimentiCdc))
            {
                switch (tipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                    case TipoFamigliaDocumento.Business:
                        return AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, proprieta).ClasseDefaultMovimentiCDC;
                    case TipoFamigliaDocumento.CicloPassivo:
                        return AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, proprieta).ClasseDefaultMovimentiCDC;
                    default: //gestione contabile
                        return AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, proprieta).ClasseDefaultMovimentiCDC;
                }
            }
            else
            {
                return classeDefaultMovimentiCdc;
            }
        }

        /// <summary>
        /// Reads the accounting-properties class and passes it to the three-argument overload,
        /// where it wins whenever it is non-empty. When it is empty and the family is Contabile,
        /// the same accounting properties are read again and give the same empty value.
        /// </summary>
        private string GetClasseDefaultMovimentoCdc(TipoFamigliaDocumento tipoFamiglia, string proprieta)
        {
            string classeDefaultMovimentiCdc = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, proprieta).ClasseDefaultMovimentiCDC;
            return this.GetClasseDefaultMovimentoCdc(tipoFamiglia, classeDefaultMovimentiCdc, proprieta);
        }
    }
}
