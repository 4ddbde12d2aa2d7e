/*
 * Generates new article master records from base-variant articles by combining each base article
 * with the values of up to five variant categories, as a multi-step wizard. The Filtri step copies
 * the matching base articles into a selection temp table. The Selezione step turns the selected
 * rows into a simulation temp table, one row per combination of variant values, whose new code
 * joins the base code, separators and variant codes. The last steps either only validate each
 * selected simulated row or also save it through the article master engine, copying price-list and
 * promotion rows in the same transaction. Outcomes go to a positive temp table and a negative
 * master-detail temp table. All steps share state through Entity and the temp table names it
 * holds, so the selection table must exist before simulation, and simulation before the outcome
 * step.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using System.Data;
using System.Collections.Generic;
using Pellarex.Enum;
using System.Linq;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Each wizard transition override switches on mEntity.CurrentState. Most helpers are protected
    /// virtual, so a derived engine can replace one SQL fragment or one step without rewriting the
    /// flow.
    /// </summary>
    public class GenerazioneCodiciArticoloEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Filled by EseguiRefresh with the entity's parameters for the current state, then
        /// extended by SetParametriRefresh with the article range. It stays null until the first
        /// refresh runs.
        /// </summary>
        protected EstroAF.DataParameters mParameters = null;

        /// <summary>
        /// Typed view of the base class's mEntity. The explicit cast throws InvalidCastException if
        /// the wizard was given a different entity type.
        /// </summary>
        protected GenerazioneCodiciArticoloEntity Entity => (GenerazioneCodiciArticoloEntity)mEntity;

        List<string> mPropertiesIgnored = new List<string> { "Articolo", "BaseVariante", "NoMagazzino", "GestitoVarianti", "NumeroVarianti", "CategorieVarianti" };

        /// <summary>
        /// Protected, so only derived engines can call it. itemName is passed to the base wizard
        /// engine unchanged.
        /// </summary>
        protected GenerazioneCodiciArticoloEngine(string itemName) : base(itemName)
        {

        }
        /// <summary>
        /// Sets the defaults for a run. Only a run that does not start from a template gets the
        /// identity mapping of variant slots, description-from-article and blocking warnings.
        /// Price-list scope, promotion inheritance, the date-validity flag and the first separator
        /// are set on every Read, so they override whatever base.Read loaded for those fields.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            // base.Read fills mEntity first. Every Entity access below depends on it.
            base.Read();

            Entity.ArticoloLabel = new TextItem("Codice Articolo Base", -1);

            // A template already carries its own mapping and flags, so these defaults apply only
            // to a fresh run.
            if (!Entity.FromTemplate)
            {
                // Forces the first Filtri→next transition to build the selection table, because
                // ToNextState skips the query while this flag is false.
                Entity.DaRicalcolare = true;
                // ParametroN picks which category column of the article's variant definition feeds
                // slot N of the new code. DeterminaOnVariantiSimulazione builds the column name as
                // "CodCategoriaVariante" plus the enum's integer value. The numeric values of
                // these members must therefore match the column suffixes 1..5. With this identity
                // mapping, VR1 joins slot 1, VR2 joins slot 2, and so on.
                Entity.Parametro1 = Enum.CategorieVarianteArticolo.CategoriaVariante1;
                Entity.Parametro2 = Enum.CategorieVarianteArticolo.CategoriaVariante2;
                Entity.Parametro3 = Enum.CategorieVarianteArticolo.CategoriaVariante3;
                Entity.Parametro4 = Enum.CategorieVarianteArticolo.CategoriaVariante4;
                Entity.Parametro5 = Enum.CategorieVarianteArticolo.CategoriaVariante5;
                // DeterminaDescrizioneVariante turns this choice into the Descrizione expression.
                // The default copies the base article's description unchanged.
                Entity.TipoDefinizioneDescrizione = TipoDefinizioneDescrizione.ConDescrizioneArticolo;
                // AggiornaProprieta stores WarningOff = !WarningBloccanti on each new article, so
                // true leaves warnings switched on during validation.
                Entity.WarningBloccanti = true;
            }

            // TuttiListini adds no list-type condition in InserisciArticoliInListiniBaseVariante,
            // so rows are copied from customer and supplier lists alike.
            Entity.TipoListino = TipoListinoGenerazioneArticoli.TuttiListini;

            // Makes InserisciArticoliInPromozioniBaseVariante copy the base article's promotion
            // rows unless the user turns it off.
            Entity.EreditaPromozioni = true;

            // Company-level warehouse settings supply two values below.
            ParametriAziendaMagazzino ParametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // When true, CreaWhereSelezione excludes base articles whose FineValidita is not after
            // the application date.
            Entity.ConsideraDateValidita = ParametriAziendaMagazzino.AbilitaGestioneDateValidita;

            // Only the first separator gets a company default. Separatore2..6 keep whatever the
            // entity already holds.
            Entity.Separatore1 = ParametriAziendaMagazzino.GenerazioneArticoliSeparatore1;

            return Entity;
        }
        /// <summary>
        /// Restores a saved template. Besides relabelling the article field, it only re-reads the
        /// date-validity flag, so that flag follows the current company setting rather than the
        /// value stored in the template.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.ArticoloLabel = new TextItem("Codice Articolo", -1);

            ParametriAziendaMagazzino ParametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.ConsideraDateValidita = ParametriAziendaMagazzino.AbilitaGestioneDateValidita;

            return Entity;
        }
        /// <summary>
        /// Resetting to the first step does work only when leaving from Esito. It empties both temp
        /// tables but keeps them, asks the caller to set DaRicalcolare, and returns the emptied
        /// tables so the UI clears them. From any other state it returns an empty result.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            ResultEntity resultEntity = new ResultEntity();

            if (mEntity.CurrentState == "Esito")
            {
                DataDB dataDB = DataDBFactory.DBCreate();
                StringBuilder whereStr = new StringBuilder();

                if (Entity.RigheSelezioneGenerazioneCodiciArticolo != null)
                {
                    if (!string.IsNullOrWhiteSpace(Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName))
                    {
                        whereStr.Clear();
                        // DELETE keeps the table and its name valid. EseguiRefresh and Simulazione
                        // later drop and recreate the table anyway.
                        whereStr.AppendFormat("DELETE FROM {0} ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
                        dataDB.ExecuteCommand(whereStr.ToString());
                        // Reloads the entity's in-memory view so it matches the now empty table.
                        this.Refresh(Entity.RigheSelezioneGenerazioneCodiciArticolo);
                    }
                    // The table is returned even when its name is blank, so the caller always gets
                    // the current object.
                    resultEntity.Data.Add(Entity.RigheSelezioneGenerazioneCodiciArticolo);
                }
                if (Entity.RigheSimulazioneGenerazioneCodiciArticolo != null)
                {
                    if (!string.IsNullOrWhiteSpace(Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName))
                    {
                        whereStr.Clear();
                        whereStr.AppendFormat("DELETE FROM {0} ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
                        dataDB.ExecuteCommand(whereStr.ToString());
                        this.Refresh(Entity.RigheSimulazioneGenerazioneCodiciArticolo);
                    }
                    resultEntity.Data.Add(Entity.RigheSimulazioneGenerazioneCodiciArticolo);
                }
                // Passed back through the result data rather than set on Entity, so the next
                // Filtri→next transition runs EseguiRefresh again.
                resultEntity.Data.Add("DaRicalcolare", true);
            }

            return resultEntity;
        }
        /// <summary>
        /// Going back needs no server work. The temp tables and selections stay as they are.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        /// <summary>
        /// Step-by-step navigation. Filtri builds the selection, but only when DaRicalcolare is
        /// set. Selezione builds the simulation. Simulazione runs the outcome in check-list mode,
        /// where nothing is saved. ListaControllo runs it in save mode. Any other state returns an
        /// empty result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity resultEntity = new ResultEntity();

            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    {
                        // Skipping the query when nothing changed keeps the ticks the user already
                        // set in the selection table.
                        if (Entity.DaRicalcolare)
                        {
                            resultEntity = EseguiRefresh();
                            // The flag is cleared through the result even when EseguiRefresh
                            // reported an empty selection.
                            resultEntity.Data.Add("DaRicalcolare", false);
                        }
                    }
                    break;
                case "Selezione":
                    {
                        resultEntity = Simulazione();
                    }
                    break;
                case "Simulazione":
                    {
                        // true means listaControllo. Esito validates and fills the outcome tables
                        // but writes no article.
                        resultEntity = Esito(true);
                    }
                    break;
                case "ListaControllo":
                    {
                        // false makes Esito save each valid article in its own transaction.
                        resultEntity = Esito(false);
                    }
                    break;
            }

            return resultEntity;
        }
        /// <summary>
        /// Jump to the end. From Filtri or Impostazioni it rebuilds the selection, ticks every base
        /// row, simulates, ticks every generated row and saves. From Selezione it keeps the user's
        /// ticks and starts at simulation. From Simulazione or ListaControllo it saves straight
        /// away.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity resultEntity = new ResultEntity();

            switch (mEntity.CurrentState)
            {
                case "Filtri":
                case "Impostazioni":
                    {
                        // The rebuild always runs here, unlike ToNextState, so earlier manual
                        // ticks are replaced by the select-all below.
                        resultEntity = EseguiRefresh();
                        resultEntity.Data.Add("DaRicalcolare", false);
                        // An empty selection produced an error and a redirect to Filtri. Stopping
                        // here avoids simulating an empty table.
                        if (!resultEntity.MessageList.HasErrors)
                        {
                            // The user skipped the selection step, so every base row is taken.
                            SelezionaArticoliBaseVariante();
                            // The method replaces the referenced result with the Simulazione and
                            // Esito results. What is returned is therefore the later step's
                            // outcome, not the refresh result.
                            resultEntity = EseguiToLastStateSimulazione(ref resultEntity);
                        }
                    }
                    break;
                case "Selezione":
                    {
                        // Uses the ticks already present in the selection table.
                        resultEntity = EseguiToLastStateSimulazione(ref resultEntity);
                    }
                    break;
                case "Simulazione":
                    {
                        resultEntity = Esito(false);
                    }
                    break;
                case "ListaControllo":
                    {
                        resultEntity = Esito(false);
                    }
                    break;
            }

            return resultEntity;
        }
        /// <summary>
        /// Rebuilds the selection table from the current filters. It first drops the previous
        /// table, creates and loads a new one, and returns it. If no base article matches, it adds
        /// an error and sends the wizard back to Filtri through the "CurrentState" data key.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh()
        {
            ResultEntity resultEntity = new ResultEntity();

            // Must run before SetParametriRefresh, which adds to this collection.
            mParameters = Entity.GetDataParameters(mEntity.CurrentState);
            SetParametriRefresh();

            if (Entity.RigheSelezioneGenerazioneCodiciArticolo != null && !string.IsNullOrEmpty(Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName))
            {
                // Dropping before recreating discards stale rows and ticks. It also keeps only one
                // temp table per run alive.
                DropTempTable(Entity.RigheSelezioneGenerazioneCodiciArticolo);
            }

            Entity.RigheSelezioneGenerazioneCodiciArticolo = CreaTabellaSelezione();

            Refresh(Entity.RigheSelezioneGenerazioneCodiciArticolo);

            resultEntity.Data.Add(Entity.RigheSelezioneGenerazioneCodiciArticolo);
            // IsEmpty reflects the rows loaded by the Refresh just above.
            if (Entity.RigheSelezioneGenerazioneCodiciArticolo.IsEmpty)
            {
                resultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun articolo per i filtri di ricerca impostati", -1, MessageType.Error));
                resultEntity.Data.Add("CurrentState", "Filtri");
            }

            return resultEntity;
        }
        /// <summary>
        /// Builds the selection temp table. There is one row per base article that has a row in
        /// MAGArticoliVarianti, because of the inner join. The five category codes come with their
        /// head descriptions. The LEFT JOINs leave a description null when the slot is empty or the
        /// category head is missing. The SELECT ... INTO targets TempTablePlaceHolder, and the
        /// query goes to CreateTempTable with the table's logical name and the filter parameters.
        /// </summary>
        protected virtual TempTable CreaTabellaSelezione()
        {
            StringBuilder sqlStr = new StringBuilder();
            StringBuilder sqlWhere = new StringBuilder();
            DataParameters pars = new DataParameters();

            DataDB dataDB = DataDBFactory.DBCreate();

            sqlStr.Clear();
            sqlStr.Append(";WITH CTE_Selezione AS ");
            sqlStr.Append("( ");
            sqlStr.Append("SELECT AA.CodArt, AA.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante1, DescrizioneCategoriaVariante1 = VT1.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante2, DescrizioneCategoriaVariante2 = VT2.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante3, DescrizioneCategoriaVariante3 = VT3.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante4, DescrizioneCategoriaVariante4 = VT4.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante5, DescrizioneCategoriaVariante5 = VT5.Descrizione ");
            sqlStr.Append("From MAGAnagraficaArticoli AA ");
            sqlStr.Append("INNER JOIN MAGArticoliVarianti AV ");
            sqlStr.Append("ON AA.CodArt = AV.CodArt ");
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT1 ");
            sqlStr.Append("ON AV.CodCategoriaVariante1 = VT1.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT2 ");
            sqlStr.Append("ON AV.CodCategoriaVariante2 = VT2.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT3 ");
            sqlStr.Append("ON AV.CodCategoriaVariante3 = VT3.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT4 ");
            sqlStr.Append("ON AV.CodCategoriaVariante4 = VT4.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT5 ");
            sqlStr.Append("ON AV.CodCategoriaVariante5 = VT5.CodCategoriaVariante ");

            // Fills the WHERE text and the parameters together. Both must reach the same
            // CreateTempTable call so every @name in the text resolves.
            CreaWhereSelezione(sqlWhere, pars);

            // In this class the BaseVariante clause is always present, so the guard only matters
            // for an override that can return an empty filter.
            if (!string.IsNullOrWhiteSpace(sqlWhere.ToString()))
            {
                sqlStr.AppendFormat("WHERE {0} ", sqlWhere.ToString());
            }
            sqlStr.Append(") ");
            sqlStr.Append("SELECT * ");
            sqlStr.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlStr.Append("FROM CTE_Selezione ");
            sqlStr.Append("ORDER BY CodArt, Descrizione, CodCategoriaVariante1, CodCategoriaVariante2, CodCategoriaVariante3, CodCategoriaVariante4, CodCategoriaVariante5 ");

            return CreateTempTable<RigaSelezioneGenerazioneCodiciArticolo>("RigheSelezioneGenerazioneCodiciArticolo", sqlStr.ToString(), pars);
        }
        /// <summary>
        /// Ticks every row of the selection table with one UPDATE. ToLastState calls it, and the
        /// selection table must already exist.
        /// </summary>
        protected virtual void SelezionaArticoliBaseVariante()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.AppendFormat("UPDATE {0} ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.AppendFormat("SET {0}.IsSelected = 1 ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            dataDB.ExecuteCommand(sqlStr.ToString());
        }
        /// <summary>
        /// Ticks every row of the simulation table. It must run after Simulazione has created and
        /// filled that table.
        /// </summary>
        protected virtual void SelezionaArticoliNuovi()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.AppendFormat("UPDATE {0} ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.AppendFormat("SET {0}.IsSelected = 1 ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            dataDB.ExecuteCommand(sqlStr.ToString());
        }
        /// <summary>
        /// Times simulation and outcome separately in the logger. The save step runs only when
        /// Simulazione returned no messages at all. The duplicate warnings are Info messages, and
        /// even they stop the chain, so an ambiguous code is never saved by the jump-to-end path.
        /// </summary>
        protected virtual ResultEntity EseguiToLastStateSimulazione(ref ResultEntity resultEntity)
        {
            long operationId = Logger.StartTime("Simulazione", mItemName);
            resultEntity = Simulazione();
            if (!resultEntity.HasMessages)
            {
                // Every generated row is taken, because the jump skips the manual review of the
                // simulation.
                SelezionaArticoliNuovi();
                Logger.StopTime(operationId);

                if (!resultEntity.MessageList.HasErrors)
                {
                    operationId = Logger.StartTime("Esito", mItemName);
                    // Save mode: valid articles are written to the database.
                    resultEntity = Esito(false);
                    Logger.StopTime(operationId);
                }
            }
            return resultEntity;
        }
        /// <summary>
        /// Builds the selection filter as AND-joined clauses. It always starts with AA.BaseVariante
        /// = 1, so only base-variant articles appear. Each optional filter that is blank or
        /// whitespace is skipped. Each filter that is set adds one clause and a parameter of the
        /// same name, so text and parameters never drift apart.
        /// </summary>
        protected virtual void CreaWhereSelezione(StringBuilder sqlWhere, DataParameters pars)
        {
            sqlWhere.Clear();

            sqlWhere.Append("AA.BaseVariante = 1 ");

            if (Entity.ConsideraDateValidita)
            {
                // Since the first clause is always present, every later clause gets the AND
                // prefix. The check keeps the text valid if an override removes that first clause.
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                // Strict comparison: an article whose FineValidita equals the application date is
                // excluded, while one with no end date is kept.
                sqlWhere.Append("(AA.FineValidita IS NULL OR AA.FineValidita > @DataFineValidita) ");
                pars.Add(new DataParameter("DataFineValidita", DataType.Date, UserContext.Current.DataApplicazione));
            }

            // CodBetween returns the range bounds, with the lower bound at index 0 and the upper
            // at index 1. It receives the field length taken from the ArticoloDa attribute. A
            // blank bound adds no condition, so that side of the range is open.
            System.Collections.Generic.List<string> codRange = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (!string.IsNullOrWhiteSpace(codRange[0]))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                // Bounds are inclusive on both sides. ArticoloDa = ArticoloA selects that one
                // code.
                sqlWhere.Append("AA.CodArt >= @ArticoloDa ");
                pars.Add(new DataParameter("ArticoloDa", DataType.String, codRange[0]));
            }
            if (!string.IsNullOrWhiteSpace(codRange[1]))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodArt <= @ArticoloA ");
                pars.Add(new DataParameter("ArticoloA", DataType.String, codRange[1]));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                // Prefix match: "VITE" matches "VITE M6" but not "DADO VITE".
                sqlWhere.Append("AA.Descrizione LIKE @Descrizione + '%' ");
                pars.Add(new DataParameter("Descrizione", DataType.String, Entity.Descrizione));
            }

            // Each category filter compares the exact category code in the matching slot of the
            // article's variant definition, not in any slot.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaVariante1))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AV.CodCategoriaVariante1 = @CategoriaVariante1 ");
                pars.Add(new DataParameter("CategoriaVariante1", DataType.String, Entity.CategoriaVariante1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaVariante2))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AV.CodCategoriaVariante2 = @CategoriaVariante2 ");
                pars.Add(new DataParameter("CategoriaVariante2", DataType.String, Entity.CategoriaVariante2));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaVariante3))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AV.CodCategoriaVariante3 = @CategoriaVariante3 ");
                pars.Add(new DataParameter("CategoriaVariante3", DataType.String, Entity.CategoriaVariante3));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaVariante4))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AV.CodCategoriaVariante4 = @CategoriaVariante4 ");
                pars.Add(new DataParameter("CategoriaVariante4", DataType.String, Entity.CategoriaVariante4));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaVariante5))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AV.CodCategoriaVariante5 = @CategoriaVariante5 ");
                pars.Add(new DataParameter("CategoriaVariante5", DataType.String, Entity.CategoriaVariante5));
            }

            // The classification filters each compare one code column on the article master.
            // Filters that are set narrow the result together.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodMerc = @CategoriaMerceologica ");
                pars.Add(new DataParameter("CategoriaMerceologica", DataType.String, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodStat = @CategoriaStatistica ");
                pars.Add(new DataParameter("CategoriaStatistica", DataType.String, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodFamiglia = @Famiglia ");
                pars.Add(new DataParameter("Famiglia", DataType.String, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodClasse = @Classe ");
                pars.Add(new DataParameter("Classe", DataType.String, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodNatura = @Natura ");
                pars.Add(new DataParameter("Natura", DataType.String, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodMarca = @Marca ");
                pars.Add(new DataParameter("Marca", DataType.String, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodModello = @Modello ");
                pars.Add(new DataParameter("Modello", DataType.String, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodCatProvvArt = @CategoriaProvvigioni ");
                pars.Add(new DataParameter("CategoriaProvvigioni", DataType.String, Entity.CategoriaProvvigioni));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodReparto = @Reparto ");
                pars.Add(new DataParameter("Reparto", DataType.String, Entity.Reparto));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione))
            {
                if (!string.IsNullOrWhiteSpace(sqlWhere.ToString())) sqlWhere.Append("AND ");
                sqlWhere.Append("AA.CodCategoriaVal = @CategoriaValorizzazione ");
                pars.Add(new DataParameter("CategoriaValorizzazione", DataType.String, Entity.CategoriaValorizzazione));
            }
        }
        /// <summary>
        /// Adds the resolved article range to mParameters under "@"-prefixed names. These are
        /// separate from the parameters CreaWhereSelezione builds for the selection query. Nothing
        /// is added when CodBetween returns an empty list.
        /// </summary>
        protected virtual void SetParametriRefresh()
        {
            System.Collections.Generic.List<string> codRange = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (codRange.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codRange[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, codRange[1]));
            }
        }
        /// <summary>
        /// First checks that some base row is ticked and that every ticked category has coded
        /// values. Any message, of any type, stops the step. Otherwise it recreates the simulation
        /// table, fills it, reloads it, and appends the duplicate-code warnings as Info messages.
        /// </summary>
        protected virtual ResultEntity Simulazione()
        {
            ResultEntity resultEntity = new ResultEntity();

            resultEntity.MessageList.AddRange(CheckRigheSelezioneSelezionate());

            // Count rather than HasErrors, so a non-error message from an override of the checks
            // also blocks the simulation.
            if (resultEntity.MessageList.Count == 0)
            {
                if (Entity.RigheSimulazioneGenerazioneCodiciArticolo != null && !string.IsNullOrEmpty(Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName))
                {
                    DropTempTable(Entity.RigheSimulazioneGenerazioneCodiciArticolo);
                }

                // Only creates the empty table. InserisciCodiciArticoloInSimulazione fills it
                // next.
                Entity.RigheSimulazioneGenerazioneCodiciArticolo = CreaTabellaSimulazione();

                InserisciCodiciArticoloInSimulazione();

                Refresh(Entity.RigheSimulazioneGenerazioneCodiciArticolo);

                resultEntity.Data.Add(Entity.RigheSimulazioneGenerazioneCodiciArticolo);

                // Duplicates are reported, not removed. They still appear in the simulation grid
                // for the user to untick.
                resultEntity.MessageList.AddRange(CheckRigheSimulazioneDuplicate(simulazione: true));
            }

            return resultEntity;
        }
        /// <summary>
        /// WHERE 0=1 copies only the schema of the joined columns into an empty temp table.
        /// CodArtNuovo therefore gets the same type and length as AA.CodArt, so a generated code
        /// must fit a normal article code.
        /// </summary>
        protected virtual TempTable CreaTabellaSimulazione()
        {
            StringBuilder sqlStr = new StringBuilder();
            StringBuilder sqlWhere = new StringBuilder();
            DataParameters pars = new DataParameters();

            DataDB dataDB = DataDBFactory.DBCreate();

            sqlStr.Clear();
            sqlStr.Append(";WITH CTE_Simulazione AS ");
            sqlStr.Append("( ");
            sqlStr.Append("SELECT AA.CodArt, CodArtNuovo = AA.CodArt, AA.Descrizione, ");
            sqlStr.Append("AV.CodCategoriaVariante1, IdVariante1 = VR1.IdVariante, CodVariante1 = VR1.CodVariante, DescrizioneVariante1 = VR1.Descrizione, FineValiditaVariante1 = VR1.FineValidita, ");
            sqlStr.Append("AV.CodCategoriaVariante2, IdVariante2 = VR2.IdVariante, CodVariante2 = VR2.CodVariante, DescrizioneVariante2 = VR2.Descrizione, FineValiditaVariante2 = VR2.FineValidita, ");
            sqlStr.Append("AV.CodCategoriaVariante3, IdVariante3 = VR3.IdVariante, CodVariante3 = VR3.CodVariante, DescrizioneVariante3 = VR3.Descrizione, FineValiditaVariante3 = VR3.FineValidita, ");
            sqlStr.Append("AV.CodCategoriaVariante4, IdVariante4 = VR4.IdVariante, CodVariante4 = VR4.CodVariante, DescrizioneVariante4 = VR4.Descrizione, FineValiditaVariante4 = VR4.FineValidita, ");
            sqlStr.Append("AV.CodCategoriaVariante5, IdVariante5 = VR5.IdVariante, CodVariante5 = VR5.CodVariante, DescrizioneVariante5 = VR5.Descrizione, FineValiditaVariante5 = VR5.FineValidita ");
            sqlStr.Append("From MAGAnagraficaArticoli AA ");
            sqlStr.Append("INNER JOIN MAGArticoliVarianti AV ");
            sqlStr.Append("ON AA.CodArt = AV.CodArt ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR1 ");
            sqlStr.Append("ON AV.CodCategoriaVariante1 = VR1.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR2 ");
            sqlStr.Append("ON AV.CodCategoriaVariante2 = VR2.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR3 ");
            sqlStr.Append("ON AV.CodCategoriaVariante3 = VR3.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR4 ");
            sqlStr.Append("ON AV.CodCategoriaVariante4 = VR4.CodCategoriaVariante ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR5 ");
            sqlStr.Append("ON AV.CodCategoriaVariante5 = VR5.CodCategoriaVariante ");
            sqlStr.Append("WHERE 0=1 ");
            sqlStr.Append(") ");
            sqlStr.Append("SELECT * ");
            sqlStr.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlStr.Append("FROM CTE_Simulazione ");
            sqlStr.Append("ORDER BY CodArtNuovo ");

            return CreateTempTable<RigaSimulazioneGenerazioneCodiciArticolo>("RigheSimulazioneGenerazioneCodiciArticolo", sqlStr.ToString(), pars);
        }
        /// <summary>
        /// Fills the simulation table in three statements. The first inserts one row per
        /// combination of variant values for every ticked base article. The second deletes rows
        /// whose new code already exists in MAGAnagraficaArticoli. The third deletes rows that a
        /// base article with combination management has not ticked in its combination list.
        /// </summary>
        protected virtual void InserisciCodiciArticoloInSimulazione()
        {
            StringBuilder sqlStr = new StringBuilder();
            StringBuilder sqlWhere = new StringBuilder();
            DataParameters pars = new DataParameters();

            DataDB dataDB = DataDBFactory.DBCreate();

            // Caps the variant-based descriptions in SUBSTRING. The value matches the
            // Varchar(1024) Descrizione of the outcome tables.
            pars.Add(new DataParameter("LunghezzaDescrizione", DataType.Int, 1024));
            // Separators go in as parameters. The SQL wraps each in ISNULL, so an unset separator
            // adds nothing to the code.
            pars.Add(new DataParameter("Separatore1", DataType.String, Entity.Separatore1));
            pars.Add(new DataParameter("Separatore2", DataType.String, Entity.Separatore2));
            pars.Add(new DataParameter("Separatore3", DataType.String, Entity.Separatore3));
            pars.Add(new DataParameter("Separatore4", DataType.String, Entity.Separatore4));
            pars.Add(new DataParameter("Separatore5", DataType.String, Entity.Separatore5));
            pars.Add(new DataParameter("Separatore6", DataType.String, Entity.Separatore6));

            sqlStr.Clear();
            sqlStr.AppendFormat("INSERT INTO {0} ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("(CodArt, CodArtNuovo, Descrizione, ");
            sqlStr.Append("CodCategoriaVariante1, IdVariante1, CodVariante1, DescrizioneVariante1, FineValiditaVariante1, ");
            sqlStr.Append("CodCategoriaVariante2, IdVariante2, CodVariante2, DescrizioneVariante2, FineValiditaVariante2, ");
            sqlStr.Append("CodCategoriaVariante3, IdVariante3, CodVariante3, DescrizioneVariante3, FineValiditaVariante3, ");
            sqlStr.Append("CodCategoriaVariante4, IdVariante4, CodVariante4, DescrizioneVariante4, FineValiditaVariante4, ");
            sqlStr.Append("CodCategoriaVariante5, IdVariante5, CodVariante5, DescrizioneVariante5, FineValiditaVariante5) ");
            sqlStr.Append("SELECT AA.CodArt, ");
            // The CASE finds the first empty variant code and appends only the codes before it,
            // each after its separator, then always appends Separatore6. Example: base "ART",
            // Separatore1 "-", VR1 "RED", Separatore2 "/", VR2 "L", VR3 empty, Separatore6 null
            // gives "ART-RED/L". If VR1 is empty, only the base code plus Separatore6 is produced,
            // even when later slots have values.
            sqlStr.Append("CodArtNuovo = CASE WHEN ISNULL(VR1.CodVariante,'') = '' " +
                                             " THEN " +
                                                " AA.CodArt + ISNULL(@Separatore6,'')" +
                                            "WHEN ISNULL(VR1.CodVariante, '') <> '' AND ISNULL(VR2.CodVariante, '') = '' THEN" +
                                                " AA.CodArt + ISNULL(@Separatore1,'') + ISNULL(VR1.CodVariante, '') + ISNULL(@Separatore6,'')" +
                                            "WHEN ISNULL(VR2.CodVariante, '') <> '' AND ISNULL(VR3.CodVariante, '') = '' THEN" +
                                                " AA.CodArt + ISNULL(@Separatore1,'') + ISNULL(VR1.CodVariante, '') + ISNULL(@Separatore2,'') + ISNULL(VR2.CodVariante, '') + ISNULL(@Separatore6,'')" +
                                            "WHEN ISNULL(VR3.CodVariante, '') <> '' AND ISNULL(VR4.CodVariante, '') = '' THEN" +
                                                " AA.CodArt + ISNULL(@Separatore1,'') + ISNULL(VR1.CodVariante, '') + ISNULL(@Separatore2,'') + ISNULL(VR2.CodVariante, '') + ISNULL(@Separatore3,'') + ISNULL(VR3.CodVariante, '') + ISNULL(@Separatore6,'')" +
                                            "WHEN ISNULL(VR4.CodVariante, '') <> '' AND ISNULL(VR5.CodVariante, '') = '' THEN" +
                                                " AA.CodArt + ISNULL(@Separatore1,'') + ISNULL(VR1.CodVariante, '') + ISNULL(@Separatore2,'') + ISNULL(VR2.CodVariante, '') + ISNULL(@Separatore3,'') + ISNULL(VR3.CodVariante, '') + ISNULL(@Separatore4,'') + ISNULL(VR4.CodVariante, '') + ISNULL(@Separatore6,'')" +
                                            "WHEN ISNULL(VR5.CodVariante, '') <> ''THEN" +
                                                " AA.CodArt + ISNULL(@Separatore1,'') + ISNULL(VR1.CodVariante, '') + ISNULL(@Separatore2,'') + ISNULL(VR2.CodVariante, '') + ISNULL(@Separatore3,'') + ISNULL(VR3.CodVariante, '') + ISNULL(@Separatore4,'') + ISNULL(VR4.CodVariante, '') + ISNULL(@Separatore5,'') + ISNULL(VR5.CodVariante, '') + ISNULL(@Separatore6,'')" +
                                            "END, ");
            // Inserts the Descrizione value expression chosen by TipoDefinizioneDescrizione. The
            // fragment carries its own trailing comma.
            sqlStr.Append($@"{DeterminaDescrizioneVariante()}");
            // Category codes are taken from the joined VR rows. Slot N therefore holds the
            // category that ParametroN mapped, not necessarily AV's Nth category.
            sqlStr.Append("CodCategoriaVariante1 = VR1.CodCategoriaVariante, IdVariante1 = VR1.IdVariante, CodVariante1 = VR1.CodVariante, DescrizioneVariante1 = VR1.Descrizione, FineValiditaVariante1 = VR1.FineValidita, ");
            sqlStr.Append("CodCategoriaVariante2 = VR2.CodCategoriaVariante, IdVariante2 = VR2.IdVariante, CodVariante2 = VR2.CodVariante, DescrizioneVariante2 = VR2.Descrizione, FineValiditaVariante2 = VR2.FineValidita, ");
            sqlStr.Append("CodCategoriaVariante3 = VR3.CodCategoriaVariante, IdVariante3 = VR3.IdVariante, CodVariante3 = VR3.CodVariante, DescrizioneVariante3 = VR3.Descrizione, FineValiditaVariante3 = VR3.FineValidita, ");
            sqlStr.Append("CodCategoriaVariante4 = VR4.CodCategoriaVariante, IdVariante4 = VR4.IdVariante, CodVariante4 = VR4.CodVariante, DescrizioneVariante4 = VR4.Descrizione, FineValiditaVariante4 = VR4.FineValidita, ");
            sqlStr.Append("CodCategoriaVariante5 = VR5.CodCategoriaVariante, IdVariante5 = VR5.IdVariante, CodVariante5 = VR5.CodVariante, DescrizioneVariante5 = VR5.Descrizione, FineValiditaVariante5 = VR5.FineValidita ");
            // Rows come from the selection table, joined back to the article master and its
            // variant definition to reach the current codes.
            sqlStr.AppendFormat("FROM {0} RSGCA ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sqlStr.Append("ON RSGCA.CodArt = AA.CodArt ");
            sqlStr.Append("INNER JOIN MAGArticoliVarianti AV ");
            sqlStr.Append("ON AA.CodArt = AV.CodArt ");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR1 ");
            // Each LEFT JOIN multiplies rows by the number of values in that category. Three
            // colours times two sizes give six rows per base article. A slot with no category
            // keeps one row with NULL values.
            sqlStr.Append($@"{DeterminaOnVariantiSimulazione(1)}");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR2 ");
            sqlStr.Append($@"{DeterminaOnVariantiSimulazione(2)}");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR3 ");
            sqlStr.Append($@"{DeterminaOnVariantiSimulazione(3)}");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR4 ");
            sqlStr.Append($@"{DeterminaOnVariantiSimulazione(4)}");
            sqlStr.Append("LEFT JOIN MAGVariantiRighe VR5 ");
            sqlStr.Append($@"{DeterminaOnVariantiSimulazione(5)}");
            // Only base rows the user ticked, or that SelezionaArticoliBaseVariante ticked,
            // generate codes.
            sqlStr.Append("WHERE RSGCA.IsSelected = 1 ");
            sqlStr.Append("ORDER BY AA.CodArt, AA.Descrizione, AV.CodCategoriaVariante1, AV.CodCategoriaVariante2, AV.CodCategoriaVariante3, AV.CodCategoriaVariante4, AV.CodCategoriaVariante5 ");

            dataDB.ExecuteCommand(sqlStr.ToString(), pars);

            sqlStr.Clear();
            // Removes every simulated row whose new code already exists as an article. Existing
            // articles are therefore never regenerated or overwritten, even when a rerun produces
            // the same codes.
            sqlStr.AppendFormat("MERGE {0} AS target ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("USING MAGAnagraficaArticoli as source ");
            sqlStr.Append("ON(target.CodArtNuovo = source.CodArt) ");
            sqlStr.Append("WHEN MATCHED THEN DELETE;");

            dataDB.ExecuteCommand(sqlStr.ToString());

            sqlStr.Clear();
            // The CTE collects simulated rows of base articles that have
            // GestioneCombinazioniArticoliDaGenerare = 1 and whose combination is missing or
            // unticked in MAGArticoliCombinazioniArticoliDaGenerare. The MERGE then deletes them.
            sqlStr.Append($@"; WITH CTE_DaCancellare AS (  ");
            sqlStr.Append($@"SELECT RSGCA.*  ");
            sqlStr.AppendFormat("FROM {0} RSGCA ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append($@"LEFT JOIN MAGArticoliCombinazioniArticoliDaGenerare ACADG  ");
            // Matches the combination list slot by slot, using ParametroN to pick the simulation
            // column. ISNULL(...,0) makes an empty slot match an empty slot.
            sqlStr.Append($@"ON RSGCA.CodArt = ISNULL(ACADG.CodArt, '') AND {DeterminaOnIdVariantiCombinazioniDaGenerare(1)} AND { DeterminaOnIdVariantiCombinazioniDaGenerare(2)} AND {DeterminaOnIdVariantiCombinazioniDaGenerare(3)} AND {DeterminaOnIdVariantiCombinazioniDaGenerare(4)} AND {DeterminaOnIdVariantiCombinazioniDaGenerare(5)}");
            sqlStr.Append("LEFT JOIN MAGAnagraficaArticoli AA ");
            sqlStr.Append("ON RSGCA.CodArt = AA.CodArt ");
            // Base articles with the flag 0 or NULL keep every combination. The LEFT JOIN leaves
            // ACADG null, but the first condition is already false.
            sqlStr.Append("WHERE ISNULL(AA.GestioneCombinazioniArticoliDaGenerare,0) = 1 AND ISNULL(ACADG.IsSelected, 0) = 0) ");

            sqlStr.AppendFormat("MERGE {0} AS target ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("USING CTE_DaCancellare as source ");
            // Deletion keys on the base code and all five variant IDs, with NULL read as '' or 0.
            // A row is removed only if the whole combination matches.
            sqlStr.Append("ON ISNULL(target.CodArt,'') = ISNULL(source.CodArt,'') AND ");
            sqlStr.Append("ISNULL(target.IdVariante1, 0) = ISNULL(source.IdVariante1, 0) AND ");
            sqlStr.Append("ISNULL(target.IdVariante2, 0) = ISNULL(source.IdVariante2, 0) AND ");
            sqlStr.Append("ISNULL(target.IdVariante3, 0) = ISNULL(source.IdVariante3, 0) AND ");
            sqlStr.Append("ISNULL(target.IdVariante4, 0) = ISNULL(source.IdVariante4, 0) AND ");
            sqlStr.Append("ISNULL(target.IdVariante5, 0) = ISNULL(source.IdVariante5, 0) ");
            sqlStr.Append("WHEN MATCHED THEN DELETE; ");

            dataDB.ExecuteCommand(sqlStr.ToString());
        }
        protected virtual string DeterminaDescrizioneVariante()
        {
            string strSql = "";
            switch (Entity.TipoDefinizioneDescrizione)
            {
                case TipoDefinizioneDescrizione.Nessuna:
                    strSql = $@"Descrizione = '', ";
                    break;
                case TipoDefinizioneDescrizione.ConDescrizioneArticolo:
                    strSql = $@"Descrizione = AA.Descrizione, ";
                    break;
                case TipoDefinizioneDescrizione.CategoriaVariante:
                    strSql = $@"Descrizione = SUBSTRING(RTRIM(AA.Descrizione + ' ' + ISNULL(VR1.CodVariante,'') + ' ' + ISNULL(VR2.CodVariante,'') + ' ' + ISNULL(VR3.CodVariante,'') + ' ' + ISNULL(VR4.CodVariante,'') + ' ' + ISNULL(VR5.CodVariante,'')),1,@LunghezzaDescrizione), ";
                    break;
                case TipoDefinizioneDescrizione.DescrizioneVariante:
                    strSql = $@"Descrizione = SUBSTRING(RTRIM(AA.Descrizione + ' ' + ISNULL(VR1.Descrizione,'') + ' ' + ISNULL(VR2.Descrizione,'') + ' ' + ISNULL(VR3.Descrizione,'') + ' ' + ISNULL(VR4.Descrizione,'') + ' ' + ISNULL(VR5.Descrizione,'')),1,@LunghezzaDescrizione), ";
                    break;
                // Any other enum value returns an empty string.
                default:
                    break;
            }
            return strSql;
        }
        /// <summary>
        /// Builds the ON clause that joins VRi to the category column chosen by Parametro i. With
        /// Parametro1 cast to 2, VR1 joins AV.CodCategoriaVariante2. An i outside 1..5 returns an
        /// empty string.
        /// </summary>
        protected virtual string DeterminaOnVariantiSimulazione(int i)
        {
            string strSql = "";
            if (i == 1)
            {
                strSql = $@"ON AV.CodCategoriaVariante{((int)Entity.Parametro1).ToString()} = VR1.CodCategoriaVariante ";
            }
            if (i == 2)
            {
                strSql = $@"ON AV.CodCategoriaVariante{((int)Entity.Parametro2).ToString()}  = VR2.CodCategoriaVariante ";
            }
            if (i == 3)
            {
                strSql = $@"ON AV.CodCategoriaVariante{((int)Entity.Parametro3).ToString()}  = VR3.CodCategoriaVariante ";
            }
            if (i == 4)
            {
                strSql = $@"ON AV.CodCategoriaVariante{((int)Entity.Parametro4).ToString()}  = VR4.CodCategoriaVariante ";
            }
            if (i == 5)
            {
                strSql = $@"ON AV.CodCategoriaVariante{((int)Entity.Parametro5).ToString()}  = VR5.CodCategoriaVariante ";
            }
            return strSql;
        }
        /// <summary>
        /// Builds one equality of the combination join. It compares the simulation table's
        /// IdVariante column picked by Parametro i with slot i of the combination list, treating
        /// NULL as 0. An i outside 1..5 returns an empty string.
        /// </summary>
        protected virtual string DeterminaOnIdVariantiCombinazioniDaGenerare(int i)
        {
            string strSql = "";
            if (i == 1)
            {
                strSql = $@"ISNULL(RSGCA.IdVariante{((int)Entity.Parametro1).ToString()},0) = ISNULL(ACADG.IdVariante1,0) ";
            }
            if (i == 2)
            {
                strSql = $@"ISNULL(RSGCA.IdVariante{((int)Entity.Parametro2).ToString()},0) = ISNULL(ACADG.IdVariante2,0) ";
            }
            if (i == 3)
            {
                strSql = $@"ISNULL(RSGCA.IdVariante{((int)Entity.Parametro3).ToString()},0) = ISNULL(ACADG.IdVariante3,0) ";
            }
            if (i == 4)
            {
                strSql = $@"ISNULL(RSGCA.IdVariante{((int)Entity.Parametro4).ToString()},0) = ISNULL(ACADG.IdVariante4,0) ";
            }
            if (i == 5)
            {
                strSql = $@"ISNULL(RSGCA.IdVariante{((int)Entity.Parametro5).ToString()},0) = ISNULL(ACADG.IdVariante5,0) ";
            }
            return strSql;
        }
        /// <summary>
        /// Same equality with MERGE aliases target and source, using the same Parametro i mapping
        /// and NULL-as-0 rule.
        /// </summary>
        protected virtual string DeterminaOnIdVariantiCombinazioniDaGenerare2(int i)
        {
            string strSql = "";
            if (i == 1)
            {
                strSql = $@"ISNULL(target.IdVariante{((int)Entity.Parametro1).ToString()},0) = ISNULL(source.IdVariante1,0) ";
            }
            if (i == 2)
            {
                strSql = $@"ISNULL(target.IdVariante{((int)Entity.Parametro2).ToString()},0) = ISNULL(source.IdVariante2,0) ";
            }
            if (i == 3)
            {
                strSql = $@"ISNULL(target.IdVariante{((int)Entity.Parametro3).ToString()},0) = ISNULL(source.IdVariante3,0) ";
            }
            if (i == 4)
            {
                strSql = $@"ISNULL(target.IdVariante{((int)Entity.Parametro4).ToString()},0) = ISNULL(source.IdVariante4,0) ";
            }
            if (i == 5)
            {
                strSql = $@"ISNULL(target.IdVariante{((int)Entity.Parametro5).ToString()},0) = ISNULL(source.IdVariante5,0) ";
            }
            return strSql;
        }
        /// <summary>
        /// Runs the outcome step. It creates or empties the outcome tables and loads the ticked
        /// simulation rows. It requires at least one ticked row and no duplicate codes. For each
        /// row it loads the base article into a fresh article engine, rewrites it into the new
        /// article and validates it. In check-list mode a valid row only goes to the positive
        /// table. In save mode it is saved with its price-list and promotion copies in one
        /// transaction.
        /// </summary>
        protected virtual ResultEntity Esito(bool listaControllo)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            ResultEntity resultEntity = new ResultEntity();
            TempTable esitoPositivo = Entity.EsitoPositivo;
            TempTable1N esitoNegativo = Entity.EsitoNegativo;

            // Both tables are created together, so the negative table alone decides whether this
            // is the first run.
            if (esitoNegativo == null)
            {
                esitoPositivo = CreaTabelleEsitoPositivo();
                esitoNegativo = CreaTabelleEsitoNegativo();
            }
            else
            {
                // Later runs reuse the same tables, so earlier results never mix with the new
                // ones.
                SvuotaTabelleEsito(esitoPositivo, esitoNegativo);
            }

            List<RigaSimulazioneGenerazioneCodiciArticolo> righeSelezionateSimulazioneGenerazioneCodiciArticolo = CreaRigheSelezionateSimulazioneGenerazioneCodiciArticolo();

            resultEntity.MessageList.AddRange(CheckRigheSimulazioneSelezionate(righeSelezionateSimulazioneGenerazioneCodiciArticolo));
            // The duplicate check scans the whole simulation table, not only ticked rows. Because
            // Count is tested below, its Info messages also block saving.
            resultEntity.MessageList.AddRange(CheckRigheSimulazioneDuplicate(simulazione: false));

            if (resultEntity.MessageList.Count == 0)
            {
                foreach (var item in righeSelezionateSimulazioneGenerazioneCodiciArticolo)
                {
                    // A new engine per row keeps one article's loaded state from reaching the
                    // next.
                    AnagraficaArticoliEngine anagraficaArticoliEngine = CreateEngine<AnagraficaArticoliEngine>("AnagraficaArticoli");
                    // The new article starts as a full copy of the base article. AggiornaProprieta
                    // then changes only the fields that must differ.
                    AnagraficaArticoliEntity nuovaAnagraficaArticoliEntity = (AnagraficaArticoliEntity)anagraficaArticoliEngine.ExecuteReadFromEntity(item.Articolo);

                    AggiornaProprieta(item, nuovaAnagraficaArticoliEntity);

                    // Any message from validation, not only errors, sends the row to the negative
                    // table with those messages.
                    MessageList messageList = anagraficaArticoliEngine.ExecuteCheckEntity();
                    if (messageList.Count == 0)
                    {
                        if (!listaControllo)
                        {
                            try
                            {
                                // One transaction per article. A failure rolls back only that
                                // article, while the ones saved earlier in the loop stay
                                // committed.
                                dataDB.Open();

                                dataDB.BeginTransaction();

                                anagraficaArticoliEngine.ExecuteUpdate(dataDB);
                                // Argument order is base code, then new code. The price-list and
                                // promotion copies read the base rows and write rows for the new
                                // code.
                                InserisciArticoliInListiniBaseVariante(dataDB, item.Articolo, item.ArticoloNuovo);
                                InserisciArticoliInPromozioniBaseVariante(dataDB, item.Articolo, item.ArticoloNuovo);

                                dataDB.CommitTransaction();

                                // Written after the commit and through its own connection, so a
                                // row appears in the positive table only once the article is
                                // stored.
                                RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, nuovaAnagraficaArticoliEntity);
                            }
                            catch (Exception ex)
                            {
                                // An exception from Open happens before any transaction exists, so
                                // rollback runs only when one is active.
                                if (dataDB.IsTranctionActive)
                                {
                                    dataDB.RollbackTransaction();
                                }

                                // messageList was empty at validation, so the exception text
                                // becomes the row's only error and fills the "{0}" placeholder.
                                MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString());
                                messageList.Add(messageItem);
                                RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, nuovaAnagraficaArticoliEntity, messageList);
                            }
                            finally
                            {
                                // Runs on success and failure, so each iteration closes the
                                // connection it opened.
                                dataDB.Close();
                            }
                        }
                        else
                        {
                            RiempiTabellaEsitoPositivo(resultEntity, esitoPositivo, nuovaAnagraficaArticoliEntity);
                        }
                    }
                    else
                    {
                        RiempiTabelleEsitoNegativo(resultEntity, esitoNegativo, nuovaAnagraficaArticoliEntity, messageList);
                    }
                }
            }
            // Refreshes even when the checks blocked the loop, so the UI shows the just-emptied
            // tables instead of stale results.
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            resultEntity.Data.Add(esitoPositivo);
            resultEntity.Data.Add(esitoNegativo);

            return resultEntity;
        }
        /// <summary>
        /// Turns the loaded copy of the base article into a plain article. It sets the new code and
        /// description, switches off base-variant, variant, combination and barcode management, and
        /// replaces those collections with empty ones so the base's definitions are not saved again
        /// under the new code.
        /// </summary>
        private void AggiornaProprieta(RigaSimulazioneGenerazioneCodiciArticolo rigaSelezionateGenerazioneCodiciArticolo, AnagraficaArticoliEntity nuovaAnagraficaArticoliEntity)
        {
            nuovaAnagraficaArticoliEntity.FromGenerazioneCodiciArticoli = true;
            nuovaAnagraficaArticoliEntity.Articolo = rigaSelezionateGenerazioneCodiciArticolo.ArticoloNuovo;
            nuovaAnagraficaArticoliEntity.Descrizione = rigaSelezionateGenerazioneCodiciArticolo.Descrizione;
            nuovaAnagraficaArticoliEntity.BaseVariante = false;
            nuovaAnagraficaArticoliEntity.NoMagazzino = false;
            nuovaAnagraficaArticoliEntity.GestitoVarianti = false;
            nuovaAnagraficaArticoliEntity.NumeroVarianti = 0;
            nuovaAnagraficaArticoliEntity.GestioneCombinazioniArticoliDaGenerare = false;
            nuovaAnagraficaArticoliEntity.GestioneBarCodeVarianti = false;
            nuovaAnagraficaArticoliEntity.TipoBarCodeVarianti = TipoBarCode.Nessuno;
            // Inverse of the wizard flag: blocking warnings means WarningOff is false.
            nuovaAnagraficaArticoliEntity.WarningOff = !Entity.WarningBloccanti;
            nuovaAnagraficaArticoliEntity.CategorieVarianti = new ObservableList<RigaVarianti>();
            nuovaAnagraficaArticoliEntity.RigheCombinazioniArtDaGenerare = new ObservableSlave1N<RigaCombinazioniArticoliDaGenerare>();
            nuovaAnagraficaArticoliEntity.RigheBarCodeVarianti = new ObservableSlave1N<RigaBarCodeVarianti>();

            // Runs last, because it copies the already replaced Articolo into the variant
            // definition.
            AggiungiDefinizioneVariante(nuovaAnagraficaArticoliEntity, rigaSelezionateGenerazioneCodiciArticolo);
        }
        /// <summary>
        /// Records how the article was generated: its own code, the base code, the six separators,
        /// the five slot mappings and the variant value of each slot. DefinizioneVariante is
        /// written directly, so the loaded entity must already hold one.
        /// </summary>
        private void AggiungiDefinizioneVariante(AnagraficaArticoliEntity nuovaAnagraficaArticoliEntity, RigaSimulazioneGenerazioneCodiciArticolo rigaSelezionateGenerazioneCodiciArticolo)
        {
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Articolo = nuovaAnagraficaArticoliEntity.Articolo;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.ArticoloBaseVariante = rigaSelezionateGenerazioneCodiciArticolo.Articolo;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore1 = Entity.Separatore1;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro1 = Entity.Parametro1;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore2 = Entity.Separatore2;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro2 = Entity.Parametro2;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore3 = Entity.Separatore3;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro3 = Entity.Parametro3;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore4 = Entity.Separatore4;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro4 = Entity.Parametro4;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore5 = Entity.Separatore5;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro5 = Entity.Parametro5;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore6 = Entity.Separatore6;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro1 = rigaSelezionateGenerazioneCodiciArticolo.Variante1;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro2 = rigaSelezionateGenerazioneCodiciArticolo.Variante2;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro3 = rigaSelezionateGenerazioneCodiciArticolo.Variante3;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro4 = rigaSelezionateGenerazioneCodiciArticolo.Variante4;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro5 = rigaSelezionateGenerazioneCodiciArticolo.Variante5;
        }
        /// <summary>
        /// Copies the base article's price-list rows to the new article inside the caller's open
        /// transaction, then copies their quantity-scale rows. Copying covers lists of the chosen
        /// type whose validity still runs on or after DataInizioValiditaListino. TipoListino
        /// Nessuno skips both statements.
        /// </summary>
        protected virtual void InserisciArticoliInListiniBaseVariante(DataDB db, string ArticoloBaseVariante, string Articolo)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataParameters pars = new DataParameters();

            if (Entity.TipoListino != TipoListinoGenerazioneArticoli.Nessuno)
            {
                pars.Add(new DataParameter("ArticoloBaseVariante", DataType.String, ArticoloBaseVariante));
                pars.Add(new DataParameter("Articolo", DataType.String, Articolo));
                pars.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
                // Always sent, because both statements compare validity end dates against it
                // whether or not it is set.
                pars.Add(new DataParameter("DataInizioValiditaListino", DataType.Date, Entity.DataInizioValiditaListino));

                sqlStr.Append("INSERT INTO STDListinoRighe ");
                sqlStr.Append("(IdListino, IdValidita, IdRiga, NrRiga, CodArt, CodUnMis, ");
                sqlStr.Append("ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, ");
                sqlStr.Append("UtilizzaScalaQta, UltimaModifica) ");

                sqlStr.Append("SELECT R.IdListino, R.IdValidita, ");
                // New row IDs continue after the highest existing one in the same list and
                // validity. If the highest IdRiga is 40 and the base article has two rows there,
                // the copies get 41 and 42. NrRiga is numbered the same way.
                sqlStr.Append("IdRiga = MaxId.IdRiga + ROW_NUMBER() OVER(PARTITION BY R.IdListino, R.IdValidita ORDER BY R.IdListino, R.IdValidita), ");
                sqlStr.Append("NrRiga = MaxId.NrRiga + ROW_NUMBER() OVER(PARTITION BY R.IdListino, R.IdValidita ORDER BY R.IdListino, R.IdValidita), ");
                sqlStr.Append("CodArt = @Articolo, R.CodUnMis, ");
                sqlStr.Append("R.ValoreUnitario, R.PercentualeSconto1, R.PercentualeSconto2, R.PercentualeSconto3, R.PercentualeSconto4, R.ImportoSconto, ");
                sqlStr.Append("R.UtilizzaScalaQta, UltimaModifica = @DataApplicazione ");
                sqlStr.Append("FROM STDListinoTesta T ");
                sqlStr.Append("INNER JOIN STDListinoValidita V ON T.IdListino = V.IdListino ");
                sqlStr.Append("INNER JOIN STDListinoRighe R ON T.IdListino = R.IdListino AND V.IdValidita = R.IdValidita ");
                // The inner join requires the base article to exist in the master. Rows for an
                // unknown code are not copied.
                sqlStr.Append("INNER JOIN MAGAnagraficaArticoli AA ON R.CodArt = AA.CodArt ");
                // MaxId scans all rows of each list and validity, not only the base article's, so
                // the new IDs cannot collide with other articles.
                sqlStr.Append("INNER JOIN( SELECT IdListino, IdValidita, IdRiga = MAX(R.IdRiga), NrRiga = MAX(R.NrRiga) ");
                sqlStr.Append("            FROM STDListinoRighe R ");
                sqlStr.Append("            GROUP BY IdListino, IdValidita) MaxId ON R.IdListino = MaxId.IdListino AND R.IdValidita = MaxId.IdValidita ");
                sqlStr.Append("WHERE R.CodArt = @ArticoloBaseVariante ");
                sqlStr.Append("AND V.DataFineValidita >= @DataInizioValiditaListino ");

                // Customer scope accepts both company-level and customer-specific lists. Supplier
                // scope below does the same for suppliers. TuttiListini adds neither condition.
                if (Entity.TipoListino == TipoListinoGenerazioneArticoli.ListiniCliente)
                {
                    pars.Add(new DataParameter("TipoListinoAziendaleCliente", DataType.Int, Enum.TipoListino.AziendaleCliente));
                    pars.Add(new DataParameter("TipoListinoAnagraficoCliente", DataType.Int, Enum.TipoListino.AnagraficoCliente));
                    sqlStr.Append("AND (T.TipoListino = @TipoListinoAziendaleCliente OR T.TipoListino = @TipoListinoAnagraficoCliente) ");
                }
                if (Entity.TipoListino == TipoListinoGenerazioneArticoli.ListiniFornitore)
                {
                    pars.Add(new DataParameter("TipoListinoAziendaleFornitore", DataType.Int, Enum.TipoListino.AziendaleFornitore));
                    pars.Add(new DataParameter("TipoListinoAnagraficoFornitore", DataType.Int, Enum.TipoListino.AnagraficoFornitore));
                    sqlStr.Append("AND (T.TipoListino = @TipoListinoAziendaleFornitore OR T.TipoListino = @TipoListinoAnagraficoFornitore) ");
                }
                // Restricts to validity periods already started at the chosen date only when that
                // date is set. The parameter is already in the collection.
                if (!DBHelper.IsNullDate(Entity.DataInizioValiditaListino))
                {
                    sqlStr.Append("AND V.DataInizioValidita <= @DataInizioValiditaListino ");
                }
                if (!DBHelper.IsNullDate(Entity.DataFineValiditaListino))
                {
                    pars.Add(new DataParameter("DataFineValiditaListino", DataType.Date, Entity.DataFineValiditaListino));
                    sqlStr.Append("AND V.DataFineValidita >= @DataFineValiditaListino ");
                }

                db.ExecuteCommand(sqlStr.ToString(), pars);

                // Fresh text and parameters: the second statement adds its own type filters and
                // must not repeat names.
                sqlStr = new StringBuilder();
                pars = new DataParameters();

                pars.Add(new DataParameter("ArticoloBaseVariante", DataType.String, ArticoloBaseVariante));
                pars.Add(new DataParameter("Articolo", DataType.String, Articolo));
                pars.Add(new DataParameter("DataInizioValiditaListino", DataType.Date, Entity.DataInizioValiditaListino));

                // Copies the quantity scales of the base rows selected with the same filters. Each
                // scale attaches to the newly inserted row of the new article in the same list and
                // validity.
                sqlStr.Append("INSERT INTO STDListinoRigheQta ");
                sqlStr.Append("(IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, ");
                sqlStr.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ");
                sqlStr.Append("ImportoSconto) ");

                // IdRigaQta and NrRigaQta are kept from the base. Only IdRiga changes, to the ID
                // of the new article's row.
                sqlStr.Append("SELECT LR.IdListino, LR.IdValidita, LR.IdRiga, IdRigaQta, ArticoloBaseVariante.NrRigaQta,  ");
                sqlStr.Append("        ArticoloBaseVariante.QtaDa, ArticoloBaseVariante.QtaA, ArticoloBaseVariante.ValoreUnitario,  ");
                sqlStr.Append("        ArticoloBaseVariante.PercentualeSconto1, ArticoloBaseVariante.PercentualeSconto2, ArticoloBaseVariante.PercentualeSconto3, ArticoloBaseVariante.PercentualeSconto4, ");
                sqlStr.Append("        ArticoloBaseVariante.ImportoSconto ");
                sqlStr.Append("FROM( ");
                sqlStr.Append("    SELECT RQ.*, CodUnMisBase = R.CodUnMis ");
                sqlStr.Append("    FROM STDListinoTesta T ");
                sqlStr.Append("        INNER JOIN STDListinoValidita V ON T.IdListino = V.IdListino ");
                sqlStr.Append("        INNER JOIN STDListinoRighe R ON T.IdListino = R.IdListino AND V.IdValidita = R.IdValidita ");
                sqlStr.Append("        INNER JOIN STDListinoRigheQta RQ ");
                sqlStr.Append("            ON R.IdListino = RQ.IdListino ");
                sqlStr.Append("                AND R.IdValidita = RQ.IdValidita ");
                sqlStr.Append("                AND R.IdRiga = RQ.IdRiga ");
                sqlStr.Append("    WHERE R.CodArt = @ArticoloBaseVariante ");
                sqlStr.Append("        AND V.DataFineValidita >= @DataInizioValiditaListino ");

                if (Entity.TipoListino == TipoListinoGenerazioneArticoli.ListiniCliente)
                {
                    pars.Add(new DataParameter("TipoListinoAziendaleCliente", DataType.Int, Enum.TipoListino.AziendaleCliente));
                    pars.Add(new DataParameter("TipoListinoAnagraficoCliente", DataType.Int, Enum.TipoListino.AnagraficoCliente));
                    sqlStr.Append("        AND (T.TipoListino = @TipoListinoAziendaleCliente OR T.TipoListino = @TipoListinoAnagraficoCliente) ");
                }
                if (Entity.TipoListino == TipoListinoGenerazioneArticoli.ListiniFornitore)
                {
                    pars.Add(new DataParameter("TipoListinoAziendaleFornitore", DataType.Int, Enum.TipoListino.AziendaleFornitore));
                    pars.Add(new DataParameter("TipoListinoAnagraficoFornitore", DataType.Int, Enum.TipoListino.AnagraficoFornitore));
                    sqlStr.Append("        AND (T.TipoListino = @TipoListinoAziendaleFornitore OR T.TipoListino = @TipoListinoAnagraficoFornitore) ");
                }
                if (!DBHelper.IsNullDate(Entity.DataInizioValiditaListino))
                {
                    sqlStr.Append("        AND V.DataInizioValidita <= @DataInizioValiditaListino ");
                }
                if (!DBHelper.IsNullDate(Entity.DataFineValiditaListino))
                {
                    pars.Add(new DataParameter("DataFineValiditaListino", DataType.Date, Entity.DataFineValiditaListino));
                    sqlStr.Append("        AND V.DataFineValidita >= @DataFineValiditaListino ");
                }

                sqlStr.Append("    ) ArticoloBaseVariante ");
                sqlStr.Append("   INNER JOIN STDListinoRighe LR ");
                sqlStr.Append("        ON ArticoloBaseVariante.IdListino = LR.IdListino ");
                sqlStr.Append("            AND ArticoloBaseVariante.IdValidita = LR.IdValidita ");
                sqlStr.Append("            AND LR.CodArt = @Articolo ");
                // Matching on unit of measure, with NULL read as '', attaches each scale to the
                // copy of its own row when the base has one row per unit.
                sqlStr.Append("            AND ISNULL(ArticoloBaseVariante.CodUnMisBase, '') = ISNULL(LR.CodUnMis, '') ");

                // Runs on the same DataDB, so a failure here rolls back the price rows inserted
                // above.
                db.ExecuteCommand(sqlStr.ToString(), pars);
            }
        }
        /// <summary>
        /// Copies the base article's promotion rows to the new code, keeping all other targeting
        /// columns. It only considers promotions whose header validity still runs on or after
        /// DataInizioValiditaPromozione, and runs inside the caller's transaction. Nothing happens
        /// when EreditaPromozioni is false.
        /// </summary>
        protected virtual void InserisciArticoliInPromozioniBaseVariante(DataDB db, string ArticoloBaseVariante, string Articolo)
        {
            StringBuilder sqlStr = new StringBuilder();
            DataParameters pars = new DataParameters();

            if (Entity.EreditaPromozioni)
            {
                pars.Add(new DataParameter("ArticoloBaseVariante", DataType.String, ArticoloBaseVariante));
                pars.Add(new DataParameter("Articolo", DataType.String, Articolo));
                pars.Add(new DataParameter("DataInizioValiditaPromozione", DataType.Date, Entity.DataInizioValiditaPromozione));

                sqlStr.Append("INSERT INTO STDPromozioneRighe ");
                sqlStr.Append("(IdPromozione, IdRiga, TipoAnagrafica, IdAnagrafica, CodCatAnagrafica, CodArea, CodNazione, TipoListino, IdListino, CodArt, ");
                sqlStr.Append("CodCatMerc, CodCatStat, CodClasse, CodNatura, CodReparto, CodFamiglia, CodMarca, CodModello, ");
                sqlStr.Append("CodCategoriaVal, CodCatScontoArt, CodCatProvvArt, CodCatListino, TipoArticolo) ");
                sqlStr.Append("SELECT R.IdPromozione,  ");
                // Numbering follows the price-list scheme: the highest IdRiga in the promotion
                // plus a row number. A maximum of 12 and three base rows give 13, 14 and 15.
                sqlStr.Append("IdRiga = MaxId.IdRiga + Row_number() OVER(PARTITION BY R.IdPromozione ORDER BY R.IdPromozione), ");
                sqlStr.Append("R.TipoAnagrafica, R.IdAnagrafica, R.CodCatAnagrafica, R.CodArea, R.CodNazione, R.TipoListino, R.IdListino,  ");
                sqlStr.Append("CodArt = @Articolo,  ");
                sqlStr.Append("R.CodCatMerc, R.CodCatStat, R.CodClasse, R.CodNatura, R.CodReparto, R.CodFamiglia, R.CodMarca, R.CodModello,  ");
                sqlStr.Append("R.CodCategoriaVal, R.CodCatScontoArt, R.CodCatProvvArt, R.CodCatListino, R.TipoArticolo ");
                sqlStr.Append("FROM STDPromozioneTesta T ");
                sqlStr.Append("INNER JOIN STDPromozioneRighe R ON T.IdPromozione = R.IdPromozione ");
                sqlStr.Append("INNER JOIN MAGAnagraficaArticoli AA ON R.CodArt = AA.CodArt ");
                sqlStr.Append("INNER JOIN ( SELECT IdPromozione, IdRiga = Max(R.idriga) ");
                sqlStr.Append("             FROM STDPromozioneRighe R  ");
                sqlStr.Append("             GROUP BY IdPromozione) MaxId ON R.IdPromozione = MaxId.IdPromozione ");
                sqlStr.Append("WHERE R.CodArt = @ArticoloBaseVariante ");
                sqlStr.Append("AND T.DataFineValidita >= @DataInizioValiditaPromozione ");

                // Adds the start-date bound only when a date is set. Unlike the end date, its
                // parameter is always present.
                if (!DBHelper.IsNullDate(Entity.DataInizioValiditaPromozione))
                {
                    sqlStr.Append("AND T.DataInizioValidita <= @DataInizioValiditaPromozione ");
                }
                if (!DBHelper.IsNullDate(Entity.DataFineValiditaPromozione))
                {
                    pars.Add(new DataParameter("DataFineValiditaPromozione", DataType.Date, Entity.DataFineValiditaPromozione));
                    sqlStr.Append("AND T.DataFineValidita >= @DataFineValiditaPromozione ");
                }

                db.ExecuteCommand(sqlStr.ToString(), pars);
            }
        }
        /// <summary>
        /// Validates the selection table before simulation. It reports an error when no row is
        /// ticked and always appends the variant-code checks, so both kinds of message can appear
        /// together.
        /// </summary>
        protected virtual MessageList CheckRigheSelezioneSelezionate()
        {
            MessageList messageList = new MessageList();
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            if (dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString()).Count == 0)
            {
                messageList.Add(new MessageItem("Non è stato selezionato alcun elemento", -1, MessageType.Error));
            }

            messageList.AddRange(CheckValoriVarianti());

            return messageList;
        }
        /// <summary>
        /// For each of the five slots, finds ticked rows whose category has DimensioneCodVariante 0
        /// or a value without a code. Such values would end the generated code early in the CASE of
        /// the simulation insert. Each hit becomes one error naming the article and the category
        /// description.
        /// </summary>
        protected virtual MessageList CheckValoriVarianti()
        {
            MessageList messageList = new MessageList();

            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.Clear();
            sqlStr.Append("SELECT * ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            // WHERE 1 = 0 returns an empty, correctly typed list that the five queries append to.
            sqlStr.Append("WHERE 1 = 0 ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());

            sqlStr.Clear();
            sqlStr.Append("SELECT DISTINCT TMP.CodArt, TMP.Descrizione, TMP.CodCategoriaVariante1, TMP.DescrizioneCategoriaVariante1 ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT1 ON TMP.CodCategoriaVariante1 = VT1.CodCategoriaVariante ");
            sqlStr.Append("LEFT Join MAGVariantiRighe VR1 ON VT1.CodCategoriaVariante = VR1.CodCategoriaVariante ");
            sqlStr.Append("WHERE TMP.IsSelected<> 0 AND ");
            // The LEFT JOIN also flags a category with no value rows at all, since VR1.CodVariante
            // is then NULL. DISTINCT keeps one hit per article and category, however many values
            // lack a code.
            sqlStr.Append("ISNULL(TMP.CodCategoriaVariante1, '') <> '' AND(VT1.DimensioneCodVariante = 0 OR ISNULL(VR1.CodVariante, '') = '') ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList1 = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (OutputList1.Count > 0)
            {
                OutputList.AddRange(OutputList1);
            }

            sqlStr.Clear();
            // Slots 2 to 5 are aliased into the slot-1 columns, so every hit carries its category
            // in CodCategoriaVariante1 and DescrizioneCategoriaVariante1, as the message expects.
            sqlStr.Append("SELECT DISTINCT TMP.CodArt, TMP.Descrizione, CodCategoriaVariante1 = TMP.CodCategoriaVariante2, DescrizioneCategoriaVariante1 = TMP.DescrizioneCategoriaVariante2 ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT2 ON TMP.CodCategoriaVariante2 = VT2.CodCategoriaVariante ");
            sqlStr.Append("LEFT Join MAGVariantiRighe VR2 ON VT2.CodCategoriaVariante = VR2.CodCategoriaVariante ");
            sqlStr.Append("WHERE TMP.IsSelected<> 0 AND ");
            sqlStr.Append("ISNULL(TMP.CodCategoriaVariante2, '') <> '' AND(VT2.DimensioneCodVariante = 0 OR ISNULL(VR2.CodVariante, '') = '') ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList2 = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (OutputList2.Count > 0)
            {
                OutputList.AddRange(OutputList2);
            }

            sqlStr.Clear();
            sqlStr.Append("SELECT DISTINCT TMP.CodArt, TMP.Descrizione, CodCategoriaVariante1 = TMP.CodCategoriaVariante3, DescrizioneCategoriaVariante1 = TMP.DescrizioneCategoriaVariante3 ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT3 ON TMP.CodCategoriaVariante3 = VT3.CodCategoriaVariante ");
            sqlStr.Append("LEFT Join MAGVariantiRighe VR3 ON VT3.CodCategoriaVariante = VR3.CodCategoriaVariante ");
            sqlStr.Append("WHERE TMP.IsSelected<> 0 AND ");
            sqlStr.Append("ISNULL(TMP.CodCategoriaVariante3, '') <> '' AND(VT3.DimensioneCodVariante = 0 OR ISNULL(VR3.CodVariante, '') = '') ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList3 = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (OutputList3.Count > 0)
            {
                OutputList.AddRange(OutputList3);
            }

            sqlStr.Clear();
            sqlStr.Append("SELECT DISTINCT TMP.CodArt, TMP.Descrizione, CodCategoriaVariante1 = TMP.CodCategoriaVariante4, DescrizioneCategoriaVariante1 = TMP.DescrizioneCategoriaVariante4 ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT4 ON TMP.CodCategoriaVariante4 = VT4.CodCategoriaVariante ");
            sqlStr.Append("LEFT Join MAGVariantiRighe VR4 ON VT4.CodCategoriaVariante = VR4.CodCategoriaVariante ");
            sqlStr.Append("WHERE TMP.IsSelected<> 0 AND ");
            sqlStr.Append("ISNULL(TMP.CodCategoriaVariante4, '') <> '' AND(VT4.DimensioneCodVariante = 0 OR ISNULL(VR4.CodVariante, '') = '') ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList4 = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (OutputList4.Count > 0)
            {
                OutputList.AddRange(OutputList4);
            }

            sqlStr.Clear();
            sqlStr.Append("SELECT DISTINCT TMP.CodArt, TMP.Descrizione, CodCategoriaVariante1 = TMP.CodCategoriaVariante5, DescrizioneCategoriaVariante1 = TMP.DescrizioneCategoriaVariante5 ");
            sqlStr.AppendFormat("FROM {0} TMP ", Entity.RigheSelezioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("LEFT JOIN MAGVariantiTeste VT5 ON TMP.CodCategoriaVariante5 = VT5.CodCategoriaVariante ");
            sqlStr.Append("LEFT Join MAGVariantiRighe VR5 ON VT5.CodCategoriaVariante = VR5.CodCategoriaVariante ");
            sqlStr.Append("WHERE TMP.IsSelected<> 0 AND ");
            sqlStr.Append("ISNULL(TMP.CodCategoriaVariante5, '') <> '' AND(VT5.DimensioneCodVariante = 0 OR ISNULL(VR5.CodVariante, '') = '') ");

            List<RigaSelezioneGenerazioneCodiciArticolo> OutputList5 = dataDB.ExecuteRead<List<RigaSelezioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (OutputList5.Count > 0)
            {
                OutputList.AddRange(OutputList5);
            }

            // Sorts all hits by one concatenated key, article first, so each article's messages
            // stay together whichever slot produced them.
            foreach (var item in OutputList.OrderBy(a => a.Articolo + "///" + a.CategoriaVariante1 + "///" + a.CategoriaVariante2 + "///" + a.CategoriaVariante3 + "///" + a.CategoriaVariante4 + "///" + a.CategoriaVariante5))
            {
                // An article can appear once per failing slot, so one base article may produce
                // several messages.
                messageList.Add(new MessageItem("L'Articolo {0} utilizza una categoria variante {1} che possiede dei valori privi di codice, la Generazione Codici Articoli non potrà operare correttamente.", -1, MessageType.Error, item.Articolo, item.DescrizioneCategoriaVariante1));
            }

            return messageList;
        }
        /// <summary>
        /// Reads the ticks at call time, so a SelezionaArticoliNuovi run just before is included.
        /// </summary>
        private List<RigaSimulazioneGenerazioneCodiciArticolo> CreaRigheSelezionateSimulazioneGenerazioneCodiciArticolo()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            sqlStr.AppendFormat("SELECT * FROM {0} WHERE IsSelected <> 0 ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);

            return dataDB.ExecuteRead<List<RigaSimulazioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
        }
        protected virtual MessageList CheckRigheSimulazioneSelezionate(List<RigaSimulazioneGenerazioneCodiciArticolo> righeSelezionateSimulazioneGenerazioneCodiciArticolo)
        {
            MessageList messageList = new MessageList();

            // An empty simulation table and a table with no ticked rows give the same error.
            if (righeSelezionateSimulazioneGenerazioneCodiciArticolo.Count == 0)
            {
                messageList.Add(new MessageItem("Non è stato selezionato alcun elemento", -1, MessageType.Error));
            }

            return messageList;
        }
        /// <summary>
        /// Finds pairs of base code and new code that occur more than once in the simulation table.
        /// With empty separators, values "A"+"BC" and "AB"+"C" both give "XABC" for base "X".
        /// Messages are Info, but Simulazione and Esito block on any message. Because CodArt is in
        /// the grouping, the same new code from two different base articles is not counted here.
        /// </summary>
        protected virtual MessageList CheckRigheSimulazioneDuplicate(bool simulazione)
        {
            MessageList messageList = new MessageList();

            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            // The count column has no name. Only CodArtNuovo and CodArt are read into the returned
            // rows.
            sqlStr.Append("SELECT CodArtNuovo, CodArt, COUNT(CodArtNuovo) ");
            sqlStr.AppendFormat("FROM {0} ", Entity.RigheSimulazioneGenerazioneCodiciArticolo.TableName);
            sqlStr.Append("GROUP BY CodArtNuovo, CodArt ");
            sqlStr.Append("HAVING COUNT(CodArtNuovo) > 1 ");
            sqlStr.Append("ORDER BY CodArtNuovo ");

            List<RigaSimulazioneGenerazioneCodiciArticolo> duplicati = dataDB.ExecuteRead<List<RigaSimulazioneGenerazioneCodiciArticolo>>(sqlStr.ToString());
            if (duplicati.Count > 0)
            {
                foreach (RigaSimulazioneGenerazioneCodiciArticolo item in duplicati)
                {
                    // Only the wording differs: conditional before saving, factual at the outcome
                    // step.
                    if (simulazione)
                    {
                        messageList.Add(new MessageItem("L'articolo {0} generato risulterebbe duplicato, controllare la definizione delle Categorie Varianti dell'articolo base {1}", -1, MessageType.Info, item.ArticoloNuovo, item.Articolo));
                    }
                    else
                    {
                        messageList.Add(new MessageItem("L'articolo {0} generato è duplicato, controllare la definizione delle Categorie Varianti dell'articolo base {1}", -1, MessageType.Info, item.ArticoloNuovo, item.Articolo));
                    }
                }
            }

            return messageList;
        }
        /// <summary>
        /// Creates an empty positive-outcome table with CodArtNuovo typed like CodArt and a
        /// 1024-character description.
        /// </summary>
        private TempTable CreaTabelleEsitoPositivo()
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Clear();
            sqlStr.Append(";WITH CTE_EsitoPositivo AS ");
            sqlStr.Append("( ");
            sqlStr.Append("SELECT CodArt AS CodArtNuovo, CAST('' As Varchar(1024)) As Descrizione ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            sqlStr.Append("WHERE 0 = 1 ");
            sqlStr.Append(") ");
            sqlStr.Append("SELECT * ");
            sqlStr.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlStr.Append("FROM CTE_EsitoPositivo ");
            sqlStr.Append("ORDER By CodArtNuovo ");

            return CreateTempTable<RigaEsitoPositivo>("EsitoPositivo", sqlStr.ToString(), null, true);
        }
        /// <summary>
        /// Creates the negative outcome as a master table with one row per failed article and a
        /// detail table with one row per message. CreateTempTable1N links them through the relation
        /// defined below.
        /// </summary>
        private TempTable1N CreaTabelleEsitoNegativo()
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Clear();
            sqlStr.Append(";WITH CTE_EsitoNegativo_Teste AS ");
            sqlStr.Append("( ");
            sqlStr.Append("SELECT CodArt AS CodArtNuovo, CAST('' As Varchar(1024)) As Descrizione ");
            sqlStr.Append("FROM MAGAnagraficaArticoli ");
            sqlStr.Append("WHERE 0 = 1 ");
            sqlStr.Append(") ");
            sqlStr.Append("SELECT * ");
            sqlStr.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlStr.Append("FROM CTE_EsitoNegativo_Teste ");
            sqlStr.Append("ORDER By CodArtNuovo ");

            StringBuilder sqlStrChild = new StringBuilder();
            sqlStrChild.Clear();
            sqlStrChild.Append(";WITH CTE_EsitoNegativo_Righe AS ");
            sqlStrChild.Append("( ");
            sqlStrChild.Append("SELECT CodArt AS CodArtNuovo, CAST(0 As Integer) AS IdErrore, REPLICATE(100, '') AS Errore, CAST(0 As Integer) AS TipoErrore  ");
            sqlStrChild.Append("FROM MAGAnagraficaArticoli ");
            sqlStrChild.Append("WHERE 0 = 1 ");
            sqlStrChild.Append(") ");
            sqlStrChild.Append("SELECT * ");
            sqlStrChild.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlStrChild.Append("FROM CTE_EsitoNegativo_Righe ");
            sqlStrChild.Append("ORDER By CodArtNuovo, IdErrore ");

            // Master and detail share CodArtNuovo as the key that ties each error row to its
            // failed article.
            PropertyRelation relMasterDetail_ID = new PropertyRelation("CodArtNuovo", "CodArtNuovo", DataType.String);

            return CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sqlStr.ToString(), null, sqlStrChild.ToString(), null, relMasterDetail_ID);
        }
        /// <summary>
        /// Adds one row for a saved or validated article. It uses its own connection, so it runs
        /// outside the article's save transaction.
        /// </summary>
        private void RiempiTabellaEsitoPositivo(ResultEntity ResultEntity, TempTable esitoPositivo, AnagraficaArticoliEntity anagraficaArticoliEntity)
        {
            StringBuilder columnsStr = new StringBuilder();

            DataParameters pars = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();

            pars.Add(new DataParameter("CodArtNuovo", DataType.String, anagraficaArticoliEntity.Articolo));
            pars.Add(new DataParameter("Descrizione", DataType.String, anagraficaArticoliEntity.Descrizione));

            columnsStr.Clear();
            columnsStr.AppendFormat("INSERT INTO {0} ", esitoPositivo.TableName);
            columnsStr.Append("(CodArtNuovo,  Descrizione) ");
            columnsStr.Append("VALUES (@CodArtNuovo, @Descrizione)");

            dataDB.ExecuteCommand(columnsStr.ToString(), pars);
        }
        /// <summary>
        /// Writes one master row with a fixed description and then one detail row per message.
        /// Errors are numbered from 1: two messages give IdErrore 1 and 2.
        /// </summary>
        private void RiempiTabelleEsitoNegativo(ResultEntity ResultEntity, TempTable1N esitoNegativo, AnagraficaArticoliEntity anagraficaArticoliEntity, MessageList messageList)
        {
            StringBuilder columnsStr = new StringBuilder();
            StringBuilder valuesStr = new StringBuilder();
            StringBuilder sqlStr = new StringBuilder();
            StringBuilder sqlStrDetail = new StringBuilder();

            DataDB dataDB = DataDBFactory.DBCreate();

            columnsStr.Append("CodArtNuovo,  Descrizione ");
            valuesStr.Append("@CodArtNuovo, @Descrizione ");

            sqlStr.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", esitoNegativo.Master.TableName, columnsStr, valuesStr);

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@CodArtNuovo", DataType.String, anagraficaArticoliEntity.Articolo));
            pars.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));
            // The master row goes in first, so the details below always have a head with the same
            // CodArtNuovo.
            dataDB.ExecuteCommand(sqlStr.ToString(), pars);

            sqlStrDetail.AppendFormat("INSERT INTO {0} (CodArtNuovo, IdErrore, Errore, TipoErrore) VALUES (@CodArtNuovo, @IdErrore, @Errore, @TipoErrore)", esitoNegativo.Slave.TableName);

            int index = 0;
            foreach (MessageItem item in messageList)
            {
                pars = new DataParameters();
                pars.Add(new DataParameter("@CodArtNuovo", DataType.String, anagraficaArticoliEntity.Articolo));
                // The assignment increments before the value is used, so numbering starts at 1,
                // not 0.
                pars.Add(new DataParameter("@IdErrore", DataType.Int, index = index + 1));
                pars.Add(new DataParameter("@Errore", DataType.String, item.Text));
                // The message type is stored as its numeric value in the integer TipoErrore
                // column.
                pars.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(item.Type)));
                dataDB.ExecuteCommand(sqlStrDetail.ToString(), pars);
            }
        }
        /// <summary>
        /// Empties the outcome tables but keeps them, so Esito can reuse their names. A null table
        /// or a blank table name is skipped.
        /// </summary>
        private void SvuotaTabelleEsito(TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlStr = new StringBuilder();

            if (esitoPositivo != null)
            {
                if (!string.IsNullOrWhiteSpace(esitoPositivo.TableName))
                {
                    sqlStr.Clear();
                    sqlStr.AppendFormat("DELETE FROM {0} ", esitoPositivo.TableName);
                    dataDB.ExecuteCommand(sqlStr.ToString());
                }
            }

            if (esitoNegativo != null)
            {
                // Master and detail are emptied separately, since each has its own table name.
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Master.TableName))
                {
                    sqlStr.Clear();
                    sqlStr.AppendFormat("DELETE FROM {0} ", esitoNegativo.Master.TableName);
                    dataDB.ExecuteCommand(sqlStr.ToString());
                }
                if (!string.IsNullOrWhiteSpace(esitoNegativo.Slave.TableName))
                {
                    sqlStr.Clear();
                    sqlStr.AppendFormat("DELETE FROM {0} ", esitoNegativo.Slave.TableName);
                    dataDB.ExecuteCommand(sqlStr.ToString());
                }
            }
        }
    }
}
