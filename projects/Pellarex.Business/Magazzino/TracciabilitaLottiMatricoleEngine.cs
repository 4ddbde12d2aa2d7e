/*
 * Prepares a traceability report of either lots or serial numbers, depending on the item name the
 * engine is built with. Read and ReadFromTemplate fill the report entity, and GetRecordSelections
 * turns its article, lot or serial, and date ranges into DataParameters. GetLocations registers a
 * temporary table whose fill runs later through a delegate that reuses those same parameters.
 * RiempiTemporaneoDettagli copies lot or serial keys into that table, narrowed by attribute
 * filters when the company enables them. GetHeaderSelection lists the active filters as captions
 * for the report heading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Magazzino
{
    public class TracciabilitaLottiMatricoleEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// Typed view of mEntity; it yields null if mEntity holds another entity type, and every
        /// member below reads the report fields through it.
        /// </summary>
        protected TracciabilitaLottiMatricoleEntity Entity
        {
            get { return mEntity as TracciabilitaLottiMatricoleEntity; }
        }

        protected TracciabilitaLottiMatricoleEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Lets the base fill the entity, then sets the detail kind, the deposit and the attribute
        /// flag; these assignments come after base.Read, so they replace whatever it left in those
        /// fields.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Only the two item names below choose a kind; with any other name TipoDettaglio keeps
            // the value it already had.
            if (mItemName == "RptTraccLotti")
            {
                Entity.TipoDettaglio = TipoDettaglio.Lotti;
            }
            if (mItemName == "RptTraccMatricole")
            {
                Entity.TipoDettaglio = TipoDettaglio.Matricole;
            }

            // Deposito is always reset to the default deposit, and the attribute-management flag
            // is copied from the same warehouse settings.
            var parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            Entity.Deposito = parametriAziendaMagazzino.DepositoDefault;
            Entity.AbilitaGestioneAttributiDettagli = parametriAziendaMagazzino.AbilitaGestioneAttributiDettagli;
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Marks the entity so that attribute filters are loaded from the template; this flag
            // is set only on this path, not in Read.
            base.ReadFromTemplate(templateName);
            Entity.CaricaFiltriAttributiFromTemplate = true;
            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();
            var utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            var codiciArt = utilityDL.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // When CodBetween returns an empty list, no CodArt parameter is added and the report
            // is not narrowed by article here.
            if (codiciArt.Count > 0)
            {
                parameters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.Between, codiciArt));
            }
            // lotti
            List<string> codLottiMatricole = null;
            // Lot and serial bounds are held as ids, so each one is looked up in its registry and
            // its code is passed to CodiciDaA with the fixed 50; the range filter is added only
            // when the resulting list is not empty.
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                AnagraficaLotto idDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaLotto idA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioA);
                codLottiMatricole = UtilityGestionale.CodiciDaA(idDa.Lotto, idA.Lotto, 50, false);
                if (codLottiMatricole.Count > 0)
                {
                    parameters.Add(new DataParameter("CodLotto", "CodLotto", "MAGAnagraficaLotti", DataType.String, Operator.Between, codLottiMatricole));
                }
            }
            // matricole
            else
            {
                AnagraficaMatricola idDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaMatricola idA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioA);
                codLottiMatricole = UtilityGestionale.CodiciDaA(idDa.Matricola, idA.Matricola, 50, false);
                if (codLottiMatricole.Count > 0)
                {
                    parameters.Add(new DataParameter("CodMatricola", "CodMatricola", "MAGAnagraficaMatricole", DataType.String, Operator.Between, codLottiMatricole));
                }
            }
            // The date range is added whatever DataDa and DataA hold, unlike the article and lot
            // or serial ranges, which are skipped when empty.
            DateTime[] dates = new DateTime[2] { Entity.DataDa, Entity.DataA };
            parameters.Add(new DataParameter("DataReg", "DataReg", "MAGMovTeste", DataType.Date, Operator.Between, dates));
            return parameters;
        }

        /// <summary>
        /// The lambda captures tableTemp and this same parameters object, so when FillReportTable
        /// is invoked later the fill query runs with the selections built in GetRecordSelections.
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);
            string tableTemp = "";
            // The table choice follows mItemName, while the selections follow
            // Entity.TipoDettaglio; any name other than RptTraccLotti picks the serial table.
            if (mItemName == "RptTraccLotti")
            {
                tableTemp = "_RPTTMPLotti";
            }
            else
            {
                tableTemp = "_RPTTMPMatricole";
            }
            locations.Add(new Location()
            {
                ReportTable = tableTemp,
                FillReportTable = (() => { this.RiempiTemporaneoDettagli(tableTemp, parameters); })
            });
            return locations;
        }
        private void RiempiTemporaneoDettagli(string tempTable, DataParameters parameters)
        {
            ParametriAzienda parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(base.AlbeTor);
            StringBuilder sql = new StringBuilder();
            ArticoloMagazzinoDataLayer articoloMagazzinoDL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            string tableAnagrafica = "";
            string campoKey = "";
            string tableAttributi = "";
            string attributiSelect = "";
            // The lot branch sets tableAttributi and leaves attributiSelect empty, while the
            // serial branch does the reverse; both values are passed unchanged to the attribute
            // helpers.
            if (mItemName == "RptTraccLotti")
            {
                tableAnagrafica = "MAGAnagraficaLotti";
                campoKey = "IdLotto";
                tableAttributi = "MAGAttributiLotto";
            }
            else
            {
                tableAnagrafica = "MAGAnagraficaMatricole";
                campoKey = "IdMatricola";
                attributiSelect = "MAGAttributiMatricola";
            }
            sql.Append("INSERT INTO " + tempTable + " (" + campoKey + ", UserName, ItemName) SELECT " + tableAnagrafica + "." + campoKey + ", @UserName, @ItemName FROM " + tableAnagrafica + " ");
            // Attribute filters apply only when the company setting is on and at least one filter
            // exists; the setting is read again here, not taken from the entity flag set in Read.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli && Entity.FiltriAttributi.Count > 0)
            {
                articoloMagazzinoDL.AggiungiJoinFiltriAttributi(Entity.FiltriAttributi, sql, tableAnagrafica, tableAttributi, attributiSelect);
                // The joins are appended before WHERE, and this always-true condition gives a
                // WHERE clause that the attribute conditions appended next can extend.
                sql.Append(" WHERE 1 = 1 ");
                articoloMagazzinoDL.AggiungiWhereFiltriAttributi(Entity.FiltriAttributi, sql, false, tableAnagrafica, tableAttributi, attributiSelect);
                // The helper receives the shared parameters object before the command runs, so
                // anything it adds there reaches ExecuteCommand.
                articoloMagazzinoDL.AggiungiParametriFiltriAttributi(Entity.FiltriAttributi, parameters, "");
            }
            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Starts from an empty list rather than the base captions, so only the filters added here
        /// appear in the heading; each caption is added only when its value is not blank.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> sels = new List<TextItem>();
            string numDa = "";
            string numA = "";
            // The stored ids are resolved to their codes so the heading shows the lot or serial
            // numbers themselves.
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                AnagraficaLotto lotDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaLotto lotA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioA);
                numDa = lotDa.Lotto;
                numA = lotA.Lotto;
            }
            else
            {
                AnagraficaMatricola matDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaMatricola matA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioA);
                numDa = matDa.Matricola;
                numA = matA.Matricola;
            }

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                sels.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                sels.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            }
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                if (!string.IsNullOrWhiteSpace(numDa))
                {
                    sels.Add(new TextItem("Dal Lotto:{0}", -1, numDa));
                }
                if (!string.IsNullOrWhiteSpace(numA))
                {
                    sels.Add(new TextItem("Al Lotto:{0}", -1, numA));
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(numDa))
                {
                    sels.Add(new TextItem("Dalla Matricola:{0}", -1, numDa));
                }
                if (!string.IsNullOrWhiteSpace(numA))
                {
                    sels.Add(new TextItem("Alla Matricola:{0}", -1, numA));
                }
            }
            // Dates that DBHelper.IsNullDate flags are left out; the others are formatted through
            // TypeExtensions.ToString with the value from CurrentUserContext.Data.
            if (!DBHelper.IsNullDate(Entity.DataDa))
            {
                sels.Add(new TextItem("Dalla Data:{0}", -1, TypeExtensions.ToString(Entity.DataDa, CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataA))
            {
                sels.Add(new TextItem("Alla Data:{0}", -1, TypeExtensions.ToString(Entity.DataA, CurrentUserContext.Data(UserContext.Current))));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                sels.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                sels.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                sels.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                sels.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                sels.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                sels.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                sels.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                sels.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                sels.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }
            // Reparto is shown under the caption Cat. Val.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                sels.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodiceFamigliaAttributi))
            {
                sels.Add(new TextItem("Famiglia Attr.:{0}", -1, Entity.CodiceFamigliaAttributi));
            }
            return sels;
        }
    }
}
