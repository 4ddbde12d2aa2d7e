/*
 * Report engines for phases, services and cash registers, each built on the e-mail report base.
 * Every override calls its base first and then appends to the result. Range bounds from the entity
 * become an In filter on the records and, when set, lines on the report header. The services
 * engine also forces the summary print type when it reads.
 */
namespace Pellarex.Anagrafiche
{
    using System.Collections.Generic;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Common;

    public class AnagraficaFasiReportEngine : InvioMailBaseReportEngine
    {
        protected AnagraficaFasiReportEngine(string itemName) : base(itemName) { }
        private AnagraficaFasiReportEntity Entity => mEntity as AnagraficaFasiReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            var result = base.GetRecordSelections();

            // Phase bounds are resolved through CodBetween against CodArt of
            // MAGAnagraficaArticoli, using the string length declared on FaseDa.
            var codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.FaseDa, Entity.FaseA, Entity.GetStringLenFromAttribute("FaseDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // When no codes fall in the range, no filter is added and the base selection alone
            // applies.
            if (codici.Count > 0)
                result.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));

            return result;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            // Blank or whitespace values are left off the header. Each value that is present gets
            // its own line, in the order from, to, description.
            if (!string.IsNullOrWhiteSpace(Entity.FaseDa))
                list.Add(new TextItem($"Dalla Fase: {Entity.FaseDa}"));
            if (!string.IsNullOrWhiteSpace(Entity.FaseA))
                list.Add(new TextItem($"Alla Fase: {Entity.FaseA}"));
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                list.Add(new TextItem($"Descrizione Fase: {Entity.Descrizione}"));

            return list;
        }
    }

    public class AnagraficaServiziReportEngine : InvioMailBaseReportEngine
    {
        protected AnagraficaServiziReportEngine(string itemName) : base(itemName) { }
        private AnagraficaServiziReportEntity Entity => mEntity as AnagraficaServiziReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // This runs after base.Read, so the summary type replaces whatever the base set. The
            // method returns mEntity, which is the same object that Entity casts.
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;

            return mEntity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            // A header line is added only for a non-blank value, up to four lines: from, to,
            // description and statistical category.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                list.Add(new TextItem($"Dal Servizio: {Entity.CodiceDa}"));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                list.Add(new TextItem($"Al Servizio: {Entity.CodiceA}"));
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                list.Add(new TextItem($"Descrizione Servizio: {Entity.Descrizione}"));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                list.Add(new TextItem($"Categoria Statistica: {Entity.CategoriaStatistica}"));

            return list;
        }

        protected override DataParameters GetRecordSelections()
        {
            var result = base.GetRecordSelections();

            // This is the same range lookup as the other engines, keyed on the width of CodiceDa.
            // An empty result leaves the selection unfiltered.
            var codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa, Entity.CodiceA, Entity.GetStringLenFromAttribute("CodiceDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (codici.Count > 0)
                result.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));

            return result;
        }
    }

    public class CasseCorrispettiviReportEngine : InvioMailBaseReportEngine
    {
        protected CasseCorrispettiviReportEngine(string itemName) : base(itemName) { }
        private CasseCorrispettiviReportEntity Entity => mEntity as CasseCorrispettiviReportEntity;

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            // Cash numbers are ints, so 0 counts as unset. For example, CassaDa = 0 and CassaA = 5
            // prints only "Alla Cassa: 5".
            if (Entity.CassaDa != 0)
                list.Add(new TextItem($"Dalla Cassa: {Entity.CassaDa}"));
            if (Entity.CassaA != 0)
                list.Add(new TextItem($"Alla Cassa: {Entity.CassaA}"));

            return list;
        }

        protected override DataParameters GetRecordSelections()
        {
            var result = base.GetRecordSelections();

            // The integer bounds go to UtilityGestionale.CodiciDaA, and the values it returns
            // filter IdAnagrafica of STDAnagrafiche as DataType.Int.
            var codici = UtilityGestionale.CodiciDaA(Entity.CassaDa, Entity.CassaA, false);
            if (codici.Count > 0)
                result.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.In, codici));

            return result;
        }
    }
}
