/*
 * Specialises the bank-transfer file wizard so that it produces SEPA XML files, either credit
 * transfers (BONXML) or, for any other type, direct debits (RIDXML). Read forces the BONXML type,
 * and CheckEntity checks the company's SEPA defaults while the wizard is in the "Filtri" state.
 * EseguiSimulazione builds a master/detail temp table from the selected rows of DaGenerareFile and
 * stores it in Entity.Simulazione. GeneraFile then reads that table joined with the EsitoPositivo
 * table and creates one generator per distinta row. Every method that uses the simulation tables
 * expects Entity.Simulazione to have been built first.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Wizard engine whose state lives in mEntity, read through the typed Entity property. Many
    /// members cast Entity back to GenerazioneFileBonificiEntity to reach the fields it inherits.
    /// </summary>
    public class GenerazioneFileSEPAEngine : GenerazioneFileBonificiEngine
    {
        /// <summary>
        /// Protected, so only subclasses can create it; itemName goes unchanged to the base engine.
        /// </summary>
        protected GenerazioneFileSEPAEngine(string itemName)
            : base(itemName) { }

        /// <summary>
        /// The "as" cast gives null if mEntity is any other type, and every caller dereferences the
        /// result without a check, so mEntity must be a GenerazioneFileSEPAEntity.
        /// </summary>
        protected GenerazioneFileSEPAEntity Entity
        {
            get { return mEntity as GenerazioneFileSEPAEntity; }
        }

        /// <summary>
        /// The base read runs first, then TipoDistintaContabilizzare is overwritten with BONXML.
        /// Whatever type the base loaded is replaced, so every later branch takes the
        /// credit-transfer path until the property is changed again.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.BONXML;
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            base.CheckEntity(messageList, operation);
            // Company parameters are checked only in the "Filtri" state. The returned list is
            // ignored because ControlloParametriAzienda appends to the same messageList it
            // receives.
            if (Entity.CurrentState == "Filtri")
                ControlloParametriAzienda(messageList);
        }

        /// <summary>
        /// Lets callers learn whether the simulation exists before the two name getters below,
        /// which throw NullReferenceException when Simulazione is null.
        /// </summary>
        protected override bool IsTempTableSimulazioneNull()
        {
            return Entity.Simulazione == null;
        }

        protected override string GetSimulazioneTableName()
        {
            return Entity.Simulazione.Master.TableName;
        }

        protected override string GetSimulazioneSlaveTableName()
        {
            return Entity.Simulazione.Slave.TableName;
        }

        /// <summary>
        /// Builds one row per scadenza of the distinta that has TipoRata Normale and StatoEffetto
        /// other than 4, with its anagrafica and bank data. Because the bank, client and simulation
        /// tables are LEFT JOINed, a scadenza with no matching record still appears, with nulls in
        /// those columns.
        /// </summary>
        protected override TempTable TemporaneoEffetti(int idDistinta)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
            dataParameters.Add(new DataParameter("@TipoRata", DataType.Int, TipoRata.Normale));

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(
                "SELECT COGScadenze.IdAnagrafica AS IdAnagrafica, STDAnagrafiche.RagioneSociale, IdBanca, Abi, Cab, CodicePaeseIBAN, NumeroCC, CheckDigitIBAN, CodiceCIN, "
            );
            sqlBuilder.AppendFormat(
                "Iban , PartitaIva, CodiceFiscale, AutorizzaRID, T.TipoIncasso "
            );
            // TempTablePlaceHolder fills the target slot of SELECT ... INTO; the real table name
            // belongs to the temp table built from this text.
            sqlBuilder.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlBuilder.AppendFormat("FROM COGScadenze ");
            sqlBuilder.AppendFormat(
                "INNER JOIN STDAnagrafiche on COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica "
            );
            sqlBuilder.AppendFormat(
                "LEFT JOIN STDBancheClienti on COGScadenze.IdAnagrafica = STDBancheClienti.IdAnagrafica AND COGScadenze.IdBancaCliente = STDBancheClienti.IdBanca "
            );
            sqlBuilder.AppendFormat(
                "LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica "
            );
            // The detail table name is joined into the SQL text because a table name cannot be
            // passed as a parameter. TipoIncasso is read from it per scadenza and rata, so
            // Entity.Simulazione must already exist.
            sqlBuilder.AppendFormat(
                "LEFT JOIN "
                    + Entity.Simulazione.Slave.TableName
                    + " AS T ON COGScadenze.IdScadenza = T.IdScadenza AND COGScadenze.NrRata = T.NrRata "
            );
            sqlBuilder.AppendFormat("WHERE COGScadenze.IdDistinta = @IdDistinta ");
            sqlBuilder.AppendFormat("AND COGScadenze.TipoRata = @TipoRata ");
            sqlBuilder.AppendFormat("AND COGScadenze.StatoEffetto <> 4");

            // Typed as RigaTemporaneoEffetti under the logical name "TemporaneoEffetti"; the only
            // values bound are the two parameters above.
            return CreateTempTable<RigaTemporaneoEffetti>(
                "TemporaneoEffetti",
                sqlBuilder.ToString(),
                dataParameters
            );
        }

        /// <summary>
        /// Rebuilds the simulation after the base step. The master query lists the selected
        /// distinte with TipoIncasso from COGDistinte, and the detail query depends on the file
        /// type.
        /// </summary>
        protected override void EseguiSimulazione(
            ResultEntity result,
            DataParameters parameters,
            bool aggiornaEntita
        )
        {
            base.EseguiSimulazione(result, parameters, aggiornaEntita);

            // Any earlier simulation is dropped first, so repeated simulations do not leave old
            // temp tables behind.
            if (Entity.Simulazione != null)
                DropTempTable(Entity.Simulazione);

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(
                "SELECT T.IdDistinta, T.NumeroDistinta, T.IdBancaDitta, T.DescrBancaDitta, T.DistintaAccorpata, T.DataDistinta, T.ArrotondamentoVB, T.Totale, T.TotaleVB, T.CodClasse, T.DataValutaAzienda, T.DataValutaBeneficiario, D.TipoIncasso "
            );
            sqlBuilder.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlBuilder.AppendFormat(
                "FROM {0} AS T ",
                ((GenerazioneFileBonificiEntity)Entity).DaGenerareFile.TableName
            );
            sqlBuilder.Append("LEFT JOIN COGDistinte AS D ");
            sqlBuilder.Append("ON T.IdDistinta = D.IdDistinta ");
            // Rows whose IsSelected equals Unselected are excluded; any other value counts as
            // selected.
            sqlBuilder.Append("WHERE IsSelected <> @IsUnselected");
            // The same parameters object goes to both the master and the detail query below, so
            // this single @IsUnselected binding serves both WHERE clauses.
            parameters.Add(
                new DataParameter(
                    "@IsUnselected",
                    DataType.Int,
                    TempTableColumnIsSelected.Unselected
                )
            );

            StringBuilder dettaglioQuery = new StringBuilder();
            if (
                ((GenerazioneFileBonificiEntity)Entity).TipoDistintaContabilizzare
                == TipoFileGenerazioneAmmistrazione.BONXML
            )
            {
                // Credit-transfer detail: one row per DaGenerareFile row, with the causale fixed
                // to 'SUPP'. The comma join with STDPArametriAziendaExt is a cross join, so each
                // row repeats once for every row of that table.
                dettaglioQuery.Append(
                    "SELECT IdDistinta, CodIndicazionePriorita, CodFinalita, 'SUPP' as CausaleBancaria "
                );

                // For foreign transfers a CodMetodoPagamento of 2 is output as 0 and the
                // commission type comes from the company parameters; domestic transfers get a
                // fixed TipologiaCommissioni of 1.
                if (((GenerazioneFileBonificiEntity)Entity).BonificoEstero)
                {
                    dettaglioQuery.Append(", CASE ");
                    dettaglioQuery.Append("WHEN CodMetodoPagamento = 2 THEN CAST(0 AS SMALLINT) ");
                    dettaglioQuery.Append("ELSE CodMetodoPagamento ");
                    dettaglioQuery.Append("END AS CodMetodoPagamento ");
                    dettaglioQuery.Append(", STDPArametriAziendaExt.TipologiaCommissioni ");
                }
                else
                {
                    dettaglioQuery.Append(", CodMetodoPagamento ");
                    dettaglioQuery.Append(", CAST(1 AS SMALLINT) AS TipologiaCommissioni ");
                }

                dettaglioQuery.AppendFormat(
                    "INTO {0} FROM {1}, STDPArametriAziendaExt ",
                    TempTablePlaceHolder,
                    ((GenerazioneFileBonificiEntity)Entity).DaGenerareFile.TableName
                );
            }
            else
            {
                // Direct-debit detail: one row per scadenza of each distinta, carrying the data
                // the RID checks and the file need.
                dettaglioQuery.AppendFormat(
                    "SELECT T.IdDistinta,IdScadenza, DataScadenza, RagioneSociale, Partita, NrRata,NumeroDocumento,DataDoc,ImportoDareVB,ImportoAvereVB, Annotazioni, "
                );
                // The client's TipoSequenza wins when it is non-zero; otherwise the company
                // default applies. For example, a client value of 0 with a default of 3 gives 3.
                dettaglioQuery.AppendFormat(
                    "DefaultTipoSequenza = CASE WHEN STDAnagraficaClienti.TipoSequenza <> 0 "
                        + "THEN STDAnagraficaClienti.TipoSequenza "
                        + "ELSE STDParametriAziendaExt.DefaultTipoSequenza "
                        + "END, "
                );
                dettaglioQuery.Append("STDAnagraficaClienti.TipoIncasso, ");
                dettaglioQuery.AppendFormat("StatoEffetto ");
                dettaglioQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                dettaglioQuery.AppendFormat(
                    "FROM ({0} T ",
                    ((GenerazioneFileBonificiEntity)Entity).DaGenerareFile.TableName
                );
                dettaglioQuery.Append(
                    "LEFT JOIN COGScadenze ON T.IdDistinta = COGScadenze.IdDistinta "
                );
                dettaglioQuery.Append(
                    "LEFT JOIN STDAnagraficaClienti ON COGScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica "
                );
                dettaglioQuery.Append(
                    "LEFT JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica), STDParametriAziendaExt "
                );
            }

            // Shared by both branches, so either detail query keeps only rows not marked
            // Unselected, using the bound parameter from above.
            dettaglioQuery.Append("WHERE IsSelected <> @IsUnselected ");

            // Only RIDXML adds these filters and the ordering by descending due date, then
            // sequence type, then company name. Any other non-BONXML type keeps the unfiltered
            // scadenze.
            if (
                ((GenerazioneFileBonificiEntity)Entity).TipoDistintaContabilizzare
                == TipoFileGenerazioneAmmistrazione.RIDXML
            )
            {
                dettaglioQuery.Append("AND COGScadenze.TipoRata = 0 ");
                dettaglioQuery.Append("AND StatoEffetto <> 4 ");
                dettaglioQuery.Append(
                    "ORDER BY DataScadenza DESC, DefaultTipoSequenza, RagioneSociale "
                );
            }
            // Master and detail are linked on IdDistinta, so each master row owns the detail rows
            // with the same IdDistinta.
            TempTable1N simulazione =
                CreateTempTable1N<RigaTemporaneoDistinte, RigaTemporaneoDettaglioDistinte>(
                    "Simulazione",
                    sqlBuilder.ToString(),
                    parameters,
                    dettaglioQuery.ToString(),
                    parameters,
                    new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int)
                );

            Refresh(simulazione);

            // When aggiornaEntita is true, the new table becomes the entity's simulation, which
            // later steps read. When it is false, the table is only returned in result.Data.
            if (aggiornaEntita)
                Entity.Simulazione = simulazione;
            else
                result.Data.Add(simulazione);

            // Any message at all, of whatever type, sends the wizard back to the "Selezione"
            // state.
            if (result.MessageList.Count != 0)
                result.Data.Add("CurrentState", "Selezione");
        }

        /// <summary>
        /// RID only: raises an informational message when the client's and the distinta's
        /// collection types are both specified and differ. If either side is NonSpecificato, no
        /// message is raised.
        /// </summary>
        protected override void ControllaDettagliSpecializzazioni(
            RigaTemporaneoDistinte rigaDistinte,
            RigaTemporaneoEffetti rigaDettagli,
            MessageList msgList
        )
        {
            if (
                ((GenerazioneFileBonificiEntity)Entity).TipoDistintaContabilizzare
                    == TipoFileGenerazioneAmmistrazione.RIDXML
                && rigaDettagli.TipoIncasso != TipoIncassoRID.NonSpecificato
                && rigaDistinte.TipoIncasso != TipoIncassoRID.NonSpecificato
                && rigaDettagli.TipoIncasso != rigaDistinte.TipoIncasso
            )
            {
                msgList.Add(
                    new MessageItem(
                        "Il Tipo Incasso RID del cliente "
                            + rigaDettagli.RagioneSociale
                            + " risulta diverso da quello della Distinta.",
                        -1,
                        MessageType.Info
                    )
                );
            }
        }

        /// <summary>
        /// For foreign transfers, a distinta whose TipologiaCommissioni is still Unset produces a
        /// warning rather than an error.
        /// </summary>
        protected override void ControllaDistintaSpecializzazioni(
            RigaTemporaneoDistinte rigaDistinte,
            MessageList msgList
        )
        {
            if (
                ((GenerazioneFileBonificiEntity)Entity).BonificoEstero
                && rigaDistinte.TipologiaCommissioni == TipoCommissioni.Unset
            )
            {
                msgList.Add(
                    new MessageItem(
                        "E' necessario specificare la Tipologia di Commissione in tutti i Dettagli delle Distinte.",
                        -1,
                        MessageType.Warning
                    )
                );
            }
        }

        #region Metodi privati
        /// <summary>
        /// Reads the company's accounting parameters and adds one error for each SEPA default
        /// missing for the current file type. It appends to messageList and returns that same list.
        /// </summary>
        private MessageList ControlloParametriAzienda(MessageList messageList)
        {
            ParametriAziendaContabili paric = AlbeTorCommon.GetParametriAziendaContabili(
                AlbeTor
            );

            if (
                ((GenerazioneFileBonificiEntity)Entity).TipoDistintaContabilizzare
                == TipoFileGenerazioneAmmistrazione.BONXML
            )
            {
                if (paric.MetodoPagamento == (short)TipoMetodoPagamento.NonIndicato)
                    messageList.Add(
                        new MessageItem(
                            "Manca la Modalità Pagamento di default nei Parametri Azienda del Default Pagamenti SEPA XML",
                            -1,
                            MessageType.Error
                        )
                    );

                // The priority default is required only for domestic transfers, and the commission
                // default below only for foreign ones.
                if (
                    paric.IndicazionePriorita == (short)TipoIndicazionePriorita.NonIndicato
                    && !((GenerazioneFileBonificiEntity)Entity).BonificoEstero
                )
                    messageList.Add(
                        new MessageItem(
                            "Manca l'Indicazione Priorità di default nei Parametri Azienda del Default Pagamenti SEPA XML",
                            -1,
                            MessageType.Error
                        )
                    );

                if (string.IsNullOrEmpty(paric.Finalita))
                    messageList.Add(
                        new MessageItem(
                            "Manca la Finalità di Pagamento di default nei Parametri Azienda del Default Pagamenti SEPA XML",
                            -1,
                            MessageType.Error
                        )
                    );

                if (
                    paric.TipologiaCommissioni == TipoCommissioni.Unset
                    && ((GenerazioneFileBonificiEntity)Entity).BonificoEstero
                )
                    messageList.Add(
                        new MessageItem(
                            "Manca la Tipologia di Commissione di default nei Parametri Azienda del Default Pagamenti SEPA XML",
                            -1,
                            MessageType.Error
                        )
                    );
            }
            else
            {
                // Non-BONXML types need only a default collection sequence type.
                if (paric.DefaultTipoSequenza == (short)TipoSequenzaIncasso.NonIndicato)
                    messageList.Add(
                        new MessageItem(
                            "Manca la Modalità Pagamento di default nei Parametri Azienda del Tipo Sequenza Incasso SDD",
                            -1,
                            MessageType.Error
                        )
                    );
            }

            return messageList;
        }

        /// <summary>
        /// Builds the header data for one distinta file from the ordering bank and the company data
        /// held on the entity. Indirizzo2 joins CAP, city and province with spaces and adds "
        /// Italia"; for example "00100", "Roma" and "RM" give "00100 Roma RM Italia".
        /// </summary>
        private GenerazioneFileSEPAInfo CreateInfoSEPA(RigaTemporaneoDistinte riga)
        {
            GenerazioneFileSEPAInfo infoFile = new GenerazioneFileSEPAInfo();
            infoFile.BancaDitta = AlbeTorCommon.GetBancheDitta(AlbeTor, riga.IdBancaDitta);
            infoFile.RagioneSociale = ((GenerazioneFileBonificiEntity)Entity).RagioneSocialeAzienda;
            infoFile.PartitaIVA = ((GenerazioneFileBonificiEntity)Entity).PartitaIvaAzienda;
            infoFile.CodiceFiscale = ((GenerazioneFileBonificiEntity)Entity).CodiceFiscaleAzienda;
            infoFile.RigaTemporaneoDistinte = riga;
            infoFile.Indirizzo = ((GenerazioneFileBonificiEntity)Entity).IndirizzoAzienda;
            infoFile.BonificoEstero = ((GenerazioneFileBonificiEntity)Entity).BonificoEstero;
            infoFile.Indirizzo2 =
                ((GenerazioneFileBonificiEntity)Entity).CAPAzienda
                + " "
                + ((GenerazioneFileBonificiEntity)Entity).CittaAzienda
                + " "
                + ((GenerazioneFileBonificiEntity)Entity).ProvinciaAzienda
                + " Italia";
            infoFile.Citta = ((GenerazioneFileBonificiEntity)Entity).CittaAzienda;
            return infoFile;
        }

        /// <summary>
        /// Credit transfers: reads master joined with detail and EsitoPositivo, so only distinte in
        /// EsitoPositivo are processed. Each returned row, one per matching combination, yields its
        /// own generator and file name.
        /// </summary>
        private void GeneraFileBonXML(ResultEntity result)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder queryBan = new StringBuilder();
            queryBan.Append(
                " SELECT M.NumeroDistinta, M.IdBancaDitta, M.DescrBancaDitta, M.DistintaAccorpata, M.DataDistinta, M.ArrotondamentoVB, M.Totale, M.TotaleVB, M.CodClasse, M.DataValutaAzienda, M.DataValutaBeneficiario, S.* "
            );
            queryBan.AppendFormat(
                "FROM {0} M INNER JOIN {1} S ON M.Iddistinta = S.Iddistinta INNER JOIN {2} E ON M.Iddistinta = E.Iddistinta",
                Entity.Simulazione.Master.TableName,
                Entity.Simulazione.Slave.TableName,
                ((GenerazioneFileBonificiEntity)Entity).EsitoPositivo.TableName
            );

            // New outcome tables for this run, filled inside the loop and added to result.Data.
            TempTable esitoPositivo = CreaTabellaEsitoPositivo();
            TempTable1N esitoNegativo = CreaTabellaEsitoNegativo();

            List<RigaTemporaneoDistinte> listaDistinte = dataDB.ExecuteRead<
                List<RigaTemporaneoDistinte>
            >(queryBan.ToString());

            if (listaDistinte.Count > 0)
            {
                List<AbstractGenerazioneFileSEPA> filePerWriter =
                    new List<AbstractGenerazioneFileSEPA>();

                AbstractGenerazioneFileSEPA fileSEPA = null;
                MessageList mList = null;
                GenerazioneFileSEPAInfo infoFile = null;

                foreach (RigaTemporaneoDistinte riga in listaDistinte)
                {
                    // A new generator is made for every row, with the foreign flag taken from the
                    // entity, and is loaded with the transfers of that distinta.
                    fileSEPA = new GenerazioneFileSEPABonifico(
                        ((GenerazioneFileBonificiEntity)Entity).BonificoEstero
                    );
                    mList = new MessageList();
                    infoFile = CreateInfoSEPA(riga);
                    infoFile.Bonifici = GetListaBonifici(riga.IdDistinta);
                    fileSEPA.GeneraXML(
                        infoFile,
                        GetSEPAFileName(
                            listaDistinte.Count,
                            ((GenerazioneFileBonificiEntity)Entity).PercorsoFile,
                            riga.CodClasse,
                            riga.NumeroDistinta
                        )
                    );
                    filePerWriter.Add(fileSEPA);
                    // On the success path the file is recorded in esitoPositivo and the distinta's
                    // generation info is updated; otherwise the messages go to esitoNegativo.
                    if (mList.IsEmpty)
                    {
                        AddFileCreato(
                            riga.DataDistinta,
                            riga.IdDistinta,
                            riga.NumeroDistinta,
                            fileSEPA.NomeFile,
                            esitoPositivo
                        );
                        AggiornaInfoGenerazioneFile(riga.IdDistinta);
                    }
                    else
                        AddFileNonCreato(
                            mList,
                            esitoNegativo,
                            riga.IdDistinta,
                            riga.NumeroDistinta,
                            riga.DataDistinta
                        );
                }

                // Outcome tables are refreshed before being added. The generators are handed back
                // under the key "FileDaScrivere".
                Refresh(esitoPositivo);
                Refresh(esitoNegativo);
                result.Data.Add("FileDaScrivere", filePerWriter);
                result.Data.Add(esitoPositivo);
                result.Data.Add(esitoNegativo);
            }
        }

        /// <summary>
        /// Direct debits: the master rows come from the simulation joined only with EsitoPositivo,
        /// and each distinta's detail is read through a stored procedure.
        /// </summary>
        private void GeneraFileRIDXML(ResultEntity result)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder queryBan = new StringBuilder();
            queryBan.Append(
                " SELECT M.IdDistinta, M.NumeroDistinta, M.IdBancaDitta, M.DescrBancaDitta, M.DistintaAccorpata, M.DataDistinta, M.ArrotondamentoVB, M.Totale, M.TotaleVB, "
            );
            queryBan.Append(
                "M.CodClasse, M.DataValutaAzienda, M.DataValutaBeneficiario, M.TipoIncasso "
            );
            queryBan.AppendFormat(
                "FROM {0} M INNER JOIN {1} E ON M.IdDistinta = E.IdDistinta",
                Entity.Simulazione.Master.TableName,
                ((GenerazioneFileBonificiEntity)Entity).EsitoPositivo.TableName
            );

            TempTable esitoPositivo = CreaTabellaEsitoPositivo();
            TempTable1N esitoNegativo = CreaTabellaEsitoNegativo();

            List<RigaTemporaneoDistinte> listaDistinte = dataDB.ExecuteRead<
                List<RigaTemporaneoDistinte>
            >(queryBan.ToString());

            if (listaDistinte.Count > 0)
            {
                List<AbstractGenerazioneFileSEPA> filePerWriter =
                    new List<AbstractGenerazioneFileSEPA>();

                AbstractGenerazioneFileSEPA fileSEPA = null;
                MessageList mList = null;
                GenerazioneFileSEPAInfo infoFile = null;
                TempTable distinte = null;

                foreach (RigaTemporaneoDistinte riga in listaDistinte)
                {
                    fileSEPA = new GenerazioneFileSEPARID();
                    mList = new MessageList();
                    infoFile = CreateInfoSEPA(riga);

                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(
                        new DataParameter("@IdDistinta", DataType.Int, riga.IdDistinta)
                    );
                    dataParameters.Add(
                        new DataParameter("@Accorpata", DataType.Boolean, riga.DistintaAccorpata)
                    );
                    // The detail table name travels as a string parameter, so the procedure
                    // receives the name and not the rows.
                    dataParameters.Add(
                        new DataParameter(
                            "@RigheDettaglio",
                            DataType.String,
                            Entity.Simulazione.Slave.TableName
                        )
                    );
                    // The procedure name comes from GetSPName, so a subclass can supply another
                    // procedure with the same parameters.
                    distinte = CreateTempTableSP<DistinteFileSEPA>(
                        "DistinteFile",
                        GetSPName(),
                        dataParameters,
                        null
                    );

                    // A null read becomes an empty list, so GeneraXML always receives a list.
                    infoFile.Distinte =
                        dataDB.ExecuteRead<List<RigaGenerazioneDistinte>>(
                            string.Format("SELECT * FROM {0}", distinte.TableName)
                        )
                        ?? new List<RigaGenerazioneDistinte>();
                    // Dropped as soon as it has been read, so one temp table per distinta does not
                    // pile up across the loop.
                    DropTempTable(distinte);
                    fileSEPA.GeneraXML(
                        infoFile,
                        GetSEPAFileName(
                            listaDistinte.Count,
                            ((GenerazioneFileBonificiEntity)Entity).PercorsoFile,
                            riga.CodClasse,
                            riga.NumeroDistinta
                        )
                    );
                    filePerWriter.Add(fileSEPA);
                    if (mList.IsEmpty)
                    {
                        AddFileCreato(
                            riga.DataDistinta,
                            riga.IdDistinta,
                            riga.NumeroDistinta,
                            fileSEPA.NomeFile,
                            esitoPositivo
                        );
                        AggiornaInfoGenerazioneFile(riga.IdDistinta);
                    }
                    else
                        AddFileNonCreato(
                            mList,
                            esitoNegativo,
                            riga.IdDistinta,
                            riga.NumeroDistinta,
                            riga.DataDistinta
                        );
                }
                Refresh(esitoPositivo);
                Refresh(esitoNegativo);
                result.Data.Add("FileDaScrivere", filePerWriter);
                result.Data.Add(esitoPositivo);
                result.Data.Add(esitoNegativo);
            }
        }

        /// <summary>
        /// Default direct-debit procedure; subclasses may override it.
        /// </summary>
        protected virtual string GetSPName()
        {
            return "COGGenerazioneFileSDDSEPA";
        }
        #endregion

        /// <summary>
        /// Refreshes the simulation, then dispatches: BONXML goes to credit transfers and every
        /// other type goes to the direct-debit path.
        /// </summary>
        protected override void GeneraFile(ResultEntity result)
        {
            Refresh(Entity.Simulazione);

            if (
                ((GenerazioneFileBonificiEntity)Entity).TipoDistintaContabilizzare
                == TipoFileGenerazioneAmmistrazione.BONXML
            )
                GeneraFileBonXML(result);
            else
                GeneraFileRIDXML(result);
        }

        /// <summary>
        /// With one distinta, the path is returned as a full path (FileInfo.FullName) with no
        /// suffix added. With several, "_number" and, when codClasse is not blank, "_class" are
        /// inserted before ".xml". Example: three distinte, "out\bon", number "12/2", class "A\B"
        /// give "out\bon_12_2_A B.xml", where "/" becomes "_" and "\" in the class becomes a space.
        /// </summary>
        private string GetSEPAFileName(
            int numeroDistinte,
            string percorsoFile,
            string codClasse,
            string numeroDistinta
        )
        {
            var fullName = string.Empty;

            if (numeroDistinte == 1)
            {
                fullName = new System.IO.FileInfo(percorsoFile).FullName;
            }
            else
            {
                // The ".xml" check is case-sensitive and matches anywhere in the path. The last
                // four characters are then cut before the suffix is built, which removes a
                // trailing ".xml".
                if (percorsoFile.IndexOf(".xml") == -1)
                    percorsoFile += ".xml";

                var tmp = percorsoFile.Substring(0, percorsoFile.Length - 4);
                if (string.IsNullOrWhiteSpace(codClasse))
                {
                    fullName = tmp + "_" + numeroDistinta.Replace("/", "_") + ".xml";
                }
                else
                {
                    fullName =
                        tmp
                        + "_"
                        + numeroDistinta.Replace("/", "_")
                        + "_"
                        + codClasse.Replace("\\", " ")
                        + ".xml";
                }
            }

            return fullName;
        }
    }
}
