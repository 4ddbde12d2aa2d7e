/*
 * Prepares a missing-materials report for production orders. Read fills the entity with company
 * settings and defaults; ReadFromTemplate only recomputes the Esercizio after a template load.
 * GetLocations turns the order and article ranges into scalar @ parameters and then registers a
 * stored-procedure fill of _RPTTMPMancantiProduzione, so the procedure applies the ranges itself
 * instead of receiving filter clauses. GetHeaderSelection prints the chosen filters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    public class MaterialiMancantiReportEngine : CategorieArticoliRptEngine
    {
        protected MaterialiMancantiReportEngine(string itemName) : base(itemName)
        {
        }

        public MaterialiMancantiReportEntity Entity
        {
            get { return this.mEntity as MaterialiMancantiReportEntity; }
        }

        /// <summary>
        /// Defaults come from three sets of company parameters: revision handling from the
        /// bill-of-materials settings, the deposit from the production settings, and validity-date
        /// handling from the warehouse settings. Sorting starts as per-order.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            ParametriAziendaDistintaBase parAzDistBase = null;
            parAzDistBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = parAzDistBase.GestioneRevisioni;

            ParametriAziendaProduzione parAzProd = null;
            parAzProd = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            // Deposito starts as DepositoCaricoPF, so its header line appears by default whenever
            // that setting is non-blank.
            Entity.Deposito = parAzProd.DepositoCaricoPF;

            ParametriAziendaMagazzino parAzMag = AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            Entity.ConsideraDateValidita = parAzMag.AbilitaGestioneDateValidita;
            Entity.TipoOrdinamento = (int)OrdinamentoMaterialiMancanti.PerOrdine;
            // The Esercizio is resolved from DataCalcolo after the base read, so it reflects the
            // date loaded by base.Read.
            Esercizio rE = AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataCalcolo);
            this.Entity.SetEsercizio(rE);
            return mEntity;
        }

        /// <summary>
        /// A template load keeps the template's values for the fields that Read would otherwise
        /// default. Only the Esercizio is rebuilt, from the template's DataCalcolo.
        /// </summary>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Esercizio rE = AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataCalcolo);
            this.Entity.SetEsercizio(rE);
            return Entity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);
            UtilityGestionaleDataLayer dl = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // calcola e memorizza i valori del range di commesse
            List<string> retVals = dl.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "PRDDocTeste", "NumeroDocumento");
            // These parameters go into the same collection that the delegate later hands to the
            // stored procedure. As a result, PRDRPTMaterialiMancanti receives the base parameters
            // together with these four bounds.
            parameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, retVals[0]));
            parameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, retVals[1]));

            // calcola e memorizza i valori del range di articoli
            List<string> artVals = dl.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, artVals[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, artVals[1]));

            // The location names _RPTTMPMancantiProduzione as its report table, and its fill step
            // consists only of the call to PRDRPTMaterialiMancanti with the full parameter set.
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPMancantiProduzione",

                FillReportTable = delegate ()
                {
                    DataDBFactory.DBCreate().ExecuteStoredProc("PRDRPTMaterialiMancanti", parameters);
                }
            });

            return locations;
        }

        /// <summary>
        /// Lines follow a fixed order: finished product, deposit, date bounds, order bounds,
        /// article bounds, description, then the category fields. Each appears only when set, with
        /// dates formatted by what CurrentUserContext.Data returns for the current user.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headers = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.ProdottoFinito))
            {
                headers.Add(new TextItem("Prodotto Finito:{0}", -1, Entity.ProdottoFinito));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                headers.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
            {
                headers.Add(new TextItem("Dalla Data:{0}", -1, Entity.DataRegistrazioneDa.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                headers.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazioneA.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
            {
                headers.Add(new TextItem("Dall' Ordine:{0}", -1, Entity.NumeroDocumentoDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
            {
                headers.Add(new TextItem("All' Ordine:{0}", -1, Entity.NumeroDocumentoA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                headers.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                headers.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                headers.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                headers.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                headers.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                headers.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                headers.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                headers.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                headers.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                headers.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                headers.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }
            // Reparto prints under the Cat. Val. label.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                headers.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }
            return headers;
        }
    }
}
