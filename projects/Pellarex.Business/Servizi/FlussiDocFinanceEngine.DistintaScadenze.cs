/*
 * Builds a bank distinta of outgoing effects and writes the fixed-width scadenze export file. For
 * the distinta, rows go one at a time into the slave temp table. SistemaDistinta then groups them
 * into master rows, gives both tables a text sort key, refreshes the list and fills the distinta
 * totals from the first line of the scarti list. AgganciaScadenzeADistinta writes the distinta
 * back to COGScadenze, the document heads and COGEffettiPresentati. For the export,
 * EstraiTracciatoScadenze opens one ASCII file and writes the open scadenze and, when enabled, the
 * forecast ones, one line per record built by EstraiScadenzeAperte. The methods share state
 * through mDistintaEffettiEntity, mPrimaNotaContabileEntity and Entity, including the NumeroRigaCF
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Scadenziario;
using Pellarex.Contabilita;
using Pellarex.Magazzino;
using Pellarex.Anagrafiche;
using Pellarex.Operativi;
using Pellarex.Distinte;



namespace Pellarex.Servizi
{
    public partial class FlussiDocFinanceEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Inserts one slave row for the current movement, with values from the class's Get helpers
        /// and the two bank ids passed in. Partita is always an empty string and the payment type
        /// is always Bonifico. Each call adds a new row, so two calls for the same movement give
        /// two rows, which AggiungiRigheMaster later adds together.
        /// </summary>
        private void AggiungiRigheSlave(DataDB db, DistinteEffettiEntity distintaEntity, int idBancaDitta, int idBancaCF)
        {
            //Inserisco tutte le righe degli effetti in uscita nelle righeScadenzeSlave della distinta
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("@dataScadenza", DataType.Date, GetDataScadenza()));
            prm.Add(new DataParameter("@idAnagrafica", DataType.Int, GetIdAnagrafica()));
            prm.Add(new DataParameter("@partita", DataType.String, string.Empty));
            prm.Add(new DataParameter("@idScadenza", DataType.Int, GetIdScadenzaChiaveCoge()));
            prm.Add(new DataParameter("@nrRata", DataType.Int, GetNrRataChiaveCoge()));
            prm.Add(new DataParameter("@saldoVB", DataType.Decimal, GetControvaloreVB()));
            prm.Add(new DataParameter("@dataDocumento", DataType.Date, GetDataDocumentoOrigine()));
            prm.Add(new DataParameter("@idTipologiaPagamento", DataType.Int, TipoPagamento.Bonifico));
            prm.Add(new DataParameter("@idBancaDitta", DataType.Int, idBancaDitta));
            prm.Add(new DataParameter("@idBancaCF", DataType.Int, idBancaCF));
            prm.Add(new DataParameter("@codConto", DataType.String, GetCodContoChiaveCoge()));

            string cmdText = String.Format(@"INSERT INTO {0} (DataScadenza, IdAnagrafica, Partita, IdScadenza, NrRata, SaldoVB, DataDoc, IdTipologiaPagamento, 
                                            BancaDitta, IdBancaCliente, CodConto)
                                            VALUES (@dataScadenza, @idAnagrafica, @partita, @idScadenza, @nrRata, @saldoVB, @dataDocumento, @idTipologiaPagamento, 
                                            @idBancaDitta, @idBancaCF, @codConto)", distintaEntity.RigheScadenzeMS.Slave.TableName);

            db.ExecuteCommand(cmdText, prm);
        }
        /// <summary>
        /// Builds master rows from the slave table, one per DataScadenza, IdAnagrafica,
        /// IdBancaCliente and CodConto, with SaldoVB summed. Example: two slave rows for the same
        /// client, date, bank and account with 100 and 250 give one master row of 350. It only
        /// inserts, so running it twice inserts every group twice.
        /// </summary>
        private void AggiungiRigheMaster(DataDB db)
        {
            // A NULL IdBancaCliente is written to the master row as 0.
            string cmdText = String.Format(@"INSERT INTO {0} (DataScadenza, IdAnagrafica, IdBancaCliente, SaldoVB, CodConto) 
                                            SELECT T.DataScadenza, T.IdAnagrafica, IsNull(T.IdBancaCliente,0), SUM(T.SaldoVB) as SaldoVB, T.CodConto
                                            FROM {1} T
                                            GROUP BY T.DataScadenza, T.IdAnagrafica, T.IdBancaCliente, T.CodConto",
                                         mDistintaEffettiEntity.RigheScadenzeMS.Master.TableName,
                                         mDistintaEffettiEntity.RigheScadenzeMS.Slave.TableName);

            db.ExecuteCommand(cmdText);
        }

        /// <summary>
        /// Writes the distinta back to the ledger from the slave rows. The order of the steps
        /// matters: the document-head update selects scadenze by IdDistinta, so it finds rows only
        /// after the second UPDATE has stamped them.
        /// </summary>
        private void AgganciaScadenzeADistinta()
        {
            string execSql = String.Empty;

            DataDB db = DataDBFactory.DBCreate();

            //1. Imposto la banca Ditta del Cliente con quella della distinta
            execSql = String.Format(@"UPDATE COGScadenze 
                        SET StatoEffetto = 1, IdBancaDitta = {0}, AnnotazioneModificata = CAST(1 AS BIT),
                        IdTipologiaPagamento = CASE Effetto WHEN 0 THEN 4 ELSE COGScadenze.IdTipologiaPagamento END
                        FROM COGScadenze
                        INNER JOIN {1} T 
                            ON COGScadenze.IdScadenza = T.IdScadenza AND CogScadenze.NrRata = T.NrRata
                        INNER JOIN STDTipologiePagamento ON COGScadenze.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento",
                        mDistintaEffettiEntity.BancaDitta, mDistintaEffettiEntity.RigheScadenzeMS.Slave.TableName);
            // Sets StatoEffetto 1 and the distinta's company bank on each scadenza matching a
            // slave row on IdScadenza and NrRata. Rows with Effetto = 0 get payment type 4, the
            // others keep theirs. The inner join with STDTipologiePagamento leaves out scadenze
            // whose payment type has no row there.
            db.ExecuteCommand(execSql);

            // IdDistinta goes on the scadenze whose LinkApertura and RataApertura point to the
            // slave rows, which are not the matched rows themselves unless a row links to itself.
            execSql = String.Format(@"UPDATE COGScadenze 
                    SET IdDistinta = {0} 
                    FROM COGScadenze    
                    INNER JOIN {1} T 
                    ON COGScadenze.LinkApertura = T.IdScadenza AND CogScadenze.RataApertura = T.NrRata ",
                    mDistintaEffettiEntity.IdDistinta, mDistintaEffettiEntity.RigheScadenzeMS.Slave.TableName);
            db.ExecuteCommand(execSql);

            //2. Imposto lo stato modificato delle scadenze dei documenti
            execSql = String.Format(@"UPDATE ATTDocTeste 
                         SET ScadenzeModificate = 1
                         FROM COGScadenze
                         LEFT JOIN COGPrimeNoteTeste on COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                         LEFT JOIN ATTDocTeste on ATTDocTeste.IdDoc = COGPrimeNoteTeste.IdDoc 
                           WHERE COGScadenze.IdDistinta = {0} ", mDistintaEffettiEntity.IdDistinta);
            // Both joins are LEFT, so a scadenza with no prima nota or no document head has no
            // ATTDocTeste row to update.
            db.ExecuteCommand(execSql);

            //3. Aggiungo anche la distinta e la data di presentazione dei documenti
            DataParameters prm = new DataParameters();
            // The distinta date is passed as a parameter, while IdDistinta is formatted into the
            // command text.
            prm.Add(new DataParameter("@data", DataType.Date, mDistintaEffettiEntity.DataDistinta));

            execSql = String.Format(@"UPDATE COGEffettiPresentati 
                        SET IdDistinta = {0}, DataPresentazione = @data, Presentato = 1 
                        FROM COGEffettiPresentati
                        INNER JOIN {1} T 
                            ON COGEffettiPresentati.IdScadenza = T.IdScadenza AND COGEffettiPresentati.NrRata = T.NrRata",
                            mDistintaEffettiEntity.IdDistinta, mDistintaEffettiEntity.RigheScadenzeMS.Slave.TableName);
            // Marks the matching COGEffettiPresentati rows as presented, with the distinta id and
            // date.
            db.ExecuteCommand(execSql, prm);
        }

        /// <summary>
        /// Finishes the distinta once its slave rows are in place. Master rows must exist before
        /// their sort keys are computed, the refresh follows both key updates, and the totals come
        /// last, after the refresh, because the grouped case reads the master record count.
        /// </summary>
        private void SistemaDistinta(List<string> listaScarti)
        {
            DataDB db = DataDBFactory.DBCreate();

            //Aggiungo le righe master e riordino
            this.AggiungiRigheMaster(db);

            //Sistemo il campo ordinamento per la lista
            this.SistemaCampoOrdinamentoMaster(db, mDistintaEffettiEntity);
            // The slave key reads StatoEffetto from COGScadenze, so it shows whatever has been
            // written there when this runs.
            this.SistemaCampoOrdinamentoSlave(db, mDistintaEffettiEntity);

            //Faccio il refresh della lista righe
            this.Refresh((TempTable1N)mDistintaEffettiEntity.RigheScadenzeMS, RefreshOptions.MasterAndSlave);

            //Aggiorno i dati della distinta
            this.AggiornaDatiDistinta(db, mDistintaEffettiEntity, listaScarti);
        }

        /// <summary>
        /// Fills the distinta header. NumeroEffetti is the number of master rows when the distinta
        /// is grouped; otherwise it is the scarti count minus one, so a list of 6 lines gives 5.
        /// The amount and count still awaiting outcome start equal to the total and the count.
        /// </summary>
        private void AggiornaDatiDistinta(DataDB db, DistinteEffettiEntity distintaEntity, List<string> scarti)
        {
            // Links the distinta to the prima nota held in mPrimaNotaContabileEntity.
            distintaEntity.IdPrimaNota = mPrimaNotaContabileEntity.IdPrimaNota;
            distintaEntity.TotaleOperazioneContabilizzare = GetTotaleBanca(scarti);
            if (distintaEntity.DistintaAccorpata)
            {
                distintaEntity.NumeroEffetti = (Int16)distintaEntity.RigheScadenzeMS.Master.Records;
            }
            else
            {
                // An empty list never reaches this line, because GetTotaleBanca above fails on it
                // first.
                distintaEntity.NumeroEffetti = (Int16)(scarti.Count() - 1);
            }
            distintaEntity.ImportoEffettiAttesaEsitoVB = distintaEntity.TotaleOperazioneContabilizzare;
            distintaEntity.NrEffettiAttesaEsito = distintaEntity.NumeroEffetti;

        }

        /// <summary>
        /// Reads the bank total from the first string of the list. The integer part comes from
        /// indexes 99 to 112 and five fraction digits from 114 to 118; the character at 113 is not
        /// read. An empty list gives null and a NullReferenceException, a string shorter than 119
        /// characters throws ArgumentOutOfRangeException, and non-numeric text throws
        /// FormatException.
        /// </summary>
        private decimal GetTotaleBanca(List<string> scarti)
        {
            //estraggo il totale banca dall'ultimo record di testa
            string lastRow = scarti.FirstOrDefault();
            decimal interi = decimal.Parse(lastRow.Substring(99, 14));
            decimal decimali = decimal.Parse(lastRow.Substring(114, 5));
            // Example: integer text 00000000001234 and fraction text 50000 give 1234 + 50000 /
            // 100000 = 1234.5.
            return interi + decimali / 100000M;
        }

        /// <summary>
        /// Gives each master row a text key
        /// IdAnagrafica|DataScadenza|StatoEffetto|IdBancaCliente|IdDistinta|CodConto, computed in a
        /// CTE and joined back on IdColumn. Under SQL Server's default concatenation rules, one
        /// NULL part makes the whole key NULL. The joins with STDAnagrafiche and STDBancheClienti
        /// add nothing to the key.
        /// </summary>
        private void SistemaCampoOrdinamentoMaster(DataDB db, DistinteEffettiEntity distintaEntity)
        {
            //Estraggo la query.
            StringBuilder sb = new StringBuilder();

            //Aggiorno la tabella delle scadenze
            sb.Clear();
            // The leading semicolon ends any statement before it, because WITH must begin its own
            // statement.
            sb.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sb.Append("AS (SELECT T.IdColumn, Ordinamento = ");
            sb.Append("cast(T.IdAnagrafica as varchar(10)) + '|' + cast(T.DataScadenza as varchar(10)) + '|' + ");
            sb.Append("cast(T.StatoEffetto as varchar(10)) + '|' + cast(T.IdBancaCliente as varchar(10)) + '|' + ");
            sb.Append("cast(T.IdDistinta as varchar(10)) + '|' + T.CodConto ");
            sb.AppendFormat("FROM  {0} AS T ", distintaEntity.RigheScadenzeMS.Master.TableName);
            sb.Append("LEFT OUTER JOIN STDAnagrafiche ON T.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("LEFT OUTER JOIN STDBancheClienti ON (T.IdAnagrafica = STDBancheClienti.IdAnagrafica AND T.IdBancaCliente = STDBancheClienti.IdBanca)) ");
            sb.AppendFormat("UPDATE {0} ", distintaEntity.RigheScadenzeMS.Master.TableName);
            sb.Append("SET Ordinamento = O.Ordinamento ");
            sb.AppendFormat("FROM {0} T ", distintaEntity.RigheScadenzeMS.Master.TableName);
            sb.Append("INNER JOIN Ordinamento O ON T.IdColumn = O.IdColumn");

            //Eseguo il comando
            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Builds the same key for slave rows, except that StatoEffetto comes from COGScadenze
        /// through IdScadenza and NrRata. A slave row with no matching scadenza gets a NULL
        /// StatoEffetto, and so a NULL key under the default rules.
        /// </summary>
        private void SistemaCampoOrdinamentoSlave(DataDB db, DistinteEffettiEntity distintaEntity)
        {
            //Estraggo la query.
            StringBuilder sb = new StringBuilder();

            //Aggiorno la tabella delle scadenze
            sb.Clear();
            sb.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sb.Append("AS (SELECT R.IdColumn, Ordinamento = ");
            sb.Append("cast(R.IdAnagrafica as varchar(10)) + '|' + cast(R.DataScadenza as varchar(10)) + '|' + ");
            sb.Append("cast(S.StatoEffetto as varchar(10)) + '|' + cast(R.IdBancaCliente as varchar(10)) + '|' + ");
            sb.Append("cast(R.IdDistinta as varchar(10)) + '|' + R.CodConto ");
            sb.AppendFormat("FROM  {0} AS R ", distintaEntity.RigheScadenzeMS.Slave.TableName);
            sb.Append("LEFT OUTER JOIN STDAnagrafiche ON R.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("LEFT OUTER JOIN STDBancheClienti ON (R.IdAnagrafica = STDBancheClienti.IdAnagrafica AND R.IdBancaCliente = STDBancheClienti.IdBanca) ");
            sb.Append("LEFT OUTER JOIN COGScadenze S ON R.IdScadenza = S.IdScadenza AND R.NrRata = S.NrRata) ");
            sb.AppendFormat("UPDATE {0} ", distintaEntity.RigheScadenzeMS.Slave.TableName);
            sb.Append("SET Ordinamento = O.Ordinamento ");
            sb.AppendFormat("FROM {0} R ", distintaEntity.RigheScadenzeMS.Slave.TableName);
            sb.Append("INNER JOIN Ordinamento O ON R.IdColumn = O.IdColumn");

            //Eseguo il comando
            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// True only when the movement's account is the company bank's portfolio account and its
        /// sign is positive, that is, moved in dare.
        /// </summary>
        private bool IsPrimaNotaPresentazioneEffetti()
        {
            return IsContoPortafoglio() && IsMovimentatoDare();
        }

        private bool IsMovimentatoDare()
        {
            return GetSegnoImporto() == Segno.Positivo;
        }

        private bool IsContoPortafoglio()
        {
            // The portfolio account is looked up on every call from the bank found by its alias.
            int idbancaDitta = GetBancaDittaDaAlias();
            string contoPortafoglio = AlbeTorCommon.GetBancheDitta(this.AlbeTor, idbancaDitta).CodiceContoPortafoglio;
            return GetCodiceConto() == contoPortafoglio;
        }

        /// <summary>
        /// Writes the scadenze file in Entity.PathInterscambio, overwriting any existing file since
        /// append is false. With ASCII encoding, characters outside ASCII are written as question
        /// marks. Open scadenze go first and forecast ones after them in the same file through the
        /// same writer. The finally block closes the file even when extraction throws; Close
        /// already disposes the writer, so the second Dispose has no effect.
        /// </summary>
        private void EstraiTracciatoScadenze()
        {

            // le righe variano a seconda della tipologia e del particolare cliente/fornitori
            // lo streamwriter e' utilizzato per riprodurre i caratteri speciali e di controllo in maniera corretta
            StreamWriter sw = new StreamWriter(Path.Combine(Entity.PathInterscambio, Entity.NomeFileScadenziario), false, Encoding.ASCII);
            // estrazione delle scadenze aperte, ordinadate per data ascendente
            // stampa delle rige granulari delle scadenze
            try
            {
                this.EstraiScadenzeAperte(sw, null);
                if (Entity.ScadenzePrevisionali)
                {
                    this.EstraiScadenzePrevisionali(sw);
                }
            }
            finally
            {
                sw.Close();
                sw.Dispose();
            }
        }

        /// <summary>
        /// Loads forecast scadenze into an empty table shaped like COGScadenze over the widest date
        /// range, from DateTime.MinValue to MaxValue, applying the cash-flow exclusion and
        /// split-payment settings. It then writes them with the same line builder as the open
        /// scadenze.
        /// </summary>
        private void EstraiScadenzePrevisionali(StreamWriter sw)
        {
            DataDB db = DataDBFactory.DBCreate();
            var param = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            TempTable tabella = CreaStrutturaTabella();
            DataParameters prm = new DataParameters
            {
                { "@DaData", DataType.Date, DateTime.MinValue },
                { "@AData", DataType.Date, DateTime.MaxValue }
            };
            CreateDataLayer<ScadenzePrevisionaliDataLayer>("ScadenzePrevisionaliDataLayer").RecuperaScadenzePrevisionali(tabella, prm, db, DateTime.MinValue, DateTime.MaxValue, Entity.EscludiDaCashFlowDocPrimaDi, Entity.PagamentoCashFlow, param.AziendaSplitPayment, param.DataInizioSplitPayment, true);

            EstraiScadenzeAperte(sw, tabella);
        }

        private TempTable CreaStrutturaTabella()
        {
            StringBuilder campi = new StringBuilder();

            campi.Append("SELECT COGScadenze.IdScadenza, COGScadenze.NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ");
            campi.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
            campi.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale, ImportoDare as SaldoNetto, ImportoDare as SaldoNettoVB ");
            campi.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            campi.Append("FROM COGScadenze ");
            // SELECT INTO with WHERE 1 = 0 copies the column types and no rows. SaldoNetto and
            // SaldoNettoVB take ImportoDare's type, so they can hold amounts.
            campi.Append("WHERE 1 = 0"); //struttura tabellare, non passo nessun filtro

            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoScadenzeCerte", campi.ToString());
        }

        /// <summary>
        /// Writes one fixed-width line per record, its fields appended in a fixed order, so
        /// changing any width or the order shifts every field after it. Records come from the
        /// forecast table when one is given, otherwise from a stored procedure. They are then
        /// sorted again in memory by IdScadenza; OrderBy is stable, so rows sharing an IdScadenza
        /// keep the order the query returned.
        /// </summary>
        private void EstraiScadenzeAperte(StreamWriter sw, TempTable tabellaPrevisionali)
        {
            DataDB db = DataDBFactory.DBCreate();
            string strSql = string.Empty;
            // The counter starts again at 1 on each call, so the forecast pass does not continue
            // the count from the open pass.
            this.Entity.NumeroRigaCF = 1;
            // Holds the IdScadenza of the last row whose reference was written without a counter
            // suffix.
            int idScadenza = 0;

            if (tabellaPrevisionali != null)
            {
                //Se previsionali includo quella tabella
                this.Entity.TabellaScadenzeAperte = tabellaPrevisionali;
                strSql = GetSqlScadenzePrevisionali();
            }
            else
            {
                DataParameters prm = new DataParameters
                {
                    new DataParameter("DataDocFinoAl", DataType.Date, UserContext.Current.DataApplicazione),
                    { "IncludiPrevisionali", DataType.Boolean, Entity.ScadenzePrevisionali },
                    { "IncludiProvvisorie", DataType.Boolean, Entity.ScadenzeProvvisorie }
                };

                // Open scadenze come from COGScadenzeAperteDF, taking documents up to the
                // application date and the forecast and provisional flags of Entity.
                this.Entity.TabellaScadenzeAperte = CreateTempTableSP<RigaTemporaneoScadenze>("Scadenze", "COGScadenzeAperteDF", prm);
                strSql = "SELECT * FROM " + this.Entity.TabellaScadenzeAperte.TableName + " ORDER BY DataScadenza, TipoAnagrafica, IdAnagrafica, IdScadenza, NrRata";
            }

            List<ScadenzeDF> lsDocumenti = db.ExecuteRead<List<ScadenzeDF>>(strSql);
            // The default DocFinance bank and the split-payment setting are read once and used for
            // every line.
            var bancaDittaDefalt = AlbeTorCommon.GetBancheDittaDefaultDocFinance(this.AlbeTor);
            bool splitGestito = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).GestioneSplitPayment == TipoGestioneSplitPayment.Attiva;

            foreach (var f in lsDocumenti.OrderBy(s => s.IdScadenza))
            {
                AnagraficaBanche banca = new AnagraficaBanche();
                // A bank is loaded only when the record has no default bank. Otherwise banca stays
                // an empty AnagraficaBanche and is never read, because every later use of banca
                // sits in an IdBancaDefault == 0 branch.
                if (f.IdBancaDefault == 0)
                    banca = AlbeTorCommon.GetPrimaAnagraficaBanche(this.AlbeTor, f.TipoAnagrafica, f.IdAnagrafica);

                StringBuilder sb = new StringBuilder();

                //campo tipologia del pagamento
                string codicePagamento = this.GetTipologiaPagamento(f);
                sb.Append(FormatField(codicePagamento, 02));

                //stringa che indica se il saldo è dare o avere
                string segno = f.SaldoNetto > 0 ? "-" : "+";

                // importo in divisa e importo in euro
                if (IsPrimaNotaSplitPayment(f, splitGestito))
                {
                    // The tax share is the scadenza's fraction of the document total, as a
                    // percentage rounded to two decimals, applied to the document tax. Example:
                    // SaldoNetto -610, TotDocumentoVB 1220, TotImpostaVB 220 give 50.00 percent,
                    // tax 110 and an amount of 500. A TotDocumentoVB of 0 throws
                    // DivideByZeroException.
                    decimal percentuale = Math.Round((Math.Abs(f.SaldoNetto) / f.TotDocumentoVB) * 100, 2);
                    decimal impostaScadenza = Math.Round((f.TotImpostaVB * percentuale) / 100, 2);

                    // The prefix is minus when SaldoNetto is above zero and plus when it is zero
                    // or below. The same VB tax share is subtracted from both the currency amount
                    // and the VB amount.
                    sb.Append(segno + FormattaImporto(Math.Abs(f.SaldoNetto) - impostaScadenza, 11, 3));
                    sb.Append(this.FormatField(f.IsoDivisa, 05));
                    sb.Append(this.FormattaImporto(f.Fixing, 5, 3));
                    sb.Append(segno + FormattaImporto(Math.Abs(f.SaldoNettoVB) - impostaScadenza, 12, 2));
                }
                else
                {
                    if (f.TotaleRitenuta != 0)
                    {
                        // With a withholding, the absolute SaldoNetto fills both the currency and
                        // the VB amount fields, and SaldoNettoVB is not used.
                        decimal importoDare = Math.Abs(f.SaldoNetto);
                        sb.Append(segno + FormattaImporto(importoDare, 11, 3));
                        sb.Append(this.FormatField(f.IsoDivisa, 05));
                        sb.Append(this.FormattaImporto(f.Fixing, 5, 3));
                        sb.Append(segno + FormattaImporto(importoDare, 12, 2));
                    }
                    else
                    {
                        // Here the signed values go to FormattaImporto unchanged, after the sign
                        // prefix.
                        sb.Append(segno + FormattaImporto(f.SaldoNetto, 11, 3));
                        sb.Append(this.FormatField(f.IsoDivisa, 05));
                        sb.Append(this.FormattaImporto(f.Fixing, 5, 3));
                        sb.Append(segno + FormattaImporto(f.SaldoNettoVB, 12, 2));
                    }
                }

                //stringa contenente il simbolo "<" usato come importo parziale,
                //due spazi
                sb.Append(Filler(02));
                //stringa contenente il numero complessivo di righe che compongono
                // la nota variamente formattata. Ottionale (06), uso 5
                sb.Append("00001");

                // The rating is the record's own if set. Otherwise suppliers get the supplier
                // default and every other type gets the client default.
                if (!string.IsNullOrWhiteSpace(f.RatingDF))
                    sb.Append(FormatField(f.RatingDF, 02));
                else if (f.TipoAnagrafica == TipoAnagrafica.Fornitore)
                    sb.Append(FormatField(Entity.RatingDefaultFornitoriDF, 02));
                else
                    sb.Append(FormatField(Entity.RatingDefaultClientiDF, 02));

                sb.Append(this.FormattaDataToString(f.DataScadenza));
                // Ritardo aggiunge alla data di scadenza originale
                sb.Append(this.FormattaDataToString(f.DataScadenza.AddDays(f.GiorniRitardoDF)));
                // The record's company bank name and RBN are used when IdBancaDitta is set;
                // otherwise those of the default DocFinance bank are used.
                if (f.IdBancaDitta != 0)
                {
                    sb.Append(FormatField(f.NomeBanca, 08));
                    sb.Append(FormatField(f.RbnDF, 04));
                }
                else
                {
                    sb.Append(FormatField(bancaDittaDefalt.NomeBancaDocFinance, 08));
                    sb.Append(FormatField(bancaDittaDefalt.RbnDocFinance, 04));
                }

                sb.Append(Filler(01));
                // The financial item is the record's own, then the one on the anagrafica, then the
                // client default for clients and the supplier default for every other type.
                if (!string.IsNullOrWhiteSpace(f.VoceFinanziaria))
                    sb.Append(FormatField(f.VoceFinanziaria, 06));
                else if (!string.IsNullOrWhiteSpace(f.VoceFinanziariaAnagrafica))
                    sb.Append(FormatField(f.VoceFinanziariaAnagrafica, 06));
                else if (f.TipoAnagrafica == TipoAnagrafica.Cliente)
                    sb.Append(FormatField(Entity.VoceFinanziariaDefaultClientiDF, 06));
                else
                    sb.Append(FormatField(Entity.VoceFinanziariaDefaultFornitoriDF, 06));

                // The key is the numeric enum value of the type and the id; a type value of 2 with
                // id 345 gives "2;345".
                sb.Append(FormatField(((int)f.TipoAnagrafica).ToString() + ";" + f.IdAnagrafica.ToString(), 16));

                sb.Append(FormatField(f.RagioneSociale, 40));

                //Valorizzo ABI e CAB
                if (f.IdBancaDefault != 0)
                {
                    sb.Append(FormatField(f.AbiBancaCF, 5));
                    sb.Append(FormatField(f.CabBancaCF, 5));
                }
                else
                {
                    sb.Append(FormatField(banca.Abi, 5));
                    sb.Append(FormatField(banca.Cab, 5));
                }

                sb.Append(Filler(10));
                // Supplier bills and notes give BO, supplier orders, quote requests and return
                // DDTs give OR, the invoice types give FT, and any other type gives CO.
                switch ((TipologiaDocumento)f.TipoDocumento)
                {
                    case TipologiaDocumento.BolletteFornitore:
                    case TipologiaDocumento.NoteInfoCorrenteFornitore:
                        sb.Append("BO");
                        break;
                    case TipologiaDocumento.OrdineAFornitore:
                    case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    case TipologiaDocumento.DDTRientroFornitore:
                        sb.Append("OR");
                        break;
                    case TipologiaDocumento.FatturaAccompagnatoria:
                    case TipologiaDocumento.FatturaEmessa:
                    case TipologiaDocumento.FattureAccompagnatoriePrefatturazione:
                    case TipologiaDocumento.FatturaDaPrefatturazione:
                        sb.Append("FT");
                        break;
                    default:
                        sb.Append("CO");
                        break;
                }

                sb.Append(Filler(15));
                //Valorizzo al massimo i 12 caratteri
                if (f.NumeroEffetto != 0)
                    sb.Append(FormatField(f.NumeroEffetto.ToString(), 12));
                else if (f.NumeroDocumento != null)
                    sb.Append(FormatField(f.NumeroDocumento.ToString(), 12));
                else
                    sb.Append(Filler(12));

                // The reference is type;IdScadenza;NrRata, plus the account with its dots removed
                // when one is set. Only in the forecast pass does a row with the same IdScadenza
                // as the last unsuffixed row get the counter appended, and the counter is
                // incremented afterwards. Example: three forecast rows with IdScadenza 7 give no
                // suffix, then ;1, then ;2. In the open pass every row resets the counter and none
                // gets a suffix.
                if (!string.IsNullOrEmpty(f.CodConto))
                {
                    if (tabellaPrevisionali != null && idScadenza == f.IdScadenza)
                    {
                        sb.Append(FormatField(f.TipoDocumento.ToString() + ";" + f.IdScadenza.ToString() + ";" + f.NrRata.ToString() + ";" + f.CodConto.Replace(".", "") + ";" + this.Entity.NumeroRigaCF++, 26));
                    }
                    else
                    {
                        sb.Append(FormatField(f.TipoDocumento.ToString() + ";" + f.IdScadenza.ToString() + ";" + f.NrRata.ToString() + ";" + f.CodConto.Replace(".", ""), 26));
                        idScadenza = f.IdScadenza;
                        this.Entity.NumeroRigaCF = 1;
                    }
                }
                else
                {
                    if (tabellaPrevisionali != null && idScadenza == f.IdScadenza)
                    {
                        sb.Append(FormatField(f.TipoDocumento.ToString() + ";" + f.IdScadenza.ToString() + ";" + f.NrRata.ToString() + ";" + this.Entity.NumeroRigaCF++, 26));
                    }
                    else
                    {
                        sb.Append(FormatField(f.TipoDocumento.ToString() + ";" + f.IdScadenza.ToString() + ";" + f.NrRata.ToString(), 26));
                        idScadenza = f.IdScadenza;
                        this.Entity.NumeroRigaCF = 1;
                    }
                }

                sb.Append(FormatField(this.Entity.CodAzienda, 10));
                sb.Append(this.Filler(01));
                // Account number, CIN and later the IBAN parts follow the same default-bank rule
                // as ABI and CAB.
                if (f.IdBancaDefault != 0)
                {
                    sb.Append(FormatField(f.NumeroCc, 12));
                    sb.Append(FormatField(f.CodiceCIN, 01));
                }
                else
                {
                    sb.Append(FormatField(banca.NumeroCc, 12));
                    sb.Append(FormatField(banca.CodiceCIN, 01));
                }

                sb.Append(Filler(16));
                if (f.IdBancaDefault != 0)
                {
                    sb.Append(FormatField(f.CodicePaeseIBAN, 02));
                    sb.Append(FormatField(f.CheckDigitIBAN, 02));
                }
                else
                {
                    sb.Append(FormatField(banca.CodicePaeseIBAN, 02));
                    sb.Append(FormatField(banca.CheckDigitIBAN, 02));
                }

                sb.Append(FormattaDataToString(f.DataDocumento));

                //Solo per i clienti, valorizzo le annotazioni
                if (f.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    string valore = string.Empty;
                    if (f.Effetto)
                        valore = f.Annotazioni;

                    if (!string.IsNullOrEmpty(f.CodiceCig))
                        valore += " CIG:" + f.CodiceCig + " ";
                    if (!string.IsNullOrEmpty(f.CodiceCup))
                        valore += " CUP:" + f.CodiceCup;

                    sb.Append(FormatField(valore, 80));
                }
                else
                {
                    sb.Append(FormatField(string.Empty, 80));
                }

                sb.Append(Filler(11));

                // The full IBAN follows the same default-bank rule, in a 34-character field.
                if (f.IdBancaDefault != 0)
                    sb.Append(FormatField(f.IBAN, 34));
                else
                    sb.Append(FormatField(banca.Iban, 34));
                Filler(84);

                // WriteLine on the builder writes its text followed by the writer's line
                // terminator.
                sw.WriteLine(sb);
            }
        }

        /// <summary>
        /// Returns the export code of the record's payment type. When the authorisation module is
        /// licensed and a supplier scadenza is still to be authorised, the type's code for scadenze
        /// awaiting authorisation is used instead. The payment type is looked up on every call.
        /// </summary>
        private string GetTipologiaPagamento(ScadenzeDF scadenza)
        {
            //leggo il codice di uscita del tipo pagamento
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && scadenza.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare && scadenza.TipoAnagrafica == TipoAnagrafica.Fornitore)
                return AlbeTorCommon.GetTipologiaPagamento(this.AlbeTor, scadenza.IdTipologiaPagamento).TipoPagamentoScadenzaDaAutorizzare;
            else
                return AlbeTorCommon.GetTipologiaPagamento(this.AlbeTor, scadenza.IdTipologiaPagamento).TipoPagamentoDF;
        }

    }
}
