/*
 * Turns the need rows in the RigheFabbisogni temp table into proposal rows in RigheProposte, then
 * writes the new proposal ids back onto the needs and onto the used-detail rows. In grouped mode,
 * needs that share item, revision, configuration, provenance, job, cost-centre, warehouse,
 * supplier, phase and lead-time values are summed into one proposal. In non-grouped mode, each
 * need row is copied as its own proposal. A Riempi method must run before its matching Aggiorna
 * method, and AggiornaDettagliUtilizzatiDaFabbisogni reads RF.IdProposta, so it comes last. Each
 * method builds one SQL statement in a StringBuilder and runs it through a new DataDB.
 */
using Pellarex.EstroAF;
using System.Data;
using Pellarex.Enum;
using System.Text;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        /// <summary>
        /// Inserts one proposal per group of qualifying need rows. New ids are numbered on from
        /// MAXIdProposta, so they follow the ids already in use rather than restarting at 1.
        /// </summary>
        private void RiempiProposteAccorpate(TipoRigaLegameDistintaBase TipoFiglio, int MAXIdProposta)
        {
            StringBuilder sqlStr = new StringBuilder();
            // Each method gets its own DataDB from the factory and runs exactly one command on it.
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prms = new DataParameters();
            DataTable dtbl = new DataTable();

            prms.Add(new DataParameter("MAXIdProposta", DataType.Int, MAXIdProposta));
            // The enum value is passed as an int and written into the TipoFiglio column of every
            // grouped row, whatever the source rows held.
            prms.Add(new DataParameter("TipoFiglio", DataType.Int, TipoFiglio));

            sqlStr.Clear();
            sqlStr.AppendFormat("INSERT INTO {0} ", Entity.RigheProposte.TableName);
            sqlStr.Append("(IdProposta, IdPropostaLink, TipoDocumento, IdDoc, IdRiga, ");
            sqlStr.Append("NrDistinta, CodPadre, IdRevisione, ");
            sqlStr.Append("Livello, Sequenza, TipoFiglio, CodFiglio, Descrizione, IdDistintaSL, IdRevisioneSL, IdConfigurazione, ");
            sqlStr.Append("GestitoLotti, LottiAutomatici, LottiCaricoAutomatico, LottiScaricoAutomatico, GeneraCodiceLottoPreSalvataggio, ClasseNumerazioneLotti, ");
            sqlStr.Append("GestitoMatricole, MatricoleAutomatiche, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, GeneraCodiceMatricolaPreSalvataggio, ClasseNumerazioneMatricole, CaricaDettagliAutomatici, MatricolaEsterna, MatricolaEsternaObbligatoria, ");
            sqlStr.Append("GestitoVarianti, NumeroVarianti, CausaleAnalitica, Commessa, SottoCommessa, CentroDiCosto, SottoCentroDiCosto, ");
            sqlStr.Append("Deposito, Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ");
            sqlStr.Append("TipoProvenienza, CodUnMis, QuantitaRichiesta, ");
            sqlStr.Append("CodUnMisBase, QuantitaRichiestaBase, FattoreConversione, QuantitaDisponibile, QuantitaFabbisogno, ");
            sqlStr.Append("QuantitaProposta, IdAnagraficaFornitore, RagioneSocialeFornitore, ");
            sqlStr.Append("IdDistintaFase, IdRigaFase, SequenzaFase, CodFase, ");
            sqlStr.Append("LeadTime, CorrezioneLeadTime, LeadTimeAttrezzaggio, MoltiplicaLeadTimeQta, LeadTimeTotale, IdFabbisogno, OrdNode) ");

            // ROW_NUMBER starts at 1, so with MAXIdProposta = 120 and three groups the ids are
            // 121, 122 and 123. IdPropostaLink repeats the same expression, so each grouped
            // proposal links to itself.
            sqlStr.Append("SELECT IdProposta = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.CodFiglio, RF.IdRevisioneSL, RF.IdConfigurazione, RF.TipoProvenienza, ISNULL(RF.Commessa,''), ISNULL(RF.Sottocommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ISNULL(RF.Deposito,'')), ");
            sqlStr.Append("IdPropostaLink = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.CodFiglio, RF.IdRevisioneSL, RF.IdConfigurazione, RF.TipoProvenienza, ISNULL(RF.Commessa,''), ISNULL(RF.Sottocommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ISNULL(RF.Deposito,'')), ");
            // A grouped proposal can merge rows from several documents, parents and levels. For
            // that reason the document, parent and level columns are set to zero or empty instead
            // of being taken from any one source row.
            sqlStr.Append("TipoDocumento = CAST(0 AS INT), IdDoc = CAST(0 AS INT), IdRiga = CAST(0 AS INT), NrDistinta = CAST(0 AS INT), CodPadre = '', IdRevisione = CAST(0 AS INT), ");
            sqlStr.Append("Livello = CAST(0 AS INT), Sequenza = CAST(0 AS INT), TipoFiglio = @TipoFiglio, RF.CodFiglio, Descrizione = MAX(RF.Descrizione), IdDistintaSL = CAST(0 AS INT), RF.IdRevisioneSL, RF.IdConfigurazione, ");
            // Each bit flag is cast to INT, summed over the group and cast back to BIT, which
            // gives 1 when at least one row has the flag set. For example, flags 0, 1 and 0 sum to
            // 1, giving 1; flags 1 and 1 sum to 2, which also casts to 1.
            sqlStr.Append("GestitoLotti = CAST(SUM(CAST(RF.GestitoLotti AS INT)) AS BIT), LottiAutomatici = CAST(SUM(CAST(RF.LottiAutomatici AS INT)) AS BIT), ");
            sqlStr.Append("LottiCaricoAutomatico = CAST(SUM(CAST(RF.LottiCaricoAutomatico AS INT)) AS BIT), LottiScaricoAutomatico = CAST(SUM(CAST(RF.LottiScaricoAutomatico AS INT)) AS BIT), ");
            sqlStr.Append("GeneraCodiceLottoPreSalvataggio = CAST(SUM(CAST(RF.GeneraCodiceLottoPreSalvataggio AS INT)) AS BIT), ClasseNumerazioneLotti = MAX(RF.ClasseNumerazioneLotti), ");
            sqlStr.Append("GestitoMatricole = CAST(SUM(CAST(RF.GestitoMatricole AS INT)) AS BIT), MatricoleAutomatiche = CAST(SUM(CAST(RF.MatricoleAutomatiche AS INT)) AS BIT), ");
            sqlStr.Append("MatricoleCaricoAutomatico = CAST(SUM(CAST(RF.MatricoleCaricoAutomatico AS INT)) AS BIT), MatricoleScaricoAutomatico = CAST(SUM(CAST(RF.MatricoleScaricoAutomatico AS INT)) AS BIT), ");
            sqlStr.Append("GeneraCodiceMatricolaPreSalvataggio = CAST(SUM(CAST(RF.GeneraCodiceMatricolaPreSalvataggio AS INT)) AS BIT), ClasseNumerazioneMatricole = MAX(RF.ClasseNumerazioneMatricole), CaricaDettagliAutomatici = CAST(SUM(CAST(RF.CaricaDettagliAutomatici AS INT)) AS BIT), MatricolaEsterna = CAST(SUM(CAST(RF.MatricolaEsterna AS INT)) AS BIT), MatricolaEsternaObbligatoria = CAST(SUM(CAST(RF.MatricolaEsternaObbligatoria AS INT)) AS BIT), ");
            sqlStr.Append("GestitoVarianti = CAST(SUM(CAST(RF.GestitoVarianti AS INT)) AS BIT), NumeroVarianti = MAX(RF.NumeroVarianti), ");
            // These columns are grouped on their ISNULL form, so every row in a group has the same
            // value and MAX just picks it. The ISNULL also stores NULL as an empty string.
            sqlStr.Append("CausaleAnalitica = MAX(RF.CausaleAnalitica), Commessa = MAX(ISNULL(RF.Commessa,'')), SottoCommessa = MAX(ISNULL(RF.SottoCommessa,'')), CentroDiCosto = MAX(ISNULL(RF.CentroDiCosto,'')), SottoCentroDiCosto = MAX(ISNULL(RF.SottoCentroDiCosto,'')), ");
            // Deposito appears without an aggregate because ISNULL(RF.Deposito,'') is one of the
            // GROUP BY expressions.
            sqlStr.Append("Deposito = ISNULL(RF.Deposito,''), Deposito_GestisceUbicazioni = CAST(SUM(CAST(RF.Deposito_GestisceUbicazioni AS INT)) AS BIT), ");
            sqlStr.Append("Deposito_NumeroCoordinate = MAX(RF.Deposito_NumeroCoordinate), Deposito_UbicazioniFacoltative = CAST(SUM(CAST(RF.Deposito_UbicazioniFacoltative AS INT)) AS BIT), ");
            sqlStr.Append("RF.TipoProvenienza, CodUnMis = MAX(RF.CodUnMis), QuantitaRichiesta = SUM(RF.QuantitaRichiesta), CodUnMisBase = MAX(RF.CodUnMisBase), ");
            sqlStr.Append("QuantitaRichiestaBase = SUM(RF.QuantitaRichiestaBase), RF.FattoreConversione, QuantitaDisponibile = SUM(RF.QuantitaDisponibile), QuantitaFabbisogno = SUM(RF.QuantitaFabbisogno), ");
            // The proposed quantity starts as the group's total need, the same sum written into
            // QuantitaFabbisogno.
            sqlStr.Append("QuantitaProposta = SUM(RF.QuantitaFabbisogno), IdAnagraficaFornitore = RF.IdAnagraficaFornitore, RagioneSocialeFornitore = ISNULL(RF.RagioneSocialeFornitore,''), ");
            sqlStr.Append("RF.IdDistintaFase, RF.IdRigaFase, RF.SequenzaFase, RF.CodFase, ");
            // LeadTimeTotale is summed across the merged rows. IdFabbisogno is 0 and OrdNode is
            // empty because a grouped row stands for many needs. That is why
            // AggiornaFabbisogniDaProposteAccorpate matches needs on the grouping columns instead
            // of on IdFabbisogno.
            sqlStr.Append("RF.LeadTime, RF.CorrezioneLeadTime, RF.LeadTimeAttrezzaggio, RF.MoltiplicaLeadTimeQta, LeadTimeTotale = SUM(RF.LeadTimeTotale), IdFabbisogno = CAST(0 AS INT), OrdNode = '' ");

            sqlStr.AppendFormat("FROM {0} RF ", Entity.RigheFabbisogni.TableName);

            // Normale selects source TipoFiglio values 0, 1 and 2. Any other enum value selects
            // only 3.
            if (TipoFiglio == TipoRigaLegameDistintaBase.Normale)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) ");
            else
                sqlStr.Append("WHERE RF.TipoFiglio = 3 ");

            // When a generation option is off, needs with the matching provenance code are left
            // out: code 1 here, 5 for the next option and 2 for the one after.
            if (!Entity.GeneraOrdiniProduzioneInterna)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 1);

            if (!Entity.GeneraOrdiniLavorazioneTerzista)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 5);

            // Provenance 2 is kept if either the supplier-order option or the purchase-request
            // option is on, and dropped only when both are off.
            if (!Entity.GeneraOrdiniFornitore && !Entity.GeneraRichiestaAcquisto)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 2);

            // Rows with TipoDocumento 93 at Livello 0 never become proposals, in either mode.
            sqlStr.Append("AND NOT (RF.TipoDocumento = 93 AND RF.Livello = 0) ");
            // Need rows with zero quantity yield no proposal, so a group made only of zero-need
            // rows never appears.
            sqlStr.Append("AND RF.QuantitaFabbisogno <> 0 ");

            // Rows that differ in any of these expressions become separate proposals. The join in
            // AggiornaFabbisogniDaProposteAccorpate compares the same set of columns, so the two
            // lists must change together.
            sqlStr.Append("GROUP BY RF.CodFiglio, RF.IdRevisioneSL, RF.IdConfigurazione, RF.TipoProvenienza, ISNULL(RF.Commessa,''), ISNULL(RF.Sottocommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ISNULL(RF.Deposito,''), RF.IdAnagraficaFornitore, ISNULL(RF.RagioneSocialeFornitore,''), RF.IdDistintaFase, RF.IdRigaFase, RF.SequenzaFase, RF.CodFase, RF.LeadTime, RF.CorrezioneLeadTime, RF.LeadTimeAttrezzaggio, RF.MoltiplicaLeadTimeQta, RF.FattoreConversione ");

            db.ExecuteCommand(sqlStr.ToString(), prms);
        }

        /// <summary>
        /// Copies each qualifying need row into its own proposal. IdFabbisogno and OrdNode are
        /// carried over so the later updates can find the source row. When tuttiTipoFiglio is true,
        /// all four TipoFiglio values are taken and the TipoFiglio argument is not used.
        /// </summary>
        private void RiempiProposteNonAccorpate(bool tuttiTipoFiglio, TipoRigaLegameDistintaBase TipoFiglio, int MAXIdProposta)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prms = new DataParameters();
            DataTable dtbl = new DataTable();

            // Only the id offset is passed as a parameter, because TipoFiglio is copied from each
            // source row.
            prms.Add(new DataParameter("MAXIdProposta", DataType.Int, MAXIdProposta));

            sqlStr.Clear();
            sqlStr.AppendFormat("INSERT INTO {0} ", Entity.RigheProposte.TableName);
            sqlStr.Append("(IdProposta, IdPropostaLink, TipoDocumento, IdDoc, IdRiga, ");
            sqlStr.Append("NrDistinta, CodPadre, IdRevisione, ");
            sqlStr.Append("Livello, Sequenza, TipoFiglio, CodFiglio, Descrizione, IdDistintaSL, IdRevisioneSL, IdConfigurazione, ");
            sqlStr.Append("GestitoLotti, LottiAutomatici, LottiCaricoAutomatico, LottiScaricoAutomatico, GeneraCodiceLottoPreSalvataggio, ClasseNumerazioneLotti, ");
            sqlStr.Append("GestitoMatricole, MatricoleAutomatiche, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, GeneraCodiceMatricolaPreSalvataggio, ClasseNumerazioneMatricole, CaricaDettagliAutomatici, MatricolaEsterna, MatricolaEsternaObbligatoria, ");
            sqlStr.Append("GestitoVarianti, NumeroVarianti, CausaleAnalitica, Commessa, SottoCommessa, CentroDiCosto, SottoCentroDiCosto, ");
            sqlStr.Append("Deposito, Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ");
            sqlStr.Append("TipoProvenienza, CodUnMis, QuantitaRichiesta, ");
            // Unlike the grouped insert, this column list includes the two supply dates, since
            // each proposal keeps the dates of its single need.
            sqlStr.Append("CodUnMisBase, QuantitaRichiestaBase, FattoreConversione, QuantitaDisponibile, QuantitaFabbisogno, DataInizioApprovvigionamento, DataPresuntaConsegna, ");
            sqlStr.Append("QuantitaProposta, IdAnagraficaFornitore, RagioneSocialeFornitore, ");
            sqlStr.Append("IdDistintaFase, IdRigaFase, SequenzaFase, CodFase, ");
            sqlStr.Append("LeadTime, CorrezioneLeadTime, LeadTimeAttrezzaggio, MoltiplicaLeadTimeQta, LeadTimeTotale, IdFabbisogno, OrdNode) ");

            // When all types are processed, ids follow OrdNode order. Otherwise they follow the
            // item key and then the supply and delivery dates. With MAXIdProposta = 50, the first
            // row in the chosen order gets id 51.
            if (tuttiTipoFiglio)
            {
                sqlStr.Append("SELECT IdProposta = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.OrdNode), ");
                sqlStr.Append("IdPropostaLink = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.OrdNode), ");
            }
            else
            {
                sqlStr.Append("SELECT IdProposta = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.CodFiglio, RF.IdRevisioneSL, RF.IdConfigurazione, RF.TipoProvenienza, ISNULL(RF.Commessa,''), ISNULL(RF.Sottocommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ISNULL(RF.Deposito,''), RF.DataInizioApprovvigionamento, RF.DataPresuntaConsegna), ");
                sqlStr.Append("IdPropostaLink = @MAXIdProposta + ROW_NUMBER() OVER(ORDER BY RF.CodFiglio, RF.IdRevisioneSL, RF.IdConfigurazione, RF.TipoProvenienza, ISNULL(RF.Commessa,''), ISNULL(RF.Sottocommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ISNULL(RF.Deposito,''), RF.DataInizioApprovvigionamento, RF.DataPresuntaConsegna), ");
            }

            sqlStr.Append("RF.TipoDocumento, RF.IdDoc, RF.IdRiga, ");
            sqlStr.Append("RF.NrDistinta, RF.CodPadre, RF.IdRevisione, ");
            sqlStr.Append("RF.Livello, RF.Sequenza, RF.TipoFiglio, RF.CodFiglio, RF.Descrizione, RF.IdDistintaSL, RF.IdRevisioneSL, RF.IdConfigurazione, ");
            sqlStr.Append("RF.GestitoLotti, RF.LottiAutomatici, RF.LottiCaricoAutomatico, RF.LottiScaricoAutomatico, RF.GeneraCodiceLottoPreSalvataggio, RF.ClasseNumerazioneLotti, ");
            sqlStr.Append("RF.GestitoMatricole, RF.MatricoleAutomatiche, RF.MatricoleCaricoAutomatico, RF.MatricoleScaricoAutomatico, RF.GeneraCodiceMatricolaPreSalvataggio, RF.ClasseNumerazioneMatricole, RF.CaricaDettagliAutomatici, RF.MatricolaEsterna, RF.MatricolaEsternaObbligatoria, ");
            // Job, cost-centre and warehouse values are stored as empty strings when NULL, the
            // same form the grouped insert writes.
            sqlStr.Append("RF.GestitoVarianti, RF.NumeroVarianti, RF.CausaleAnalitica, ISNULL(RF.Commessa,''), ISNULL(RF.SottoCommessa,''), ISNULL(RF.CentroDiCosto,''), ISNULL(RF.SottoCentroDiCosto,''), ");
            sqlStr.Append("ISNULL(RF.Deposito,''), RF.Deposito_GestisceUbicazioni, RF.Deposito_NumeroCoordinate, RF.Deposito_UbicazioniFacoltative, ");
            sqlStr.Append("RF.TipoProvenienza, RF.CodUnMis, RF.QuantitaRichiesta, ");
            sqlStr.Append("RF.CodUnMisBase, RF.QuantitaRichiestaBase, RF.FattoreConversione, RF.QuantitaDisponibile, RF.QuantitaFabbisogno, RF.DataInizioApprovvigionamento, RF.DataPresuntaConsegna, ");
            // Each proposal starts with a proposed quantity equal to its own need quantity.
            sqlStr.Append("QuantitaProposta = RF.QuantitaFabbisogno, IdAnagraficaFornitore = RF.IdAnagraficaFornitore, RagioneSocialeFornitore = ISNULL(RF.RagioneSocialeFornitore,''), ");
            sqlStr.Append("RF.IdDistintaFase, RF.IdRigaFase, RF.SequenzaFase, RF.CodFase, ");
            // IdFabbisogno is copied here. AggiornaFabbisogniDaProposteNonAccorpate relies on it
            // to match each proposal back to its need one-to-one.
            sqlStr.Append("RF.LeadTime, RF.CorrezioneLeadTime, RF.LeadTimeAttrezzaggio, RF.MoltiplicaLeadTimeQta, RF.LeadTimeTotale, RF.IdFabbisogno, RF.OrdNode ");

            sqlStr.AppendFormat("FROM {0} RF ", Entity.RigheFabbisogni.TableName);

            // These are the grouped-mode filters, with an extra branch that accepts TipoFiglio 0
            // to 3 when tuttiTipoFiglio is set.
            if (tuttiTipoFiglio)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2 OR RF.TipoFiglio = 3) ");
            else if (TipoFiglio == TipoRigaLegameDistintaBase.Normale)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) ");
            else
                sqlStr.Append("WHERE RF.TipoFiglio = 3 ");

            // The provenance and document filters repeat the ones in the grouped insert, so both
            // modes drop the same kinds of rows.
            if (!Entity.GeneraOrdiniProduzioneInterna)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 1);

            if (!Entity.GeneraOrdiniLavorazioneTerzista)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 5);

            if (!Entity.GeneraOrdiniFornitore && !Entity.GeneraRichiestaAcquisto)
                sqlStr.AppendFormat("AND RF.TipoProvenienza <> {0} ", 2);

            sqlStr.Append("AND NOT (RF.TipoDocumento = 93 AND RF.Livello = 0) ");
            sqlStr.Append("AND RF.QuantitaFabbisogno <> 0 ");

            db.ExecuteCommand(sqlStr.ToString(), prms);
        }


        /// <summary>
        /// Adds nothing to the base behaviour and simply passes the call on.
        /// </summary>
        protected override void CustomizeTempTableSp(string name, Pellarex.EstroAF.Engines.CustomSpOptions options)
        {
            base.CustomizeTempTableSp(name, options);
        }

        /// <summary>
        /// Adds nothing to the base behaviour and simply passes the call on.
        /// </summary>
        protected override void CustomizeTempTableSql(string name, Pellarex.EstroAF.Engines.CustomSqlOptions options)
        {
            base.CustomizeTempTableSql(name, options);
        }


        /// <summary>
        /// Gives every need row the id of the grouped proposal with the same key. It must run after
        /// RiempiProposteAccorpate. A need row with no matching proposal keeps its current
        /// IdProposta.
        /// </summary>
        private void AggiornaFabbisogniDaProposteAccorpate(TipoRigaLegameDistintaBase TipoFiglio)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prms = new DataParameters();
            DataTable dtbl = new DataTable();

            prms.Add(new DataParameter("TipoFiglio", DataType.Int, TipoFiglio));

            sqlStr.Clear();
            sqlStr.AppendFormat("UPDATE RF ");
            sqlStr.Append("SET RF.IdProposta = RP.IdProposta ");
            sqlStr.AppendFormat("FROM {0} RF ", Entity.RigheFabbisogni.TableName);
            sqlStr.AppendFormat("INNER JOIN {0} RP ", Entity.RigheProposte.TableName);
            // These five columns are compared with plain equality, so a NULL on either side never
            // matches. The columns that follow are wrapped in ISNULL on both sides so that NULL
            // matches NULL.
            sqlStr.Append("ON RF.CodFiglio = RP.CodFiglio AND RF.IdRevisioneSL = RP.IdRevisioneSL AND RF.IdConfigurazione = RP.IdConfigurazione AND RF.TipoProvenienza = RP.TipoProvenienza AND ");
            sqlStr.Append("ISNULL(RF.Commessa, '') = ISNULL(RP.Commessa, '') AND ISNULL(RF.Sottocommessa, '') = ISNULL(RP.Sottocommessa, '') AND ISNULL(RF.CentroDiCosto, '') = ISNULL(RP.CentroDiCosto, '') AND ISNULL(RF.SottoCentroDiCosto, '') = ISNULL(RP.SottoCentroDiCosto, '') AND ISNULL(RF.Deposito, '') = ISNULL(RP.Deposito, '') AND ");
            sqlStr.Append("RF.IdAnagraficaFornitore = RP.IdAnagraficaFornitore AND ");
            sqlStr.Append("ISNULL(RF.RagioneSocialeFornitore, '') = ISNULL(RP.RagioneSocialeFornitore, '') AND ");
            sqlStr.Append("ISNULL(RF.IdDistintaFase, 0) = ISNULL(RP.IdDistintaFase, 0) AND ");
            sqlStr.Append("ISNULL(RF.IdRigaFase, 0) = ISNULL(RP.IdRigaFase, 0) AND ");
            sqlStr.Append("ISNULL(RF.SequenzaFase, 0) = ISNULL(RP.SequenzaFase, 0) AND ");
            sqlStr.Append("ISNULL(RF.CodFase, '') = ISNULL(RP.CodFase, '') AND ");
            // FattoreConversione is part of the key too: two needs for the same item with
            // different conversion factors map to different proposals.
            sqlStr.Append("ISNULL(RF.LeadTime, 0) = ISNULL(RP.LeadTime, 0) AND ISNULL(RF.CorrezioneLeadTime, 0) = ISNULL(RP.CorrezioneLeadTime, 0) AND ISNULL(RF.LeadTimeAttrezzaggio, 0) = ISNULL(RP.LeadTimeAttrezzaggio, 0) AND ISNULL(RF.MoltiplicaLeadTimeQta, 0) = ISNULL(RP.MoltiplicaLeadTimeQta, 0) AND ISNULL(RF.FattoreConversione, 0) = ISNULL(RP.FattoreConversione, 0) ");

            // Only the TipoFiglio range limits which need rows are updated. The provenance and
            // quantity filters used by the insert are not repeated here.
            if (TipoFiglio == TipoRigaLegameDistintaBase.Normale)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) ");
            else
                sqlStr.Append("WHERE RF.TipoFiglio = 3 ");

            db.ExecuteCommand(sqlStr.ToString(), prms);
        }

        /// <summary>
        /// Sets each need row's IdProposta through the IdFabbisogno copied by
        /// RiempiProposteNonAccorpate. It must run after that insert, with the same tuttiTipoFiglio
        /// and TipoFiglio arguments so it covers the same rows.
        /// </summary>
        private void AggiornaFabbisogniDaProposteNonAccorpate(bool tuttiTipoFiglio, TipoRigaLegameDistintaBase TipoFiglio)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prms = new DataParameters();
            DataTable dtbl = new DataTable();

            prms.Add(new DataParameter("TipoFiglio", DataType.Int, TipoFiglio));

            sqlStr.Clear();
            sqlStr.AppendFormat("UPDATE RF ");
            sqlStr.Append("SET RF.IdProposta = RP.IdProposta ");
            sqlStr.AppendFormat("FROM {0} RF ", Entity.RigheFabbisogni.TableName);
            sqlStr.AppendFormat("INNER JOIN {0} RP ", Entity.RigheProposte.TableName);
            // Grouped proposals hold IdFabbisogno = 0, so this join matches only non-grouped
            // proposals unless a need row also has IdFabbisogno 0.
            sqlStr.Append("ON RF.IdFabbisogno = RP.IdFabbisogno ");

            // These are the same three TipoFiglio branches as the non-grouped insert.
            if (tuttiTipoFiglio)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2 OR RF.TipoFiglio = 3) ");
            else if (TipoFiglio == TipoRigaLegameDistintaBase.Normale)
                sqlStr.Append("WHERE (RF.TipoFiglio = 0 OR RF.TipoFiglio = 1 OR RF.TipoFiglio = 2) ");
            else
                sqlStr.Append("WHERE RF.TipoFiglio = 3 ");

            db.ExecuteCommand(sqlStr.ToString(), prms);
        }


        /// <summary>
        /// Copies the proposal id from each need row onto the used-detail rows that share its
        /// OrdNode. It reads RF.IdProposta, so it must run after one of the Aggiorna methods has
        /// filled that column.
        /// </summary>
        private void AggiornaDettagliUtilizzatiDaFabbisogni()
        {
            StringBuilder sqlStr = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtbl = new DataTable();

            sqlStr.Clear();
            sqlStr.AppendFormat("UPDATE DU ");
            sqlStr.Append("SET DU.IdFabbisognoProposta = RF.IdProposta ");
            sqlStr.AppendFormat("FROM {0} DU ", Entity.RigheDettagliUtilizzatiInNettifica.TableName);
            sqlStr.AppendFormat("INNER JOIN {0} RF ", Entity.RigheFabbisogni.TableName);
            // No WHERE clause is added, so every detail row with a matching OrdNode is updated,
            // whatever its TipoFiglio.
            sqlStr.Append("ON DU.OrdNode = RF.OrdNode ");

            // The statement uses no parameters, so the command is run without a parameter
            // collection.
            db.ExecuteCommand(sqlStr.ToString());
        }
    }
}
