/*
 * Edits the price-list rows of one article together with their quantity-scale sub-rows. Read loads
 * both grids into temporary tables, and CheckUpdate validates the edits with SQL queries on those
 * tables. PrepareUpdate assigns row ids and links each quantity row to its list row. Update then
 * writes the result to STDListinoRighe and STDListinoRigheQta, using the IdRiga and NrRiga values
 * that PrepareUpdate put in the temp tables. Every statement is built by GetSqlStringCommand or by
 * ListinoDataLayer against the entity's ListiniTableName and QuantitaTableName, and rows are
 * selected by their TempTableColumnState (Added, Modified, Deleted).
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;


namespace Pellarex.Listini
{
	/// <summary>
	/// Summary description for ListiniEngine.
	/// </summary>
	public class ArticoloListiniEngine : ActiveCardEngineBase
	{
		// ****************************************************************
		// ** Costruttori
		// ****************************************************************
		protected ArticoloListiniEngine( string item ) : base( item )
		{
		}



		// ****************************************************************
		// ** Proprietà
		// ****************************************************************
		protected ArticoloListiniEntity Entity
		{
			get
			{
				// The "as" cast gives null when mBusinessEntity is not an ArticoloListiniEntity,
				// and the methods below dereference Entity without checking.
				return mBusinessEntity as ArticoloListiniEntity;
			}
		}



		// ****************************************************************
		// ** Methods
		// ****************************************************************
		protected override AbstractActiveCardEntity Read( object pkValue, bool onlyBrowsing )
		{

			// The base read runs first; Entity.Articolo is then used as the filter for both grids.
			base.Read( pkValue, onlyBrowsing );

			DataParameters dataParameters = new DataParameters();
			// This one parameter set, keyed by the article code, filters both the list rows and
			// their quantity sub-rows.
			dataParameters.Add( new DataParameter( "Articolo", DataType.String, Entity.Articolo ) );

			// Browsing uses paged data from named sources. An editable read runs the SELECT ...
			// INTO statements, so the rows land in temporary tables that the checks and the update
			// later query with SQL.
			if ( onlyBrowsing )
			{
                // Master rows (RigaListino) and detail rows (RigaSconti) are linked one-to-many by
                // equal CodListino.
                Entity.RigheListinoMS = CreatePagedData1N<RigaListino, RigaSconti>("RigheListinoMS", "ArticoliListini", dataParameters, "ArticoloQuantita", dataParameters,
                    new PropertyRelation("CodListino", "CodListino", DataType.String));
			}
			else
			{
                // Both statements contain INTO followed by the base TempTablePlaceHolder, so each
                // query copies its rows into a temporary table for its grid.
                Entity.RigheListinoMS = CreateTempTable1N<RigaListino, RigaSconti>("RigheListinoMS", GetSqlStringCommand(SqlCommand.GET_RIGHE_LISTINO), dataParameters, GetSqlStringCommand(SqlCommand.GET_RIGHE_QUANTITA_LISTINO), dataParameters,
                    new PropertyRelation("CodListino", "CodListino", DataType.String));
			}

			// Runs after the grids are loaded and fills the discount column count, the article
			// type and the RAEE flag on the entity.
			ReadParametriAggiuntivi();

			return Entity;
		}

		/// <summary>
		/// Reports problems by adding messages rather than by throwing. A Deleted or None state
		/// gets an error because only a modification is allowed. The row-level checks run only in
		/// the Modified state; any other state, such as Added, gets neither the error nor the
		/// checks.
		/// </summary>
		protected override void CheckUpdate(MessageList messageList)
		{
            base.CheckUpdate(messageList);

            if (Entity.EntityState == CardEntityState.Deleted || Entity.EntityState == CardEntityState.None)
            {
                messageList.Add(new MessageItem("Operazione non consentita, è possibile solamente effettuare una modifica."));
            }

            if (Entity.EntityState == CardEntityState.Modified)
            {
                // Each check runs its own query on the temp tables and adds one error per
                // offending row, so all problems are reported in one pass.
                CheckListiniDuplicati(messageList);
                CheckUnitaMisura(messageList);
                CheckProdotti(messageList);
                CheckIdValidita(messageList);
                CheckQuantita(messageList, Entity.QuantitaTableName, string.Empty);
			}
		}

        /// <summary>
        /// Imposta l'id ed il nr di riga per le righe aggiunte nella griglia
        /// </summary>
        protected override void PrepareUpdate()
        {
            // Chiamo il metodo base per gestire le tabelle 1 a n
            base.PrepareUpdate();


            DataDB db = DataDBFactory.DBCreate();

            DataParameters dp = new DataParameters();
            // Only rows in the Added state are read; the query also skips rows whose IdListino or
            // IdValidita is 0.
            dp.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));

            List<RigaListino> rigaAggiunte = db.ExecuteRead<List<RigaListino>>(GetSqlStringCommand(SqlCommand.GET_RIGHE_LISTINO_AGGIUNTE), dp);
            foreach (RigaListino rigaAggiunta in rigaAggiunte)
            {
                if (rigaAggiunta.IdListino != 0 && rigaAggiunta.IdValidita != 0)
                {
                    // The next IdRiga and NrRiga are computed from the rows already stored in
                    // STDListinoRighe. For example, with a stored maximum IdRiga of 4 the added
                    // row gets 5; with no stored rows it gets 1.
                    ImpostaMaxIdRiga(rigaAggiunta);
                }
            }

            // Copies IdListino, IdValidita and IdRiga from the list temp table onto quantity rows
            // with the same CodListino. It must follow the id assignment above, or new quantity
            // rows would carry the old ids.
            db.ExecuteCommand(GetSqlStringCommand(SqlCommand.IMPOSTA_IDLISTINO_IDVALIDITA_QUANTITA));

            StringBuilder sb = new StringBuilder();
            // There is no WHERE clause, so every row of the quantity temp table gets the current
            // article code.
            sb.AppendFormat("UPDATE {0} SET CodArt = @Articolo ", Entity.QuantitaTableName);

            DataParameters dpArticolo = new DataParameters();
            // A null article code is written as an empty string.
            dpArticolo.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo ?? string.Empty));
            db.ExecuteCommand(sb.ToString(), dpArticolo);

            // Forzo il codice articolo sulla tabella delle quantità.
            ListinoDataLayer dl = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            // This statement is built by ListinoDataLayer for the quantity temp table, not by
            // GetSqlStringCommand in this class.
            db.ExecuteCommand(dl.GetSqlStringCommand(SqlCommand.UpdateIdRigaQtaModale, Entity.QuantitaTableName, string.Empty, string.Empty));
        }

		/// <summary>
		/// Saves the grids by deleting and re-inserting rows rather than updating them. First,
		/// stored list rows that were modified or deleted are removed. Next, all added and modified
		/// rows are inserted and stamped with UltimaModifica. Finally, each touched quantity grid
		/// is deleted and rebuilt from its non-deleted temp rows.
		/// </summary>
		protected override void Update(DataDB db)
		{
            base.Update(db);

            DataParameters dp = new DataParameters();
            // The parameter named @TempTableColumnStateAdded carries the Modified value here, so
            // the query below picks list rows in the Modified or Deleted state.
            dp.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Modified));
            dp.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
            // The query reads the list temp table (ListiniTableName), not the quantity table, and
            // skips rows with a zero IdListino or IdValidita.
            List<RigaListino> righeListino = db.ExecuteRead<List<RigaListino>>(GetSqlStringCommand(SqlCommand.GET_RIGHE_QUANTITA_LISTINO_CANCELLATE), dp);

            if (righeListino.Count != 0)
			{
                // Per cancellare le righe per quantità, per includere la cancellazione della riga, passo dalla
                // tabella temporanea per resettare il campo TempTableColumnState, altrenti, essendo nullo per le righe
                // cancellate e quindi considerandole inserite, si va in errore da Constraint Not Null su TempTableColumnState.
                foreach (RigaListino rigaListino in righeListino)
                {
                    // Setto la riga come aggiunta.
                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("IdListino", DataType.Int, rigaListino.IdListino));
                    dataParameters.Add(new DataParameter("IdValidita", DataType.Int, rigaListino.IdValidita));
                    dataParameters.Add(new DataParameter("IdRiga", DataType.Int, rigaListino.IdRiga));
                    dataParameters.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));

                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendFormat("UPDATE {0} SET TempTableColumnState = @TempTableColumnStateAdded WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga ", Entity.QuantitaTableName);

                    db.ExecuteCommand(stringBuilder.ToString(), dataParameters);
                    // Removes the stored list row. For a Modified row this makes room for the
                    // re-insert by INSERT_RIGHE_LISTINO below, which uses the same IdListino,
                    // IdValidita and IdRiga.
                    db.ExecuteCommand(GetSqlStringCommand(SqlCommand.DELETE_RIGHE_LISTINO), dataParameters);
                }
			}

            DataParameters dataParameters1 = new DataParameters();
            dataParameters1.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));
            dataParameters1.Add(new DataParameter("@TempTableColumnStateModified", DataType.Int, TempTableColumnState.Modified));
            // Turns every Modified list temp row into Added, so the single insert below covers
            // both new and modified rows. It must run after the delete loop, which selected rows
            // by the Modified state.
            db.ExecuteCommand(GetSqlStringCommand(SqlCommand.IMPOSTA_STATO_IN_AGGIUNTA_MODIFICATE), dataParameters1);

            DataParameters dp1 = new DataParameters();
            dp1.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));
            dp1.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo ?? string.Empty));
            // Copies all Added list temp rows into STDListinoRighe, with CodArt taken from
            // @Articolo; a null article code becomes an empty string.
            db.ExecuteCommand(GetSqlStringCommand(SqlCommand.INSERT_RIGHE_LISTINO), dp1);

            DataParameters dp2 = new DataParameters();
            dp2.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));
            // After the state rewrite above, this read also returns the rows that were Modified.
            List<RigaListino> rigaAggiunte = db.ExecuteRead<List<RigaListino>>(GetSqlStringCommand(SqlCommand.GET_RIGHE_LISTINO_AGGIUNTE), dp2);
            if (rigaAggiunte.Count != 0)
			{
                foreach (RigaListino rigaAggiunta in rigaAggiunte)
				{
                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("IdListino", DataType.Int, rigaAggiunta.IdListino));
                    dataParameters.Add(new DataParameter("IdValidita", DataType.Int, rigaAggiunta.IdValidita));
                    dataParameters.Add(new DataParameter("IdRiga", DataType.Int, rigaAggiunta.IdRiga));
                    // DateTime.Now is read once per row, so rows saved together can get slightly
                    // different timestamps.
                    dataParameters.Add(new DataParameter("UltimaModifica", DataType.Date, DateTime.Now));

                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("UPDATE STDListinoRighe SET UltimaModifica = @UltimaModifica WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga ");

                    db.ExecuteCommand(stringBuilder.ToString(), dataParameters);
                }
			}

            DataParameters dataParameters2 = new DataParameters();
            dataParameters2.Add(new DataParameter("@TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));
            dataParameters2.Add(new DataParameter("@TempTableColumnStateModified", DataType.Int, TempTableColumnState.Modified));
            dataParameters2.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
            DataTable listiniGriglieNuovouModificate = new DataTable();
            DataTable dataRowNonCancellati = new DataTable();

            // Returns one row per distinct IdListino, IdRiga and IdValidita among quantity rows in
            // the Added, Modified or Deleted state. Grids with no changed quantity rows are not
            // rewritten.
            db.ExecuteRead(listiniGriglieNuovouModificate, GetSqlStringCommand(SqlCommand.GET_GRIGLIE_CON_LISTINO), dataParameters2);
            if (listiniGriglieNuovouModificate.Rows.Count > 0)
            {
                for (int i = 0; i < listiniGriglieNuovouModificate.Rows.Count; i++)
                {
                    DataParameters dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("IdListino", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdListino")));
                    dataParameters.Add(new DataParameter("IdValidita", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdValidita")));
                    dataParameters.Add(new DataParameter("IdRiga", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdRiga")));

                    // Removes every stored quantity row of this grid, so the insert below rebuilds
                    // the grid from the temp table.
                    db.ExecuteCommand(GetSqlStringCommand(SqlCommand.DELETE_RIGHE_QUANTITA_LISTINO), dataParameters);

                    DataParameters dataParametersRighe = new DataParameters();
                    dataParametersRighe.Add(new DataParameter("idListino", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdListino")));
                    dataParametersRighe.Add(new DataParameter("IdValidita", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdValidita")));
                    dataParametersRighe.Add(new DataParameter("IdRiga", DataType.Int, DataTableHelper.GetField<int>(listiniGriglieNuovouModificate.Rows[i], "IdRiga")));

                    // Looks up the parent row in STDListinoRighe; the quantity rows are
                    // re-inserted only when that query returns rows.
                    db.ExecuteRead(dataRowNonCancellati, GetSqlStringCommand(SqlCommand.GET_GRIGLIE_CON_LISTINO_DELETED), dataParametersRighe);

                    if (dataRowNonCancellati.Rows.Count > 0)
                    {
                        DataParameters dataParameters2C = new DataParameters();
                        dataParameters2C.Add(new DataParameter("TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
                        dataParameters2C.Add(new DataParameter("idListino", DataType.Int, DataTableHelper.GetField<int>(dataRowNonCancellati.Rows[i], "IdListino")));
                        dataParameters2C.Add(new DataParameter("IdValidita", DataType.Int, DataTableHelper.GetField<int>(dataRowNonCancellati.Rows[i], "IdValidita")));
                        dataParameters2C.Add(new DataParameter("IdRiga", DataType.Int, DataTableHelper.GetField<int>(dataRowNonCancellati.Rows[i], "IdRiga")));

                        // Despite its name, UPDATE_RIGHE_QUANTITA_LISTINO is an INSERT ... SELECT
                        // of the grid's non-deleted temp rows. For example, a grid with three temp
                        // rows, one of them Deleted, ends up with two stored rows.
                        db.ExecuteCommand(GetSqlStringCommand(SqlCommand.UPDATE_RIGHE_QUANTITA_LISTINO), dataParameters2C);
                    }
                }
            }
		}

		/// <summary>
		/// Runs three independent queries on the quantity temp table, each joined to the list temp
		/// table, and adds one error per row returned.
		/// </summary>
		private void CheckQuantita(MessageList messageList, string nomeTempTable, string nomeTempTable2)
		{
			
			DataTable elencoQuantita = new DataTable();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
			DataDB db = DataDBFactory.DBCreate();


            // Flags quantity rows with a zero unit value, all four discount percentages at 0 and a
            // zero discount amount.
            db.ExecuteRead(elencoQuantita, GetSqlStringCommand(SqlCommand.CHECK_VALORI_QUANTITA), dataParameters);
			if (elencoQuantita.Rows.Count > 0)
			{
				for (int i = 0; i < elencoQuantita.Rows.Count; i++)
				{
					// The three format arguments are the article code, the validity description
					// and the quantity row id.
					messageList.Add(new MessageItem("Per l'articolo {0} con validita {1} alla riga {2} occorre inserire il valore unitario, una percentuale di sconto o lo sconto a valore", -1, MessageType.Error, new String[]{DataTableHelper.GetField<string>(elencoQuantita.Rows[i], "CodArt"), DataTableHelper.GetField<String>(elencoQuantita.Rows[i], "DescrizioneValidita").ToString(),
						DataTableHelper.GetField<int>(elencoQuantita.Rows[i], "IdRigaQta").ToString()}));
				}
			}

            // A new DataTable for each query keeps the previous check's rows out of the next
            // count.
            elencoQuantita = new DataTable();
            // For example, a row with QtaDa 10 and QtaA 5 is reported.
            db.ExecuteRead(elencoQuantita, GetSqlStringCommand(SqlCommand.CHECK_QUANTITA_INIZIALE_MAGGIORE_QUANTITA_FINALE), dataParameters);
			if (elencoQuantita.Rows.Count > 0)
			{
				for (int i = 0; i < elencoQuantita.Rows.Count; i++)
				{
                    messageList.Add(new MessageItem("Per l'articolo {0} con validita {1} alla riga {2} la quantità iniziale è maggiore della quantità finale", -1, MessageType.Error, new String[]{DataTableHelper.GetField<string>(elencoQuantita.Rows[i], "CodArt"),DataTableHelper.GetField<String>(elencoQuantita.Rows[i], "DescrizioneValidita").ToString(),
						DataTableHelper.GetField<int>(elencoQuantita.Rows[i], "IdRigaQta").ToString()}));
				}
			}

            elencoQuantita = new DataTable();
            // Pairs each quantity row with the row whose IdRigaQta is one higher in the same
            // IdRiga and CodListino, and reports the pair when the next row's QtaDa is not above
            // this row's QtaA. For example, 1–10 followed by 10–20 is reported, while 1–10
            // followed by 11–20 passes.
            db.ExecuteRead(elencoQuantita, GetSqlStringCommand(SqlCommand.CHECK_QUANTITA_FINALE_MAGGIORE_QUANTITA_INIZIALE_PROSSIMA), dataParameters);
			if (elencoQuantita.Rows.Count > 0)
			{
				for (int i = 0; i < elencoQuantita.Rows.Count; i++)
				{
					// The message names the earlier row of the pair (IdRigaQtaPrec).
					messageList.Add(new MessageItem("Per l'articolo {0} con validita {1} alla riga {2} la quantità finale è maggiore della quantità iniziale della riga successiva", -1, MessageType.Error, new String[]{DataTableHelper.GetField<string>(elencoQuantita.Rows[i], "CodArt"),DataTableHelper.GetField<String>(elencoQuantita.Rows[i], "DescrizioneValidita").ToString(),
						DataTableHelper.GetField<int>(elencoQuantita.Rows[i], "IdRigaQtaPrec").ToString()}));
				}
			}
		}

		/// <summary>
		/// Reports each IdListino/IdValidita pair that occurs more than once among non-deleted list
		/// temp rows. There is one message per duplicated pair, not one per copy.
		/// </summary>
		private void CheckListiniDuplicati(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataTable dataTable = new DataTable();
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
			db.ExecuteRead(dataTable, GetSqlStringCommand(SqlCommand.GET_LISTINI_DUPLICATI), dataParameters);
			if (dataTable.Rows.Count > 0)
			{
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					messageList.Add(new MessageItem("Il Listino {0} è presente più volte nella lista delle Listini.", -1, MessageType.Error, new String[] { DataTableHelper.GetField<string>(dataTable.Rows[i], "DescrizioneListino") }));
				}
			}
		}

        private void CheckUnitaMisura(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
            ListinoDataLayer dataLayer = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            // The query text comes from ListinoDataLayer for the list temp table; each row it
            // returns is reported as a list without a unit of measure.
            db.ExecuteRead(dataTable, dataLayer.GetSqlStringCommand(SqlCommand.CheckUnitaMisura, Entity.ListiniTableName, string.Empty, string.Empty), dataParameters);
			if (dataTable.Rows.Count > 0)
			{
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					messageList.Add(new MessageItem("Per il Listino {0} non è stata impostata una Unità di Misura.", -1, MessageType.Error, new String[] { DataTableHelper.GetField<string>(dataTable.Rows[i], "DescrizioneListino") }));
				}
			}
		}

        private void CheckProdotti(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
            ListinoDataLayer dataLayer = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            // The query text comes from ListinoDataLayer (CheckArticoli3); each row it returns is
            // reported as a list missing a value or discount.
            db.ExecuteRead(dataTable, dataLayer.GetSqlStringCommand(SqlCommand.CheckArticoli3, Entity.ListiniTableName, string.Empty, string.Empty), dataParameters);
            if (dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    messageList.Add(new MessageItem("Per il listino {0} occorre inserire il valore unitario, una percentuale di sconto o lo sconto a valore", -1, MessageType.Error, new String[] { DataTableHelper.GetField<string>(dataTable.Rows[i], "DescrizioneListino") }));
                }
            }
        }

        private void CheckIdValidita(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
            // Reports non-deleted list temp rows whose IdValidita is 0.
            db.ExecuteRead(dataTable, GetSqlStringCommand(SqlCommand.CHECK_LISTINI_SENZA_VALIDITA), dataParameters);
            if (dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    messageList.Add(new MessageItem("Per il Listino {0} non è stata impostata una Data di Validità.", -1, MessageType.Error, new String[] { DataTableHelper.GetField<string>(dataTable.Rows[i], "DescrizioneListino") }));
                }
            }
        }

        /// <summary>
        /// Assegna all'idriga ed al nr riga il max + 1
        /// </summary>
        /// <param name="rigaAggiunta"></param>
        private void ImpostaMaxIdRiga(RigaListino rigaAggiunta)
		{
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdListino", DataType.Int, rigaAggiunta.IdListino));
            dataParameters.Add(new DataParameter("IdValidita", DataType.Int, rigaAggiunta.IdValidita));
            dataParameters.Add(new DataParameter("TempTableColumnStateAdded", DataType.Int, TempTableColumnState.Added));
            // Both subqueries read only STDListinoRighe, not the temp table. The UPDATE writes the
            // computed values to every Added row with this IdListino and IdValidita. For example,
            // a stored maximum IdRiga of 4 and NrRiga of 7 give 5 and 8.
            db.ExecuteCommand(GetSqlStringCommand(SqlCommand.SET_MAX_ID_RIGA), dataParameters);
		}

		private void ReadParametriAggiuntivi()
		{
			ParametriAziendaMagazzino parametri = AlbeTorCommon.GetParametriAziendaMagazzino( AlbeTor );
			// Takes the larger of the sales and purchase discount counts; for example, sales 2 and
			// purchase 3 give 3. When the counts are equal, the purchase value is used.
			if(parametri.NumeroScontiVendita > parametri.NumeroScontiAcquisto)
				Entity.NumeroSconti = (int)parametri.NumeroScontiVendita;
			else
				Entity.NumeroSconti = (int)parametri.NumeroScontiAcquisto;

			if (Entity.NumeroSconti == 0)
				Entity.NumeroSconti = (int)parametri.NumeroScontiVendita;

			ProdottiOperativi prodoottiOperativi = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
			// The article's product data decides the document row type stored on the entity.
			Entity.TipoArticolo = prodoottiOperativi.ToTipoRigaDocumento();

			// The RAEE contribution flag is read only for services; for other types
			// IsContributoRaee keeps its current value.
			if (Entity.TipoArticolo == TipoRigaDocumento.Servizio) 
			{
				ProdottiServizi ps = AlbeTorCommon.GetProdottiServizi(AlbeTor, Entity.Articolo);
				Entity.IsContributoRaee = ps.IsContributoRAEE;
			}
		}
		
		/// <summary>
		/// Returns the SQL text for one SqlCommand value, with an empty string for a value that has
		/// no case. Table names go in through AppendFormat and values through named parameters. The
		/// one exception is the article code in GET_RIGHE_QUANTITA_LISTINO, which is written in as
		/// a literal.
		/// </summary>
		private string GetSqlStringCommand(SqlCommand command)
		{
			StringBuilder sql = new StringBuilder();

			switch (command)
			{
                    case SqlCommand.GET_RIGHE_LISTINO:
						// Joins list header, validity and row to the article master data for the
						// article, and includes the header and article columns the grid shows.
						sql.Append("SELECT STDListinoTesta.IdListino, STDListinoValidita.IdValidita, STDListinoRighe.IdRiga,STDListinoTesta.TipoListino, STDListinoTesta.CodDivisa, ");
						sql.Append("STDListinoRighe.CodListino,	STDListinoTesta.DescrizioneListino,	STDListinoValidita.DescrizioneValidita,STDListinoRighe.CodUnMis, ");
						sql.Append("STDListinoRighe.ImportoSconto,STDListinoRighe.PercentualeSconto1, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, ");
						sql.Append("STDListinoRighe.PercentualeSconto4, STDListinoRighe.NrRiga, STDListinoRighe.UtilizzaScalaQta, STDListinoRighe.ValoreUnitario, ");
						sql.Append("MAGAnagraficaArticoli.FineValidita, MAGAnagraficaArticoli.ContributoRAEE, STDListinoTesta.TipoPrezzo ");
						sql.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
						sql.Append("FROM STDListinoTesta INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino INNER JOIN STDListinoRighe ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita INNER JOIN MAGAnagraficaArticoli on STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
						sql.Append("WHERE STDListinoRighe.CodArt = @Articolo ");
						return sql.ToString();
                    case SqlCommand.GET_RIGHE_QUANTITA_LISTINO:
						// The article code becomes a literal CodArt column on every copied
						// quantity row. Single quotes are doubled, so a code such as O'X stays one
						// string literal.
						sql.AppendFormat("SELECT IdListino, IdValidita, IdRiga, '{0}' AS CodArt, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, ", Entity.Articolo == null ? null : Entity.Articolo.Replace("'", "''"));
						sql.Append("PercentualeSconto3, PercentualeSconto4, ImportoSconto, CodListino ");
						sql.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
						sql.Append("FROM STDViewListiniRigheQta WHERE CodArt  = @Articolo ");
						return sql.ToString();
                    case SqlCommand.GET_LISTINI_DUPLICATI:
						// HAVING COUNT(*) > 1 keeps only the pairs listed more than once.
						sql.AppendFormat("SELECT IdListino, IdValidita, DescrizioneListino, COUNT(*) FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted GROUP BY IdListino, IdValidita, DescrizioneListino HAVING COUNT(*) > 1", Entity.ListiniTableName);
						return sql.ToString();
                    case SqlCommand.CHECK_LISTINI_SENZA_VALIDITA:
						sql.AppendFormat("SELECT DescrizioneListino FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND IdValidita = 0 ", Entity.ListiniTableName);
						return sql.ToString();
                    case SqlCommand.SET_MAX_ID_RIGA:
						// isnull(Max(...), 0) + 1 gives 1 when the list and validity have no
						// stored rows yet.
						sql.AppendFormat("update {0} set IdRiga = (select isnull(Max(idriga), 0) + 1 as IdRiga from STDListinoRighe where IdListino = @IdListino AND IdValidita = @IdValidita), ", Entity.ListiniTableName);
						sql.Append("NrRiga = (select isnull(Max(NrRiga), 0) + 1 as IdRiga from STDListinoRighe where IdListino = @IdListino AND IdValidita = @IdValidita) ");
						sql.Append("where IdListino = @IdListino AND IdValidita = @IdValidita and TempTableColumnState = @TempTableColumnStateAdded");
						return sql.ToString();
                    case SqlCommand.GET_RIGHE_LISTINO_AGGIUNTE:
					    sql.AppendFormat("SELECT * FROM {0} WHERE TempTableColumnState = @TempTableColumnStateAdded AND IdListino <> 0 AND IdValidita <> 0 ", Entity.ListiniTableName);
						return sql.ToString();
                    case SqlCommand.GET_RIGHE_QUANTITA_LISTINO_CANCELLATE:
						sql.AppendFormat("SELECT * FROM {0} WHERE (TempTableColumnState = @TempTableColumnStateAdded OR TempTableColumnState = @TempTableColumnStateDeleted) AND IdListino <> 0 AND IdValidita <> 0 ", Entity.ListiniTableName);
						return sql.ToString();
                    case SqlCommand.INSERT_RIGHE_LISTINO:
						sql.Append("INSERT INTO STDListinoRighe ");
						sql.Append("(IdListino, IdValidita, IdRiga, NrRiga, CodArt, CodUnMis, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, ");
						sql.Append("PercentualeSconto4, ImportoSconto, UtilizzaScalaQta) ");
						// CodArt is taken from the @Articolo parameter, not from the temp table.
						sql.Append("SELECT IdListino, IdValidita, IdRiga, NrRiga, @Articolo AS CodArt, CodUnMis, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, ");
						sql.Append("PercentualeSconto4, ImportoSconto, UtilizzaScalaQta ");
						sql.AppendFormat("FROM {0} ", Entity.ListiniTableName);
						sql.Append("WHERE TempTableColumnState = @TempTableColumnStateAdded ");
						return sql.ToString();
					case SqlCommand.DELETE_RIGHE_LISTINO:
						sql.Append("DELETE FROM STDListinoRighe WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga ");
						return sql.ToString();
					case SqlCommand.DELETE_RIGHE_QUANTITA_LISTINO:
						sql.Append("DELETE FROM STDListinoRigheQta WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga ");
						return sql.ToString();
					case SqlCommand.IMPOSTA_STATO_IN_AGGIUNTA_MODIFICATE:
						sql.AppendFormat("UPDATE {0} set TempTableColumnState = @TempTableColumnStateAdded where TempTableColumnState = @TempTableColumnStateModified ", Entity.ListiniTableName);
						return sql.ToString();
                    case SqlCommand.IMPOSTA_IDLISTINO_IDVALIDITA_QUANTITA:
						sql.AppendFormat("UPDATE {0} ", Entity.QuantitaTableName);
						sql.AppendFormat("SET {0}.IdListino = {1}.IdListino, ", Entity.QuantitaTableName, Entity.ListiniTableName);
						sql.AppendFormat("{0}.IdValidita = {1}.IdValidita, ", Entity.QuantitaTableName, Entity.ListiniTableName);
						sql.AppendFormat("{0}.IdRiga = {1}.IdRiga ", Entity.QuantitaTableName, Entity.ListiniTableName);
						// Quantity rows are matched to list rows by CodListino alone.
						sql.AppendFormat("FROM {0} INNER JOIN {1} ON {0}.CodListino={1}.CodListino ", Entity.QuantitaTableName, Entity.ListiniTableName);
						return sql.ToString();
					case SqlCommand.GET_GRIGLIE_CON_LISTINO:
						// GROUP BY returns one row per quantity grid.
						sql.AppendFormat("SELECT IdListino, IdRiga, IdValidita FROM {0} WHERE TempTableColumnState = @TempTableColumnStateModified or TempTableColumnState = @TempTableColumnStateAdded OR TempTableColumnState = @TempTableColumnStateDeleted  GROUP BY IdListino, IdRiga, IdValidita", Entity.QuantitaTableName);
						return sql.ToString();
					case SqlCommand.UPDATE_RIGHE_QUANTITA_LISTINO:
						sql.Append("INSERT INTO STDListinoRigheQta ");
						sql.Append("(IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto) ");
						sql.Append("SELECT IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto ");
						sql.AppendFormat("FROM {0} ", Entity.QuantitaTableName);
						// Rows in the Deleted state are left out of the insert.
						sql.AppendFormat("WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND {0}.IdListino = @IdListino AND {0}.IdValidita = @IdValidita AND {0}.IdRiga = @IdRiga ", Entity.QuantitaTableName);
						return sql.ToString();
					case SqlCommand.CHECK_VALORI_QUANTITA:
						sql.AppendFormat("SELECT NrRigaQta, IdRigaQta,CodArt,DescrizioneValidita  ");
						// The join on IdValidita and CodListino supplies DescrizioneValidita from
						// the list temp table for the messages.
						sql.AppendFormat("FROM {0} R1 INNER JOIN {1} AS R2 ON R1.IdValidita = R2.IdValidita AND R1.CodListino = R2.CodListino ", Entity.QuantitaTableName, Entity.ListiniTableName);
						sql.Append("WHERE R1.TempTableColumnState <> @TempTableColumnStateDeleted AND R1.ValoreUnitario = 0 AND ");
						sql.Append("(R1.PercentualeSconto1 = 0 AND R1.PercentualeSconto2 = 0 AND R1.PercentualeSconto3 = 0 AND R1.PercentualeSconto4 = 0) AND R1.ImportoSconto = 0");
						return sql.ToString();
					case SqlCommand.CHECK_QUANTITA_INIZIALE_MAGGIORE_QUANTITA_FINALE:
						sql.Append("SELECT NrRigaQta, IdRigaQta,CodArt, DescrizioneValidita  ");
						sql.AppendFormat("FROM {0} R1 INNER JOIN {1} AS R2 ON R1.IdValidita = R2.IdValidita AND R1.CodListino = R2.CodListino ", Entity.QuantitaTableName, Entity.ListiniTableName);
						sql.Append("WHERE R1.TempTableColumnState <> @TempTableColumnStateDeleted AND QtaDa > QtaA");
						return sql.ToString();
					case SqlCommand.CHECK_QUANTITA_FINALE_MAGGIORE_QUANTITA_INIZIALE_PROSSIMA:
						sql.Append("SELECT R1.IdListino, R1.IdRigaQta AS IdRigaQtaPrec , R2.IdRigaQta AS IdRigaQtaSucc, R1.CodArt, DescrizioneValidita  ");
						sql.AppendFormat("FROM {0} AS R1 ", Entity.QuantitaTableName);
						sql.AppendFormat("INNER JOIN {0} AS R2 ON R1.IdRiga = R2.IdRiga AND R1.CodListino = R2.CodListino ", Entity.QuantitaTableName);							
						sql.AppendFormat("INNER JOIN {0} AS R3 ON R1.CodListino = R3.CodListino ", Entity.ListiniTableName);
						// Rows count as consecutive by IdRigaQta, not by NrRigaQta.
						sql.Append(" WHERE R2.IdRigaQta = R1.IdRigaQta + 1 ");
						sql.Append(" AND R2.QTADA <= R1.QTAA ");
						sql.Append(" AND R1.TempTableColumnState <> @TempTableColumnStateDeleted");
						return sql.ToString();
					case SqlCommand.GET_GRIGLIE_CON_LISTINO_DELETED:
						// Used to check that the parent list row exists before its quantity rows
						// are re-inserted.
						sql.Append("SELECT IdListino, IdRiga, IdValidita FROM STDListinoRighe WHERE IdListino = @IdListino AND IdValidita = @IdValidita AND IdRiga = @IdRiga");
						return sql.ToString();
			}

			// Reached only for a command with no case, and returns an empty string.
			return sql.ToString();
		}
	}
}
