/*
 * Builds the warehouse valuation report: it fills the entity with defaults from company and
 * fiscal-year parameters, checks the calculation date and the deposit choice, and turns the entity
 * into record filters, stored-procedure parameters, report formulas and header lines. Whether
 * deposit detail or deposit grouping is set decides the work throughout, picking
 * _RPTTMPValorizzazioneDepositi instead of _RPTTMPValorizzazione for filters and filling.
 * GetLocations writes the selected deposits into a temp table, clears this user's earlier rows in
 * both report tables and registers a deferred stored-procedure call that refills the chosen table.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Servizi;

#endregion

namespace Pellarex.Magazzino
{
    #region "Valorizzazione Magazzino"

    public class ValorizzazioneMagazzinoEngine : CategorieArticoliRptEngine
    {
        #region Protected Properties


        /// <summary>
        /// Cast with "as", so this is null when mEntity holds another entity type, and every member
        /// below that reads Entity would then fail.
        /// </summary>
        protected ValorizzazioneMagazzinoEntity Entity => mEntity as ValorizzazioneMagazzinoEntity;

        #endregion

        /// <summary>
        /// Protected, so only derived engines can create it; the item name is passed to the base
        /// and later reused as ItemName when report rows are deleted.
        /// </summary>
        protected ValorizzazioneMagazzinoEngine(String itemName)
            : base(itemName)
        {
        }

        #region "With Parameters"

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is ignored; the same entity is completed here and returned through
            // the typed Entity property.
            base.Read(param);

            //Imposto Criterio Valorizzazione
            ImpostaCriterioDefault();

            // Leggo impostazioni Valorizzazione dall'esercizio dalla data di partenza
            var parEs = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor);
            // Uses the fiscal year fetched without an explicit code, unlike ReadFromTemplate and
            // CheckEntity, which look it up by Entity.CodiceEsercizio.
            Entity.MagazzinoDaAggiornare = parEs.MagazzinoDaAggiornare;

            // Leggo il magazzino di default dai parametri di magazzino
            var parMag = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Magazzino = parMag.MagazzinoDefault;

            // Predispongo il magazzino nelle RigheDepositi
            var MagazzinoList = Pellarex.Common.AlbeTorCommon.GetDepositoArray(AlbeTor, Entity.Magazzino);
            // The deposit list is built for the default warehouse just set, so the order of these
            // steps matters: Magazzino must be assigned before GetDepositoArray is called.
            Entity.SetMagazzino(MagazzinoList);

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // A template stores only the fiscal-year code, so the full fiscal-year record is
            // reloaded here and pushed into the entity.
            var curEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.CodiceEsercizio);
            Entity.SetEsercizio(curEsercizio);

            return mEntity;
        }

        #endregion

        #region "Ovverride virtuals"

        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            // Reads the engine's own Entity rather than the entity argument, and fetches the
            // fiscal year by the selected code; an out-of-range date adds an error without
            // stopping the deposit check.
            var p = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.CodiceEsercizio);
            // Bounds are inclusive: a calculation date equal to DataInizio or DataFine passes.
            if (Entity.DataCalcolo < p.DataInizio || Entity.DataCalcolo > p.DataFine)
                messageList.Add(
                    new MessageItem(
                        "La data di calcolo non è compresa nell'esercizio selezionato per la valorizzazione",
                        -1, MessageType.Error));

            //Controllo di almeno un deposito selezionato per magazzino
            if (Entity.DettaglioDeposito || Entity.RaggruppaDeposito)
                if (Entity.RigheDepositi.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).Count() == 0)
                    messageList.Add(
                        new MessageItem(
                            "Non è stato selezionato alcun deposito",
                            -1, MessageType.Error));
        }

        // Some selections come from main table configured in Setup("_RPTTMPValorizzazione") 
        // We add here only what is not from main table 

        protected override DataParameters GetRecordSelections()
        {
            var recordsSelections = base.GetRecordSelections();

            // A code of zero or less adds no fiscal-year filter.
            if (Entity.CodiceEsercizio > 0)
            {
                // The filter must name the same table that GetLocations fills, so both methods
                // test the same pair of deposit flags.
                if (Entity.DettaglioDeposito || Entity.RaggruppaDeposito)
                    recordsSelections.Add(new DataParameter("CodEsercizio", "CodEsercizio",
                        "_RPTTMPValorizzazioneDepositi", DataType.Int, Operator.Equal, Entity.CodiceEsercizio));
                else
                    recordsSelections.Add(new DataParameter("CodEsercizio", "CodEsercizio",
                        "_RPTTMPValorizzazione", DataType.Int, Operator.Equal, Entity.CodiceEsercizio));
            }
            // A blank or whitespace warehouse code adds no warehouse filter.
            if (!String.IsNullOrWhiteSpace(Entity.Magazzino))
            {
                if (Entity.DettaglioDeposito || Entity.RaggruppaDeposito)
                    recordsSelections.Add(new DataParameter("CodMag", "CodMag",
                        "_RPTTMPValorizzazioneDepositi", DataType.String, Operator.Equal, Entity.Magazzino));
                else
                    recordsSelections.Add(new DataParameter("CodMag", "CodMag",
                        "_RPTTMPValorizzazione", DataType.String, Operator.Equal, Entity.Magazzino));
            }

            return recordsSelections;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // In per-category mode these four parameters are forced to true whatever the entity
            // flags hold; FindByName must find each name among the base parameters.
            if (Entity.PerCategoria)
            {
                parameters.FindByName("CostoStandard").Value = true;
                parameters.FindByName("UltimoCosto").Value = true;
                parameters.FindByName("CostoMedio").Value = true;
                parameters.FindByName("Lifo").Value = true;
            }

            // Returns the article code range as a two-item list, bounded by the declared length of
            // ArticoloDa; item 0 is the lower bound and item 1 the upper.
            var codArtList = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
                .CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArtList[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArtList[1]));

            // Both deposit modes reach the procedure as one flag, so detail and grouping differ
            // only in how the report uses the rows.
            parameters.Add(new DataParameter("@DettaglioDeposito", DataType.Boolean, (Entity.DettaglioDeposito || Entity.RaggruppaDeposito)));
            // LeggiDepositi runs here in every mode, creating and filling the temp table now; only
            // its name is passed, so the table must still exist when the deferred fill runs.
            parameters.Add(new DataParameter("@TempTableDepositi", DataType.String, LeggiDepositi().TableName));

            if (Entity.DettaglioDeposito || Entity.RaggruppaDeposito)
            {
                // The deletion runs now, while the report table is filled later by the lambda. It
                // clears both report tables, in both branches.
                Deleted_RPTTMPValorizzazione();
                locations.Add(new Location
                {
                    ReportTable = "_RPTTMPValorizzazioneDepositi",
                    FillReportTable = (() =>
                    {
                        // The lambda captures the parameters object itself, so anything added to
                        // it before FillReportTable is invoked is sent to the procedure too.
                        DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTValorizzazione", parameters);
                    })
                });
            }
            else
            {
                // Same clearing as the deposit branch; only the target report table differs.
                Deleted_RPTTMPValorizzazione();
                locations.Add(new Location
                {
                    ReportTable = "_RPTTMPValorizzazione",
                    FillReportTable = (() =>
                    {
                        DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTValorizzazione", parameters);
                    })
                });
            }
            return locations;
        }

        protected override DataParameters GetFormulas()
        {
            // Read in every case, though only per-category mode uses it.
            var paramAzChiusura = Pellarex.Common.AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor);

            var dataParameters = base.GetFormulas();

            if (Entity.PerCategoria)
            {
                dataParameters.Add(new DataParameter("ValorizDefault", DataType.Int, paramAzChiusura.TipoValorizzazione));
                // Inverted: TotaliCategoria true sends NoTotaliXCategoria false.
                dataParameters.Add(new DataParameter("NoTotaliXCategoria", DataType.Boolean, !Entity.TotaliCategoria));
            }

            // The blocks are not exclusive: with PerCategoria and UnicoCriterio both true, the
            // first two blocks both add their formulas.
            if (Entity.UnicoCriterio && !Entity.LifoPerCategoria)
            {
                dataParameters.Add(new DataParameter("TipoValSelezionato", DataType.Int, Entity.TipoValSelezionato));
            }

            // Individual criterion flags are sent only when neither per-category nor
            // single-criterion mode is active.
            if (!Entity.PerCategoria && !Entity.UnicoCriterio)
            {
                dataParameters.Add(new DataParameter("FlagStandard", DataType.Boolean, Entity.CostoStandard));
                dataParameters.Add(new DataParameter("FlagUltimoCosto", DataType.Boolean, Entity.UltimoCosto));
                dataParameters.Add(new DataParameter("FlagCostoMedio", DataType.Boolean, Entity.CostoMedio));
                dataParameters.Add(new DataParameter("FlagLIFO", DataType.Boolean, Entity.Lifo));
            }

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var headerSelections = new List<TextItem>();

            if (!String.IsNullOrWhiteSpace(Entity.ArticoloDa))
                headerSelections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            if (!String.IsNullOrWhiteSpace(Entity.ArticoloA))
                headerSelections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            if (!String.IsNullOrWhiteSpace(Entity.Descrizione))
                headerSelections.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            // Formatted with the date format that CurrentUserContext.Data returns for the current
            // user.
            if (!DBHelper.IsNullDate(Entity.DataCalcolo))
                headerSelections.Add(new TextItem("Alla Data:{0}", -1, Entity.DataCalcolo.ToString(CurrentUserContext.Data(UserContext.Current))));
            if (!String.IsNullOrWhiteSpace(Entity.Magazzino))
                headerSelections.Add(new TextItem("Magazzino:{0}", -1, Entity.Magazzino));

            // Joins the selected criteria with commas in fixed order; e.g. CostoStandard and
            // CostoMedio give "Costo Standard,Costo Medio". With no flag set, an empty value is
            // still printed.
            var criterioValorizzazione = "";
            if (Entity.CostoStandard)
                criterioValorizzazione = "Costo Standard";
            if (Entity.UltimoCosto)
            {
                if (Entity.CostoStandard)
                    criterioValorizzazione += ",Ultimo Costo";
                else
                    criterioValorizzazione = "Ultimo Costo";
            }
            if (Entity.CostoMedio)
            {
                if (Entity.CostoStandard || Entity.UltimoCosto)
                    criterioValorizzazione += ",Costo Medio";
                else
                    criterioValorizzazione = "Costo Medio";
            }
            if (Entity.Lifo)
            {
                if (Entity.CostoStandard || Entity.UltimoCosto || Entity.CostoMedio)
                    criterioValorizzazione += ",Valore Lifo";
                else
                    criterioValorizzazione = "Valore Lifo";
            }
            // Per-category mode replaces whatever list was built above.
            if (Entity.PerCategoria)
                criterioValorizzazione = "Per Categoria";
            headerSelections.Add(new TextItem("Criteri Val.:{0}", -1, criterioValorizzazione));

            if (Entity.CodiceEsercizio > 0)
                headerSelections.Add(new TextItem("Esercizio:{0}", -1, Entity.CodiceEsercizio.ToString()));

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                headerSelections.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                headerSelections.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!String.IsNullOrWhiteSpace(Entity.Famiglia))
                headerSelections.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!String.IsNullOrWhiteSpace(Entity.Classe))
                headerSelections.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!String.IsNullOrWhiteSpace(Entity.Natura))
                headerSelections.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!String.IsNullOrWhiteSpace(Entity.Marca))
                headerSelections.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!String.IsNullOrWhiteSpace(Entity.Modello))
                headerSelections.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                headerSelections.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            // Reparto is printed under the "Cat. Val." label.
            if (!String.IsNullOrWhiteSpace(Entity.Reparto))
                headerSelections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            return headerSelections;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base result is discarded; only the document-system upload result is returned.
            base.UploadConservation(itemName, file, entity);

            object[] parameters = null;
            // Direct cast: an entity of any other type throws InvalidCastException.
            var thisEntity = (ValorizzazioneMagazzinoEntity)entity;
            // The fiscal-year code and warehouse travel with the file, in this order.
            parameters = new object[] { thisEntity.CodiceEsercizio, thisEntity.Magazzino };

            return (CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer")).InviaReportContabileADMS(itemName, file, parameters);
        }
        #endregion "Ovverride virtuals"

        #region Private Methods

        /// <summary>
        /// Sets at most one criterion flag and never clears any, so flags already true on the
        /// entity stay true; an unlisted valuation type sets none.
        /// </summary>
        private void ImpostaCriterioDefault()
        {
            var p = Pellarex.Common.AlbeTorCommon.GetParametriAziendaChiusuraApertura(AlbeTor);

            // se usa per categorie nn mi interessa nient'altro
            Entity.PerCategoria = p.UtilizzaCategoriaValorizzazione;
            // In per-category mode the criterion flags are left untouched.
            if (Entity.PerCategoria)
                return;

            switch (p.TipoValorizzazione)
            {
                case TipoValorizzazioneMagazzino.CostoStandard:
                    Entity.CostoStandard = true;
                    break;
                case TipoValorizzazioneMagazzino.UltimoCosto:
                    Entity.UltimoCosto = true;
                    break;
                case TipoValorizzazioneMagazzino.CostoMedio:
                    Entity.CostoMedio = true;
                    break;
                case TipoValorizzazioneMagazzino.Lifo:
                    Entity.Lifo = true;
                    break;
            }
        }

        #endregion

        protected TempTable LeggiDepositi()
        {
            StringBuilder SQLSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            var param = new DataParameters();

            SQLSelect.Clear();
            // WHERE 0=1 makes SELECT INTO create an empty table with a bit column and a
            // varchar(10) deposit column, giving the schema without copying rows.
            SQLSelect.Append("Select IsSelected = CAST(0 AS BIT), Deposito = CAST(NULL AS VARCHAR(10)) ");
            // The placeholder stands where CreateTempTable's table name goes.
            SQLSelect.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            SQLSelect.Append("WHERE 0=1 ");

            TempTable filterTableDepositi = CreateTempTable<RigaDepositiTempTable>("RigheDepositi", SQLSelect.ToString());

            // Only selected deposits are inserted, one command per deposit; with none selected the
            // table stays empty.
            foreach (RigaDepositi row in Entity.RigheDepositi.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected))
            {
                param = new DataParameters();
                param.Add(new DataParameter("@CodDep", DataType.String, row.Deposito));
                // Sends the row's IsSelected value typed as Boolean; only Selected rows reach
                // here.
                param.Add(new DataParameter("@IsSelected", DataType.Boolean, row.IsSelected));

                SQLSelect.Clear();
                SQLSelect.AppendFormat("INSERT INTO {0} ", filterTableDepositi.TableName);
                SQLSelect.Append("(IsSelected, Deposito)");
                SQLSelect.Append("SELECT IsSelected = @IsSelected, Deposito = @CodDep ");
                db.ExecuteCommand(SQLSelect.ToString(), param);
            }

            // Refreshed after all inserts so the returned table reflects the rows just written.
            Refresh(filterTableDepositi);

            return filterTableDepositi;
        }

        private void Deleted_RPTTMPValorizzazione()
        {
            StringBuilder SQLSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            var param = new DataParameters();

            param.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            param.Add(new DataParameter("@ItemName", DataType.String, mItemName));

            SQLSelect.Clear();
            // One batch deletes from both report tables, limited to the current user and this
            // engine's item name, so other users' and items' rows remain; the later fill then
            // starts from an empty slice for this user and item.
            SQLSelect.Append("DELETE _RPTTMPValorizzazione ");
            SQLSelect.Append("WHERE UserName = @UserName AND ItemName = @ItemName ");
            SQLSelect.Append("DELETE _RPTTMPValorizzazioneDepositi WHERE UserName = @UserName AND ItemName = @ItemName ");

            db.ExecuteCommand(SQLSelect.ToString(), param);
        }
    }

    #endregion
}
