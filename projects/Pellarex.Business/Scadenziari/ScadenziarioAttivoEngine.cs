/*
 * Prepares the customer-side due-date report on top of ScadenziariCommonEngine. Read lets the
 * common engine set its defaults and then moves the open-installment date to month end.
 * GetLocations passes the risk settings from the entity ahead of the base call, so the common
 * defaults are skipped. GetRecordSelections, GetFormulas and GetHeaderSelection extend the base
 * results. GetSubReportInfos adds a final effects summary that reads the same temporary table as
 * the main report.
 */
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using JetBrains.Annotations;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Classe Gestione ScadenzarioAttivoEntity
    /// </summary>
    [UsedImplicitly]
    public class ScadenziarioAttivoEngine : ScadenziariCommonEngine
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected ScadenziarioAttivoEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Casts mEntity to the active entity; it is null when mEntity holds another type.
        /// </summary>
        protected ScadenziarioAttivoEntity Entity => mEntity as ScadenziarioAttivoEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // E.g. an application date of 14 March gives 31 March; RateChiuseAl keeps the value
            // the base Read copied earlier.
            Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            return Entity;
        }

        /************************ Stampa ******************************/

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> res = base.GetHeaderSelection();

            FormatInfo datiFormato = CurrentUserContext.Data(UserContext.Current);

            res.Add(new TextItem("Elaborazione per Rata", -1));

            res.Add(new TextItem("Solo Rate Aperte", -1));

            res.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(datiFormato)));

            if (!string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
            {
                res.Add(new TextItem("Categoria Cliente {0}", -1, Entity.Categoriasoggetto));
            }

            if (Entity.BancaDitta != 0)
            {
                res.Add(new TextItem("Banca Ditta {0}", -1, Entity.DescrizioneBanca));
            }

            return res;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            //STAMPA ATTIVO SITUAZIONE SCADENZE
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, false));
            // These are added before calling the base, so its FindByName checks find them and keep
            // these entity values instead of the false and null-date defaults.
            parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, Entity.ValutaRischio));
            parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, Entity.DataRischio));

            return base.GetLocations(parameters);
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters recordSelections = base.GetRecordSelections();

            // Only when all effects are considered, the main report keeps just the rows whose
            // payment type has Effetto false.
            if(Entity.ConsideraEffetti == ConsideraEffetti.Tutti)
            {
                recordSelections.Add(new DataParameter("Effetto", "Effetto", Contabilita.TableNames.STDTipologiePagamento, DataType.Boolean, Operator.Equal, false));
            }

            return recordSelections;
        }
        protected override DataParameters GetFormulas()
        {
            DataParameters dati = base.GetFormulas();
            // The formula is the negation: RiepilogoEffetti true gives NoRiepilogoEffetti false.
            dati.Add(new DataParameter("NoRiepilogoEffetti", DataType.Boolean, !Entity.RiepilogoEffetti));
            //flag per i saldi
            dati.Add(new DataParameter("StampaAnnotazioni", DataType.Boolean, Entity.StampaAnnotazioni));
            dati.Add(new DataParameter("NoSaldoProgressivo", DataType.Boolean, Entity.NoSaldoProgressivo));

            return dati;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            //stampa dei sottototali
            DataParameters par = new DataParameters();

            //imposta la query come se fossimo in Situazione Scaduto
            par.Add(new DataParameter("SoloAperti", DataType.Boolean, true));
            // The summary is limited to open items up to RateAperteFinoAl, which is the month-end
            // date set in Read unless it has been changed since.
            par.Add(new DataParameter("AllaData", DataType.Date, Entity.RateAperteFinoAl));

            // riempiamo la struttura per la stampa del sottoreport non standard sui riepiloghi degli effetti
            List<SubReportInfo> subReportList = base.GetSubReportInfos();

            // The location names only _RPTTMPEstratto, with no FillReportTable; this is the same
            // table the main location fills through the stored procedure.
            List<Location> effettiList = new List<Location>();
            effettiList.Add(new Location
            {
                ReportTable = "_RPTTMPEstratto",
            });
            subReportList.Add(new SubReportInfo
            {
                Name = "RiepEffettiFinale",
                Formulas = par,
                Locations = effettiList
            });

            return subReportList;
        }
    }
}
