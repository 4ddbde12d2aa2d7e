/*
 * Read-only data access for the accounting module. Each public method creates its own connection
 * through DataDBFactory.DBCreate, builds one or two SQL commands with named parameters, fills a
 * fresh DataTable and reduces it to a number, a flag or out values. Most methods use only the
 * first returned row or the row count. The class keeps no state of its own, so calls need no
 * order. AlbeTor, from the base class, supplies company parameters, currency formatting and VAT
 * settings where a method needs them. CalcolaPlafond is the only method that chains two queries
 * and reuses one parameter set between them.
 */
namespace Pellarex.Contabilita
{
    /// <summary>
    /// Shared accounting query layer. The constructor is protected, so instances come only through
    /// derived classes.
    /// </summary>
    public class ContabilitaDataLayer : Pellarex.EstroAF.Engines.DataLayerBase
    {
        /// <summary>
        /// Passes itemName straight to DataLayerBase and does no setup of its own.
        /// </summary>
        protected ContabilitaDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Finds the prima nota head row that was generated from a document, matched on both
        /// document id and document type. There is no ORDER BY, so if several heads match, the
        /// first row the database returns wins. Returns 0 when nothing matches, so callers must
        /// read 0 as "no prima nota".
        /// </summary>
        public int GetIdPrimaNota(Pellarex.Enum.TipologiaDocumento tipologiaDocumento, int idDocumento)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            Pellarex.EstroAF.DataParameters pars = new Pellarex.EstroAF.DataParameters();
            pars.Add(new Pellarex.EstroAF.DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, idDocumento));
            pars.Add(new Pellarex.EstroAF.DataParameter("@TipoDoc", Pellarex.EstroAF.DataType.Int, tipologiaDocumento));
            sqlComm.Append("SELECT IdPrimaNota ");
            sqlComm.Append("FROM COGPrimeNoteTeste ");
            sqlComm.Append("WHERE IdDoc = @IdDoc AND ");
            sqlComm.Append("TipoDocumento = @TipoDoc ");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString(), pars);
            // An empty result falls through to 0 instead of throwing.
            if (dt.Rows.Count > 0)
            {
                return Pellarex.EstroAF.DataTableHelper.GetField<int>(dt.Rows[0], "IdPrimaNota");
            }
            return 0;
        }

        /// <summary>
        /// Like the other Esiste* checks below, TOP 1 limits the read to at most one row and only
        /// the row count is used. True means the chart of accounts table holds at least one record.
        /// </summary>
        public bool EsisteRecordPianoDeiConti()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 CodConto ");
            sqlComm.Append("FROM STDPianoDeiConti");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// Same pattern for the analytic chart of accounts. Any column will do here because only
        /// the row count matters.
        /// </summary>
        public bool EsisteRecordPianoDeiContiAnalitico()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 * ");
            sqlComm.Append("FROM ANAPianoConti");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// True once any prima nota head exists, whatever its type or state.
        /// </summary>
        public bool EsisteRegistrazioneContabile()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 IDPrimaNota ");
            sqlComm.Append("FROM COGPrimeNoteTeste");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// True once any sales-cycle document head exists.
        /// </summary>
        public bool EsisteRegistrazioneCicloAttivo()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 IdDoc ");
            sqlComm.Append("FROM ATTDocTeste");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// True once any purchase-cycle document head exists.
        /// </summary>
        public bool EsisteRegistrazioneCicloPassivo()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 IdDoc ");
            sqlComm.Append("FROM PASDocTeste");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// True once any warehouse movement head exists.
        /// </summary>
        public bool EsisteRegistrazioneMagazzino()
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sqlComm.Append("SELECT TOP 1 IdMovMag ");
            sqlComm.Append("FROM MAGMovTeste");
            System.Data.DataTable dt = new System.Data.DataTable();
            dataDb.ExecuteRead(dt, sqlComm.ToString());
            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// Overload without activity handling: it passes an empty activity code and false, so the
        /// first query reads COGParametriIva filtered only by year.
        /// </summary>
        public decimal CalcolaPlafond(short anno, short periodo, Pellarex.Enum.TipoElaborazionePlafond tipoElaborazione, bool provvisorie)
        {
            return CalcolaPlafond(anno, periodo, tipoElaborazione, provvisorie, string.Empty, false);
        }

        /// <summary>
        /// Returns the VAT plafond still available. The first query reads the stored plafond for
        /// the year. With separate activities it reads one activity's row, or the SUM over all
        /// activity rows when no code is given; otherwise it reads COGParametriIva. For an
        /// Effettivo calculation or period 1, that value is returned as is. Otherwise the second
        /// query subtracts the signed taxable amount of purchase-register entries with a nonzero
        /// PlafondAcquisti whose DataPlafond falls between the start of the year and the end of the
        /// previous month.
        /// </summary>
        public decimal CalcolaPlafond(short anno, short periodo, Pellarex.Enum.TipoElaborazionePlafond tipoElaborazione, bool provvisorie, string codAttivita, bool gestioneAttivitaSeparate)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            Pellarex.EstroAF.DataDB dataDb = Pellarex.EstroAF.DataDBFactory.DBCreate();
            Pellarex.EstroAF.DataParameters parameters = new Pellarex.EstroAF.DataParameters();
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            parameters.Add(new Pellarex.EstroAF.DataParameter("@Anno", Pellarex.EstroAF.DataType.Int, anno));
            if (gestioneAttivitaSeparate)
            {
                if (string.IsNullOrEmpty(codAttivita))
                {
                    // No activity code while activities are separate: the total plafond is the sum
                    // over every activity row of the year.
                    sqlComm.Append("SELECT SUM(PlafondDisponibile) as PlafondDisponibile ");
                }
                else
                {
                    sqlComm.Append("SELECT PlafondDisponibile ");
                }
                sqlComm.Append("FROM COGParametriIvaAttivitaRighe ");
            }
            else
            {
                sqlComm.Append("SELECT * FROM COGParametriIva ");
            }
            sqlComm.Append(" WHERE Anno = @Anno");
            // This condition also controls the extra join and filter in the second query, so
            // @CodAttivita stays in the parameter set for both commands.
            if (!string.IsNullOrEmpty(codAttivita))
            {
                parameters.Add(new Pellarex.EstroAF.DataParameter("@CodAttivita", Pellarex.EstroAF.DataType.String, codAttivita));
                sqlComm.Append(" AND CodAttivita = @CodAttivita");
            }
            dataDb.ExecuteRead(dt, sqlComm.ToString(), parameters);
            // An empty first result gives an available plafond of 0.
            decimal plafondDisponibile = (dt.Rows.Count != 0) ? Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dt.Rows[0], "PlafondDisponibile") : 0;
            // Period 1 has no earlier months in the year, so there is nothing to subtract.
            // Effettivo also skips the subtraction and returns the stored figure.
            if ((tipoElaborazione == Pellarex.Enum.TipoElaborazionePlafond.Effettivo) || (periodo == 1))
            {
                return plafondDisponibile;
            }
            // Both parameters are added to the same collection used by the first query. Example:
            // periodo 4 gives a range from the first day of month 1 to the last day of month 3 of
            // anno.
            parameters.Add(new Pellarex.EstroAF.DataParameter("@dataDa", Pellarex.EstroAF.DataType.Date, Pellarex.Common.DateUtility.PrimoGiornoMese(1, anno)));
            parameters.Add(new Pellarex.EstroAF.DataParameter("@dataA", Pellarex.EstroAF.DataType.Date, Pellarex.Common.DateUtility.UltimoGiornoMese(periodo - 1, anno)));
            // Restricts the sum to entries of the purchase VAT register.
            parameters.Add(new Pellarex.EstroAF.DataParameter("@TipoRegistro", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoRegistro.Acquisti));
            sqlComm.Clear();
            // Multiplying by SegnoIva lets entries with a negative sign reduce the total instead
            // of adding to it.
            sqlComm.Append("SELECT SUM(SegnoIva*ImponibileVB) AS Importo FROM COGPrimeNoteRIva INNER JOIN STDIva ON COGPrimeNoteRIva.CodIva = STDIva.CodIva ");
            sqlComm.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRIva.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            sqlComm.Append("INNER JOIN COGCausaliContabili ON COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                // COGNumerazioniIva aggiunta per sapere con quale attività è stata registrata la prima nota
                sqlComm.Append("LEFT JOIN COGNumerazioniIva ON COGNumerazioniIva.SezionaleIva = COGPrimeNoteTeste.SezionaleIva and COGNumerazioniIva.Anno = YEAR(COGPrimeNoteTeste.DataIva) and COGPrimeNoteTeste.TipoRegIva = COGNumerazioniIva.TiporegIva ");
            }
            sqlComm.Append("WHERE COGPrimeNoteTeste.TiporegIva = @TipoRegistro AND PlafondAcquisti <> 0 AND COGPrimeNoteTeste.DataPlafond BETWEEN ");
            sqlComm.Append("@dataDa AND @dataA ");
            // When provvisorie is false, provisional entries are excluded from the used amount.
            if (!provvisorie)
            {
                sqlComm.Append(" AND Provvisoria = 0");
            }
            if (!string.IsNullOrEmpty(codAttivita))
            {
                sqlComm.Append(" AND CODAttivita =  @CodAttivita");
            }
            // Clears the rows from the first query so the row check below only looks at the second
            // result.
            dt.Clear();
            dataDb.ExecuteRead(dt, sqlComm.ToString(), parameters);
            // Example: stored plafond 10000 and signed purchases 2500 give 7500. If the second
            // query returns no row the method returns 0, not the stored plafond.
            if (dt.Rows.Count != 0)
            {
                return plafondDisponibile - Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dt.Rows[0], "Importo");
            }
            return 0;
        }

        /// <summary>
        /// Rounds to the number of decimals of the base currency, with midpoints rounded away from
        /// zero. When rendiIntero is set, the result is scaled to whole minor units. Example with 2
        /// decimals: 12.345 becomes 12.35, and with rendiIntero it becomes 1235.00. Decimal
        /// multiplication keeps the two-digit scale, so the text keeps the trailing zeros, and
        /// ToString uses the current culture's separator.
        /// </summary>
        public string FormattaCifra(decimal cifra, bool rendiIntero)
        {
            int numDecimali = Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor).ValutaBase.FormatInfoValuta.DecimalNumber;
            decimal cifraArr = System.Math.Round(cifra, numDecimali, System.MidpointRounding.AwayFromZero);
            if (rendiIntero)
            {
                cifraArr = (cifraArr * (decimal)System.Math.Pow(10, numDecimali));
            }
            return cifraArr.ToString();
        }

        /// <summary>
        /// Sums the prior-year credit used across every liquidation period of the year. The method
        /// returns 0 only when the table comes back with no row.
        /// </summary>
        public decimal CalcolaCreditoAnnoPrecedenteUsato(short anno)
        {
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            Pellarex.EstroAF.DataParameters pars = new Pellarex.EstroAF.DataParameters();
            pars.Add(new Pellarex.EstroAF.DataParameter("@anno", Pellarex.EstroAF.DataType.Int, anno));
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("SELECT Sum(CreditoAnnoPrecUsato) as CreditoAnnoPrecUsato FROM COGIvaLiquidazioni WHERE Anno = @anno");
            System.Data.DataTable dt = new System.Data.DataTable();
            db.ExecuteRead(dt, sql.ToString(), pars);
            if (dt.Rows.Count == 0)
            {
                return 0;
            }
            return Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dt.Rows[0], "CreditoAnnoPrecUsato");
        }

        /// <summary>
        /// A prima nota counts as forcibly closed when it has at least one row in
        /// COGPrimeNoteRiferimenti.
        /// </summary>
        public bool DocumentoChiusoForzatamente(int idPrimaNota)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB SQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();
            sqlComm.Append("SELECT IdPrimaNota ");
            sqlComm.Append("FROM COGPrimeNoteRiferimenti ");
            sqlComm.Append("WHERE IdPrimaNota = @idPrimaNota ");
            SQLDB.ExecuteRead(dt, sqlComm.ToString(),
                                       new Pellarex.EstroAF.DataParameter("@idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                                                          idPrimaNota));
            return (dt.Rows.Count != 0);
        }

        /// <summary>
        /// Builds a 12-slot array of prior-year credit used, indexed by period minus 1. The
        /// requested period is excluded by the query, so its slot always stays 0. Example: periodo
        /// 3 leaves credito[2] at 0 even if a stored row exists for it.
        /// </summary>
        public decimal[] CalcolaCreditoAnnoPrecedenteUsatoPerMese(short anno, short periodo)
        {
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            Pellarex.EstroAF.DataParameters pars = new Pellarex.EstroAF.DataParameters();
            pars.Add(new Pellarex.EstroAF.DataParameter("@anno", Pellarex.EstroAF.DataType.Int, anno));
            pars.Add(new Pellarex.EstroAF.DataParameter("@periodo", Pellarex.EstroAF.DataType.Int, periodo));
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.Append("SELECT Periodo, CreditoAnnoPrecUsato FROM COGIvaLiquidazioni WHERE Anno = @anno AND Periodo <> @periodo");
            System.Data.DataTable dt = new System.Data.DataTable();
            db.ExecuteRead(dt, sql.ToString(), pars);
            if (dt.Rows.Count == 0)
            {
                // No other periods stored: the caller still gets an array of 12 zeros, the same
                // shape EstraiCredito returns.
                return new decimal[12];
            }
            return EstraiCredito(dt);
        }

        /// <summary>
        /// Fills months 1 to 12 by filtering the table in memory with DataTable.Select. A missing
        /// month stays 0, and if a month appears twice only the first match is used. Rows with a
        /// Periodo outside 1 to 12, such as 13, are never selected, so they are ignored.
        /// </summary>
        private decimal[] EstraiCredito(System.Data.DataTable dt)
        {
            decimal[] credito = new decimal[12];
            for (int i = 0; i < 12; i++)
            {
                System.Data.DataRow[] dr = dt.Select("Periodo = " + (i + 1).ToString());
                if (dr.Length == 0)
                {
                    credito[i] = 0;
                }
                else
                {
                    credito[i] = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dr[0], "CreditoAnnoPrecUsato");
                }
            }
            return credito;
        }

        /// <summary>
        /// Follows the chain from the given prima nota to the document that opened its schedules.
        /// It starts from the closing schedules whose IdDoc is this prima nota, goes to the opening
        /// schedule through LinkApertura and RataApertura, then to the prima nota that owns it. The
        /// WHERE tests columns of the opening prima nota, so rows where the left joins found
        /// nothing are discarded and the joins act as inner joins.
        /// </summary>
        public bool EsisteOrdineClienteCollegato(int idPrimaNota)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            sqlComm.Append("SELECT COGPrimeNoteTeste.IdPrimaNota ");
            sqlComm.Append("FROM COGPrimeNoteTeste ");

            sqlComm.Append("Left Join COGScadenze AS Chiu  ON COGPrimeNoteTeste.IdPrimaNota = Chiu.IdDoc ");
            sqlComm.Append("LEFT JOIN COGScadenze AS Ape ON Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata ");
            sqlComm.Append("LEFT OUTER JOIN COGPrimeNoteTeste  PNoteApe ON PNoteApe.IdPrimaNota = Ape.IdDoc ");

            // The given prima nota must have TipoDocumento 21. The opening one must have
            // TipoDocumento 2 and TipoDocumentoPrimaNota 21.
            sqlComm.Append("WHERE COGPrimeNoteTeste.IdPrimaNota = @idPrimaNota and PNoteApe.TipoDocumento = 2 AND COGPrimeNoteTeste.TipoDocumento = 21 AND PNoteApe.TipoDocumentoPrimaNota = 21 ");

            Pellarex.EstroAF.DataDB SQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();
            SQLDB.ExecuteRead(dt, sqlComm.ToString(),
                              new Pellarex.EstroAF.DataParameter("@idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                                                 idPrimaNota));
            return (dt.Rows.Count != 0);
        }

        /// <summary>
        /// True when the prima nota is recorded as the presentation entry (IdPNPresentazione) of
        /// some advance distinta head.
        /// </summary>
        public bool EsisteDistintaAnticipiCollegata(int idPrimaNota)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            sqlComm.Append("SELECT IdDistinta ");
            sqlComm.Append("FROM COGDistinteAnticipiTeste ");
            sqlComm.Append("WHERE IdPNPresentazione = @idPrimaNota ");

            Pellarex.EstroAF.DataDB SQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();
            SQLDB.ExecuteRead(dt, sqlComm.ToString(),
                              new Pellarex.EstroAF.DataParameter("@idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                                                 idPrimaNota));
            return (dt.Rows.Count != 0);
        }

        /// <summary>
        /// True when a free bank transfer head lists this prima nota as the one it generated.
        /// </summary>
        public bool EsisteBonificoLiberoCollegato(int idPrimaNota)
        {
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            sqlComm.Append("SELECT IdPNGenerata ");
            sqlComm.Append("FROM COGBonificiLiberiTeste ");
            sqlComm.Append("WHERE IdPNGenerata = @idPrimaNota ");

            Pellarex.EstroAF.DataDB SQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();
            SQLDB.ExecuteRead(dt, sqlComm.ToString(),
                              new Pellarex.EstroAF.DataParameter("@idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                                                 idPrimaNota));
            return (dt.Rows.Count != 0);
        }

        /// <summary>
        /// Supplies the header fields for an automatic VAT prima nota. If idPrimaNota matches an
        /// existing head, all six out values are copied from it and the remaining inputs are
        /// ignored. Otherwise both dates get dataDefault, sezionale, property code and causale come
        /// from the company accounting parameters, and the comment is built by
        /// GetCommentoRegistrazione. Every out value is assigned on both branches.
        /// </summary>
        public void GetDatiPrimaNotaAutomaticaIva(
                       int idPrimaNota,
                       System.DateTime dataDefault,
                       bool tipoLiquidazioneIva,
                       bool trimestrale,
                       int anno,
                       short periodo,
                       out System.DateTime dataRegistrazione,
                       out System.DateTime dataCompetenzaContabile,
                       out string sezionaleRegistrazioni,
                       out string codProprietaRegistrazioni,
                       out string commento,
                       out string causale)
        {
            string sql;

            sql = "SELECT DataRegistrazione, DataCompetenza, SezionaleIva, CodProprieta, Commento, CodCausale FROM COGPrimeNoteTeste WHERE IdPrimaNota = @idPrimaNota";

            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();
            db.ExecuteRead(dt, sql, new Pellarex.EstroAF.DataParameter("@idPrimaNota", Pellarex.EstroAF.DataType.Int, idPrimaNota));
            // Any existing registration takes priority, so reopening a saved entry keeps its
            // stored values, even over a different dataDefault.
            if (dt.Rows.Count != 0)
            {
                dataRegistrazione = Pellarex.EstroAF.DataTableHelper.GetField<System.DateTime>(dt.Rows[0], "DataRegistrazione");
                dataCompetenzaContabile = Pellarex.EstroAF.DataTableHelper.GetField<System.DateTime>(dt.Rows[0], "DataCompetenza");
                sezionaleRegistrazioni = Pellarex.EstroAF.DataTableHelper.GetField<string>(dt.Rows[0], "SezionaleIva");
                codProprietaRegistrazioni = Pellarex.EstroAF.DataTableHelper.GetField<string>(dt.Rows[0], "CodProprieta");
                commento = Pellarex.EstroAF.DataTableHelper.GetField<string>(dt.Rows[0], "Commento");
                causale = Pellarex.EstroAF.DataTableHelper.GetField<string>(dt.Rows[0], "CodCausale");
            }
            else
            {
                dataRegistrazione = dataDefault;
                dataCompetenzaContabile = dataDefault;
                Pellarex.Common.ParametriAziendaContabili pAziendaCont = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                sezionaleRegistrazioni = pAziendaCont.SezionaleRegistrazioni;
                codProprietaRegistrazioni = pAziendaCont.CodProprietaRegistrazioni;
                causale = pAziendaCont.CausaleRegAutomatica;
                commento = GetCommentoRegistrazione(tipoLiquidazioneIva, trimestrale, anno, periodo);
            }
        }
        /// <summary>
        /// Builds the description of a VAT registration from the period name and the year.
        /// Quarterly periods use the quarter name and monthly ones the long month name.
        /// tipoLiquidazioneIva picks the Giroconto Liquidazione text. Otherwise period 13 gives the
        /// Versamento Acconto text, which carries only the year, and any other period gives
        /// Versamento Liquidazione with period and year.
        /// </summary>
        public string GetCommentoRegistrazione(
                    bool tipoLiquidazioneIva,
                    bool trimestrale,
                    int anno,
                    short periodo)
        {

            string commento = string.Empty;
            string nomePeriodo = string.Empty;

            if (trimestrale)
            {
                nomePeriodo = Pellarex.Common.DateUtility.NomeTrimestre(periodo);
            }
            else
            {
                nomePeriodo = Pellarex.Common.DateUtility.NomeMeseLong(periodo);
            }
            if (tipoLiquidazioneIva)
            {
                // The template and its arguments go to TextItem, and its ToString gives the final
                // text.
                commento = (new Pellarex.EstroAF.TextItem("Giroconto Liquidazione {0} {1}", -1,  nomePeriodo, anno.ToString())).ToString();
            }
            else
                if (periodo == 13)
                {
                    commento = (new Pellarex.EstroAF.TextItem( "Versamento Acconto {0}",-1, anno.ToString())).ToString();
                }
                else
                {
                    commento = (new Pellarex.EstroAF.TextItem( "Versamento Liquidazione {0} {1}", -1, nomePeriodo, anno.ToString())).ToString();
                }
            return commento;
        }

        /// <summary>
        /// True only when the head is neither Intra nor reverse charge nor self-invoice and it
        /// links to another prima nota (IdLink not 0). A missing head or a zero link returns false.
        /// </summary>
        public bool CheckIsDocumentoSplitpayment(int idPN)
        {

            Pellarex.EstroAF.DataDB ConnectSQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sqlComm = new System.Text.StringBuilder();
            System.Data.DataTable dt = new System.Data.DataTable();

            sqlComm.Clear();
            sqlComm.Append("SELECT IdLink  ");
            sqlComm.Append("FROM COGPrimeNoteTeste ");
            sqlComm.Append("WHERE IdPrimanota = @idPrimaNota AND Intra = 0 AND ReverseCharge = 0 AND GeneraAutofattura = 0 ");
            ConnectSQLDB.ExecuteRead(dt, sqlComm.ToString(),
                                            new Pellarex.EstroAF.DataParameter(
                                                "idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                                idPN));
            return dt.Rows.Count > 0 && Pellarex.EstroAF.DataTableHelper.GetField<int>(dt.Rows[0], "IdLink") != 0;
        }

        /// <summary>
        /// Returns the highest NumeroRiga among the reference rows of the closing prima nota, or 0
        /// when the table comes back empty.
        /// </summary>
        public short CercaUltimoNrRigaCogPrimeNoteRiferimenti(int idPrimaNotaChiusura)
        {
            Pellarex.EstroAF.DataDB SQLDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();

            SQLDB.ExecuteRead(dt, "SELECT MAX(NumeroRiga) AS MAXNumeroRiga FROM COGPrimeNoteRiferimenti WHERE IdPrimaNota = @idPrimaNota",
                              new Pellarex.EstroAF.DataParameters(
                                  new Pellarex.EstroAF.DataParameter(
                                      "@idPrimaNota", Pellarex.EstroAF.DataType.Int,
                                      idPrimaNotaChiusura)));
            if (dt.Rows.Count != 0)
            {
                return Pellarex.EstroAF.DataTableHelper.GetField<short>(dt.Rows[0], "MAXNumeroRiga");
            }
            return 0;
        }

        /// <summary>
        /// Checks whether the VAT liquidation covering the due date's period is already final. The
        /// month of the date is the period. For quarterly VAT, as read from the parameters valid on
        /// that date, the month is turned into a quarter with PeriodoTrimestre and then into that
        /// quarter's month with UltimoMeseTrimestre before the lookup. The result is true only when
        /// a valid liquidation is found and marked PeriodoDefinitivo.
        /// </summary>
        public bool VerificaLiquidazioneIvaChiusa(System.DateTime dataScadenza)
        {
            short periodo = (short)dataScadenza.Month;
            Pellarex.Common.ParametriIva parametriIva = Pellarex.Common.AlbeTorCommon.GetParametriIva(AlbeTor, dataScadenza);
            if (parametriIva.IsValid && parametriIva.IvaTrimestrale)
            {
                periodo = (short)Pellarex.Common.DateUtility.UltimoMeseTrimestre(Pellarex.Common.DateUtility.PeriodoTrimestre(periodo));
            }
            Pellarex.Common.LiquidazioneIva liquidazioneIva = AlbeTorContabilita.GetLiquidazioneIva(
                AlbeTor,
                (short)dataScadenza.Year,
                periodo, false);
            return liquidazioneIva.IsValid && liquidazioneIva.PeriodoDefinitivo;

        }

        /// <summary>
        /// Totals the paid amount and the tax of all reference rows linked through IdLinkPrimanota.
        /// Both out values start at 0 and stay 0 when no row is returned.
        /// </summary>
        public void GetTotaliIncassiInSosp(int idLinkPN, bool notaDiCredito, out decimal totalePagato, out decimal totaleImposta)
        {
            totalePagato = default;
            totaleImposta = default;
            var dt = new System.Data.DataTable();
            var db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            var sql = new System.Text.StringBuilder();
            sql.Append("SELECT SUM (ImportoPagatoVB) as TotalePagato, SUM (ImpostaVB) as TotaleImposta FROM COGPrimeNoteRiferimenti ");

            // For credit notes, only references whose prima nota is on one of the three VAT
            // registers are summed. This needs the join to COGPrimeNoteTeste to read TipoRegIva.
            if (notaDiCredito)
            {
                sql.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRiferimenti.IDPrimaNota = COGPrimeNoteTeste.IDPrimaNota ");
                sql.Append("WHERE IdLinkPrimanota = @idLinkPN AND ");
                sql.Append("(COGPrimeNoteTeste.TipoRegIva = 2 OR ");//2 Vendite
                sql.Append("COGPrimeNoteTeste.TipoRegIva = 1 OR ");//1 Acquisti
                sql.Append("COGPrimeNoteTeste.TipoRegIva = 3)");//3 Corrispettivi
            }
            else
            {
                sql.Append("WHERE IdLinkPrimanota = @idLinkPN");
            }

            var pars = new Pellarex.EstroAF.DataParameters();
            pars.Add(new Pellarex.EstroAF.DataParameter("@idLinkPN", Pellarex.EstroAF.DataType.Int, idLinkPN));
            db.ExecuteRead(dt, sql.ToString(), pars);

            if (dt.Rows.Count > 0)
            {
                totalePagato = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dt.Rows[0], "TotalePagato");
                totaleImposta = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleImposta");
            }
        }

        /// <summary>
        /// Finds the schedule instalment given by IdScadenza and NrRata, joins it to the prima nota
        /// that owns it, and reports whether that prima nota's InSospensione is nonzero. A missing
        /// instalment or prima nota gives false.
        /// </summary>
        public bool VerificaDocumentoInSospensione(int idScadenzaOriginale, short rataOriginale)
        {
            var db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            var result = new System.Data.DataTable();
            var sql = new System.Text.StringBuilder();
            var pars = new Pellarex.EstroAF.DataParameters();

            pars.Add(new Pellarex.EstroAF.DataParameter("@idScadenzaOriginale", Pellarex.EstroAF.DataType.Int, idScadenzaOriginale));
            pars.Add(new Pellarex.EstroAF.DataParameter("@rataOriginale", Pellarex.EstroAF.DataType.Int, rataOriginale));
            sql.Append("SELECT InSospensione ");
            sql.Append("FROM COGScadenze ");
            sql.Append("INNER JOIN COGPrimeNoteTeste ON COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota ");
            sql.Append("WHERE COGScadenze.IdScadenza = @idScadenzaOriginale AND COGScadenze.NrRata = @rataOriginale ");
            db.ExecuteRead(result, sql.ToString(), pars);

            return result.Rows.Count > 0 && Pellarex.EstroAF.DataTableHelper.GetField<short>(result.Rows[0], "InSospensione") != 0;
        }
    }
}
