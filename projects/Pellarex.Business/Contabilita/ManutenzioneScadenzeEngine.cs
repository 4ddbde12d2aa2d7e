/*
 * Drives a screen that maintains due installments in COGScadenze in two modes, chosen by
 * Entity.TipoOperazione: installment maintenance (ManutenzioneRate), and compensation, where
 * closing installments are linked to opening ones. Refresh loads rows into a temp table held in
 * Entity.Scadenze. Maintenance mode does this through the COGManutenzioneScadenze stored
 * procedure. Compensation mode extracts the openings, appends their linked closings and builds a
 * sorted copy. Save writes that temp table back to COGScadenze according to each row's
 * TempTableColumnState; in compensation mode a consistency check runs first and can stop the save.
 * Save and SvincolaScadenze take the table name from Entity.Scadenze, which in this code is set
 * only by the Refresh paths.
 */
namespace Pellarex.Contabilita
{
    using System.Linq;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Scadenziario;

    /// <summary>
    /// Overrides Read, Action and OnSelectAll of ActionViewEngineBase; every private helper below
    /// is reached only through Action.
    /// </summary>
    public class ManutenzioneScadenzeEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected, so instances come only through derived types; itemName goes unchanged to the
        /// base.
        /// </summary>
        protected ManutenzioneScadenzeEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the base mEntity; the cast throws InvalidCastException if the base holds a
        /// different entity type.
        /// </summary>
        protected ManutenzioneScadenzeEntity Entity
        {
            get { return (ManutenzioneScadenzeEntity)this.mEntity; }
        }

        /// <summary>
        /// Lets the base load the entity, then zeroes the selection counter and copies the company
        /// settings for date-validity handling and provisional entries onto it.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.CountSelezione = 0;

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.ConsideraDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            Entity.ConsideraProvvisorie = parametriAzienda.ConsideraProvvisorie;

