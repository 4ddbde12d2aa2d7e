/*
 * Fills a report table of stock items through the stored procedure MAGRPTArticoliNonMovimentati.
 * Read loads the entity, then applies the company's default depot and validity-date setting.
 * GetLocations turns the article code range into bounds, adds them to the shared parameter
 * collection and registers _RPTTMPArtNoMov with a deferred fill action. GetHeaderSelection turns
 * each filter that is set into a line of header text.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public class ArticoliNonMovimentatiEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// mItemName is set again here after the base constructor has received the same value.
        /// </summary>
        protected ArticoliNonMovimentatiEngine(string itemName) : base(itemName) { mItemName = itemName; }

        /// <summary>
        /// The as-cast returns null instead of throwing when mEntity holds another entity type, so
        /// every member access through Entity depends on the base having created an
        /// ArticoliNonMovimentatiEntity.
        /// </summary>
        protected ArticoliNonMovimentatiEntity Entity { get { return mEntity as ArticoliNonMovimentatiEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // base.Read must run first so that mEntity exists. The two values set afterwards
            // overwrite whatever the base loaded for Deposito and ConsideraDateValidita.
            base.Read(param);
            var azdMag = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Deposito = azdMag.DepositoDefault;
            Entity.ConsideraDateValidita = azdMag.AbilitaGestioneDateValidita;
            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var result = base.GetLocations(parameters);
            // CodBetween gets both range ends, the string length declared on the ArticoloDa
            // attribute, and the MAGAnagraficaArticoli.CodArt table and column. Elements 0 and 1
            // of its result are used as the lower and upper bounds.
            var limits = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            // The bounds go into the same parameters object that the closure below captures, so
            // the stored procedure sees them whenever the fill action runs.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, limits[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, limits[1]));

            result.Add(new Location()
            {
                ReportTable = "_RPTTMPArtNoMov",
                FillReportTable = () => 
                {
                    // The fill lambda runs only when the report table is filled, not here, and it
                    // opens its own database object each time.
                    var db = DataDBFactory.DBCreate();
                    db.ExecuteStoredProc("MAGRPTArticoliNonMovimentati", parameters);
                }
            });

            return result;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Each filter adds a line only when it holds a non-blank value or a non-null date, and
            // lines appear in the order they are added.
            var result = new List<TextItem>();

            if (!String.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                result.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            }

            if (!String.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                result.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                result.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            }

            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneMovimentiDal))
            {
                // The date is formatted with the format of the current user context.
                result.Add(new TextItem("Dalla Data:{0}", -1, Entity.DataRegistrazioneMovimentiDal.ToString(CurrentUserContext.Data(UserContext.Current))));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Deposito))
            {
                result.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
            }

            // Only the Mai and Giacenza display choices add a fixed line. Any other
            // TipoVisualizzazione value adds nothing to the header.
            if (Entity.TipoVisualizzazione == SceltaArticoliNonMovimentati.Mai)
            {
                result.Add(new TextItem("Articoli Mai Movimentati", -1));
            }

            if (Entity.TipoVisualizzazione == SceltaArticoliNonMovimentati.Giacenza) {
                result.Add(new TextItem("Articoli con Giac. o Disp. <> 0", -1));
            }

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                result.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                result.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                result.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Classe))
            {
                result.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Natura))
            {
                result.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Marca))
            {
                result.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Modello))
            {
                result.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                result.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Reparto))
            {
                // Reparto is printed under the label "Cat. Val.".
                result.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }

            return result;
        }
    }

}
