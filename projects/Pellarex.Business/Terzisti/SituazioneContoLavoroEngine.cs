/*
 * Prepares a report filled by the TERRPTContoLavoroTerzisti stored procedure over an article and
 * category filter set. After the base load, Read and ReadFromTemplate derive the fiscal year from
 * DataRegistrazione. Read also sets the validity-date option and picks the report variant from the
 * item name. GetLocations resolves the article code range, adds the filter values to the shared
 * parameter set and registers a location that fills _RPTTMPContoLavoro. GetHeaderSelection lists
 * the non-blank filters for the report header.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Collections.Generic;

namespace Pellarex.Terzisti
{
    public class SituazioneContoLavoroEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// The as cast yields null when mEntity is another type, and every member access through
        /// Entity would then throw.
        /// </summary>
        protected SituazioneContoLavoroEntity Entity => mEntity as SituazioneContoLavoroEntity;

        protected SituazioneContoLavoroEngine(string itemName)
            : base(itemName)
        {
            // Stored because Read picks TipoReport from mItemName.
            this.mItemName = itemName;
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            Entity.ConsideraDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            // The fiscal year follows DataRegistrazione as it stands after base.Read.
            var esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(esercizio);

            // Any other item name leaves TipoReport as it already was.
            switch (mItemName)
            {
                case "RptSituazioneMateriePrime":
                    Entity.TipoReport = SituazioneContoLavoroEntity.TipoReportSituazioneContoLavoro.MateriePrimeAutomatico;
                    break;
                case "RptSituazMatPrimeTerzista":
                    Entity.TipoReport = SituazioneContoLavoroEntity.TipoReportSituazioneContoLavoro.MateriePrimeManuale;
                    break;
            }

            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Only the fiscal year is refreshed after a template load; ConsideraDateValidita and
            // TipoReport are not set here.
            base.ReadFromTemplate(templateName);
            var esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(esercizio);

            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var dataDB = DataDBFactory.DBCreate();

            var locations = base.GetLocations(parameters);

            var dl = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // CodBetween turns the ArticoloDa–ArticoloA filter into a lower and an upper code, at
            // index 0 and 1. It uses the declared length of ArticoloDa and CodArt of
            // MAGAnagraficaArticoli.
            var tabellaCodice = dl.CodBetween(Entity.ArticoloDa, Entity.ArticoloA,
                EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.ArticoloDa)), true,
                "MAGAnagraficaArticoli", "CodArt");

            // These values go into the caller's parameters object, which the fill lambda below
            // captures.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, tabellaCodice[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, tabellaCodice[1]));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, TipoArticoloProduzione.Principale));



            locations.Add(new Location
            {
                ReportTable = "_RPTTMPContoLavoro",
                FillReportTable = () =>
                {
                    // This runs only when FillReportTable is invoked, with whatever parameters
                    // holds at that moment.
                    DataDBFactory.DBCreate().ExecuteStoredProc("TERRPTContoLavoroTerzisti", parameters);
                }
            });

            return locations;
        }

        /// <summary>
        /// Each non-blank filter adds one formatted line, in the order below. With no filters set,
        /// the list is empty.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> values = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                values.Add(new TextItem("Dall'Articolo:{0}", -1, new[] { Entity.ArticoloDa }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                values.Add(new TextItem("All'Articolo:{0}", -1, new[] { Entity.ArticoloA }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                values.Add(new TextItem("Descrizione:{0}", -1, new[] { Entity.Descrizione }));
            }

            if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
            {
                // The date is left out when DBHelper treats it as a null date. Otherwise it is
                // formatted with the current user's date format.
                values.Add(new TextItem("Alla Data:{0}", -1, new[] { Entity.DataRegistrazione.ToString(CurrentUserContext.Data(UserContext.Current)) }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                values.Add(new TextItem("Cat. Merc.:{0}", -1, new[] { Entity.CategoriaMerceologica }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                values.Add(new TextItem("Cat. Stat.:{0}", -1, new[] { Entity.CategoriaStatistica }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                values.Add(new TextItem("Fam.:{0}", -1, new[] { Entity.Famiglia }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                values.Add(new TextItem("Classe:{0}", -1, new[] { Entity.Classe }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                values.Add(new TextItem("Natura:{0}", -1, new[] { Entity.Natura }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                values.Add(new TextItem("Marca:{0}", -1, new[] { Entity.Marca }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                values.Add(new TextItem("Mod.:{0}", -1, new[] { Entity.Modello }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                values.Add(new TextItem("Cat. Prov.:{0}", -1, new[] { Entity.CategoriaProvvigioni }));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                values.Add(new TextItem("Cat. Val.:{0}", -1, new[] { Entity.Reparto }));
            }



            return values;

        }
    }
}
