/*
 * Drives the card for free bank transfers: it reads a new or saved header with its rows held in a
 * temp table, and on save writes the header and replaces the saved rows. When RegistraDefinitiva
 * is set, PrepareUpdate builds a prima nota through the prepare data layer and a payment distinta
 * through its own engine. CheckUpdate then runs both engines' checks, and Update saves the prima
 * nota first, copies its id, saves the distinta, copies its id, and only then runs the base update
 * of the header. The distinta's slave rows are inserted one per entry of
 * Entity.RigheScadenzeFornitori, and its master rows are summed from them in SQL. CheckUpdate and
 * Update use the engines that PrepareUpdate creates, so it must run before them in the same save.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
    public class BonificiLiberiEngine : ActiveCardEngineBase
    {
        /// <summary>
        /// Created only in PreparePrimaNotaContabile when RegistraDefinitiva is set; CheckUpdate
        /// and Update use it only under that same condition.
        /// </summary>
        protected PrimeNoteContabiliEngine mPrimaNotaContabileEngine;
        /// <summary>
        /// After the engine's ExecuteUpdate, its IdPrimaNota is copied into Entity.IdPNGenerata.
        /// </summary>
        protected PrimaNotaContabileEntity mPrimaNotaContabileEntity;
        /// <summary>
        /// Header filled by CreaTestaDistinta; its RigheScadenzeMS master and slave temp tables
        /// receive the rows built in SQL, and its IdDistinta is copied to Entity.IdDistintaGenerata
        /// after saving.
        /// </summary>
        protected DistinteIncassiPagamentiEntity mDistintaEntity;

        /// <summary>
        /// Created in PreparaDistintaPagamenti, so it holds a value only on saves with
        /// RegistraDefinitiva.
        /// </summary>
        private DistinteIncassiPagamentiEngine mDistintaEngine;

        private PrimaNotaContabileBonificiPrepare mPrimaNotaBonificiPrepare;
        /// <summary>
        /// Lazily created on first access through CreateDataLayer and then reused by every later
        /// call.
        /// </summary>
        private PrimaNotaContabileBonificiPrepare PrimaNotaBonificiPrepare
        {
            get
            {
                if (ReferenceEquals(mPrimaNotaBonificiPrepare, null))
                {
                    mPrimaNotaBonificiPrepare = CreateDataLayer<PrimaNotaContabileBonificiPrepare>("PrimaNotaContabileBonificiPrepare");
                }
                return mPrimaNotaBonificiPrepare;
            }
        }

        protected BonificiLiberiEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Returns null when the base entity is not a BonificiLiberiEntity, since it uses an "as"
        /// cast.
        /// </summary>
        protected BonificiLiberiEntity Entity
        {
            get { return mBusinessEntity as BonificiLiberiEntity; }
        }

        /// <summary>
        /// Sets up a new card: DataOperativa is set first because the exercise and the automatic
        /// number are both looked up from it.
        /// </summary>
        protected override AbstractActiveCardEntity Read()
        {
            base.Read();

            Entity.DataOperativa = UserContext.Current.DataApplicazione;
            Entity.SetEsercizioData(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataOperativa));

            Entity.Stato = StatoBonificiLiberi.DaAutorizzare;
            // Ends up empty when the DFPN property is invalid or has FixingSuRighe, and
            // ImpostaSezionaleDaProprieta then leaves Sezionale unchanged.
            Entity.CodProprieta = GetProprieta("DFPN");
            Entity.Causale = "GC";

            Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            Entity.SetParametriAziendaAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));

            // Runs after the company parameters are attached; the fallback to the property's
            // sezionale below applies only if the default left Sezionale blank.
            ImpostaDefaultDaParametri();

            if (string.IsNullOrWhiteSpace(Entity.Sezionale))
            {
                ImpostaSezionaleDaProprieta();
            }

            Entity.Totale = decimal.Zero;
            Entity.TotaleVB = decimal.Zero;

            Entity.Stato = StatoBonificiLiberi.DaAutorizzare;
            Entity.RigheScadenzeFornitori = new List<RigaScadenza>();

            Entity.ClasseAutorizzazione = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ClasseAutorizzazioneDefault;
            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AutorizzazioniDistintaPagamenti;

            //Numerazione automatica distinta di pagamento
            if (Entity.NumerazioneAutomatica && !string.IsNullOrWhiteSpace(Entity.ClasseNumerazionePagamenti))
            {
                // Used only when numbering is automatic and a class is set; if the numbering comes
                // back invalid, NumeroDistinta is left as it was.
                NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(
                    AlbeTor,
                    TipologiaDocumento.DistintaPagamenti,
                    Entity.DataOperativa,
                    TipoFamigliaDocumento.Contabile,
                    TipoRegistro.Nessuno,
                    Entity.ClasseNumerazionePagamenti);

                if (numerazione.IsValid)
                {
                    Entity.NumeroDistinta = numerazione.NumeroCompleto;
                }
            }

            // -1 is passed as an id that the read query is not expected to match, giving an empty
            // row table with the saved-row layout.
            DataParameters parameters = new DataParameters() { new DataParameter("IdBonifico", DataType.Int, -1) };

            Entity.RigheBonificiLiberi = CreateTempTable<RigaBonificiLiberi>("RigheBonificiLiberi", LeggiRigheBonificiLiberi(), parameters);

            return Entity;
        }

        /// <summary>
        /// Copies the four default values into the fields the card edits.
        /// </summary>
        private void ImpostaDefaultDaParametri()
        {
            Entity.ClasseNumerazionePagamenti = Entity.ClasseDefault;
            Entity.Contropartita = Entity.ContropartitaDefault;
            Entity.TipologiaPagamento = Entity.TipologiaPagamentoDefault;
            Entity.Sezionale = Entity.SezionaleDefault;
        }

        /// <summary>
        /// Reloads a saved card: exercise, company parameters and the exchange rate are recomputed
        /// from the stored Divisa, DataOperativa and Fixing, and the supplier due-date list starts
        /// empty.
        /// </summary>
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.SetEsercizioData(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataOperativa));
            Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            Entity.SetParametriAziendaAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor));
            Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, Entity.DataOperativa, Entity.Fixing));

            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AutorizzazioniDistintaPagamenti;

            DataParameters parameters = new DataParameters();
            Entity.RigheScadenzeFornitori = new List<RigaScadenza>();

            // An id of 0 is read with -1, the same way a new card loads its empty row table.
            if (Entity.IdBonifico == 0)
            {
                parameters.Add(new DataParameter("IdBonifico", DataType.Int, -1));
            }
            else
            {
                parameters.Add(new DataParameter("IdBonifico", DataType.Int, Entity.IdBonifico));
            }

            Entity.RigheBonificiLiberi = CreateTempTable<RigaBonificiLiberi>("RigheBonificiLiberi", LeggiRigheBonificiLiberi(), parameters);

            return Entity;
        }

        protected override void PrepareUpdate()
        {
            //Attivo il metodo dell'engine da cui eredito
            base.PrepareUpdate();

            // Se è un item nuovo prendo il contatore altriemnti riprendo l'id del documento
            if (Entity.EntityState == CardEntityState.Added)
            {
                // Only new cards draw a counter; saved cards keep their IdBonifico, which
                // AggiornaRigheBonifici then stamps on the rows.
                Entity.IdBonifico = GetNextCounter("COGBonificiLiberiTeste");
            }

            //Aggiorno la tabella delle righe temp del documento
            AggiornaRigheBonifici();

            // The prima nota is prepared before the distinta.
            if (Entity.RegistraDefinitiva)
            {
                //Preparo la prima nota contabile creando anche la testa
                PreparePrimaNotaContabile();

                //Preparo la distinta di pagamento (salvo dopo nella parte delle update)
                PreparaDistintaPagamenti();
            }
        }

        /// <summary>
        /// The missing amount or supplier test only adds a warning, not an error.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (Entity.RegistraDefinitiva)
            {
                if (VerificaPresenzaRigheSenzaImporto())
                {
                    messageList.Add(new MessageItem("Attenzione ci sono righe senza l'indicazione dell'importo o del Fornitore", -1, MessageType.Warning));
                }

                // Both engines exist here only because PrepareUpdate created them under the same
                // RegistraDefinitiva condition.
                messageList.Add(mPrimaNotaContabileEngine.ExecuteCheckEntity());
                messageList.Add(mDistintaEngine.ExecuteCheckEntity());
            }
        }

        /// <summary>
        /// On a definitive save the order matters: IdPNGenerata and IdDistintaGenerata are only
        /// known after their engines save, and both must be set before base.Update writes the
        /// header.
        /// </summary>
        protected override void Update(DataDB db)
        {
            if (Entity.RegistraDefinitiva)
            {
                mPrimaNotaContabileEngine.ExecuteUpdate();

                //Prima di salvare la distinta devo aggiorare il riferimento alla pn
                Entity.IdPNGenerata = mPrimaNotaContabileEntity.IdPrimaNota;

                // Aggiorno lo stato del documento
                AggiornaStato();

                //Aggiorno la distinta
                mDistintaEngine.ExecuteUpdate();

                //Prima di fare la update del documento prendo idDistinta
                Entity.IdDistintaGenerata = mDistintaEntity.IdDistinta;

                base.Update(db);
            }
            else
            {
                base.Update(db);
            }

            // The same parameters serve the delete and the insert; @Stato lets the insert skip
            // rows marked Deleted in the temp table.
            DataParameters deleteParameters = new DataParameters
            {
                new DataParameter("IdBonifico", DataType.String, Entity.IdBonifico),
                new DataParameter("Stato", DataType.Int, TempTableColumnState.Deleted)
            };

            // Rows are replaced as a whole: a deleted card only loses its saved rows, while a new
            // or unchanged card has its saved rows deleted and reinserted from the temp table;
            // other states leave the rows untouched.
            switch (Entity.EntityState)
            {
                case CardEntityState.Deleted:
                    db.ExecuteCommand(CancellaRigheBonifici(), deleteParameters);
                    break;

                case CardEntityState.Added:
                case CardEntityState.None:
                    db.ExecuteCommand(CancellaRigheBonifici(), deleteParameters);
                    db.ExecuteCommand(SalvaRigheBonifici(), deleteParameters);
                    break;
            }
        }

        /// <summary>
        /// Adds the state as its integer value and the two generated ids to the values saved for
        /// the header.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("Stato", (int) Entity.Stato);
            dataBag.Add("IdPNGenerata", Entity.IdPNGenerata);
            dataBag.Add("IdDistintaGenerata", Entity.IdDistintaGenerata);
        }

        /// <summary>
        /// Returns true if any temp row has no anagrafica or a zero amount in either currency; TOP
        /// 1 is enough because only presence matters. It reads through a new DataDB from the
        /// factory.
        /// </summary>
        private bool VerificaPresenzaRigheSenzaImporto()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 IdAnagrafica ");
            sb.AppendFormat("FROM {0} ", Entity.RigheBonificiTableName);
            sb.Append("WHERE IsNull(IdAnagrafica, 0) = 0 OR Importo = 0 OR ImportoVB = 0");

            DataDB db = DataDBFactory.DBCreate();
            DataTable RigheBonifici = new DataTable();
            db.ExecuteRead(
                RigheBonifici,
                sb.ToString());
            return (RigheBonifici.Rows.Count != 0);
        }
        
        private void AggiornaRigheSlaveDistinta(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            //Preparo query aggiornamento IdScadenza su righe slave
            sb.AppendFormat(
            @"UPDATE  S
                               SET S.IdScadenza = R.IdScadenza
                               FROM {0} S 
                               LEFT JOIN COGPrimeNoteRCont R ON S.CodConto = R.CodConto AND S.IdAnagrafica = R.IdCliFor
                               WHERE R.idPRimaNota = @idPrimaNota ",
            mDistintaEntity.RigheScadenzeMS.Slave.TableName);

            db.ExecuteCommand(sb.ToString(), new DataParameter("@idPrimaNota", DataType.Int, Entity.IdPNGenerata));
        }

        /// <summary>
        /// First stamps every temp row with the current IdBonifico, which new cards need because
        /// their rows were loaded before the counter existed. Then rows with IdRiga 0 get numbers
        /// that continue after the highest nonzero IdRiga for that transfer: with saved rows 1, 2
        /// and 5 and two new rows, the new rows get 6 and 7. ROW_NUMBER orders by IdBonifico, which
        /// is equal on every row, so the order among new rows is not fixed.
        /// </summary>
        private void AggiornaRigheBonifici()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdBonifico", DataType.Int, Entity.IdBonifico));


            string Query = string.Format("UPDATE {0} SET IdBonifico = @IdBonifico ",Entity.RigheBonificiTableName);  
            db.ExecuteCommand(Query, parameters);

            StringBuilder aggRiga = new StringBuilder();
            aggRiga.Append(@"WITH Rinumerazione( IdColumn,IdRiga) AS (SELECT Idcolumn,ROW_NUMBER() OVER (PARTITION BY IdBonifico ORDER BY IdBonifico)");
            aggRiga.AppendFormat(" FROM {0} WHERE IdRiga =0 )", Entity.RigheBonificiTableName);
            aggRiga.AppendFormat(" UPDATE T SET T.idriga =  R.idriga +  ISNULL((SELECT MAX(IDRIGA) FROM {0} RN WHERE RN.IdBonifico = T.IdBonifico AND RN.IDRIGA <> 0),0)", Entity.RigheBonificiTableName);
            aggRiga.AppendFormat(" FROM {0} T ", Entity.RigheBonificiTableName);
            aggRiga.Append(" INNER JOIN Rinumerazione R On R.Idcolumn = T.Idcolumn");

            db.ExecuteCommand(aggRiga.ToString());
        }

        private string SalvaRigheBonifici()
        {
            StringBuilder sqlBuilder = new StringBuilder();

            sqlBuilder.AppendFormat(
            @"INSERT INTO COGBonificiLiberiRighe (IdBonifico, IdRiga, IdAnagrafica, Importo, ImportoVB, IdBancaFornitore, ContoAnalitico, CentroDICOsto, SottocentroDiCosto, Commento) 
                                SELECT  IdBonifico, IdRiga, IdAnagrafica, Importo, ImportoVB, IdBancaFornitore, ContoAnalitico, CentroDiCosto, SottocentroDiCosto, Commento
                                FROM {0} R
                                WHERE IdBonifico = @IdBonifico AND R.TempTableColumnState <> @Stato ", Entity.RigheBonificiTableName);

            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Removes every saved row of the transfer, leaving SalvaRigheBonifici to write the current
        /// set.
        /// </summary>
        private string CancellaRigheBonifici()
        {
            StringBuilder sqlBuilder = new StringBuilder();

            sqlBuilder.Append(@"DELETE FROM COGBonificiLiberiRighe WHERE IdBonifico = @IdBonifico ");

            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Builds the SELECT INTO for the temp table, adding the supplier name and the supplier
        /// bank description; the bank join matches both the bank id and the anagrafica, and LEFT
        /// JOINs keep rows whose supplier or bank is missing.
        /// </summary>
        private string LeggiRigheBonificiLiberi()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(
            @"SELECT COGBonificiLiberiRighe.*, RagioneSociale, STDBancheFornitoriDefault.Descrizione 
                               INTO {0} 
                               FROM COGBonificiLiberiRighe 
                               LEFT JOIN STDAnagrafiche ON COGBonificiLiberiRighe.IdAnagrafica = STDAnagrafiche.IdAnagrafica 
                               LEFT JOIN STDBancheFornitoriDefault ON COGBonificiLiberiRighe.IdBancaFornitore = STDBancheFornitoriDefault.IdBanca and STDBancheFornitoriDefault.IdAnagrafica = COGBonificiLiberiRighe.IdAnagrafica
                               WHERE IdBonifico = @IdBonifico", TempTablePlaceHolder);

            return sb.ToString();
        }

        /// <summary>
        /// Reads a new distinta entity, fills its header, writes its rows straight into its temp
        /// tables with SQL, and then refreshes both master and slave.
        /// </summary>
        private void PreparaDistintaPagamenti()
        {
            mDistintaEngine = CreateEngine<DistinteIncassiPagamentiEngine>("GestionePagamenti");
            mDistintaEntity = mDistintaEngine.ExecuteRead() as DistinteIncassiPagamentiEntity;
            CreaTestaDistinta();
            CompletaInformazioniDistinta();

            mDistintaEngine.Refresh((TempTable1N)mDistintaEntity.RigheScadenzeMS, RefreshOptions.MasterAndSlave);
        }

        /// <summary>
        /// Slave rows go in first because the master rows are summed from the slave table; ordering
        /// numbers are set once both tables are filled.
        /// </summary>
        private void CompletaInformazioniDistinta()
        {
            DataDB db = DataDBFactory.DBCreate();
            foreach (RigaScadenza riga in Entity.RigheScadenzeFornitori)
            {
                AggiungiRigheSlave(riga, db);
            }

            AggiungiRigheMaster(db);
            SistemaCampoOrdinamentoMaster(db);
            SistemaCampoOrdinamentoSlave(db);
        }
        
        /// <summary>
        /// Inserts one slave row for a due date, taking the payment type and the company bank from
        /// this card's header. ImportoChiusura, ImportoIncassatoPagato and SaldoNetto all receive
        /// the avere amount.
        /// </summary>
        private void AggiungiRigheSlave(RigaScadenza riga, DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, riga.IdAnagrafica));
            parameters.Add(new DataParameter("@tipoAnagrafica", DataType.Int, riga.TipoAnagrafica));
            parameters.Add(new DataParameter("@importoDare", DataType.Decimal, riga.ImportoDare));
            parameters.Add(new DataParameter("@importoDareVB", DataType.Decimal, riga.ImportoDareVB));
            parameters.Add(new DataParameter("@importoAvere", DataType.Decimal, riga.ImportoAvere));
            parameters.Add(new DataParameter("@importoAvereVB", DataType.Decimal, riga.ImportoAvereVB));
            parameters.Add(new DataParameter("@dataScadenza", DataType.Date, riga.DataScadenza));
            parameters.Add(new DataParameter("@partita", DataType.String, riga.Partita));
            parameters.Add(new DataParameter("@numeroDocumento", DataType.String, riga.NumeroDocumento));
            parameters.Add(new DataParameter("@dataDocumento", DataType.Date, riga.DataDocumento));
            parameters.Add(new DataParameter("@idScadenza", DataType.Int, riga.IdScadenza));
            parameters.Add(new DataParameter("@nrRata", DataType.Int, riga.NumeroRata));
            parameters.Add(new DataParameter("@idTipologiaPagamento", DataType.Int, Entity.TipologiaPagamento));
            parameters.Add(new DataParameter("@idBancaDitta", DataType.Int, Entity.IdBancaDitta));
            parameters.Add(new DataParameter("@idBancaCF", DataType.Int, riga.BancaCliente));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, riga.TipoDocumento));
            parameters.Add(new DataParameter("@divisa", DataType.String, riga.Divisa));
            parameters.Add(new DataParameter("@conto", DataType.String, riga.CodiceContoRigaContabile));
            parameters.Add(new DataParameter("@tipoDocOriginale", DataType.Int, riga.TipoDocumentoOriginale));
            parameters.Add(new DataParameter("@statoAutorizzazioneScadenze", DataType.Int, riga.StatoAutorizzScad));

            string sqlQuery = string.Format(
                @"INSERT INTO {0} (IdAnagrafica, TipoAnagrafica,  ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, ImportoChiusura, ImportoIncassatoPagato, SaldoNetto, DataScadenza, Partita, 
                                            NumeroDocumento, DataDoc, IdScadenza, NrRata, IdTipologiaPagamento, BancaDitta, IdBancaCliente, TipoDocumento, CodDivisa, CodConto, TipoDocOriginale, StatoAutorizzScad )
                                            VALUES (@idAnagrafica, @tipoAnagrafica, @importoAvere, @importoDare, @importoAvereVB, @importoDareVB, @importoAvere, @importoAvere, @importoAvere, @dataScadenza, @partita, 
                                            @numeroDocumento, @dataDocumento, @idScadenza, @nrRata, @idTipologiaPagamento, @idBancaDitta, @idBancaCF, @tipoDocumento, @divisa,
                                            @Conto, @tipoDocOriginale, @statoAutorizzazioneScadenze)", mDistintaEntity.RigheScadenzeMS.Slave.TableName);
            db.ExecuteCommand(sqlQuery, parameters);
        }

        /// <summary>
        /// Inserts one master row per distinct IdAnagrafica, CodConto, CodDivisa, StatoAutorizzScad
        /// and Infragruppo, summing the amounts of its slave rows: two slave rows for the same
        /// supplier, account, currency and state with avere 100 and 50 give one master row with
        /// 150. Infragruppo comes from a LEFT JOIN and is null for suppliers without a supplier
        /// record.
        /// </summary>
        private void AggiungiRigheMaster(DataDB db)
        {
            string sqlQuery = string.Format(
                @"INSERT INTO {0} (IdAnagrafica, ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, Arrotondamento, ArrotondamentoVB, ImportoChiusura, ImportoIncassatoPagato,
                                            SaldoNetto, CodConto,  CodDivisa, StatoAutorizzScad, SoggettoInfragruppo) 
                                            SELECT T.IdAnagrafica, SUM(ImportoDare) as ImportoDare, SUM(ImportoAvere) as ImportoAvere, SUM(ImportoDareVB) as ImportoDareVB, SUM(ImportoAvereVB) as ImportoAvereVB, 
                                            SUM(Arrotondamento) as Arrotondamento, SUM(ArrotondamentoVB) as ArrotondamentoVB, Sum(ImportoChiusura) as ImportoChiusura, Sum(ImportoIncassatoPagato) as ImportoIncassatoPagato,
                                            Sum(SaldoNetto) as SaldoNetto, T.CodConto,  CodDivisa, StatoAutorizzScad, STDAnagraficaFornitori.Infragruppo
                                            FROM {1} T
                                            LEFT JOIN StdAnagraficaFornitori ON STDAnagraficaFornitori.IdAnagrafica = T.IdAnagrafica
                                            GROUP BY T.IdAnagrafica, T.CodConto, T.CodDivisa, T.StatoAutorizzScad, STDAnagraficaFornitori.Infragruppo",
                mDistintaEntity.RigheScadenzeMS.Master.TableName, mDistintaEntity.RigheScadenzeMS.Slave.TableName);
            db.ExecuteCommand(sqlQuery);
        }

        /// <summary>
        /// DENSE_RANK gives rows that share all five keys the same Ordinamento with no gaps, so
        /// keys A, A, B give 1, 1, 2. The leading semicolon ends any previous statement, as T-SQL
        /// requires before WITH.
        /// </summary>
        private void SistemaCampoOrdinamentoSlave(DataDB db)
        {
            StringBuilder sqlBuilder = new StringBuilder("");

            sqlBuilder.Clear();
            sqlBuilder.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sqlBuilder.Append("AS (SELECT R.IdColumn, Ordinamento = ");
            sqlBuilder.Append("Cast(DENSE_RANK() OVER (ORDER BY R.IdAnagrafica, R.CodConto, R.CodDivisa, R.StatoAutorizzScad, R.TipoScadenzaContabilizzata) as int) ");
            sqlBuilder.AppendFormat("FROM  {0} AS R )", mDistintaEntity.RigheScadenzeMS.Slave.TableName);

            sqlBuilder.AppendFormat("UPDATE {0} ", mDistintaEntity.RigheScadenzeMS.Slave.TableName);
            sqlBuilder.Append("SET Ordinamento = O.Ordinamento ");
            sqlBuilder.AppendFormat("FROM {0} R ", mDistintaEntity.RigheScadenzeMS.Slave.TableName);
            sqlBuilder.Append("INNER JOIN Ordinamento O ON R.IdColumn = O.IdColumn");

            db.ExecuteCommand(sqlBuilder.ToString());
        }

        /// <summary>
        /// Uses the same key list as the slave ordering.
        /// </summary>
        private void SistemaCampoOrdinamentoMaster(DataDB db)
        {
            StringBuilder sqlBuilder = new StringBuilder("");

            sqlBuilder.Clear();
            sqlBuilder.Append(";WITH Ordinamento(IdColumn, Ordinamento) ");
            sqlBuilder.Append("AS (SELECT T.IdColumn, Ordinamento = ");
            sqlBuilder.Append("Cast(DENSE_RANK() OVER (ORDER BY T.IdAnagrafica, T.CodConto, T.CodDivisa, T.StatoAutorizzScad, T.TipoScadenzaContabilizzata) as int) ");
            sqlBuilder.AppendFormat("FROM  {0} AS T )", mDistintaEntity.RigheScadenzeMS.Master.TableName);

            sqlBuilder.AppendFormat("UPDATE {0} ", mDistintaEntity.RigheScadenzeMS.Master.TableName);
            sqlBuilder.Append("SET Ordinamento = O.Ordinamento ");
            sqlBuilder.AppendFormat("FROM {0} T ", mDistintaEntity.RigheScadenzeMS.Master.TableName);
            sqlBuilder.Append("INNER JOIN Ordinamento O ON T.IdColumn = O.IdColumn");

            db.ExecuteCommand(sqlBuilder.ToString());
        }

        /// <summary>
        /// Marks the distinta as added and copies date, bank, currency, class, number, fixing and
        /// totals from this card. Rate takes the same totals, no cash account is used, and the
        /// authorization state is Nessuno when no authorization class is set, otherwise
        /// DaAutorizzare.
        /// </summary>
        private void CreaTestaDistinta()
        {
            mDistintaEntity.State = EntityState.Added;
            mDistintaEntity.DataDistinta = Entity.DataOperativa;
            mDistintaEntity.BancaDitta = Entity.IdBancaDitta;
            mDistintaEntity.Divisa = Entity.Divisa;
            mDistintaEntity.Classe = Entity.ClasseNumerazionePagamenti;
            mDistintaEntity.NumeroDistinta = Entity.NumeroDistinta;


            mDistintaEntity.Fixing = Entity.Fixing;
            mDistintaEntity.DataFixing = Entity.DataOperativa;
            mDistintaEntity.SetCambio(Entity.CambioEDI);

            mDistintaEntity.Totale = Entity.Totale;
            mDistintaEntity.TotaleVB = Entity.TotaleVB;

            mDistintaEntity.Rate = Entity.Totale;
            mDistintaEntity.RateVB = Entity.TotaleVB;

            mDistintaEntity.UsaContoCassa = false;
            mDistintaEntity.ContoCassa = string.Empty;
            mDistintaEntity.WarningOff = Entity.WarningOff;

            mDistintaEntity.ClasseAutorizzazione = Entity.ClasseAutorizzazione;
            mDistintaEntity.StatoAutorizzazione = string.IsNullOrEmpty(Entity.ClasseAutorizzazione) ? StatoAutorizzazioneScadenze.Nessuno : StatoAutorizzazioneScadenze.DaAutorizzare;
        }

        /// <summary>
        /// Reads a fresh prima nota entity and has the prepare data layer fill it from this card.
        /// </summary>
        private void PreparePrimaNotaContabile()
        {
            mPrimaNotaContabileEngine = CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
            mPrimaNotaContabileEntity = mPrimaNotaContabileEngine.ExecuteRead<PrimaNotaContabileEntity>();

            PrimaNotaBonificiPrepare.FillPrimaNota(Entity, mPrimaNotaContabileEntity);
        }

        private void AgganciaScadenzeaDistinta()
        {
            string query = string.Empty;
            DataDB db = DataDBFactory.DBCreate();
            query = string.Format(
            @"UPDATE COGScadenze 
                    SET IdDistinta = @IdDistinta 
                    FROM COGScadenze    
                    INNER JOIN {0} T 
                    ON COGScadenze.LinkApertura = T.IdScadenza AND CogScadenze.RataApertura = T.NrRata ",
            mDistintaEntity.RigheScadenzeMS.Slave.TableName);
            db.ExecuteCommand(query, new DataParameter("@IdDistinta", DataType.Int, mDistintaEntity.IdDistinta));
        }

        /// <summary>
        /// Moves the card to DefinitivoNonTrasmesso only on a definitive save.
        /// </summary>
        private void AggiornaStato()
        {
            if (Entity.RegistraDefinitiva)
            {
                Entity.Stato = StatoBonificiLiberi.DefinitivoNonTrasmesso;
            }
        }

        /// <summary>
        /// Takes the property's SezionaleContabileDefinitivo only when CodProprieta is not blank
        /// and the property is valid; otherwise Sezionale is unchanged.
        /// </summary>
        private void ImpostaSezionaleDaProprieta()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CodProprieta))
            {
                ProprietaDocumentoContabile proprieta = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.CodProprieta);
                if (proprieta.IsValid)
                {
                    Entity.Sezionale = proprieta.SezionaleContabileDefinitivo;
                }
            }
        }

        /// <summary>
        /// Returns the code unchanged only if the property is valid and does not have
        /// FixingSuRighe; otherwise it returns an empty string.
        /// </summary>
        private string GetProprieta(string proprieta)
        {
            ProprietaDocumentoContabile entity = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, proprieta);
            if (entity.IsValid && !entity.FixingSuRighe)
            {
                return proprieta;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
