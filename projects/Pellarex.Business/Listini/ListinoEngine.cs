/*
 * Abstract engine behind the four price-list card engines: each subclass only supplies the typed
 * temp-table and paged-data factories through the three abstract methods, while this class drives
 * reading, validation, preparation before saving and the push of imported rows into the article
 * master table. Read() sets up a new card with empty tables bound to IdListino 0, while
 * Read(pkValue, onlyBrowsing) loads an existing list either as paged data over the real tables or
 * as temp-table copies. CheckUpdate fills mArticoliNuoviImportati, which
 * AggiornaDatiAnagraficaArticoli later consumes, so validation has to run before that update step
 * in the same save.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Listini
{
    /// <summary>
    /// engine di ListinoTesta
    /// </summary>
    public abstract class ListinoEngine : ActiveCardEngineBase
    {
        #region Variabili locali

        /// <summary>
        /// Data layer created once in the constructor; supplies the SQL text for the read queries
        /// and every validation check used in CheckUpdate.
        /// </summary>
        protected ListinoDataLayer mListinoDAL;
        /// <summary>
        /// Imported rows whose articles are new to the article master; rebuilt by each non-deleting
        /// CheckUpdate and read by AggiornaDatiAnagraficaArticoli.
        /// </summary>
        private List<RigaProdottoListinoCommon> mArticoliNuoviImportati;

        #endregion

        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="item">item name passed in base engine Create</param>
        protected ListinoEngine(string item)
            : base(item)
        {
            // Created before any Read so the read and check methods can always dereference it.
            mListinoDAL = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");

            // Starts empty so AggiornaDatiAnagraficaArticoli sees a count of zero and inserts
            // nothing if no validation has filled the list.
            mArticoliNuoviImportati = new List<RigaProdottoListinoCommon>();
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Each subclass returns a master/detail temp table typed with its own validity row and
        /// product row classes; both Read overloads build RigheListinoMS through this.
        /// </summary>
        protected abstract TempTable1N CreaTempTable1NListino(string name, string sqlQueryMaster, DataParameters parametriWhereMaster, string sqlQuerySlave, DataParameters parametriWhereSlave, PropertyRelation propertyRelation);

        /// <summary>
        /// Browsing counterpart of CreaTempTable1NListino: subclasses return paged master/detail
        /// data typed with their row classes, built from named queries over the real tables.
        /// </summary>
        protected abstract PagedData1N CreaPagedData1NListino(string name, string masterSqlName, DataParameters parametriWhereMaster, string slaveSqlName, DataParameters parametriWhereSlave, PropertyRelation propertyRelation);

        /// <summary>
        /// Subclasses return the quantity-scale temp table typed with their own quantity row class.
        /// </summary>
        protected abstract TempTable CreaTempTableListinoQuantita(string name, string sqlQuery, DataParameters parametriWhere);

        #endregion
        #region Override metodi protetti

        /// <summary>
        /// Entity di lavoro
        /// </summary>
        protected ListinoEntity Entity
        {
            // Cast of the base engine's business entity; it holds a ListinoEntity only if the
            // engine was built for a price-list item.
            get
            {
                return (ListinoEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Override dela Read del metodo base
        /// </summary>
        /// <returns>AbstractActiveCardEntity</returns>
        protected override AbstractActiveCardEntity Read()
        {
            // The base read runs first so Entity exists before the list type and tables are
            // assigned to it.
            base.Read();

            //assegno la tipologia solo se sono in Read e non in Browsing.
            // attenzione, occorre assegnarlo prima di creare la collection!!!
            //assegno direttamente la tipologia si modo da avere i dati di default della collection
            switch (mItemName)
            {
                // The item name passed to the constructor picks the list type; an item name
                // outside these four cases leaves TipoListino as the base read set it.
                case "ListinoAnagraficoCliente":
                    Entity.TipoListino = TipoListino.AnagraficoCliente;
                    break;
                case "ListinoAziendaleCliente":
                    Entity.TipoListino = TipoListino.AziendaleCliente;
                    break;
                case "ListinoAnagraficoFornitore":
                    Entity.TipoListino = TipoListino.AnagraficoFornitore;
                    break;
                case "ListinoAziendaleFornitore":
                    Entity.TipoListino = TipoListino.AziendaleFornitore;
                    break;
            }

            // A new list always starts with defined prices, whatever the list type.
            Entity.TipologiaPrezzo = TipoPrezzoListino.PrezzoDefinito;

            DataParameters parametriWhere = new DataParameters();
            // IdListino 0 is bound so the read, articles and quantity queries start the new card's
            // temp tables for no saved list.
            parametriWhere.Add(new DataParameter("IdListino", DataType.Int, 0));

            //temp table collection per validità e figlio
            Entity.RigheListinoMS = CreaTempTable1NListino(
                "RigheListinoMS",
                mListinoDAL.GetSqlStringCommand(SqlCommand.ReadValidita, TempTablePlaceHolder, string.Empty, string.Empty),
                parametriWhere,
                mListinoDAL.GetSqlStringCommand(SqlCommand.ReadArticoli, TempTablePlaceHolder, string.Empty, string.Empty),
                parametriWhere,
                new PropertyRelation("IdValidita", "IdValidita", DataType.Int));

            // The quantity scale reuses the same IdListino 0 filter as the validity and article
            // tables.
            Entity.RigheQuantita = CreaTempTableListinoQuantita("RigheQuantita", mListinoDAL.GetSqlStringCommand(SqlCommand.ReadQuantita, TempTablePlaceHolder, string.Empty, string.Empty), parametriWhere);

            // Company warehouse settings are loaded after the tables exist, so they end up on the
            // entity returned to the caller.
            ReadParametriAggiuntivi();

            return Entity;
        }

        /// <summary>
        /// Pure pass-through to the base implementation with no list-specific work.
        /// </summary>
        protected override AbstractActiveCardEntity ReadFromEntity(AbstractActiveCardEntity entity)
        {
            return base.ReadFromEntity(entity);
        }

        /// <summary>
        /// Override readu del metodo base
        /// </summary>
        /// <param name="pkValue">chiave</param>
        /// <param name="onlyBrowsing">indicatore se copia in temp o meno</param>
        /// <returns>AbstractActiveCardEntity</returns>
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // After the base read, Entity.IdListino holds the loaded key, which the filter below
            // relies on.
            base.Read(pkValue, onlyBrowsing);

            DataParameters whereMaster = new DataParameters();
            // One parameter set serves the master, detail and quantity queries, so all three read
            // the same list.
            whereMaster.Add(new DataParameter("IdListino", DataType.Int, Entity.IdListino));
            // Validity rows (master) and product rows (detail) are linked on IdValidita with the
            // same name on both sides.
            PropertyRelation rel = new PropertyRelation("IdValidita", "IdValidita", DataType.Int);

            // in browsing non faccio una copia in Temp e quindi uso le tabelle vere
            if (onlyBrowsing)
            {
                // Browsing reads the real tables through the named queries RigheListinoValidita
                // and RigheListinoArticoli instead of copying them into temp tables.
                Entity.RigheListinoMS = CreaPagedData1NListino(
                    "RigheListinoMS",
                    "RigheListinoValidita",
                    whereMaster,
                    "RigheListinoArticoli",
                    whereMaster,
                    rel);
            }
            else
            {
                // Editing copies validity and product rows into temp tables so changes stay out of
                // the real tables until the save.
                Entity.RigheListinoMS = CreaTempTable1NListino(
                    "RigheListinoMS",
                    mListinoDAL.GetSqlStringCommand(SqlCommand.ReadValidita, TempTablePlaceHolder, string.Empty, string.Empty),
                    whereMaster,
                    mListinoDAL.GetSqlStringCommand(SqlCommand.ReadArticoli, TempTablePlaceHolder, string.Empty, string.Empty),
                    whereMaster,
                    rel);
            }

            // The quantity scale is always loaded into a temp table, in browsing as well as in
            // editing.
            Entity.RigheQuantita = CreaTempTableListinoQuantita("RigheQuantita", mListinoDAL.GetSqlStringCommand(SqlCommand.ReadQuantita, TempTablePlaceHolder, string.Empty, string.Empty), whereMaster);

            ReadParametriAggiuntivi();

            // Must run after RigheListinoMS is assigned, because it queries the master table's
            // name.
            ReadMaxNrRiga();

            return Entity;
        }

        /// <summary>
        /// Override del metodo base per la validazione dei dati
        /// </summary>
        /// <param name="messageList">L'oggetto collection per la gestione dela sequenza dei messaggi</param>
        protected override void CheckUpdate(MessageList messageList)
        {
            // Base checks run first; the list checks below add their messages to the same
            // messageList.
            base.CheckUpdate(messageList);

            //In cancellazione non faccio controlli
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                //Controllo il codice listino (obbligatorio e che non esista già)
                mListinoDAL.CheckEsistenzaListino(messageList, Entity);

                // Only lists tied to a customer or supplier need a valid master-data record;
                // company-wide lists skip this check.
                if (Entity.TipoListino == TipoListino.AnagraficoCliente || Entity.TipoListino == TipoListino.AnagraficoFornitore)
                {
                    Anagrafica anagraficaListino = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                    if (!anagraficaListino.IsValid)
                    {
                        // The message is attached to the IdAnagrafica field so the error points at
                        // it.
                        messageList.Add(new MessageItem("Impostare una anagrafica valida per identificare il listino", -1, MessageType.Error, "IdAnagrafica"));
                    }
                }

                //Controllo le date di validità del listino
                mListinoDAL.CheckDataValiditaListino(messageList, Entity);

                //Controllo la data fine validità approppriata
                mListinoDAL.CheckDataFineValiditaListino(messageList, Entity);

                //controllo presenza date validità
                mListinoDAL.CheckPresenzaDataValidita(messageList, Entity);

                //controllo se righe hanno tutte le date popolate
                mListinoDAL.CheckPresenzaRigheProdottiDataValidita(messageList, Entity);

                //Controllo i prodotti del listino
                List<int> prodottiIgnorare = new List<int>();
                // Filled by CheckProdotti; not read again in this method.
                List<string> righeMancanti = new List<string>();

                // The flag before prodottiIgnorare is true when the price type is first-discount
                // percentage or all-discount percentage, so the product check knows prices are
                // given as discounts.
                mListinoDAL.CheckProdotti(messageList, Entity.ProdottiTableName, Entity.ValiditaTableName, false,
                                         Entity.TipologiaPrezzo == TipoPrezzoListino.PercentualeSconto1 || Entity.TipologiaPrezzo == TipoPrezzoListino.TuttiPercentualeSconto,
                                         prodottiIgnorare, false, righeMancanti);

                //Controllo la scala quantità
                mListinoDAL.CheckQuantita(messageList, Entity.RigheListinoMS.Master.TableName, Entity.RigheListinoMS.Slave.TableName, Entity.QuantitaTableName);

                //verifico l'eventuale presenza di articoli che il listino va ad aggiungere nell'anagrafica degli articoli
                mArticoliNuoviImportati = mListinoDAL.GetRigheNuoviArticoliImportati(Entity.RigheListinoMS.Slave.TableName);
            }
        }

        /// <summary>
        /// Override del metodo base per la ridenominazione dei campi
        /// </summary>
        protected override void PrepareUpdate()
        {
            // Field renaming in the base runs before the description and row numbers are set here.
            base.PrepareUpdate();

            if (Entity.EntityState != CardEntityState.Deleted)
            {
                // Only customer and supplier lists get a description built from the master-data
                // record; company lists keep the one typed by the user.
                if (Entity.TipoListino == TipoListino.AnagraficoCliente || Entity.TipoListino == TipoListino.AnagraficoFornitore)
                {
                    Anagrafica anagraficaListino = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                    if (anagraficaListino.IsValid)
                    {
                        switch (Entity.TipoListino)
                        {
                            case TipoListino.AnagraficoCliente:
                                // The company name fills the {0} placeholder, e.g. a customer
                                // named Rossi gives "Listino Cliente Rossi ".
                                Entity.DescrizioneListino = new TextItem("Listino Cliente {0} ", -1, anagraficaListino.RagioneSociale).ToString();
                                break;
                            case TipoListino.AnagraficoFornitore:
                                Entity.DescrizioneListino = new TextItem("Listino Fornitore {0} ", -1, anagraficaListino.RagioneSociale).ToString();
                                break;
                        }
                    }

                    //Fix 6109
                    if (Entity.DescrizioneListino.Length > EntityHelper.GetStringLenFromAttribute(Entity, "DescrizioneListino"))
                    {
                        Entity.DescrizioneListino = Entity.DescrizioneListino.Substring(0, 40);
                    }
                }

                // assegno un numero sequenziale alle date di validità
                AggiornaNrRigaValidita();
            }
        }

        /// <summary>
        /// Marks each quantity-scale row listed in ScalaQtaDaRimuovere as deleted in the quantity
        /// temp table, one UPDATE per row.
        /// </summary>
        private void AggiornaStatoRigheQuantita(DataDB db)
        {
            // A null or empty removal list runs no command.
            if (Entity.ScalaQtaDaRimuovere != null && Entity.ScalaQtaDaRimuovere.Count > 0)
            {
                DataParameters dp = new DataParameters();
                // The deleted-state value is bound once and reused for every row in the loop.
                dp.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));

                foreach (ScalaQta itemRiga in Entity.ScalaQtaDaRimuovere)
                {
                    // The parameter set is shared across loop passes, so the first pass adds the
                    // key parameters and later passes only change their values.
                    if (!dp.Contains("IdValidita"))
                    {
                        dp.Add(new DataParameter("@IdValidita", DataType.Int, itemRiga.IdValidita));
                    }
                    else
                    {
                        dp.FindByName("IdValidita").Value = itemRiga.IdValidita;
                    }

                    if (!dp.Contains("IdRiga"))
                    {
                        dp.Add(new DataParameter("@IdRiga", DataType.Int, itemRiga.IdRiga));
                    }
                    else
                    {
                        dp.FindByName("IdRiga").Value = itemRiga.IdRiga;
                    }
                    var sb = new StringBuilder();
                    sb.AppendFormat("UPDATE {0} ", Entity.QuantitaTableName);
                    sb.AppendFormat("SET TempTableColumnState = @TempTableColumnStateDeleted ");
                    sb.AppendFormat("WHERE IdValidita = @IdValidita AND IdRiga = @IdRiga ");
                    // Each row's (IdValidita, IdRiga) pair picks one quantity row; e.g. validity
                    // 2, row 5 marks only that row.
                    db.ExecuteCommand(sb.ToString(), dp);
                }
            }
        }

        /// <summary>
        /// Stores the highest NrRiga of the validity master table in MaxNrRigaValidita, read only
        /// for existing lists.
        /// </summary>
        private void ReadMaxNrRiga()
        {
            DataDB db = DataDBFactory.DBCreate();

            // The table name is put into the SQL text because it is the temp or paged table built
            // during Read.
            var sql = string.Format("SELECT MAX(NrRiga) FROM {0}", Entity.RigheListinoMS.Master.TableName);
            Entity.MaxNrRigaValidita = db.ExecuteScalar<int>(sql, (DataParameters)null);
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Copies date-validity handling, sales and purchase discount counts and the currency
        /// record for Divisa onto the entity.
        /// </summary>
        private void ReadParametriAggiuntivi()
        {
            // trovo i parametri dell'azienda
            ParametriAziendaMagazzino ensParametri = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            Entity.AbilitaGestioneDateValidita = ensParametri.AbilitaGestioneDateValidita;
            Entity.NumeroScontiVendite = ensParametri.NumeroScontiVendita;
            Entity.NumeroScontiAcquisti = ensParametri.NumeroScontiAcquisto;
            Entity.Valuta = AlbeTorCommon.GetValuta(AlbeTor, Entity.Divisa);
        }

        /// <summary>
        /// Builds the WHEN MATCHED clause of the article MERGE from the import schema flags; only
        /// called when at least one flag is set.
        /// </summary>
        private string GetSqlUpdate()
        {
            string sql = "UPDATE SET ";

            if (Entity.SchemaImportazione.AggiornaDescrizione)
            {
                sql += "Descrizione = source.Descrizione";
            }

            if (Entity.SchemaImportazione.AggiornaPrezziSconti)
            {
                // The comma goes in only when a description assignment is already written, so with
                // both flags set the text reads "Descrizione = source.Descrizione," then the price
                // columns.
                if (Entity.SchemaImportazione.AggiornaDescrizione)
                {
                    sql += "," + Environment.NewLine;
                }

                // Supplier lists write the purchase cost and purchase discounts; customer lists
                // write the sale price and sale discounts.
                if (Entity.TipoListino == TipoListino.AnagraficoFornitore || Entity.TipoListino == TipoListino.AziendaleFornitore)
                {
                    sql += @"CostoAcquisto = source.ValoreUnitario,
                             PercSconto1Acq = source.PercentualeSconto1,
                             PercSconto2Acq = source.PercentualeSconto2,
                             PercSconto3Acq = source.PercentualeSconto3,
                             PercSconto4Acq = source.PercentualeSconto4,
                             ScontoAValoreAcq = source.ImportoSconto ";
                }
                else
                {
                    sql += @"PrezzoVendita = source.ValoreUnitario,
                             PercSconto1 = source.PercentualeSconto1,
                             PercSconto2 = source.PercentualeSconto2,
                             PercSconto3 = source.PercentualeSconto3,
                             PercSconto4 = source.PercentualeSconto4,
                             ScontoAValore = source.ImportoSconto ";
                }
            }

            return sql;
        }

        /// <summary>
        /// Builds the WHEN NOT MATCHED insert; the column list and the value list grow together, so
        /// they always have the same length.
        /// </summary>
        private string GetSqlInsert()
        {
            // Eight base columns: type, code, description and four units of measure.
            string sql = @"INSERT
                            (TipoArticolo
                            ,CodArt
                            ,Descrizione
                            ,CodUnMisBase
                            ,CodUnMisInv
                            ,CodUnMisAcq
                            ,CodUnMisVend           
                           ";

            if (Entity.SchemaImportazione.AggiornaPrezziSconti)
            {
                if (Entity.TipoListino == TipoListino.AnagraficoFornitore || Entity.TipoListino == TipoListino.AziendaleFornitore)
                {
                    // Supplier lists add cost and purchase discount columns, six in total, to line
                    // up with the six price values added below.
                    sql += @",CostoAcquisto
                             ,PercSconto1Acq
                             ,PercSconto2Acq
                             ,PercSconto3Acq
                             ,PercSconto4Acq
                             ,ScontoAValoreAcq";
                }
                else
                {
                    sql += @",PrezzoVendita
                             ,PercSconto1
                             ,PercSconto2
                             ,PercSconto3
                             ,PercSconto4
                             ,ScontoAValore";
                }
            }

            sql += ")" + Environment.NewLine;

            // The single source unit of measure fills all four unit columns, so a new article has
            // the same base, inventory, purchase and sale unit.
            sql += @"VALUES
                    (TipoArticolo
                    ,CodArt
                    ,Descrizione
                    ,CodUnMis
                    ,CodUnMis
                    ,CodUnMis
                    ,CodUnMis" + Environment.NewLine;

            if (Entity.SchemaImportazione.AggiornaPrezziSconti)
            {
                // Same six source price values for both list types; only the target columns above
                // differ.
                sql += @",ValoreUnitario
                         ,PercentualeSconto1
                         ,PercentualeSconto2
                         ,PercentualeSconto3
                         ,PercentualeSconto4
                         ,ImportoSconto";
            }

            sql += ") ";

            return sql;
        }

        #endregion

        #region "Metodi pubblici o protetti"

        /// <summary>
        /// Aggiorna l'anagrafica articoli con i dati del listino e vi aggiunge gli eventuali articoli nuovi importati.
        /// Viene dato in pasto un dataDB da dove deve eseguire lo script per mantenere la transazione.
        /// </summary>
        /// <param name="db">dataDB</param>
        protected void AggiornaDatiAnagraficaArticoli(DataDB db)
        {
            // The MERGE runs on the caller's db so it shares that transaction.
            AggiornaAnagraficaArticoli(db);

            //verifico se presenti articoli nuovi e, nel caso, li aggiungo alle anagrafica
            if (mArticoliNuoviImportati.Count > 0)
            {
                //184199 listini: riuso del metodo con logica condivisa inserimento articoli in anagrafica
                EngineHelper.InserisciNuoviArticoliInAnagrafica(mArticoliNuoviImportati, false);
            }
        }

        /// <summary>
        /// aggiorna o inserisce dati in anagrafica articoli
        /// </summary>
        /// <param name="db">oggetto datadb transazionale</param>
        private void AggiornaAnagraficaArticoli(DataDB db)
        {
            // The source reads only imported rows (Importato = 1) from the detail temp table whose
            // TempTableColumnState is not 3, and matches articles on CodArt.
            string mergeSql = @"MERGE MAGAnagraficaArticoli AS target  
                                          USING (SELECT               
                                                 RIMP.TipoArticolo
                                                ,RIMP.CodArt
                                                ,RIMP.Descrizione
                                                ,RIMP.CodUnMis
                                                ,RIMP.ValoreUnitario
                                                ,RIMP.PercentualeSconto1
                                                ,RIMP.PercentualeSconto2
                                                ,RIMP.PercentualeSconto3
                                                ,RIMP.PercentualeSconto4
                                                ,RIMP.ImportoSconto 
                                                FROM " + Entity.RigheListinoMS.Slave.TableName + @" RIMP
                                                WHERE RIMP.Importato = 1 AND RIMP.TempTableColumnState <> 3) AS source 
                                                    (TipoArticolo
                                                    ,CodArt
                                                    ,Descrizione
                                                    ,CodUnMis
                                                    ,ValoreUnitario
                                                    ,PercentualeSconto1
                                                    ,PercentualeSconto2
                                                    ,PercentualeSconto3
                                                    ,PercentualeSconto4
                                                    ,ImportoSconto)  
                                            ON (target.CodArt = source.CodArt)  ";

            // With neither description nor prices set to update, existing articles are left as
            // they are and only missing ones are inserted.
            if (Entity.SchemaImportazione.AggiornaDescrizione || Entity.SchemaImportazione.AggiornaPrezziSconti)
            {
                mergeSql += @" WHEN MATCHED THEN
                                                        " + GetSqlUpdate();
            }

            mergeSql += @" WHEN NOT MATCHED THEN  
                                                    " + GetSqlInsert() + ";";

            // One statement updates matched articles and inserts new ones.
            db.ExecuteCommand(mergeSql);

            //Se non viene inserita la riga/condizione l'aggiornamento dei vari campi (FK) legati alla tabella MAGArticoliDefinizioneVariante non funzionano.
            //Riga aggiuntiva: non fa parte del merge per motivi di prestazioni
            mergeSql = @"INSERT INTO MAGArticoliDefinizioneVariante (CodArt) 
                    SELECT AA.CodArt 
                    FROM MAGAnagraficaArticoli AA 
                    LEFT JOIN MAGArticoliDefinizioneVariante ADV 
	                    ON AA.CodArt = ADV.CodArt 
                    WHERE ISNULL(ADV.CodArt, '') = '' ";
            // Adds a MAGArticoliDefinizioneVariante row for each article that has none, which
            // includes the ones just inserted by the MERGE.
            db.ExecuteCommand(mergeSql);
        }

        /// <summary>
        /// Assegna in base alla data di validità di ogni riga in ordine decrescente un numero NrRiga di identificazione
        /// </summary>
        private void AggiornaNrRigaValidita()
        {
            // Uses its own connection rather than a caller's transaction.
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parametri = new DataParameters();

            // Rows of each list are numbered by start date newest first: start dates early, middle
            // and late get NrRiga 3, 2 and 1.
            var sql = String.Format(@";WITH CTE_RigheValiditaListini AS
                                            (
	                                            SELECT IdListino, IdValidita, NrRiga = ROW_NUMBER() OVER(PARTITION BY IdListino ORDER BY DataInizioValidita DESC) 
	                                            FROM {0}
                                            )

                                            UPDATE V
                                            SET v.NrRiga = CTE.NrRiga
                                            FROM {0} V
                                            INNER JOIN CTE_RigheValiditaListini CTE 
	                                            ON V.IdListino = CTE.IdListino AND V.IdValidita = CTE.IdValidita", Entity.RigheListinoMS.Master.TableName);


            // Runs against the master table of RigheListinoMS, the temp copy when the list was
            // read for editing.
            db.ExecuteCommand(sql);
        }

        #endregion
    }
}
