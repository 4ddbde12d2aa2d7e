/*
 * Builds a grouped stock-availability view over a range of articles. Read and ReadFromTemplate
 * both attach the fiscal year in force on DataCalcolo to the entity. Read also copies company
 * warehouse settings and sets the expected delivery date six months after DataCalcolo. The
 * "Refresh" action then normalizes the article range, collects the category filters from the
 * entity's data parameters and passes them all to the warehouse data layer. The resulting rows are
 * stored on the entity and also returned. Refresh uses CalcolaPresunto and DataPresuntaConsegna,
 * which only Read sets.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Magazzino;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class CruscottoArticoliMultiploEngine : CategorieArticoliDataViewEngine
    {
        #region Constructor
        protected CruscottoArticoliMultiploEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        protected CruscottoArticoliMultiploEntity Entity
        {
            // This is a direct cast, so it throws InvalidCastException if mEntity holds any other
            // type, unlike the "as" accessors in the point-of-sale engines.
            get { return (CruscottoArticoliMultiploEntity)mEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first, and the values below are then set on the entity it
            // prepared.
            base.Read(param);

            var paramAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            Entity.CalcolaPresunto = paramAzienda.CalcolaPresuntoDisponibile;
            // AddMonths clamps to the last valid day: a calculation date on the 31st whose sixth
            // following month has 30 days yields the 30th.
            Entity.DataPresuntaConsegna = Entity.DataCalcolo.AddMonths(6);
            Entity.AbilitaGestioneAttributiDettagli = paramAzienda.AbilitaGestioneAttributiDettagli;

            var currentEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo); //Recupero esercizio alla data
            Entity.SetEsercizio(currentEsercizio);

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "Refresh")
            {
                var util = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

                // The two codes returned replace the range bounds, index 0 the start and index 1
                // the end, before they are used in the query below. The maximum length comes from
                // the attribute on ArticoloDa.
                var codStrings = util.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
                Entity.ArticoloDa = codStrings[0];
                Entity.ArticoloA = codStrings[1];

                // Each FindByName value below is cast directly. A null passes the string casts,
                // but unboxing null to bool for VisualizzaArticoliAZero throws.
                var parameters = Entity.GetDataParameters("Refresh");

                var dl = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                // CalcolaPresunto is passed for two separate arguments, so both related options
                // follow the same company setting.
                Entity.DisponibilitaArticoli = dl.GetIndiciMagazzinoDettagliRaggruppati(
                    Entity.ArticoloDa, Entity.ArticoloA, Entity.Deposito, Entity.DataCalcolo, Entity.CalcolaPresunto, Entity.CalcolaPresunto, Entity.DataPresuntaConsegna,
                    (string)parameters.FindByName("CategoriaMerceologica").Value, (string)parameters.FindByName("CategoriaStatistica").Value,
                    (string)parameters.FindByName("Famiglia").Value, (string)parameters.FindByName("Classe").Value, (string)parameters.FindByName("Natura").Value,
                    (string)parameters.FindByName("Marca").Value, (string)parameters.FindByName("Modello").Value, (string)parameters.FindByName("CategoriaProvvigioni").Value,
                    (string)parameters.FindByName("Reparto").Value, (string)parameters.FindByName("CategoriaValorizzazione").Value,
                    (bool)parameters.FindByName("VisualizzaArticoliAZero").Value, Entity.FiltriAttributi, Entity.CodiceFamigliaAttributi);


                // The rows are added without a key, after also being kept on
                // Entity.DisponibilitaArticoli.
                result.Data.Add(Entity.DisponibilitaArticoli);
            }

            // Any action name other than "Refresh" returns this empty result.
            return result;
        }
        #endregion

        #region Methods
        protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // The flag tells the entity to load its attribute filters from the template rather
            // than keep the current ones.
            Entity.CaricaFiltriAttributiFromTemplate = true;

            var currentEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo); //Recupero esercizio alla data
            Entity.SetEsercizio(currentEsercizio);

            return Entity;
        }
        #endregion
    }
}