            return Entity;
        }

        /// <summary>
        /// Dispatches on the action name; an unrecognised name returns an empty ResultEntity with
        /// no database work.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    // Any TipoOperazione other than ManutenzioneRate is handled as compensation.
                    if (Entity.TipoOperazione == Enum.TipoOperazioneManutenzioneScadenze.ManutenzioneRate) 
                        LeggiScadenzeManutenzione();
                    else
                        LeggiScadenzeCompensazione();
                    // Returns the grid data and the name of the second temp table; the
                    // compensation path does not assign TableNameScadenzeNuove, so it keeps its
                    // previous value.
                    result.Data.Add(Entity.Scadenze);
                    result.Data.Add("TableNameScadenzeNuove", Entity.TableNameScadenzeNuove);
                    break;

                case "Save":
                    if (Entity.TipoOperazione == Enum.TipoOperazioneManutenzioneScadenze.ManutenzioneRate)
                        SalvaEsitoManutenzione();
                    else
                    {
                        // A message from CheckCongruenzaRate stops the save: nothing reaches
                        // COGScadenze, and the messages travel back in result.
                        if (CheckCongruenzaRate(result).HasMessages) break;
                        SalvaEsitoCompensazione();
                    }
                    break;

                case "SvincolaScadenze" :
                    SvincolaScadenze();
                    result.Data.Add(Entity.Scadenze);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Persists compensation links, then splits the openings that the new closings settle. The
        /// first command copies DataScadenza, TipoRata and the LinkApertura/RataApertura link from
        /// every Modified temp row into COGScadenze. The second reads those closings back, each
        /// paired with its opening row from the temp table whose payment type has Effetto = 1. Each
        /// pair is passed to SplittaRata.
        /// </summary>
        private void SalvaEsitoCompensazione()
        {
            StringBuilder sql = new StringBuilder();

            DataParameters pars = new DataParameters();
            // Only rows marked Modified are written in this mode; Added and Deleted rows are not
            // touched here.
            pars.Add(new DataParameter("ColumnState", DataType.Int, TempTableColumnState.Modified));

            sql.AppendFormat(@"UPDATE S 
                            SET DataScadenza = {0}.DataScadenza, TipoRata = {0}.TipoRata, LinkApertura = {0}.LinkApertura, RataApertura = {0}.RataApertura
                            FROM COGScadenze S
                            INNER JOIN {0} ON S.IdScadenza = {0}.IdScadenza AND S.NrRata = {0}.NrRata
                            WHERE {0}.TempTableColumnState = @ColumnState", Entity.Scadenze.TableName);

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString(), pars);

            sql.Clear();

            // C is the closing row and A is the opening it points to through LinkApertura. The
            // closing's ImportoAvere is exposed as Importochiusura and the opening's ImportoDare
            // as Saldochiusura, in both VB and plain form. A is matched on IdScadenza alone with
            // TipoRata 0.
            sql.AppendFormat(@"SELECT S.*, 
                                C.importoavereVB as Importochiusuravb, 
                                A.ImportodareVB as Saldochiusuravb, 
                                C.importoavere as Importochiusura, 
                                A.Importodare as Saldochiusura
                                FROM {0} C
                                INNER JOIN {0} A on A.idscadenza = c.linkapertura
                                INNER JOIN  COGScadenze S ON S.IdScadenza = C.IdScadenza AND S.NrRata = C.NrRata
                                INNER JOIN STDTipologiePagamento P ON P.IdTipologiaPagamento = A.IdTipologiaPagamento
                                and C.TempTableColumnState = @ColumnState and A.tiporata = 0 AND P.Effetto = 1 ", Entity.Scadenze.TableName);

            // Reuses pars, so the same Modified state filters this read.
            var result = db.ExecuteRead<System.Collections.Generic.List<RigaScadenza>>(sql.ToString(), pars);

            if (result.Count > 0)
            {
                ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                // curIdScadenza remembers the last opening seen, and curNrRata holds the
                // installment number handed to SplittaRata for the current closing.
                short curNrRata = 0;
                int curIdScadenza = 0;

                var scadenziario = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

                // Ordering by LinkApertura keeps all closings of one opening consecutive, which
                // the counter below depends on.
                foreach (RigaScadenza item in result.OrderBy(a => a.LinkApertura))
                {
                    var righeGenerate = new System.Collections.Generic.List<RigaScadenza>();

                    // Example: GetCountScadenzeApertura returns 3 for opening 500, which has two
                    // closings; the first closing gets 3, the second gets 4 via the else branch,
                    // and the next opening restarts from its own count.
                    if (curIdScadenza != item.LinkApertura)
                    {
                        curNrRata = scadenziario.GetCountScadenzeApertura(item.LinkApertura);
                        curIdScadenza = item.LinkApertura;
                    }
                    else
                    {
                        curNrRata++;
                    }

                    // SplittaRata fills righeGenerate using the same DataDB; those rows are then
                    // saved with the column layout of COGScadenze.
                    scadenziario.SplittaRata(db, parametri, item, righeGenerate, curNrRata);
                    item.State = EntityState.Modified;

                    // righeGenerate is created anew for each item, so each ExecuteUpdate writes
                    // only the rows generated for that item.
                    db.ExecuteUpdate(righeGenerate, "SELECT * FROM COGScadenze");
                }
            }
        }

        /// <summary>
        /// Sets TipoRata, LinkApertura and RataApertura back to 0 on every selected grid row; 0 is
        /// the TipoRata that ApplicaFiltri selects as an opening. Only the temp table changes, not
        /// COGScadenze, and Entity.Scadenze is then refreshed so the client sees the result.
        /// </summary>
        private void SvincolaScadenze()
        {
            StringBuilder sql = new StringBuilder();

            sql.AppendFormat(@"UPDATE {0} 
                            SET TipoRata = 0, LinkApertura = 0, RataApertura = 0
                            FROM {0}
                            WHERE {0}.IsSelected = 1", Entity.Scadenze.TableName);

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString());

            Refresh(Entity.Scadenze);
        }

        /// <summary>
        /// Reports how many rows a select-all covers. On select it counts every row of the paged
        /// table with COUNT(*), covering the whole temp table rather than just the visible page. On
        /// deselect it returns 0.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, Pellarex.EstroAF.Core.IPagedData pagedData1N)
        {
            base.OnSelectAll(selected, pagedData1N);

            int recordSelezionati = 0;

            if (selected)
            {
                DataDB db = DataDBFactory.DBCreate();

                StringBuilder sql = new StringBuilder();

                sql.AppendFormat("SELECT COUNT(*) FROM {0}", pagedData1N.TableName);

                // The count query has no parameters, hence the null set.
                recordSelezionati = db.ExecuteScalar<int>(sql.ToString(), (DataParameters)null);
            }

            ResultEntity result = new ResultEntity();
            result.Data.Add("CountSelezione", recordSelezionati);

            return result;
        }

        /// <summary>
        /// Checks each row flagged RigaModificata = 1 against the other installments of the same
        /// IdScadenza in the temp table. The TipoRata searched for is 1 when the row is Apertura
        /// and 0 otherwise. Example: IdScadenza 100, NrRata 2, Apertura, where NrRata 3 of 100 has
        /// TipoRata 1, produces a message. The first hit returns at once, so at most one message is
        /// added. It fills and returns the caller's result.
        /// </summary>
        private ResultEntity CheckCongruenzaRate(ResultEntity result)
        {
            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sql.AppendFormat("Select IdScadenza, NrRata, TipoRata from {0} WHERE RigaModificata = 1", Entity.Scadenze.TableName);

            // Only rows edited in the grid (RigaModificata = 1) are checked; with none, result
            // comes back without messages.
            var righe = db.ExecuteRead<System.Collections.Generic.List<RigaTemporaneoScadenzeManutenzione>>(sql.ToString());
            sql.Clear();

            foreach (var riga in righe)
            {
                // A fresh parameter set per row; NumeroRata is bound as the NrRata to exclude, so
                // the row never matches itself.
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@idScadenzaSel", DataType.Int, riga.IdScadenza));
                pars.Add(new DataParameter("@NrRataSel", DataType.Int, riga.NumeroRata));
                pars.Add(new DataParameter("@TipoRata", DataType.Int, riga.TipoRata == Enum.TipoRata.Apertura ? 1 : 0));


                sql.Clear();
                sql.AppendFormat("SELECT DataScadenza FROM {0} WHERE IdScadenza = @idScadenzaSel AND TipoRata = @TipoRata AND NrRata <> @nrRataSel", Entity.Scadenze.TableName);

                var verifica = db.ExecuteRead<System.Collections.Generic.List<RigaTemporaneoScadenzeManutenzione>>(sql.ToString(), pars);

                if (verifica.Count > 0)
                {
                    if (riga.TipoRata == Enum.TipoRata.Apertura)
                        result.MessageList.Add(new MessageItem("Attenzione! Si sta selezionando come chiusura una partita che ha altre rate di tipo chiusura. Situazione incongruente.", (int)Enum.ExceptionSeverity.Information, MessageType.Info));
                    else
                        result.MessageList.Add(new MessageItem("Attenzione! Si sta selezionando come chiusura una partita che ha altre rate di tipo apertura. Situazione incongruente.", (int)Enum.ExceptionSeverity.Information, MessageType.Info));

                    // Stops at the first incongruent row; later rows are not examined.
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies the grid edits in a fixed order. Deletes run first, so a new row reusing the
        /// IdScadenza/NrRata of a removed one finds no existing row when inserted. Inserts follow,
        /// then updates. The two flag updates run last and mark the documents and journal entries
        /// involved.
        /// </summary>
        private void SalvaEsitoManutenzione()
        {
            EliminaRate();
            SalvaRateNuove();
            SalvaRateModificate();
            AlzaFlagScadenzeManuali();
            AlzaFlagScadenzeModificate();
        }

        /// <summary>
        /// Inserts every Added temp row into COGScadenze, copying keys, dates, amounts, document
        /// and counterpart data; the temp column Divisa feeds CodDivisa.
        /// </summary>
        private void SalvaRateNuove()
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("ColumnState", DataType.Int, TempTableColumnState.Added));

            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sql.AppendFormat(@"INSERT INTO COGScadenze (IdScadenza, NrRata, DataScadenza, StatoEffetto, IdTipologiaPagamento, IdBancaDitta, IdBancaCliente, NumeroDocumento, Partita,
                                ImportoDare,  ImportoDareVB, ImportoAvere, ImportoAvereVB, CodDivisa, DataDoc, IdDoc, TipoDocumento, Annotazioni, IdAnagrafica, TipoAnagrafica, StatoAutorizzScad)
                                SELECT {0}.IDScadenza, {0}.NrRata, {0}.DataScadenza, {0}.StatoEffetto, {0}.IdTipologiaPagamento, {0}.IdBancaDitta, {0}.IdBancaCliente, {0}.NumeroDocumento, {0}.Partita,
                                    {0}.ImportoDare,  {0}.ImportoDareVB, {0}.ImportoAvere, {0}.ImportoAvereVB, {0}.Divisa, {0}.DataDoc, {0}.IdDoc, {0}.TipoDocumento, {0}.Annotazioni,
                                    {0}.IdAnagrafica, {0}.TipoAnagrafica, {0}.StatoAutorizzScad
                                FROM {0} 
                                WHERE {0}.TempTableColumnState = @ColumnState", Entity.Scadenze.TableName);
            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Writes Modified temp rows back in two statements. The first covers rows whose stored
        /// ImportoDareVB is non-zero and sets the dare amounts; the second does the same for
        /// ImportoAvereVB and the avere amounts. Both statements also copy date, payment, bank,
        /// notes and authorisation fields.
        /// </summary>
        private void SalvaRateModificate()
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("ColumnState", DataType.Int, TempTableColumnState.Modified));

            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            // Example: a stored row with ImportoDareVB 100 and ImportoAvereVB 0 is touched only by
            // this statement, so edited avere amounts are not written. A row with both stored
            // amounts at zero matches neither statement.
            sql.AppendFormat(@"UPDATE S
            SET DataScadenza = {0}.DataScadenza, StatoEffetto = {0}.StatoEffetto, IdTipologiaPagamento = {0}.IdTipologiaPagamento,
            ImportoDare = {0}.ImportoDare, 
            ImportoDareVB = {0}.ImportoDareVB, 
            IdBancaDitta = {0}.IdBancaDitta, IdBancaCliente = {0}.IdBancaCliente, Annotazioni = {0}.Annotazioni, StatoAutorizzScad = {0}.StatoAutorizzScad
            FROM COGScadenze S
            INNER JOIN {0}
            ON S.IdScadenza = {0}.IdScadenza AND S.NrRata = {0}.NrRata
            WHERE {0}.TempTableColumnState = @ColumnState AND S.ImportoDareVB <> 0", Entity.Scadenze.TableName);
            db.ExecuteCommand(sql.ToString(), pars);

            sql.Clear();

            sql.AppendFormat(@"UPDATE S
            SET DataScadenza = {0}.DataScadenza, StatoEffetto = {0}.StatoEffetto, IdTipologiaPagamento = {0}.IdTipologiaPagamento,
            ImportoAvere = {0}.ImportoAvere, 
            ImportoAvereVB = {0}.ImportoAvereVB,                                 
            IdBancaDitta = {0}.IdBancaDitta, IdBancaCliente = {0}.IdBancaCliente, Annotazioni = {0}.Annotazioni, StatoAutorizzScad = {0}.StatoAutorizzScad
            FROM COGScadenze S
            INNER JOIN {0}
            ON S.IdScadenza = {0}.IdScadenza AND S.NrRata = {0}.NrRata
            WHERE {0}.TempTableColumnState = @ColumnState AND S.ImportoAvereVB <> 0", Entity.Scadenze.TableName);
            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Deletes from COGScadenze every row whose temp counterpart with the same IdScadenza and
        /// NrRata is marked Deleted.
        /// </summary>
        private void EliminaRate()
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("ColumnState", DataType.Int, TempTableColumnState.Deleted));

            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            sql.AppendFormat(@"DELETE S FROM COGScadenze S
                            INNER JOIN {0} ON S.IdScadenza = {0}.IdScadenza AND S.NrRata = {0}.NrRata
                            WHERE {0}.TempTableColumnState = @ColumnState", Entity.Scadenze.TableName);
            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Sets ScadenzeModificate = 1 on document headers reached from temp rows with
        /// ScadenzaModificata = 1. The temp IdDoc is matched to a journal entry's IdPrimaNota, and
        /// that entry's IdDoc leads to ATTDocTeste. A temp row with no such chain reaches no
        /// header.
        /// </summary>
        private void AlzaFlagScadenzeModificate()
        {
            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sql.Clear();

            sql.AppendFormat(@"UPDATE ATTDocTeste 
                            SET ScadenzeModificate = 1
                            FROM {0}
                            LEFT JOIN COGPrimeNoteTeste on {0}.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                            LEFT JOIN ATTDocTeste on ATTDocTeste.IdDoc = COGPrimeNoteTeste.IdDoc
                            WHERE {0}.ScadenzaModificata = 1", Entity.Scadenze.TableName);

            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Sets ScadenzeManuali = 1 when installments were added or deleted; modified rows alone do
        /// not trigger it. The flag goes first on the document header, then on the journal entry
        /// itself, both through the same IdDoc-to-IdPrimaNota link used in
        /// AlzaFlagScadenzeModificate.
        /// </summary>
        private void AlzaFlagScadenzeManuali()
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("ColumnStateAdd", DataType.Int, TempTableColumnState.Added));
            pars.Add(new DataParameter("ColumnStateDel", DataType.Int, TempTableColumnState.Deleted));

            StringBuilder sql = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sql.Clear();

            sql.AppendFormat(@"UPDATE ATTDocTeste
                            SET ATTDocTeste.ScadenzeManuali = 1
                            FROM {0}
                            LEFT JOIN COGPrimeNoteTeste on {0}.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                            LEFT JOIN ATTDocTeste on ATTDocTeste.IdDoc = COGPrimeNoteTeste.IdDoc
                            WHERE {0}.TempTableColumnState = @ColumnStateAdd OR {0}.TempTableColumnState = @ColumnStateDel", Entity.Scadenze.TableName);

            db.ExecuteCommand(sql.ToString(), pars);


            sql.Clear();

            // This update targets COGPrimeNoteTeste directly, so the journal entry is flagged even
            // when no document header is linked to it.
            sql.AppendFormat(@"UPDATE COGPrimeNoteTeste
                            SET COGPrimeNoteTeste.ScadenzeManuali = 1
                            FROM {0}
                            LEFT JOIN COGPrimeNoteTeste on {0}.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                            WHERE {0}.TempTableColumnState = @ColumnStateAdd OR {0}.TempTableColumnState = @ColumnStateDel", Entity.Scadenze.TableName);

            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Fills both grids from the COGManutenzioneScadenze stored procedure. Definitive is always
        /// true, while Provvisorie follows the entity. The two result sets become the Scadenze and
        /// ScadenzeNuove temp tables, each ordered by DataScadenza descending; Entity.Scadenze
        /// keeps the first table, and only the name of the second is stored.
        /// </summary>
        private void LeggiScadenzeManutenzione()
        {
            DataDB db = DataDBFactory.DBCreate();

            // For TipoAnagrafica, Clienti maps explicitly to TipoAnagrafica.Cliente, and any other
            // counterpart value is cast straight across by its numeric value.
            DataParameters pars = new DataParameters
            {
                new DataParameter("Definitive", DataType.Boolean, true),
                new DataParameter("Provvisorie", DataType.Boolean, Entity.Provvisorie),
                new DataParameter("DataDal", DataType.Date, Entity.DaDataScadenza),
                new DataParameter("DataAl", DataType.Date, Entity.ADataScadenza),
                new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica),
                new DataParameter("TipoAnagrafica", DataType.Int, (short)(Entity.TipoControparte == Enum.TipoControparteManutenzioneScadenze.Clienti ? Enum.TipoAnagrafica.Cliente : (Enum.TipoAnagrafica)Entity.TipoControparte)),
                new DataParameter("DataDocFinoAl", DataType.Date, Entity.ADataDocumento),
                new DataParameter("Partita", DataType.String, Entity.Partita),
                new DataParameter("CodDivisa", DataType.String, Entity.Divisa),
                new DataParameter("CodContoAnagrafico", DataType.String, Entity.CodConto),
                new DataParameter("NumeroDocumento", DataType.String, Entity.NumeroDocumento)
            };

            // Including settled effects passes Incassato as the state threshold; otherwise
            // NonComparso is passed.
            if (Entity.IncludiEffettiEsitati)
            {
                pars.Add(new DataParameter("StatoEffetto", DataType.Int, Enum.StatoEffetto.Incassato));
            }
            else
            {
                pars.Add(new DataParameter("StatoEffetto", DataType.Int, Enum.StatoEffetto.NonComparso));
            }

            // AnalisiAttiva is true only when the counterpart is Fornitori.
            pars.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, Entity.TipoControparte == Enum.TipoControparteManutenzioneScadenze.Fornitori));
            pars.Add(new DataParameter("TipoRate", DataType.Int, (int)Entity.TipoRate));
            pars.Add(new DataParameter("UserName", DataType.String, UserContext.Current.User));
            pars.Add(new DataParameter("ItemName", DataType.String, string.Empty));

            // The two names and the two sort orders pair by position with the procedure's two
            // result sets.
            var tmpTables = CreateTempTableSP<RigaTemporaneoScadenzeManutenzione, RigaTemporaneoScadenzeManutenzione>(new[] { "Scadenze", "ScadenzeNuove" }, "COGManutenzioneScadenze", pars, new[] { "DataScadenza DESC", "DataScadenza DESC" });
            Entity.Scadenze = tmpTables[0];
            Entity.TableNameScadenzeNuove = tmpTables[1].TableName;
        }

        /// <summary>
        /// Builds the compensation grid in three steps on temp tables: extract the openings that
        /// match the filters, append the closings linked to them, then make a sorted copy that
        /// becomes Entity.Scadenze.
        /// </summary>
        private void LeggiScadenzeCompensazione()
        {
            var tmpTableAperture = EstraiAperture();
            EstraiChiusureCollegate(tmpTableAperture.TableName);
            Entity.Scadenze = OrdinaGriglia(tmpTableAperture.TableName);

            Refresh(Entity.Scadenze);
        }

        /// <summary>
        /// Copies the combined table into a new Scadenze temp table, sorted by DataOrdine, IdOrdine
        /// and DataOrdineChiusure. Example: opening 500 and its two closings all carry IdOrdine 500
        /// and the opening's due date as DataOrdine. The opening's DataOrdineChiusure is the fixed
        /// early date, so it comes first, followed by its closings in their own due-date order.
        /// </summary>
        private TempTable OrdinaGriglia(string tmpTableName)
        {
            StringBuilder sql = new StringBuilder();

            sql.Clear();

            sql.AppendFormat(@"SELECT DataOrdine, IdOrdine, DataOrdineChiusure, IdScadenza, DataScadenza, DataDoc, Partita, NumeroDocumento, NrRata, TipoAnagrafica, IdAnagrafica, RagioneSociale,
                                ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, Annotazioni, StatoEffetto, IdTipologiaPagamento, DescrizionePagamento, Divisa, TipoRata, RataDaInsoluto, 
                                EffettoARischio, LinkApertura, RataApertura, CodCausale, IdPrimaNota, Provvisoria, TipoRegIva, RigaModificata, IdDoc, StatoAutorizzScad, ImportoIrpefVB, SegnoIVA 
                                INTO {0} FROM {1} ORDER BY DataOrdine, IdOrdine, DataOrdineChiusure ", TempTablePlaceHolder, tmpTableName);

            return CreateTempTable<RigaTemporaneoScadenzeManutenzione>("Scadenze", sql.ToString());
        }

        /// <summary>
        /// Appends to the openings table every closing (TipoRata = 1) whose
        /// LinkApertura/RataApertura points at an opening already in that table. DataOrdine and
        /// IdOrdine come from that opening and DataOrdineChiusure from the closing's own due date.
        /// Closings enter with RigaModificata = 0, and only the link, TipoRata and TipoDocumento
        /// restrict them, not counterpart, currency or dates.
        /// </summary>
        private void EstraiChiusureCollegate(string tmpTableName)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();

            sql.Clear();

            sql.AppendFormat(@"INSERT INTO {0} (DataOrdine, IdOrdine, DataOrdineChiusure, IdScadenza, DataScadenza, DataDoc, Partita, NumeroDocumento, NrRata, TipoAnagrafica, IdAnagrafica, RagioneSociale,
                                ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, Annotazioni, StatoEffetto, IdTipologiaPagamento,
                                DescrizionePagamento, Divisa, TipoRata, RataDaInsoluto, EffettoARischio, LinkApertura, RataApertura,  
                                CodCausale, IdPrimaNota, Provvisoria, TipoRegIva, RigaModificata, IdDoc, StatoAutorizzScad, ImportoIrpefVB, SegnoIva)                  
                                SELECT TMP.DataScadenza, TMP.IdScadenza, S.DataScadenza, S.IdScadenza, S.DataScadenza, S.DataDoc, S.Partita, S.NumeroDocumento, S.NrRata, S.TipoAnagrafica, S.IdAnagrafica, A.RagioneSociale,
                                    S.ImportoDare, S.ImportoDareVB, S.ImportoAvere, S.ImportoAvereVB, S.Annotazioni, S.StatoEffetto, S.IdTipologiaPagamento,
                                    TP.Descrizione, S.CodDivisa, S.TipoRata, S.RataDaInsoluto, S.EffettoARischio, S.LinkApertura, S.RataApertura,   
                                    PNT.CodCausale, PNT.IdPrimaNota, PNT.Provvisoria, PNT.TipoRegIva, 0, S.IdDoc, S.StatoAutorizzScad, S.ImportoIrpefVB, C.SegnoIVA  
                                FROM COGScadenze S
                                LEFT JOIN STDAnagrafiche A ON A.IdAnagrafica = S.IdAnagrafica						              
                                LEFT JOIN STDTipologiePagamento TP ON TP.IdTipologiaPagamento = S.IdTipologiaPagamento
                                INNER JOIN COGPrimeNoteRCont PNR On S.IdScadenza = PNR.IdScadenza 
                                INNER JOIN COGPrimeNoteTeste PNT On PNR.IdPrimaNota = PNT.IdPrimaNota 
                                INNER JOIN COGCausaliContabili C ON PNT.CodCausale = C.CodCausale 
                                INNER JOIN {0} TMP ON (S.LinkApertura = TMP.IdScadenza AND S.RataApertura = TMP.NrRata) ", tmpTableName);

            // Document type 22 joins the set only when provisional entries are requested, the same
            // rule ApplicaFiltri applies to openings.
            if (Entity.Provvisorie)
            {
                sql.Append("WHERE (S.TipoRata = 1 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 23 OR S.TipoDocumento = 24 OR S.TipoDocumento = 22)) ");
            }
            else
            {
                sql.Append("WHERE (S.TipoRata = 1 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 23 OR S.TipoDocumento = 24)) ");
            }

            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Selects openings into a new Scadenze temp table, with journal entry, causal, counterpart
        /// and payment-type data joined in. DataOrdine and IdOrdine repeat the row's own
        /// DataScadenza and IdScadenza. DataOrdineChiusure is a fixed early date, so each opening
        /// sorts ahead of any later-dated closing that shares its DataOrdine and IdOrdine.
        /// </summary>
        private TempTable EstraiAperture()
        {
            DataParameters pars = new DataParameters();

            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append(@"SELECT DataScadenza as DataOrdine, S.IdScadenza AS IdOrdine, CONVERT(datetime, '19500101') as  DataOrdineChiusure, 
                            S.IdScadenza, PNT.CodCausale, PNT.IdPrimaNota, PNT.Provvisoria, PNT.TipoRegIva, S.DataScadenza, S.DataDoc, S.Partita, S.NumeroDocumento, S.NrRata, 
                            S.TipoAnagrafica, S.IdAnagrafica, A.RagioneSociale, S.ImportoDare, S.ImportoDareVB, S.ImportoAvere, S.ImportoAvereVB, S.Annotazioni, 
                            S.StatoEffetto, S.IdTipologiaPagamento, TP.Descrizione AS DescrizionePagamento, S.CodDivisa AS Divisa, S.TipoRata, S.RataDaInsoluto, 
                            S.EffettoARischio, S.LinkApertura, S.RataApertura, 0 as RigaModificata, S.IdDoc, S.StatoAutorizzScad, S.ImportoIrpefVB, C.SegnoIVA ");

            // PNR.CodConto becomes a column only with the Analitica module; the same license check
            // in ApplicaFiltri adds the matching conto filter.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                sql.Append(", PNR.CodConto ");
            }

            // The inner joins keep only installments that have a journal row, a journal header and
            // a causal; counterpart and payment type are optional.
            sql.AppendFormat(@"INTO {0} FROM COGScadenze S
                            LEFT JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica 					
                            LEFT JOIN STDTipologiePagamento TP ON TP.IdTipologiaPagamento = S.IdTipologiaPagamento 
							INNER JOIN COGPrimeNoteRCont PNR On S.IdScadenza = PNR.IdScadenza 
                            INNER JOIN COGPrimeNoteTeste PNT On PNR.IdPrimaNota = PNT.IdPrimaNota 
                            INNER JOIN COGCausaliContabili C ON PNT.CodCausale = C.CodCausale ", TempTablePlaceHolder);

            ApplicaFiltri(pars, sql);

            return CreateTempTable<RigaTemporaneoScadenzeManutenzione>("Scadenze", sql.ToString(), pars);
        }

        private void ApplicaFiltri(DataParameters pars, StringBuilder sql)
        {
            if (Entity.Provvisorie)
            {
                sql.Append("WHERE (S.TipoRata = 0 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 23 OR S.TipoDocumento = 24 OR S.TipoDocumento = 22)) ");
            }
            else
            {
                sql.Append("WHERE (S.TipoRata = 0 AND (S.TipoDocumento = 21 OR S.TipoDocumento = 23 OR S.TipoDocumento = 24)) ");
            }

            // TipoControparte is bound here as-is, without the Clienti mapping used in
            // LeggiScadenzeManutenzione.
            pars.Add(new DataParameter("@tipoAnagrafica", DataType.Int, Entity.TipoControparte));
            pars.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
            sql.Append("AND S.TipoAnagrafica = @tipoAnagrafica AND S.IdAnagrafica = @idAnagrafica ");

            if (!string.IsNullOrEmpty(Entity.Partita))
            {
                pars.Add(new DataParameter("@partita", DataType.String, Entity.Partita));
                sql.Append("AND S.Partita = @partita ");
            }

            if (!string.IsNullOrEmpty(Entity.NumeroDocumento))
            {
                pars.Add(new DataParameter("@numeroDoc", DataType.String, Entity.NumeroDocumento));
                sql.Append("AND S.NumeroDocumento = @numeroDoc ");
            }

            if (!string.IsNullOrEmpty(Entity.Divisa))
            {
                pars.Add(new DataParameter("@divisa", DataType.String, Entity.Divisa));
                sql.Append("AND S.CodDivisa = @divisa ");
            }

            if (Entity.ADataScadenza != DBHelper.NullDateValue)
            {
                pars.Add(new DataParameter("@aDataScadenza", DataType.Date, Entity.ADataScadenza));
                sql.Append("AND S.DataScadenza <= @aDataScadenza ");
            }

            if (Entity.DaDataScadenza != DBHelper.NullDateValue)
            {
                pars.Add(new DataParameter("@daDataScadenza", DataType.Date, Entity.DaDataScadenza));
                sql.Append("AND S.DataScadenza >= @daDataScadenza ");
            }

            if (Entity.ADataDocumento != DBHelper.NullDateValue)
            {
                pars.Add(new DataParameter("@aDataDoc", DataType.Date, Entity.ADataDocumento));
                sql.Append("AND S.DataDoc <= @aDataDoc ");
            }

            // With Analitica enabled, the conto filter is added whatever CodConto holds, including
            // an empty value.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Analitica))
            {
                pars.Add(new DataParameter("@codConto", DataType.String, Entity.CodConto));
                sql.Append("AND PNR.CodConto = @codConto ");
            }

            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.AutorizzazioneScadenze) && Entity.TipoControparte == Enum.TipoControparteManutenzioneScadenze.Fornitori)
            {
                pars.Add(new DataParameter("@soloAutorizzate", DataType.String, Enum.StatoAutorizzazioneScadenze.Autorizzata));
                sql.Append("AND S.StatoAutorizzScad <> @soloAutorizzate ");
            }
        }
    }
}
