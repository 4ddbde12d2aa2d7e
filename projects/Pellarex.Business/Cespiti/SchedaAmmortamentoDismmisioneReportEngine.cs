/*
 * Builds the asset schedule report and two variants of it. The base engine's Read turns on
 * category and general totals and sets the year from the application date, and its header lists
 * each filled-in filter. RecuperaParametri adds the asset-code and acquisition-year filters to
 * both the main record selection and the selection handed to two subreports. The two derived
 * engines call the base Read first and then set one field each: one fixes the amortisation type to
 * Fiscali, the other restricts the print to disposed assets.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
    public class AmmortamentoCespitiReportEngine : SchedaAmmortamentoDismissioneReportEngine
    {
        protected AmmortamentoCespitiReportEngine(string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// Hides the base Entity with an "as" cast to the derived entity type; a different runtime
        /// type gives null. Methods declared in the base class keep using the base class's own
        /// Entity.
        /// </summary>
        protected AmmortamentoCespitiReportEntity Entity { get { return mEntity as AmmortamentoCespitiReportEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            // The base defaults are applied first, so the assignment below overrides anything
            // base.Read set on that field.
            base.Read(param);
            Entity.TipologiaAmmortamento = Enum.TipoQuoteCespiti.Fiscali;
            return Entity;
        }

    }

    public class DismissioneCespitiReportEngine : SchedaAmmortamentoDismissioneReportEngine
    {
        protected DismissioneCespitiReportEngine(string itemName)
            : base(itemName)
        {

        }

        protected DismissioneCespitiReportEntity Entity { get { return mEntity as DismissioneCespitiReportEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);

            // Set after base.Read, so it holds regardless of what the read parameters contained.
            Entity.StampaSoloCespitiDismessi = true;
            return Entity;
        }

    }

    public class SchedaAmmortamentoDismissioneReportEngine : InvioMailBaseReportEngine
    {
        protected SchedaAmmortamentoDismissioneReportEngine(string itemName)
            : base(itemName)
        {

        }

        protected SchedaAmmortamentoDismissioneReportEntity Entity { get { return mEntity as SchedaAmmortamentoDismissioneReportEntity; } }

        protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);

            Entity.StampaTotaliCategoria = true;
            Entity.StampaTotaliGenerali = true;
            // The year is the calendar year of the application date, narrowed to Int16; the header
            // prints it as the year the schedule runs up to.
            Entity.Esercizio = (Int16)EstroAF.UserContext.Current.DataApplicazione.Year;
            return Entity;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            var retVal = base.GetHeaderSelection();
            // Zero counts as unset and adds no line; after Read it normally holds the application
            // year, so the line usually appears.
            if (Entity.Esercizio != 0)
            {
                retVal.Add(new EstroAF.TextItem("Fino all'Esercizio " + Entity.Esercizio.ToString()));
            }
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                retVal.Add(new EstroAF.TextItem("Dal Cespite: " + Entity.DalCodice));
            }
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                retVal.Add(new EstroAF.TextItem("Al Cespite: " + Entity.AlCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                retVal.Add(new EstroAF.TextItem("Categoria: " + Entity.Categoria));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ClasseCespite))
            {
                retVal.Add(new EstroAF.TextItem("Classe : " + Entity.ClasseCespite));
            }
            if (!string.IsNullOrWhiteSpace(Entity.SottoClasseCespite))
            {
                retVal.Add(new EstroAF.TextItem("Sottoclasse : " + Entity.SottoClasseCespite));
            }

            // An AnnoAcquisizione of zero adds neither this header line nor the acquisition-date
            // filter in RecuperaParametri.
            if (Entity.AnnoAcquisizione != 0)
            {
                retVal.Add(new EstroAF.TextItem("Cespiti acquistati nell'esercizio : " + Entity.AnnoAcquisizione.ToString()));
            }

            return retVal;
        }

        protected override EstroAF.DataParameters GetRecordSelections()
        {
            var recordSelection = base.GetRecordSelections();

            // Shares RecuperaParametri with GetSubReportInfos so the main report and its
            // subreports get the same code and year filters.
            RecuperaParametri(recordSelection);
            return recordSelection;
        }

        protected override List<EstroAF.Engines.SubReportInfo> GetSubReportInfos()
        {
            var retVal = base.GetSubReportInfos();
            // Starts from the record selections stored on the entity, not from the collection
            // built by GetRecordSelections, and extends them here.
            var recordSelection = Entity.GetDataParameters("RecordSelections");
            RecuperaParametri(recordSelection);

            // aggiungo le info di della sotto report per la stampa del nome della categoria
            retVal.Add(new EstroAF.Engines.SubReportInfo
            {
                Name = "RptCategoria.rpt",
                RecordSelections = recordSelection
            });
            // Both subreports receive the same DataParameters instance, so any later change to it
            // affects both.
            retVal.Add(new EstroAF.Engines.SubReportInfo
            {
                Name = "RptCategoria.rpt - 01",
                RecordSelections = recordSelection
            });


            return retVal;
        }

        private void RecuperaParametri(EstroAF.DataParameters parameters)
        {
            // The data layer is queried on every call, so the code range is resolved once for the
            // main report and again for the subreports.
            List<string> val = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Entity.GetStringLenFromAttribute("AlCodice"), false, "CSPCespitiInAmmortamento", "CodCespite");

            // When no codes are returned, no code filter is added.
            if (val.Count > 0)
                parameters.Add(new EstroAF.DataParameter("CodCespite", "CodCespite", "CSPCespitiInAmmortamento", EstroAF.DataType.String, EstroAF.Operator.Equal, val));

            // For acquisition year N, the filter carries two dates, the first day of January and
            // the last day of December of N, under the Equal operator.
            if (Entity.AnnoAcquisizione != 0)
            {
                List<DateTime> dateAcquisto = new List<DateTime>();
                dateAcquisto.Clear();
                dateAcquisto.Add(DateUtility.PrimoGiornoMese(1, (int)Entity.AnnoAcquisizione));
                dateAcquisto.Add(DateUtility.UltimoGiornoMese(12, (int)Entity.AnnoAcquisizione));
                parameters.Add(new EstroAF.DataParameter("DataAcquisto", "DataAcquisto", "CSPCespitiInAmmortamento", EstroAF.DataType.Date, EstroAF.Operator.Equal, dateAcquisto));
            }
        }
    }
}
