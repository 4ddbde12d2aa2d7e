/*
 * Handles the effetti kind of distinta, a batch of scadenze taken from COGScadenze. Reading loads
 * its scadenze into a grouped master set and a detailed slave set, linked by the shared
 * Ordinamento key: as paged data when only browsing, as temporary tables when editing. Checks
 * before saving query those temporary tables. They refuse mixing infragruppo and non-infragruppo
 * subjects, and duplicate client, due date and partita in a merged distinta. Saving writes the
 * distinta id onto COGScadenze from the slave table. Deleting removes any linked prima nota, frees
 * the scadenze and drops the presented effetti rows.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Distinte
{
    public class DistinteEffettiEngine : DistinteIncassiPagamentiEffettiEngine
    {
        protected PrimaNotaEngine mPrimaNotaEngine;
        protected PrimaNotaContabileEntity mPrimaNotaEntity;

        #region Costruttori
        protected DistinteEffettiEngine(string item) : base(item)
        { }

        protected DistinteEffettiEntity Entity => mBusinessEntity as DistinteEffettiEntity;
        #endregion

        #region Read
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            DataParameters dataParameters = new DataParameters();
            // Scadenze not in any distinta carry IdDistinta 0, because Update and
            // AggiornaRigheDettaglio reset them to 0. A new distinta therefore filters on -1, so
            // it starts with no rows instead of loading every free scadenza.
            if (Entity.IdDistinta == 0)
            {
                dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, -1));
            }
            else
            {
                dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, Entity.IdDistinta));
            }

            if (onlyBrowsing)
            {
                // Browsing reads through named queries. Editing builds temporary tables from the
                // SQL below, whose TableName is what the checks and AggiornaRigheDettaglio later
                // query.
                Entity.RigheScadenzeMS = CreatePagedData1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS", "ScadenzeEffettiRaggr", dataParameters, "ScadenzeEffettiDett", dataParameters, new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
            }
            else
            {
                Entity.RigheScadenzeMS = CreateTempTable1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS", GetSqlReadLetturaRaggruppate(),
                    dataParameters, GetSqlReadLetturaDettaglio(), dataParameters, new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
            }

            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            // Both counts run against the temporary tables and count only rows whose IdDistinta
            // equals the entity's.
            Entity.NumeroScadenzeDettagliate = GetNrScadenzeDettagliate();
            Entity.NumeroScadenzeRaggruppate = GetNrScadenzeRaggruppate();

            return mBusinessEntity;
        }
        protected override AbstractActiveCardEntity Read()
        {
            base.Read();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, -1));
            // A new distinta starts in state Nuova, with empty row sets from the -1 filter, the
            // base currency and no presentation type.
            Entity.StatoDistinta = TipologieDistinte.Nuova;
            Entity.RigheScadenzeMS = CreateTempTable1N<RigaScadenzaEffettiRaggruppata, RigaScadenzaEffettiDettagliata>("RigheScadenzeMS", GetSqlReadLetturaRaggruppate(),
                dataParameters, GetSqlReadLetturaDettaglio(), dataParameters, new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.TipoPresentazione = TipoAccreditoEffetti.Nessuno;
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return mBusinessEntity;
        }
        #endregion

        #region Update
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Runs only with the infragruppo module licensed, the setting on and at least one
            // grouped row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && Entity.Impostazioni.GestisciPrimeNoteInfragruppo && !Entity.RigheScadenzeMS.Master.IsEmpty)
            {
                int nrInfragruppo = GetNrRigheInfragruppo(true);
                int noInfragruppo = GetNrRigheInfragruppo(false);

                // Each count ignores deleted rows and rows with a zero SaldoVB. For example, 3
                // infragruppo rows and 2 other rows give the error, while 3 and 0 pass.
                if (nrInfragruppo != 0 && noInfragruppo != 0)
                {
                    messageList.Add(new MessageItem("Non è possibile inserire nella stessa distinta sia prime note a soggetti infragruppo che prime note a soggetti non infragruppo", -1, MessageType.Error));
                }
            }

            // Needs all of these: the company bank's portfolio account generates scadenze, the
            // distinta is merged (accorpata), and the slave table holds a duplicate.
            if (AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta).ContoPortafoglioGeneraScadenze && Entity.DistintaAccorpata && Entity.RigheScadenzeMS.Slave != null && CheckScadenzeStessoClienteDataPartita(Entity.RigheScadenzeMS.Slave.TableName))
            {
                messageList.Add(new MessageItem("In una distinta accorpata per una banca con conto portafoglio che genera scadenze non è possibile inserire scadenze per uno stesso cliente, con stessa data scadenza e stessa partita"));
            }
        }

        /// <summary>
        /// Groups the detail rows by subject, due date and partita, and sorts the group sizes in
        /// descending order, so TOP 1 returns the largest group. Two rows for the same client, date
        /// and partita give C = 2, so the result is true. An empty table returns no row, so the
        /// result is false.
        /// </summary>
        private bool CheckScadenzeStessoClienteDataPartita(string tmpTableName)
        {
            StringBuilder commandBuilder = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            commandBuilder.AppendFormat(@"SELECT TOP 1 COUNT(*) AS C FROM " + tmpTableName + @" T 
                                GROUP BY T.IdAnagrafica, T.DataScadenza, T.Partita 
                                ORDER BY C DESC");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, commandBuilder.ToString());

            return dt.Rows.Count > 0 && dt.Rows[0].GetField<int>("C") > 1;
        }

        /// <summary>
        /// The base save runs first. Added or modified distinte then only sync their scadenze,
        /// other non-deleted states stop there, and the rest of the method handles deletion.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            CardEntityState state = Entity.EntityState;
            if (state == CardEntityState.Added || state == CardEntityState.Modified)
            {
                AggiornaRigheDettaglio(db);
                return;
            }
            else if (state != CardEntityState.Deleted)
            {
                return;
            }

            // Only presented or accredited distinte have a prima nota to remove, and only when
            // IdPrimaNota is set.
            if (Entity.StatoDistinta == TipologieDistinte.Presentata || Entity.StatoDistinta == TipologieDistinte.Accreditata)
            {
                // Cancellazione Prime Note
                if (Entity.IdPrimaNota != 0)
                {
                    // The prima nota is removed through its own engine on the same db: read, mark
                    // deleted, check, then update. DaCancellazioneDistinta tells that engine the
                    // deletion comes from the distinta.
                    mPrimaNotaEngine = CreateEngine<PrimaNotaEngine>(ItemName.GetItemName(TipologiaDocumento.EffettoScontatoGiroContabileGestionale, TipoRegistro.Nessuno));
                    mPrimaNotaEntity = mPrimaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>(Entity.IdPrimaNota, false);
                    mPrimaNotaEntity.EntityState = CardEntityState.Deleted;
                    mPrimaNotaEntity.DaCancellazioneDistinta = true;
                    mPrimaNotaEngine.ExecuteCheckEntity();
                    mPrimaNotaEngine.ExecuteUpdate(db);
                }
            }

            // Aggiorno le scadenze
            StringBuilder commandBuilder = new StringBuilder();
            DataParameter dataParameter = new DataParameter("@@IdDistinta", DataType.Int, Entity.IdDistinta);
            // For an accredited distinta, deletes the insoluto closing rows recorded against this
            // distinta on openings now marked incassato. This must run before the reset below,
            // which clears the IdDistinta these rows are matched on.
            if (Entity.StatoDistinta == TipologieDistinte.Accreditata)
            {
                commandBuilder.Append("DELETE Chiu FROM COGScadenze Chiu ");
                commandBuilder.Append("INNER JOIN COGScadenze Ape ON Ape.IdScadenza = Chiu.LinkApertura AND Ape.NrRata = Chiu.RataApertura ");
                commandBuilder.AppendFormat("WHERE Ape.StatoEffetto = {0} ", (short)StatoEffetto.Incassato);
                commandBuilder.Append("AND Chiu.IdDistinta = @IdDistinta ");
                commandBuilder.Append("AND Chiu.IdDoc = @IdDistinta ");
                commandBuilder.AppendFormat("AND Chiu.StatoEffetto = {0}", (short)StatoEffetto.Insoluto);
                db.ExecuteCommand(commandBuilder.ToString(), dataParameter);
            }

            // Frees every scadenza of the distinta by setting IdDistinta and StatoEffetto back to
            // 0, so they can be picked again.
            commandBuilder.Clear();
            commandBuilder.Append("UPDATE COGScadenze ");
            commandBuilder.Append("SET IdDistinta = 0, StatoEffetto = 0 WHERE IdDistinta = @IdDistinta ");

            db.ExecuteCommand(commandBuilder.ToString(), dataParameter);

            // Elimino le righe di EffettiPresentati
            commandBuilder.Clear();
            commandBuilder.Append("DELETE COGEffettiPresentati WHERE IdDistinta = @IdDistinta ");

            db.ExecuteCommand(commandBuilder.ToString(), dataParameter);

        }

        /// <summary>
        /// Syncs COGScadenze with the edited slave table in two passes joined on IdScadenza and
        /// NrRata. Rows with TempTableColumnState 3 are released to IdDistinta 0. All other rows
        /// are assigned this distinta and their client bank, with a null bank written as 0.
        /// </summary>
        private void AggiornaRigheDettaglio(DataDB db)
        {
            StringBuilder commandBuilder = new StringBuilder();

            commandBuilder.Clear();
            commandBuilder.Append("UPDATE COGScadenze ");
            commandBuilder.Append("SET IdDistinta = 0 ");
            commandBuilder.Append("FROM COGScadenze ");
            commandBuilder.AppendFormat("INNER JOIN {0} ON COGScadenze.IdScadenza = {0}.IdScadenza AND CogScadenze.NrRata = {0}.NrRata ", Entity.RigheScadenzeMS.Slave.TableName);
            commandBuilder.AppendFormat("WHERE {0}.TempTableColumnState = 3", Entity.RigheScadenzeMS.Slave.TableName);
            db.ExecuteCommand(commandBuilder.ToString());
            commandBuilder.Clear();

            // Runs after the release pass, so a scadenza present in both passes ends up assigned.
            commandBuilder.Append("UPDATE COGScadenze ");
            commandBuilder.AppendFormat("SET IdDistinta = @idDistinta, IdBancaCliente = IsNull({0}.IdBancaCliente,0) ", Entity.RigheScadenzeMS.Slave.TableName);
            commandBuilder.Append("FROM COGScadenze ");
            commandBuilder.AppendFormat("INNER JOIN {0} ON COGScadenze.IdScadenza = {0}.IdScadenza AND CogScadenze.NrRata = {0}.NrRata ", Entity.RigheScadenzeMS.Slave.TableName);
            commandBuilder.AppendFormat("WHERE {0}.TempTableColumnState <> 3", Entity.RigheScadenzeMS.Slave.TableName);
            DataParameter dp = new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta);
            db.ExecuteCommand(commandBuilder.ToString(), dp);
        }
        #endregion

        #region SQL per la lettura delle righe
        /// <summary>
        /// Metodo di supporto, che restituisce la query SQL di lettura delle righe raggruppate
        /// </summary>
        private string GetSqlReadLetturaRaggruppate()
        {
            // Builds the master query, which creates a temporary table through
            // TempTablePlaceHolder. It has one row per subject, due date, effect state, client
            // bank, distinta and account, limited to rate rows with TipoRata 0.
            StringBuilder commandBuilder = new StringBuilder();
            // il campo Ordinamento, è quello usato per l'ordinamento nella VisualDetail delle righe delle scadenze
            // e serve anche per visualizzare righe dettaglio a raggruppamento attivo nella maschera delle distinte
            // NON MODIFICARE
            commandBuilder.Append("SELECT COGScadenze.IdAnagrafica, COGScadenze.DataScadenza, dbo.STDAnagrafiche.RagioneSociale, CogScadenze.StatoEffetto,   ");
            commandBuilder.Append("COGScadenze.IdBancaCliente, STDBancheClienti.Descrizione as DescrizioneBancaCliente, STDBancheClienti.Abi, STDBancheClienti.Cab, ");
            // The balance sums dare minus avere of the scadenze together with their closures. For
            // example, dare 1000 with closures avere 400 gives SaldoVB 600.
            commandBuilder.Append("((ISNULL(SUM(COGScadenze.ImportoDareVB), 0) + ISNULL(SUM(Chiusure.ImportoDareVB), 0)) - (ISNULL(Sum(COGScadenze.ImportoAvereVB), 0) + ISNULL(SUM(Chiusure.ImportoAvereVB), 0))) AS SaldoVB, ");
            commandBuilder.Append("COGScadenze.IdDistinta,  COGPrimeNoteRCont.CodConto, ");
            // The Ordinamento key joins the grouping fields with '|'. It must match the detail
            // query's key exactly, because the master-detail relation links on it.
            commandBuilder.Append("cast(COGScadenze.IdAnagrafica as varchar(10)) + '|' + cast(COGScadenze.DataScadenza  as varchar(10)) + '|' + ");
            commandBuilder.Append("cast(COGScadenze.StatoEffetto as varchar(10)) + '|' + cast(COGScadenze.IdBancaCliente as varchar(10)) + '|' + ");
            commandBuilder.Append("cast(COGScadenze.IdDistinta as varchar(10)) + '|' +  COGPrimeNoteRCont.CodConto AS Ordinamento, ");
            // The infragruppo flag comes from the supplier record when TipoAnagrafica is 2, and
            // from the client record otherwise.
            commandBuilder.Append("CASE COGScadenze.TipoAnagrafica WHEN 2 THEN STDAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as SoggettoInfragruppo ");
            commandBuilder.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            commandBuilder.Append("FROM COGScadenze ");
            commandBuilder.Append("INNER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The inner join keeps only scadenze that have a row in COGPrimeNoteRCont.
            commandBuilder.Append("INNER JOIN COGPrimeNoteRCont On COGScadenze.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            commandBuilder.Append("LEFT JOIN STDAnagraficaClienti ON COGScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            commandBuilder.Append("LEFT JOIN STDAnagraficaFornitori ON COGScadenze.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica  ");
            commandBuilder.Append("LEFT JOIN STDBancheClienti ON (COGScadenze.IdAnagrafica = STDBancheClienti.IdAnagrafica AND COGScadenze.IdBancaCliente = STDBancheClienti.IdBanca) ");
            // COGChiusureScadenze returns the closure amounts for each scadenza and rate. With
            // OUTER APPLY, scadenze without closures are still kept.
            commandBuilder.Append("OUTER APPLY  [dbo].[COGChiusureScadenze] (COGScadenze.IdScadenza , COGScadenze.NrRata, COGScadenze.IdDistinta, NULL, -1) Chiusure ");
            commandBuilder.Append("WHERE IdDistinta = @IdDistinta AND CogScadenze.TipoRata = 0 ");
            commandBuilder.Append("GROUP BY COGScadenze.IdAnagrafica, CogScadenze.DataScadenza, STDAnagrafiche.RagioneSociale, CogScadenze.StatoEffetto, ");
            commandBuilder.Append("COGScadenze.IdBancaCliente, STDBancheClienti.Descrizione, STDBancheClienti.Abi, STDBancheClienti.Cab, COGScadenze.IdDistinta, COGPrimeNoteRCont.CodConto, ");
            commandBuilder.Append("COGScadenze.TipoAnagrafica, STDAnagraficaFornitori.Infragruppo, STDAnagraficaClienti.Infragruppo ");
            commandBuilder.Append("ORDER BY COGScadenze.DataScadenza, STDAnagrafiche.RagioneSociale");

            return commandBuilder.ToString();
        }

        private string GetSqlReadLetturaDettaglio()
        {
            // Builds the detail query: one row per rate of the distinta, with its own balance
            // including closures, document, payment type and bank data. It carries the same
            // Ordinamento key as the master.
            StringBuilder commandBuilder = new StringBuilder();

            commandBuilder.Append("SELECT Ape.DataScadenza, Ape.Partita, Ape.IdScadenza, Ape.NrRata, ");
            commandBuilder.Append("((ISNULL(Ape.ImportoDareVB, 0) + ISNULL(Chiusure.ImportoDareVB, 0)) - (ISNULL(Ape.ImportoAvereVB, 0) + ISNULL(Chiusure.ImportoAvereVB, 0))) AS SaldoVB, ");
            commandBuilder.Append("Ape.NumeroDocumento, Ape.DataDoc, ");
            commandBuilder.Append("Ape.IdTipologiaPagamento, dbo.STDTipologiePagamento.Descrizione AS Pagamento, Ape.Annotazioni, STDBancheDitta.Descrizione AS BancaDitta, ");
            commandBuilder.Append("Ape.IdBancaCliente, STDBancheClienti.Descrizione as BancaCliente, STDBancheClienti.Abi, STDBancheClienti.Cab, Ape.IdAnagrafica, ape.IdDistinta, COGPrimeNoteRCont.CodConto, ");
            commandBuilder.Append("Ape.IdDoc, PN.TipoRegIva, ");
            commandBuilder.Append("cast(Ape.IdAnagrafica as varchar(10)) + '|' + cast(Ape.DataScadenza as varchar(10)) + '|' + ");
            commandBuilder.Append("cast(Ape.StatoEffetto as varchar(10)) + '|' + cast(Ape.IdBancaCliente as varchar(10)) + '|' + ");
            commandBuilder.Append("cast(Ape.IdDistinta as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto AS Ordinamento ");
            commandBuilder.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            commandBuilder.Append("FROM COGScadenze AS Ape ");
            commandBuilder.Append("INNER JOIN COGPrimeNoteRCont On Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
            commandBuilder.Append("LEFT OUTER JOIN STDTipologiePagamento ON Ape.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
            commandBuilder.Append("LEFT OUTER JOIN STDBancheDitta ON Ape.IdBancaDitta = STDBancheDitta.IdBanca ");
            commandBuilder.Append("LEFT OUTER JOIN STDBancheClienti ON (Ape.IdAnagrafica = STDBancheClienti.IdAnagrafica AND Ape.IdBancaCliente = STDBancheClienti.IdBanca) ");
            commandBuilder.Append("LEFT JOIN STDAnagrafiche ON Ape.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The header join supplies TipoRegIva when IdDoc points to a prima nota, and NULL
            // otherwise.
            commandBuilder.Append("LEFT OUTER JOIN COGPrimeNoteTeste AS PN ON Ape.IdDoc = PN.IdPrimaNota ");
            commandBuilder.Append("OUTER APPLY  [dbo].[COGChiusureScadenze] (Ape.IdScadenza , Ape.NrRata, Ape.IdDistinta, NULL, -1) Chiusure ");
            commandBuilder.Append("WHERE Ape.IdDistinta = @IdDistinta AND Ape.TipoRata = 0");

            return commandBuilder.ToString();
        }
        #endregion

        #region Metodi di supporto
        /// <summary>
        /// Casting to SMALLINT matches ExecuteScalar&lt;short&gt;.
        /// </summary>
        private short GetNrScadenzeDettagliate()
        {
            DataParameter dataParameter = new DataParameter("@IdDistinta", DataType.Int, Entity.IdDistinta);
            return DataDBFactory.DBCreate().ExecuteScalar<short>(string.Format("SELECT CAST(COUNT(*) AS SMALLINT) FROM {0} WHERE IdDistinta = @IdDistinta", Entity.RigheScadenzeMS.Slave.TableName), dataParameter);
        }
        private short GetNrScadenzeRaggruppate()
        {
            DataParameter dataParameter = new DataParameter("@IdDistinta", DataType.Int, Entity.IdDistinta);
            return DataDBFactory.DBCreate().ExecuteScalar<short>(string.Format("SELECT CAST(COUNT(*) AS SMALLINT) FROM {0} WHERE IdDistinta = @IdDistinta", Entity.RigheScadenzeMS.Master.TableName), dataParameter);
        }
        /// <summary>
        /// Counts non-deleted grouped rows with a non-zero balance whose infragruppo flag equals
        /// the argument. CheckUpdate calls it once with true and once with false.
        /// </summary>
        private int GetNrRigheInfragruppo(bool soloInfragruppo)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append("SELECT CAST(COUNT(*) AS SMALLINT) ");
            commandBuilder.AppendFormat("FROM {0} ", Entity.RigheScadenzeMS.Master.TableName);
            commandBuilder.Append("WHERE SoggettoInfragruppo = @infragruppo ");
            commandBuilder.AppendFormat("AND TempTableColumnState <> {0} AND SaldoVB <> 0", (short)TempTableColumnState.Deleted);
            DataParameter dataParameter = new DataParameter("@infragruppo", DataType.Boolean, soloInfragruppo);
            return db.ExecuteScalar<short>(commandBuilder.ToString(), dataParameter);
        }
        #endregion
    }
}
