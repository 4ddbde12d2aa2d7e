/*
 * Loads, checks and saves an item card for the warehouse, building on the product engine it
 * inherits from. Every read path copies settings from the company's warehouse parameters onto the
 * entity. The keyed read also rebuilds the variant categories and configuration options with one
 * query per slot, and flags base variants that already have generated children. CheckUpdate
 * validates RAEE services, CONAI data, variant definitions, reorder levels, options and barcode
 * duplicates. PrepareUpdate removes blank variant rows and recounts before Update inserts fresh
 * variant and option rows, which pairs with DeletePreviousData removing the old ones for the same
 * code.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche {

    /// <summary>
    /// Engine di Anagrafica Articoli
    /// </summary>
    public class AnagraficaArticoliEngine : AnagraficaProdottiOperativiEngine {

        #region Constructor Methods

        /// <summary>
        /// Classe: AnagraficaArticoliEngine
        /// </summary>
        protected AnagraficaArticoliEngine(string item) : base(item) {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Entita AnagraficaArticoliEntity
        /// </summary>
        protected AnagraficaArticoliEntity Entity => (AnagraficaArticoliEntity)mBusinessEntity;

        #endregion

        #region Standard Methods

        /// <summary>
        /// Inizializzazione campi
        /// </summary>
        protected override AbstractCardEntity Read() {

            // The base read runs first so that the field assignments below overwrite whatever it
            // set.
            base.Read();

            //Porto l'enum a 0.
            Entity.TipoArticoloProduzione = default(TipoArticoloProduzione);

            //Recupero i parametri di Magazzino per impostare TbMaster
            ParametriAziendaMagazzino pa = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // These settings come from the company's warehouse parameters, not from the item
            // itself. The same copy is repeated in the keyed Read, ReadFromEntity and
            // ReadFromTemplate. The last two set five of these six fields and leave
            // AbilitaGestioneAttributiDettagli out.
            Entity.GerarchiaFamigliaClasseNatura = pa.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = pa.GerarchiaMarcaModello;
            Entity.GenerazioneArticoliSeparatore1 = pa.GenerazioneArticoliSeparatore1;
            Entity.ControlloSottoScortaObbligatorio = pa.ControlloSottoScortaObbligatorio;
            Entity.AbilitaGestioneAttributiDettagli = pa.AbilitaGestioneAttributiDettagli;
            Entity.CheckDigitBarCodeManuale = pa.CheckDigitBarCodeManuale;

            // Returns the same object the Entity property casts from mBusinessEntity, not a new
            // instance.
            return Entity;
        }

        /// <summary>
        /// Read
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {

            // A single DataDB and StringBuilder serve every per-slot query in this method; the
            // builder is cleared before each use.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            // The key passes through GetCodicaArticoloBaseVariante with the company's first
            // separator before the base read. The resulting string is what every query below binds
            // as @CodArt, and the (string) casts there depend on it staying a string.
            pkValue = GetCodicaArticoloBaseVariante(pkValue.ToString());

            // Must run before the blocks below, because they read entity fields such as
            // GestitoLotti, NumeroVarianti and BaseVariante after this call.
            base.Read(pkValue, onlyBrowsing);

            // Magazzino Layer
            CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // CaricoAutomatico comes from the numbering class rather than from the item. This only
            // happens when a class code is actually set.
            if (Entity.GestitoLotti && !string.IsNullOrWhiteSpace(Entity.ClasseNumerazioneLotti)) {
                ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, Entity.ClasseNumerazioneLotti);                
                Entity.CaricoAutomatico = classeNumerazioneLotti.CaricoAutomatico;
            }

            // This assignment runs after the lot one, so an item managed by both lots and serials
            // ends up with the serial class's CaricoAutomatico value.
            if (Entity.GestitoMatricole && !string.IsNullOrWhiteSpace(Entity.ClasseNumerazioneMatricole)) {
                ClasseNumerazioneMatricole classeNumerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, Entity.ClasseNumerazioneMatricole);
                Entity.CaricoAutomatico = classeNumerazioneMatricole.CaricoAutomatico;
            }


            //Recupero i parametri di Magazzino per impostare TbMaster
            ParametriAziendaMagazzino pa = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // The parameters are applied again after the base read, so they show the current
            // company settings whatever the base loaded.
            Entity.GerarchiaFamigliaClasseNatura = pa.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = pa.GerarchiaMarcaModello;
            Entity.GenerazioneArticoliSeparatore1 = pa.GenerazioneArticoliSeparatore1;
            Entity.ControlloSottoScortaObbligatorio = pa.ControlloSottoScortaObbligatorio;
            Entity.AbilitaGestioneAttributiDettagli = pa.AbilitaGestioneAttributiDettagli;
            Entity.CheckDigitBarCodeManuale = pa.CheckDigitBarCodeManuale;

            // Only PhantomSottoConto items get a bill-of-materials id; every other type is reset
            // to 0. GetIdDistintaProdottoFinito reads Entity.GenerazioneArticoliSeparatore1, which
            // must already be assigned, so it has to run after the parameter copy above.
            if (Entity.TipoArticoloProduzione == TipoArticoloProduzione.PhantomSottoConto) {
                Entity.IdDistintaProdottoFinito = GetIdDistintaProdottoFinito(Entity.Articolo, Entity.IdRevisioneProdottoFinito);
            } else {
                Entity.IdDistintaProdottoFinito = 0;
            }

            //CARICAMENTO CATEGORIE VARIANTI
            for (int i = 1; i <= Entity.NumeroVarianti; i++) {
                // Each slot i from 1 to NumeroVarianti runs its own query, joining column
                // CodCategoriaVariante{i} to the category header table. For example,
                // NumeroVarianti 3 issues three queries against columns 1, 2 and 3. The column
                // name comes from the loop integer, while the item code is bound as a parameter.
                DataTable dt = new DataTable();
                sb.Clear();
                sb.Append("SELECT T.CodCategoriaVariante, T.Descrizione ");
                sb.Append("FROM MAGArticoliVarianti AV ");
                sb.Append("INNER JOIN MAGVariantiTeste T ");
                sb.Append($"ON AV.CodCategoriaVariante{i} = T.CodCategoriaVariante ");
                sb.Append("WHERE AV.CodArt = @CodArt");
                dataDB.ExecuteRead(dt, sb.ToString(), new DataParameter("@CodArt", DataType.String, (string)pkValue));
                // Only the first row is used. A slot with no match adds nothing, so
                // CategorieVarianti can end up shorter than NumeroVarianti.
                if (dt.Rows.Count > 0) Entity.CategorieVarianti.Add(new RigaVarianti(dt.Rows[0].GetField<string>("CodCategoriaVariante"), dt.Rows[0].GetField<string>("Descrizione")));
            }

            //CARICAMENTO OPZIONI
            for (int i = 1; i <= Entity.NumeroOpzioni; i++) {
                // Same pattern as the variants, but over the CodOpzione{i} and Obbligatoria{i}
                // columns of the options table. UpdateOpzioni writes those columns up to index 20.
                DataTable dt = new DataTable();
                sb.Clear();
                // The per-slot Obbligatoria column is aliased to a fixed name so that GetField can
                // read it the same way for every i.
                sb.Append("SELECT T.CodCategoriaVariante, T.Descrizione, AO.Obbligatoria" + i.ToString()+" AS Obbligatoria ");
                sb.Append("FROM MAGArticoliOpzioni AO ");
                sb.Append("INNER JOIN MAGVariantiTeste T ");
                sb.Append("ON AO.CodOpzione" + i.ToString() + " = T.CodCategoriaVariante ");
                sb.Append("WHERE AO.CodArt = @CodArt");
                dataDB.ExecuteRead(dt, sb.ToString(), new DataParameter("@CodArt", DataType.String, (string)pkValue));
                // The mandatory flag travels with the option row and is written back as a literal
                // 1 or 0 by UpdateOpzioni.
                if (dt.Rows.Count > 0) Entity.OpzioniConfigurazione.Add(new RigaVarianti(dt.Rows[0].GetField<string>("CodCategoriaVariante"), dt.Rows[0].GetField<string>("Descrizione"), dt.Rows[0].GetField<bool>("Obbligatoria")));
            }

            //
            //  Alla lettura di una base variante verifico se sono definite 
            //  delle combinazioni di articoli da generare
            //
            if (Entity.BaseVariante) {
                // TOP 1 limits the result to a single row, so one row means at least one
                // definition row has a non-empty generated item code.
                sb.Clear();
                sb.Append("SELECT TOP 1 CodArt ");
                sb.Append("FROM MAGArticoliDefinizioneVariante ADV ");
                sb.Append("WHERE ADV.CodArtBaseVariante = @CodArtBaseVariante ");
                sb.Append("AND ISNULL(ADV.CodArt, '') <> '' ");

                DataTable dt = new DataTable();
                dataDB.ExecuteRead(dt, sb.ToString(), new DataParameter("@CodArtBaseVariante", DataType.String, (string)pkValue));
                // This only ever sets the flag to true. It is never cleared here, and the copy and
                // template reads reset it to false.
                if (dt.Rows.Count == 1) Entity.FigliBaseVariantePresenti = true;
            }

            return Entity;
        }

        /// <summary>
        /// Reads the warehouse parameters on every call and hands the code plus the first separator
        /// to the shared utility. Whatever that utility returns becomes the key for the keyed read.
        /// </summary>
        protected string GetCodicaArticoloBaseVariante(string codiceArticolo) {


            ParametriAziendaMagazzino parametroArticoli = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            return UtilityGestionale.GetCodicaArticoloBaseVariante(codiceArticolo, parametroArticoli.GenerazioneArticoliSeparatore1);

        }

        /// <summary>
        /// Inizializzazione campi se ho fatto copia da articolo esistente
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {

            // The base copies the source item first. The lines below then clear the data that must
            // not follow the copy.
            base.ReadFromEntity(entity);

            //Recupero i parametri di Magazzino per impostare TbMaster
            ParametriAziendaMagazzino pa = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = pa.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = pa.GerarchiaMarcaModello;
            Entity.GenerazioneArticoliSeparatore1 = pa.GenerazioneArticoliSeparatore1;
            Entity.ControlloSottoScortaObbligatorio = pa.ControlloSottoScortaObbligatorio;
            Entity.CheckDigitBarCodeManuale = pa.CheckDigitBarCodeManuale;

            // The bill-of-materials id, the revision and the generated-children flag belong to the
            // source item, so they start at zero or false on the copy.
            Entity.IdDistintaProdottoFinito = 0;
            Entity.IdRevisioneProdottoFinito = 0;
            Entity.FigliBaseVariantePresenti = false;

            //Non devono copiare i dati che riguardano la generazione delle combinazioni
            if (Entity.GestioneCombinazioniArticoliDaGenerare && Entity.RigheCombinazioniArtDaGenerare.Count > 0) {
                // The combination rows are kept but their item code is blanked, so the copy does
                // not point at items generated for the source.
                foreach (var item in Entity.RigheCombinazioniArtDaGenerare) item.Articolo = string.Empty;
            }

            //Non devono copiare i barcode delle varianti
            if (Entity.GestioneBarCodeVarianti && Entity.RigheBarCodeVarianti.Count > 0) {
                // The variant barcode rows keep their other data but lose their item code.
                // CheckUpdate then binds that blank code as @Articolo when it looks for
                // duplicates.
                foreach (var item in Entity.RigheBarCodeVarianti) item.Articolo = string.Empty;
            }

            return Entity;
        }

        /// <summary>
        /// SET SULLE PROPRIETA GESTITI DALLA TABELLA MASTER
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName) {

            // A template gets the same parameter copy and the same resets as a copy from an
            // existing item.
            base.ReadFromTemplate(templateName);

            //LEGGO UN TEMPLATE NON CI SONO MODIFICHE DA FARE 
            ParametriAziendaMagazzino pa = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = pa.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = pa.GerarchiaMarcaModello;
            Entity.GenerazioneArticoliSeparatore1 = pa.GenerazioneArticoliSeparatore1;
            Entity.ControlloSottoScortaObbligatorio = pa.ControlloSottoScortaObbligatorio;
            Entity.CheckDigitBarCodeManuale = pa.CheckDigitBarCodeManuale;

            // The links to a bill of materials and to generated children are never taken from a
            // template.
            Entity.IdDistintaProdottoFinito = 0;
            Entity.IdRevisioneProdottoFinito = 0;
            Entity.FigliBaseVariantePresenti = false;

            //Non devono copiare i dati che riguardano la generazione delle combinazioni
            if (Entity.GestioneCombinazioniArticoliDaGenerare && Entity.RigheCombinazioniArtDaGenerare.Count > 0) {
                // Same clearing as in ReadFromEntity, so template rows carry no generated item
                // code.
                foreach (var item in Entity.RigheCombinazioniArtDaGenerare) item.Articolo = string.Empty;
            }

            //Non devono copiare i barcode delle varianti
            if (Entity.GestioneBarCodeVarianti && Entity.RigheBarCodeVarianti.Count > 0) {
                // Variant barcode rows from the template also lose their item code.
                foreach (var item in Entity.RigheBarCodeVarianti) item.Articolo = string.Empty;
            }

            return Entity;
        }

        /// <summary>
        /// Returns the IdDistinta of the first matching bill-of-materials header, or 0 when nothing
        /// matches. Revision 0 means take the highest IdRevisione; any other value requires that
        /// exact revision.
        /// </summary>
        private int GetIdDistintaProdottoFinito(string articolo, int idRevisione) {
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            // A null or empty code returns 0 without touching the database.
            if (string.IsNullOrEmpty(articolo)) return 0;
            // The code is cut at the first occurrence of the separator. For example, with
            // separator "." the code "ABC.RED" becomes "ABC", so a generated item looks up its
            // base's bill of materials.
            if (!string.IsNullOrWhiteSpace(Entity.GenerazioneArticoliSeparatore1) && articolo.Contains(Entity.GenerazioneArticoliSeparatore1)) {
                articolo = articolo.Substring(0, articolo.IndexOf(Entity.GenerazioneArticoliSeparatore1));
            }
            if (idRevisione == 0) {
                sb.Append("SELECT TOP 1 DT.* ");
                sb.Append("FROM PRDDistintaTesta DT ");
                sb.Append("WHERE DT.CodDistinta = @Articolo ");
                sb.Append("ORDER BY DT.IdRevisione DESC ");
            } else {
                sb.Append("SELECT TOP 1 DT.* ");
                sb.Append("FROM PRDDistintaTesta DT ");
                sb.Append("WHERE DT.CodDistinta = @Articolo AND DT.IdRevisione = @IdRevisione ");
                parameters.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));
            }
            parameters.Add(new DataParameter("Articolo", DataType.String, articolo));

            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, sb.ToString(), parameters);
            // With revision 0 the ORDER BY DESC makes the first row the latest revision. With a
            // given revision at most the TOP 1 row is read.
            return (dataTable.Rows.Count == 0 ? 0 : dataTable.Rows[0].GetField<int>("IdDistinta"));
        }

        /// <summary>
        /// PrepareUpdate
        /// </summary>
        protected override void PrepareUpdate() {
            // Deleted entities skip the normalisation below, because nothing about their variants
            // will be saved.
            base.PrepareUpdate();

            if (Entity.EntityState != CardEntityState.Deleted) {

                // Blank rows must go before counting. For example, three rows with one blank give
                // NumeroVarianti 2, which matches the number of columns UpdateVarianti writes.
                EliminaRigaVariantiVuote();

                // The counts are stored as short and are read back by the keyed Read loops to
                // decide how many slots to query.
                Entity.NumeroVarianti = (short)Entity.CategorieVarianti.Count();
                Entity.NumeroOpzioni = (short)Entity.OpzioniConfigurazione.Count();

                //Se non posseggo la licenza per articoli serializzati imposto anche quello di inv.
                if (!LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) && Entity.UnitaMisuraBase != Entity.UnitaMisuraInventario) {                    
                    // Without the Magazzino module licence the inventory unit is forced to equal
                    // the base unit, so no conversion between them is needed.
                    Entity.UnitaMisuraInventario = Entity.UnitaMisuraBase;
                }
            }
        }

        /// <summary>
        /// EliminaRigaVariantiVuote
        /// </summary>
        private void EliminaRigaVariantiVuote() {

            // A row counts as blank only when both its code and its description are blank. ToList
            // takes a snapshot first, so the Remove calls below do not change the collection while
            // it is being enumerated.
            IEnumerable<RigaVarianti> righeVuote = Entity.CategorieVarianti
                .Cast<RigaVarianti>()
                .Where(rigaVariante => string.IsNullOrWhiteSpace(rigaVariante.CodiceCategoria) && string.IsNullOrWhiteSpace(rigaVariante.Descrizione))
                .ToList();

            foreach (var item in righeVuote) Entity.CategorieVarianti.Remove(item);
        }

        /// <summary>
        /// Aggiornamento tabella varianti di produzione e opzioni di configurazione
        /// </summary>
        /// <param name="db"></param>
        protected override void Update(DataDB db) {
            // The base saves the main data first. The branches below then write the item-specific
            // tables for new and modified items only.
            base.Update(db);

            switch (Entity.EntityState) {
                case CardEntityState.Added:
                    // Variants and options are inserted as new rows. For a modified item this
                    // relies on DeletePreviousData having removed the previous rows.
                    UpdateVarianti(db);
                    UpdateOpzioni(db);
                    // A new item gets zero initial-stock rows for every depot straight away.
                    InserisciSituazioneInizialeDepositi(db);
                    break;
                case CardEntityState.Modified:
                    UpdateVarianti(db);
                    UpdateOpzioni(db);

                    // An existing item only has its initial-stock rows touched and marked for lots
                    // or serials. New depot rows are not created here.
                    AggiornaSituazioneInizialeDepositi(db);

                    //Se non ho più articolo di tipo .. tolgo i dati di dettaglio inseriti
                    if (!Entity.GestitoVarianti && !Entity.GestitoLotti && !Entity.GestitoMatricole) {
                        // The cleanup only runs when the item has no movements. It deletes detail
                        // rows where any lot, serial or variant id is non-zero and keeps the plain
                        // rows where all of them are zero.
                        if (!ArticoloMovimentato()) {
                            string sql = @"DELETE FROM MAGQtaDepositiInizDettagli
                                       WHERE Codart = @CodArt AND
                                             (IdLotto <> 0 OR IdMatricola <> 0 OR IdVariante1 <> 0 OR IdVariante2 <> 0 OR 
                                              IdVariante3 <> 0 OR IdVariante4 <> 0 OR IdVariante5 <> 0)";
                            // Binds Entity.Articolo, so the cleanup applies to this item across
                            // every fiscal year.
                            db.ExecuteCommand(sql, new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Serve per creare la riga di qtainiziale vuota appena viene creato l'articolo
        /// </summary>
        /// <param name="db"></param>
        private void InserisciSituazioneInizialeDepositi(DataDB db) {

            // Items managed by lots or serials get -1 in the matching id column instead of 0.
            // AggiornaSituazioneInizialeDepositi uses the same -1 value when it converts existing
            // rows.
            int idLotto = 0,
                idMatricola = 0;
            if (Entity.GestitoLotti) idLotto = -1;
            if (Entity.GestitoMatricole) idMatricola = -1;

            string sql = "";
            DataParameters parameters = new DataParameters();
            // The rows are tied to the current fiscal year taken from AlbeTor.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);

            parameters.Add(new DataParameter("CodEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            parameters.Add(new DataParameter("CodArt", DataType.String, Entity.Articolo));

            // Inserts one header row per row of MAGDepositi, with zero quantities and value. If
            // there are no depots, nothing is inserted.
            sql = @" INSERT INTO MAGQtaDepositiIniz (CodEsercizio, CodDep, Codart, QtaGiacenza, QtaDisponibile, QtaVisione, Val)
                            SELECT @CodEsercizio AS CodEsercizio,
	                               D.CodDep,
	                               @CodArt AS CodArt,
	   	                           CAST(0 AS [decimal](19, 8)) AS QtaGiacenza, 
		                           CAST(0 AS [decimal](19, 8)) AS QtaDisponibile, 
		                           CAST(0 AS [decimal](19, 8)) AS QtaVisione, 
		                           CAST(0 AS MONEY) AS Val 
                            FROM MAGDepositi D";

            // This header insert runs before IdLotto and IdMatricola are added, so it only binds
            // the fiscal year and the item code.
            db.ExecuteCommand(sql, parameters);

            // The same parameter collection is reused. The lot and serial values are added after
            // the first command, so only the detail insert gets them.
            parameters.Add(new DataParameter("IdLotto", DataType.Int, idLotto));
            parameters.Add(new DataParameter("IdMatricola", DataType.Int, idMatricola));

            //INSERT MAGQtaDepositiInizDettagli
            sql = @"INSERT INTO MAGQtaDepositiInizDettagli (CodEsercizio, CodDep, Codart, IdDettaglio, QtaDettaglio, IdLotto, IdMatricola, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa)
                    SELECT @CodEsercizio AS CodEsercizio,
	                       D.CodDep,
	                       @CodArt AS CodArt,
	                       CAST(1 AS int) AS IdDettaglio, 
	                       CAST(0 AS [decimal](19, 8)) AS QtaDettaglio, 
	                       CAST(@IdLotto AS int) AS IdLotto, 
	                       CAST(@IdMatricola AS int) AS IdMatricola,
	                       CAST(0 AS int) AS IdCoordinataX, 
	                       CAST(0 AS int) AS IdCoordinataY, 
                           CAST(0 AS int) AS IdCoordinataZ, 
	                       CAST(0 AS int) AS IdCoordinataW, 
	                       CAST(0 AS int) AS IdVariante1, 
	                       CAST(0 AS int) AS IdVariante2, 
	                       CAST(0 AS int) AS IdVariante3, 
	                       CAST(0 AS int) AS IdVariante4, 
	                       CAST(0 AS int) AS IdVariante5, 
		                    '' AS Attributo,
		                    '' AS CodCommessa,
		                    '' AS CodSottoCommessa
                    FROM MAGDepositi D";

            // Creates one detail row per depot with IdDettaglio 1. Coordinates and variant ids are
            // 0, the text fields are empty, and the lot and serial ids are 0 or -1 as set above.
            db.ExecuteCommand(sql, parameters);

        }

        /// <summary>
        /// Serve per aggiornare la riga con i vari UM se cambia l'UM di inventario
        /// </summary>
        /// <param name="db"></param>
        private void AggiornaSituazioneInizialeDepositi(DataDB db) {

            // Unlike the insert, this only updates rows that already exist for the current fiscal
            // year; depots without rows are left alone.
            DataParameters parameters = new DataParameters();
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);

            parameters.Add(new DataParameter("CodEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            parameters.Add(new DataParameter("CodArt", DataType.String, Entity.Articolo));
            // The entity's UltimaModifica is written as a Date onto both the header and the detail
            // rows.
            parameters.Add(new DataParameter("UltimaModifica", DataType.Date, Entity.UltimaModifica));

            string sql = "";

            sql = @"UPDATE MAGQtaDepositiIniz 
                            SET UltimaModifica = @UltimaModifica
	                        WHERE CodEsercizio = @CodEsercizio AND CodArt = @CodArt ";
            // Refreshes UltimaModifica on every header row of this item in the current fiscal
            // year.
            db.ExecuteCommand(sql, parameters);

            // Nothing else happens when the item has neither lots nor serials. The cleanup in
            // Update handles that case separately.
            if (Entity.GestitoLotti || Entity.GestitoMatricole) {

                int idLotto = 0,
                idMatricola = 0;
                if (Entity.GestitoLotti) idLotto = -1;
                if (Entity.GestitoMatricole) idMatricola = -1; 

                parameters.Add(new DataParameter("IdLotto", DataType.Int, idLotto));
                parameters.Add(new DataParameter("IdMatricola", DataType.Int, idMatricola));

                sql = "";
                // When both lots and serials are managed, only the lot update runs. For example,
                // lots plus serials sets IdLotto to -1 and leaves IdMatricola untouched. Only rows
                // with IdDettaglio 1 and an id still at 0 change, so saving again changes nothing.
                if (Entity.GestitoLotti) {
                    sql = @"UPDATE MAGQtaDepositiInizDettagli 
                            SET IdLotto = @IdLotto, UltimaModifica = @UltimaModifica
	                        WHERE CodEsercizio = @CodEsercizio AND CodArt = @CodArt AND IdDettaglio = 1 AND IdLotto = 0";
                } else {
                    sql = @"UPDATE MAGQtaDepositiInizDettagli 
                            SET IdMatricola = @IdMatricola, UltimaModifica = @UltimaModifica
	                        WHERE CodEsercizio = @CodEsercizio AND CodArt = @CodArt AND IdDettaglio = 1 AND IdMatricola = 0";
                }

                // Both branches use the same parameter collection, which now holds the year, item,
                // date, lot and serial values.
                db.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Update varianti
        /// </summary>
        private void UpdateVarianti(DataDB db) {

            // Builds one INSERT whose column list grows with the number of categories and stops at
            // five. For example, three categories give columns CodCategoriaVariante1, 2 and 3,
            // with parameters @CodCategoriaVariante1 to 3. Nothing is written when variants are
            // off or the list is empty.
            if (Entity.GestitoVarianti && Entity.CategorieVarianti.Count() > 0) {

                int index = 1;
                string query = "INSERT INTO MAGArticoliVarianti (CodArt, ";
                string val = "VALUES (@CodArt, ";
                string sql;
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("CodArt", DataType.String, Entity.Articolo));
                
                foreach (var current in Entity.CategorieVarianti) {
                    // The count is read again on every pass and compared with the 1-based index to
                    // decide where to close the parentheses.
                    int numCategorieVarianti = Entity.CategorieVarianti.Count();
                    // The lists are closed at the last category or at the fifth, whichever comes
                    // first. With six or more categories the fifth closes the SQL, and later ones
                    // match neither branch and are ignored.
                    if (index == numCategorieVarianti || index == 5) {
                        query += "CodCategoriaVariante" + index.ToString() + ") ";
                        val += "@CodCategoriaVariante" + index.ToString() + ")";
                        parameters.Add(new DataParameter("CodCategoriaVariante" + index.ToString(), DataType.String, current.CodiceCategoria ?? string.Empty));
                    } else if (index < 5) {
                        // Middle positions add a trailing comma. A null category code is stored as
                        // an empty string.
                        query += "CodCategoriaVariante" + index.ToString() + ",";
                        val += "@CodCategoriaVariante" + index.ToString() + " ,";
                        parameters.Add(new DataParameter("CodCategoriaVariante" + index.ToString(), DataType.String, current.CodiceCategoria ?? string.Empty));
                    }

                    index++;
                }

                // Column list and values list are joined into a single statement; only the item
                // code and category codes are sent as parameters.
                sql = query + val;
                db.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Update Opzioni
        /// </summary>
        private void UpdateOpzioni(DataDB db) {

            // Same construction as UpdateVarianti but capped at 20, with an Obbligatoria{i} column
            // next to each CodOpzione{i}.
            if (Entity.GestitoOpzioni && Entity.OpzioniConfigurazione.Count() > 0) {

                int index = 1;
                string query = "INSERT INTO MAGArticoliOpzioni (CodArt, ";
                string val = "VALUES (@CodArt, ";
                string sql;
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("CodArt", DataType.String, Entity.Articolo));
                foreach (var current in Entity.OpzioniConfigurazione) {
                    int numOpzioni = Entity.OpzioniConfigurazione.Count();
                    if (index == numOpzioni || index == 20) {
                        query += "CodOpzione" + index.ToString() + ",Obbligatoria" + index.ToString() + ") ";
                        // The mandatory flag is placed in the SQL as a literal 1 or 0, while the
                        // option code is bound as a parameter.
                        val += "@CodOpzione" + index.ToString() + ", " + (current.Obbligatoria ? "1" : "0") + ")";
                        parameters.Add(new DataParameter("CodOpzione" + index.ToString(), DataType.String, current.CodiceCategoria ?? string.Empty));
                    } else if (index < 20) {
                        query += "CodOpzione" + index.ToString() + ",Obbligatoria" + index.ToString() + ",";
                        val += "@CodOpzione" + index.ToString() + " ," + (current.Obbligatoria ? "1," : "0,");
                        parameters.Add(new DataParameter("CodOpzione" + index.ToString(), DataType.String, current.CodiceCategoria ?? string.Empty));
                    }

                    index++;
                }

                // For example, two options with the first mandatory give columns CodOpzione1,
                // Obbligatoria1, CodOpzione2, Obbligatoria2 and values @CodOpzione1, 1,
                // @CodOpzione2, 0.
                sql = query + val;
                db.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// CheckUpdate
        /// </summary>
        protected override void CheckUpdate(MessageList messageList) {
            // Collects errors and warnings in messageList rather than throwing. The base checks
            // run first.
            base.CheckUpdate(messageList);

            // New item codes may not contain the first generation separator, unless the item comes
            // from code generation (FromGenerazioneCodiciArticoli), because the read and
            // bill-of-materials lookups treat that separator as the split point.
            if (Entity.EntityState == CardEntityState.Added) {
                ParametriAziendaMagazzino pam = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                if (!string.IsNullOrWhiteSpace(pam.GenerazioneArticoliSeparatore1) && Entity.Articolo.Contains(pam.GenerazioneArticoliSeparatore1) && !Entity.FromGenerazioneCodiciArticoli)
                    messageList.Add(new MessageItem("Il carattere '{0}' non è ammesso all'interno del codice perché corrisponde al primo separatore della Generazione Codici Articoli", -1, MessageType.Error, pam.GenerazioneArticoliSeparatore1));
            }

            // All the checks below apply only to added or modified items. A deletion adds nothing
            // further here.
            switch (Entity.EntityState) {
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    // Each of the four RAEE service codes is checked only when it is set. An error
                    // is raised only when the code resolves to a valid product that is not a RAEE
                    // contribution; a code that does not resolve adds no message here.
                    if (Entity.SoggettoContributoRAEE) {
                        ProdottiServizi prodServ;
                        if (!string.IsNullOrWhiteSpace(Entity.DatiRaee.Servizio1)) {
                            prodServ = AlbeTorCommon.GetProdottiServizi(AlbeTor, Entity.DatiRaee.Servizio1);
                            if (prodServ.IsValid && !prodServ.IsContributoRAEE) {
                                messageList.Add(new MessageItem("E' stato specificato un Primo Contributo Raee errato", -1, MessageType.Error));
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(Entity.DatiRaee.Servizio2)) {
                            prodServ = AlbeTorCommon.GetProdottiServizi(AlbeTor, Entity.DatiRaee.Servizio2);
                            if (prodServ.IsValid && !prodServ.IsContributoRAEE) {
                                messageList.Add(new MessageItem("E' stato specificato un Secondo Contributo Raee errato", -1, MessageType.Error));
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(Entity.DatiRaee.Servizio3)) {
                            prodServ = AlbeTorCommon.GetProdottiServizi(AlbeTor, Entity.DatiRaee.Servizio3);
                            if (prodServ.IsValid && !prodServ.IsContributoRAEE) {
                                messageList.Add(new MessageItem("E' stato specificato un Terzo Contributo Raee errato", -1, MessageType.Error));
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(Entity.DatiRaee.Servizio4)) {
                            prodServ = AlbeTorCommon.GetProdottiServizi(AlbeTor, Entity.DatiRaee.Servizio4);
                            if (prodServ.IsValid && !prodServ.IsContributoRAEE) {
                                messageList.Add(new MessageItem("E' stato specificato un Quarto Contributo Raee errato", -1, MessageType.Error));
                            }
                        }
                    }

                    // The CONAI typology must exist for the chosen material, which is an error. An
                    // obsolete material only warns, and that warning is suppressed by WarningOff.
                    if (Entity.SoggettoConai && !string.IsNullOrWhiteSpace(Entity.MaterialeConai)) {
                        CheckTipologiaConai(messageList);

                        if (!Entity.WarningOff) {
                            CheckMaterialeConaiObsoleto(messageList);
                        }
                    }

                    // The movement check runs first and the stored definition is compared only
                    // when movements exist. CheckCategorieVarianti returns false when no stored
                    // variants row exists, so a moved item newly switched to variants also gets
                    // this error.
                    if (Entity.GestitoVarianti && ArticoloMovimentato() && !CheckCategorieVarianti()) {
                        messageList.Add(new MessageItem("Articolo movimentato: impossibile modificare la definizione delle varianti.", -1, MessageType.Error));
                    }

                    //Controllo le varianti
                    if (Entity.BaseVariante && Entity.GestitoVarianti) {
                        // Runs only for base variants with variants enabled; it can produce
                        // warnings but never errors.
                        CheckValoriVarianti(messageList);
                    }

                    // These warnings apply only when the stricter below-stock check is off. Any
                    // reorder type other than NonRiordinare with a minimum of 0 warns, first for
                    // the production data and then per depot row.
                    if (!Entity.ControlloSottoScortaObbligatorio) {
                        if (Entity.DatiProduzione.TipoApprovvigionamentoSottoscorta != TipoApprovvigionamentoSottoscorta.NonRiordinare && Entity.DatiProduzione.ScortaMinimaSottoscorta == 0) {
                            messageList.Add(new MessageItem("La Scorta Minima per il reintegro del Sottoscorta non è stata impostata.", -1, MessageType.Warning));
                        }
                        for (int i = 0; i < Entity.RigheDatiPerDeposito.Count; i++) {
                            if (Entity.RigheDatiPerDeposito[i].TipoApprovigionamento != TipoApprovvigionamentoSottoscorta.NonRiordinare && Entity.RigheDatiPerDeposito[i].ScortaMin == 0) {
                                // The row number in the message is 1-based, so index 0 is reported
                                // as row 1.
                                messageList.Add(new MessageItem("Riga: {0} - La scorta minima non è stata impostata.", -1, MessageType.Warning, (i + 1).ToString()));
                            }
                        }
                    }

                    // The array is sized to the number of options and stays null when there are
                    // none. In that case CheckValiditaOpzioni loops zero times, returns true and
                    // never indexes it.
                    string[] opzioni = null;
                    bool errore = false;
                    if (Entity.OpzioniConfigurazione.Count > 0) {
                        opzioni = new string[Entity.OpzioniConfigurazione.Count];
                    }
                    // CheckValiditaOpzioni fills the array from index 0 with the codes that lack a
                    // base option and leaves the remaining slots null.
                    if (Entity.GestitoOpzioni && !CheckValiditaOpzioni(ref opzioni)) {
                        string strOpzioni = "(";

                        for (int i = 0; i < Entity.OpzioniConfigurazione.Count; i++) {
                            if (opzioni[i] != null) {
                                errore = true;
                                strOpzioni += opzioni[i] + ", ";
                            }
                        }
                        // Cuts the trailing ", ". For example, failing codes A and B build "(A, B,
                        // " and end up as "(A, B)".
                        strOpzioni = strOpzioni.Substring(0, strOpzioni.Count() - 2) + ")";
                        if (errore) {
                            messageList.Add(new MessageItem("Le opzioni di configurazione {0} non presentano un'opzione base.", -1, MessageType.Error, strOpzioni));
                        }
                    }

                    //Verifico se è un barcode valido
                    ParametriAziendaMagazzino paMag;
                    // The parameters are read once and shared by the duplicate checks for both the
                    // main and the variant barcodes.
                    paMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

                    if (Entity.RigheBarCode.Count > 0) {
                        foreach (RigaBarCode rigaBarCode in Entity.RigheBarCode) {
                            long i = UtilityGestionale.ChecksumEan8(rigaBarCode.BarCode);
                            if (i == -1) {
                                i = UtilityGestionale.ChecksumEan13(rigaBarCode.BarCode);
                            }

                            //questi controlli sono come il Query_Duplicati in Engine_ArticoliBarCode
                            DataDB dataDB = DataDBFactory.DBCreate();
                            // Each barcode row gets its own DataDB and parameter set. The same pms
                            // serve both table queries for that row.
                            DataTable dataTable = new DataTable();
                            DataParameters pms = new DataParameters();
                            StringBuilder sb = new StringBuilder();

                            // The row's own item code is bound as @Articolo, so matches on the
                            // same item are excluded by the query's last condition.
                            pms.Add(new DataParameter("Articolo", DataType.String, rigaBarCode.Articolo));
                            pms.Add(new DataParameter("BarCode", DataType.String, rigaBarCode.BarCode));
                            pms.Add(new DataParameter("TipoBarCode", DataType.Int, rigaBarCode.TipoBarCode));
                            sb.Clear();
                            sb.Append("SELECT CodArt, BarCodeType ");
                            sb.Append("FROM MAGArticoliBarCode ");
                            sb.Append("WHERE (TextCode = @BarCode ");
                            // Besides an exact match, type 1 with 13 characters or type 2 with 8
                            // characters also matches a stored code equal to the input minus its
                            // last character. For example, type 1 input 1234567890128 matches
                            // stored 123456789012.
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 13) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 8)) AND TextCode = LEFT(@BarCode, LEN(@BarCode) - 1)) ");
                            // The reverse case: type 1 with 12 characters or type 2 with 7 matches
                            // a stored code that starts with the input, so 123456789012 matches
                            // stored 1234567890128.
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 12) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 7)) AND LEFT(TextCode, LEN(@BarCode)) = @BarCode) ");
                            sb.Append(") AND CodArt <> @Articolo ");
                            dataDB.ExecuteRead(dataTable, sb.ToString(), pms);

                            // When duplicates are allowed the result is a warning, or nothing at
                            // all if WarningOff is set. When duplicates are not allowed it is an
                            // error whatever WarningOff says.
                            if (dataTable.Rows.Count > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un altro articolo. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un altro articolo.", -1, MessageType.Error, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                }
                            }

                            // This compares against this item's own variant barcodes in memory by
                            // exact string equality only, without the length tolerance used by the
                            // SQL checks.
                            if (Entity.GestioneBarCodeVarianti && Entity.RigheBarCodeVarianti.Count > 0 && Entity.RigheBarCodeVarianti.Where(a => a.BarCode == rigaBarCode.BarCode).Count() > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un BarCode Variante. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un BarCode Variante.", -1, MessageType.Error, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                }
                            }

                            // Same matching rules against the variant barcode table of other
                            // items, reusing this row's parameters and DataDB.
                            dataTable = new DataTable();
                            sb.Clear();
                            sb.Append("SELECT CodArt ");
                            sb.Append("FROM MAGArticoliVariantiBarcode ");
                            sb.Append("WHERE (TextCode = @BarCode ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 13) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 8)) AND TextCode = LEFT(@BarCode, LEN(@BarCode) - 1)) ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 12) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 7)) AND LEFT(TextCode, LEN(@BarCode)) = @BarCode) ");
                            sb.Append(") AND CodArt <> @Articolo ");
                            dataDB.ExecuteRead(dataTable, sb.ToString(), pms);
                            if (dataTable.Rows.Count > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un BarCode Variante di un altro articolo. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode {0} ({1}) è già stato attribuito ad un BarCode Variante di un altro articolo.", -1, MessageType.Error, rigaBarCode.BarCode, rigaBarCode.TipoBarCode.ToString()));
                                }
                            }
                        }
                    }
                    // Variant barcodes are checked the same way. Blank ones are skipped, and every
                    // row uses the item-level TipoBarCodeVarianti as its type.
                    if (Entity.GestioneBarCodeVarianti && Entity.RigheBarCodeVarianti.Count > 0) {
                        foreach (RigaBarCodeVarianti rigaBarCodeVariante in Entity.RigheBarCodeVarianti.Where(a => !string.IsNullOrWhiteSpace(a.BarCode))) {
                            long i = UtilityGestionale.ChecksumEan8(rigaBarCodeVariante.BarCode);
                            if (i == -1) {
                                i = UtilityGestionale.ChecksumEan13(rigaBarCodeVariante.BarCode);
                            }

                            DataDB dataDB = DataDBFactory.DBCreate();
                            DataTable dataTable = new DataTable();
                            DataParameters pms = new DataParameters();
                            StringBuilder sb = new StringBuilder();

                            pms.Add(new DataParameter("Articolo", DataType.String, rigaBarCodeVariante.Articolo));
                            pms.Add(new DataParameter("BarCode", DataType.String, rigaBarCodeVariante.BarCode));
                            // The type comes from the entity, not from the row, so the length
                            // rules in the queries below follow that single type.
                            pms.Add(new DataParameter("TipoBarCode", DataType.Int, Entity.TipoBarCodeVarianti));
                            sb.Clear();
                            sb.Append("SELECT CodArt ");
                            sb.Append("FROM MAGArticoliVariantiBarcode ");
                            sb.Append("WHERE (TextCode = @BarCode ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 13) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 8)) AND TextCode = LEFT(@BarCode, LEN(@BarCode) - 1)) ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 12) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 7)) AND LEFT(TextCode, LEN(@BarCode)) = @BarCode) ");
                            sb.Append(") AND CodArt <> @Articolo ");
                            dataDB.ExecuteRead(dataTable, sb.ToString(), pms);
                            if (dataTable.Rows.Count > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un altro articolo. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un altro articolo.", -1, MessageType.Error, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                }
                            }

                            // Exact in-memory comparison against this item's main barcodes. It
                            // mirrors the check made from the main barcode loop, so a shared code
                            // is reported from both sides.
                            if (Entity.RigheBarCode.Count > 0 && Entity.RigheBarCode.Where(a => a.BarCode == rigaBarCodeVariante.BarCode).Count() > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un BarCode. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un BarCode.", -1, MessageType.Error, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                }
                            }

                            // Finally, the same length-tolerant match against the main barcode
                            // table, excluding rows of this row's own item code.
                            dataTable = new DataTable();
                            sb.Clear();
                            sb.Append("SELECT CodArt ");
                            sb.Append("FROM MAGArticoliBarCode ");
                            sb.Append("WHERE (TextCode = @BarCode ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 13) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 8)) AND TextCode = LEFT(@BarCode, LEN(@BarCode) - 1)) ");
                            sb.Append(" OR (((@TipoBarCode = 1 AND LEN(@BarCode) = 12) OR (@TipoBarCode = 2 AND LEN(@BarCode) = 7)) AND LEFT(TextCode, LEN(@BarCode)) = @BarCode) ");
                            sb.Append(") AND CodArt <> @Articolo ");
                            dataDB.ExecuteRead(dataTable, sb.ToString(), pms);
                            if (dataTable.Rows.Count > 0) {
                                if (paMag.ConsentiBarcodeDuplicati && !Entity.WarningOff) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un BarCode di un altro articolo. La ricerca per BarCode potrebbe fornire risultati inattesi.", -1, MessageType.Warning, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                } else if (!paMag.ConsentiBarcodeDuplicati) {
                                    messageList.Add(new MessageItem("Il BarCode Variante {0} ({1}) è già stato attribuito ad un BarCode di un altro articolo.", -1, MessageType.Error, rigaBarCodeVariante.BarCode, Entity.TipoBarCodeVarianti.ToString()));
                                }
                            }
                        }
                    }

                    // Deleted and unchanged states fall through without any of the checks above.
                    break;
            }
        }

        /// <summary>
        /// Adds an error when no MAGTipologieCONAI row combines the entity's material with its
        /// typology id.
        /// </summary>
        private void CheckTipologiaConai(MessageList messageList) {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sql = new StringBuilder();

            parameters.Add(new DataParameter("@CodMateriale", DataType.String, Entity.MaterialeConai));
            parameters.Add(new DataParameter("@IDTipologiaConai", DataType.Int, Entity.TipologiaConai));
            sql.Append("SELECT IDTipologiaConai ");
            sql.Append("FROM MAGTipologieCONAI ");
            sql.Append("WHERE CodMateriale = @CodMateriale and IDTipologiaConai = @IDTipologiaConai ");
            dataDB.ExecuteRead(dataTable, sql.ToString(), parameters);
            if (dataTable.Rows.Count == 0) {
                messageList.Add(new MessageItem("La Tipologia Conai selezionata non esiste.", -1, MessageType.Error));
            }

        }

        /// <summary>
        /// Warns only when a contribution row exists for the material and its Obsoleto flag is
        /// true. A missing row adds no message.
        /// </summary>
        private void CheckMaterialeConaiObsoleto(MessageList messageList) {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sql = new StringBuilder();

            parameters.Add(new DataParameter("@CodMateriale", DataType.String, Entity.MaterialeConai));
            sql.Append("SELECT CodMateriale, Obsoleto ");
            sql.Append("FROM MAGContributiCONAI ");
            sql.Append("WHERE CodMateriale = @CodMateriale");
            dataDB.ExecuteRead(dataTable, sql.ToString(), parameters);
            if (dataTable.Rows.Count > 0 && dataTable.Rows[0].GetField<bool>("Obsoleto")) {
                messageList.Add(new MessageItem("Il materiale Conai selezionato è obsoleto.", -1, MessageType.Warning));
            }
        }

        private void CheckValoriVarianti(MessageList messageList) {
            if (Entity.CategorieVarianti.Count > 0) {
                string cat = string.Empty;
                DataParameters parameters = new DataParameters();
                int index = 1;
                foreach (var current in Entity.CategorieVarianti) {
                    // A separator is added before every entry except the first, so no trailing
                    // comma reaches the SQL.
                    if (cat != string.Empty) cat += ", ";
                    cat += "@Categoria" + index.ToString();
                    parameters.Add(new DataParameter("Categoria" + index.ToString(), DataType.String, current.CodiceCategoria ?? string.Empty));
                    index++;
                }
                DataDB dataDB = DataDBFactory.DBCreate();
                DataTable dataTable = new DataTable();
                StringBuilder sql = new StringBuilder();

                sql.Append("SELECT DISTINCT VT.Descrizione ");
                sql.Append("FROM MAGVariantiTeste VT INNER Join MAGVariantiRighe VR ON VT.CodCategoriaVariante = VR.CodCategoriaVariante ");
                // A category is reported when DimensioneCodVariante is 0 or when any of its value
                // rows has an empty code. The inner join leaves out categories that have no value
                // rows at all.
                sql.Append("WHERE VT.CodCategoriaVariante IN (" + cat + ") AND (VT.DimensioneCodVariante = 0 OR ISNULL(VR.CodVariante,'') = '') ");
                dataDB.ExecuteRead(dataTable, sql.ToString(), parameters);
                foreach (DataRow item in dataTable.Rows) {
                    messageList.Add(new MessageItem("La categoria variante {0} possiede dei valori privi di codice, la Generazione Codici Articoli non potrà operare correttamente.", -1, MessageType.Warning, item.GetField<string>("Descrizione")));
                }
            }
        }

        /// <summary>
        /// Cancella dati sul database prima di procedere con l'aggiornamento dei dati (varianti e opzioni)
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue) {
            // The base deletion runs first. The table cleanup here uses primaryKeyValue rather
            // than the entity's code.
            base.DeletePreviousData(db, primaryKeyValue);

            //Cancella eventuali inserimenti della situazione iniziale
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Articolo", DataType.String, primaryKeyValue));

            if (Entity.EntityState == CardEntityState.Deleted) {
                // Deleting an item removes its initial-stock header and detail rows for every
                // fiscal year.
                db.ExecuteCommand("DELETE FROM MAGQtaDepositiIniz WHERE Codart = @Articolo", parameters);
                db.ExecuteCommand("DELETE FROM MAGQtaDepositiInizDettagli WHERE Codart = @Articolo", parameters);
            } else {

                // Any other save clears the stored variant and option rows, so that Update can
                // insert them again from the entity without leaving old rows behind.
                db.ExecuteCommand("DELETE MAGArticoliVarianti WHERE CodArt = @Articolo", parameters);
                db.ExecuteCommand("DELETE MAGArticoliOpzioni WHERE CodArt = @Articolo", parameters);
            }

        }

        /// <summary>
        /// Inizializza i campi delll'anagrafica usata in inserimento nuova
        /// </summary>
        protected override void ImpostaAnagraficaDaNuovo() {
            // After the base defaults, a new item starts as TipoArticolo.ConScorta.
            base.ImpostaAnagraficaDaNuovo();

            //Posso proseguire su Nuovo inserimento
            Entity.TipoArticolo = TipoArticolo.ConScorta;
        }

        /// <summary>
        /// Inizializza i campi delll'anagrafica usata nella modifica
        /// </summary>
        protected override void ImpostaAnagraficaDaModifica(bool onlyBrowsing) {
            base.ImpostaAnagraficaDaModifica(onlyBrowsing);


            // The flag is true when any initial-stock header or detail row exists for the item.
            Entity.ProdottoInSituazioneIniziale = CheckPresenzaListini();
        }

        /// <summary>
        /// Adds up the row counts of the header and detail initial-stock tables across all fiscal
        /// years. For example, 3 header rows plus 3 detail rows give 6, so the result is true; 0
        /// and 0 give false.
        /// </summary>
        private bool CheckPresenzaListini() {
            int n = 0;
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters pms = new DataParameters();
            pms.Add(new DataParameter("Prodotto", DataType.String, Entity.Articolo));
            string sql = "SELECT COUNT(CodArt) FROM MAGQtaDepositiIniz WHERE Codart = @Prodotto";
            n += dataDB.ExecuteScalar<int>(sql, pms);
            sql = "SELECT COUNT(CodArt) FROM MAGQtaDepositiInizDettagli WHERE Codart = @Prodotto";
            n += dataDB.ExecuteScalar<int>(sql, pms);
            return (n > 0);
        }

        /// <summary>
        /// Lettura parametri aggiuntivi
        /// </summary>
        /// <param name="readFromEntity"></param>
        protected override void ReadParametriAggiuntivi(bool readFromEntity) {

            // After the base parameters are read, a new item that was not copied from another
            // entity and has no inventory unit gets the company's default unit.
            base.ReadParametriAggiuntivi(readFromEntity);

            ParametriAziendaMagazzino paMag;

            paMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            if (!readFromEntity) {
                if (Entity.EntityState == CardEntityState.Added && string.IsNullOrWhiteSpace(Entity.UnitaMisuraInventario)) {

                    Entity.UnitaMisuraInventario = paMag.UnitaMisuraDefault;
                }
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Adds an error only when the factor is fixed, the base and inventory units differ, no
        /// secondary-unit row covers the inventory unit, and CercaFattoreSuUnitaMisuraDefault
        /// returns false.
        /// </summary>
        protected override void CheckFattoreConversione(MessageList messageList) {

            //Strano! devo valorizzarlo solo se unità di misura primaria e di inventario sono diverse
            base.CheckFattoreConversione(messageList);

            if (!Entity.FattoreConversioneVariabile && Entity.UnitaMisuraBase != Entity.UnitaMisuraInventario && Entity.RigheUnitaMisura.Where(rigaUnitaMisura => rigaUnitaMisura.UnitaMisuraSecondaria == Entity.UnitaMisuraInventario).Count() == 0) {
                if (!CercaFattoreSuUnitaMisuraDefault(Entity.UnitaMisuraInventario, messageList)) {
                    messageList.Add(new MessageItem("Manca il fattore di conversione per l'unità di misura di inventario", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Returns every column of the stored variants row or rows for the entity's current code;
        /// the table is empty when none exists.
        /// </summary>
        private DataTable GetCategorieVarianti() {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("Articolo", DataType.String, Entity.Articolo);
            DataTable dataTable = new DataTable();
            string sql = "SELECT * FROM MAGArticoliVarianti WHERE CodArt = @Articolo";
            dataDB.ExecuteRead(dataTable, sql, parameter);
            return dataTable;
        }

        /// <summary>
        /// Returns true only when a stored variants row exists and its leading non-blank categories
        /// match the entity's categories in number and order.
        /// </summary>
        private bool CheckCategorieVarianti() {
            bool ret = true;
            DataTable dataTable = GetCategorieVarianti();
            if (dataTable.Rows.Count > 0) {
                // CodArt is removed so that the loop below makes one pass per category column.
                dataTable.Columns.Remove("CodArt");

                //Conto il numero di colonne con una categoria variante
                int numCol = 1;
                // The same column keeps being read until a non-blank value moves numCol on, so
                // only the leading contiguous categories are counted. For example, stored A, B,
                // blank, blank, blank takes numCol from 1 to 3, and it stays at 3.
                foreach (DataColumn c in dataTable.Columns) {
                    string catVar = dataTable.Rows[0].GetField<string>($"CodCategoriaVariante{numCol.ToString()}");
                    if (!string.IsNullOrWhiteSpace(catVar)) numCol++;
                }
                // Corrects for the 1-based start, so the A, B example gives 2.
                numCol--;

                //Le categorie varianti settate sull'entity devono combaciare con quelle sul DB
                if (Entity.CategorieVarianti.Count() == numCol) {
                    // Any mismatch at any position stops both loops and leaves the result false.
                    foreach (DataRow r in dataTable.Rows) {
                        // Each counted position is compared with the entity's category at that
                        // position. The count check above covers the number of categories.
                        for (int pos = 1; pos <= numCol && ret; pos++) {
                            if (r.GetField<string>($"CodCategoriaVariante{pos.ToString()}") != Entity.CategorieVarianti.ElementAt(pos - 1).CodiceCategoria) {
                                ret = false;
                            }
                        }
                        if (!ret) break;
                    }
                } else {
                    // A different number of categories counts as a mismatch without comparing any
                    // codes.
                    ret = false;
                }
            } else {
                // With no stored row the result is false, which CheckUpdate reports as a change
                // for moved items.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Runs one query per option for a value row marked OpzioneBase. Failing codes go into
        /// opzioni from index 0, so the caller must pass an array at least as long as the option
        /// list.
        /// </summary>
        private bool CheckValiditaOpzioni(ref string[] opzioni) {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            int a = 0;
            bool ret = true;

            foreach (var opzione in Entity.OpzioniConfigurazione) {
                DataTable dataTable = new DataTable();
                parameters.Add(new DataParameter("Opzione", DataType.String, opzione.CodiceCategoria));
                string sql = "SELECT * FROM MAGVariantiRighe WHERE CodCategoriaVariante = @Opzione AND OpzioneBase = 1";
                dataDB.ExecuteRead(dataTable, sql, parameters);
                if (dataTable.Rows.Count == 0) {
                    opzioni[a++] = opzione.CodiceCategoria;
                    ret = false;
                }
                // The parameter collection is reused, so "Opzione" is removed after each query to
                // avoid adding it twice on the next pass.
                parameters.Remove("Opzione");
            }
            return ret;
        }
        private bool ArticoloMovimentato() {
            // Delegates to the warehouse data layer for the entity's current code. CheckUpdate and
            // Update call this once per check, and each call requests the layer again.
            return CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer").ArticoloMovimentato(Entity.Articolo);
        }

        /// <summary>
        /// Fill le RigaVarianti in arrivo dal portale su Entity in campi CodCategoriaVariante1 ... CodCategoriaVariante5
        /// </summary>
        public void FillCategorieVarianti() {
            // For each category at 1-based position i, sets the entity's CodCategoriaVariante{i}
            // property by reflection. If the type has no property with that name, GetProperty
            // returns null and the category is skipped.
            Type myType = typeof(AnagraficaArticoliEntity);
            System.Reflection.PropertyInfo[] propArray = myType.GetProperties();

            string propName = string.Empty;
            int index = 1;
            foreach (var item in Entity.CategorieVarianti) {
                propName = "CodCategoriaVariante" + index.ToString();
                // The value written depends only on propName and the current category, not on the
                // property being iterated, so the outcome equals a single assignment.
                foreach (var prop in propArray) {
                    if (prop.CanWrite && prop.CanRead) {
                        System.Reflection.PropertyInfo p = myType.GetProperty(propName);
                        if (p != null) {
                            p.SetValue(Entity, item.CodiceCategoria, null);
                        }
                    }
                }
                index++;
            }
        }

        #endregion
    }
}
