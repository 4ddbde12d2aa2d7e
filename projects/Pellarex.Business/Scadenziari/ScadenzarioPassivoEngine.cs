/*
 * Prepares the supplier-side due-date report on top of ScadenziariCommonEngine. Read lets the
 * common engine set its defaults and then sets the open-installment date. GetHeaderSelection and
 * GetFormulas extend what the base returns, and GetLocations adds its value before delegating.
 */
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using JetBrains.Annotations;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Classe Gestione ScadenzarioPassivoEntity
    /// </summary>
    [UsedImplicitly]
    public class ScadenzarioPassivoEngine : ScadenziariCommonEngine
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected ScadenzarioPassivoEngine(string itemName)
            : base(itemName) { }

        /// <summary>
        /// Casts the shared mEntity to the passive entity; as yields null when mEntity holds
        /// another type.
        /// </summary>
        protected ScadenziarioPassivoEntity Entity => mEntity as ScadenziarioPassivoEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base call must come first: it loads mEntity and copies RateAperteFinoAl into
            // RateChiuseAl before the next line replaces that date.
            base.Read(param);

            // E.g. an application date of 14 March gives an open-installment limit of 31 March.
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

            res.Add(new TextItem("Situazione Al {0} ", -1, Entity.RateAperteFinoAl.ToString(datiFormato)));

            if (!string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
            {
                res.Add(new TextItem("Categoria Fornitore {0} ", -1, Entity.Categoriasoggetto));
            }

            if (Entity.BancaDitta != 0)
            {
                res.Add(new TextItem("Banca Ditta {0} ", -1, Entity.DescrizioneBanca));
            }

            return res;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            //STAMPA SITUAZIONE SCADENZE PASSIVO
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, false));

            // Sintetica goes to the stored procedure as false whatever TipoStampa says. This
            // engine sets no risk values, so the base adds ValutaRischio false and a null risk
            // date.
            return base.GetLocations(parameters);
        }
        protected override DataParameters GetFormulas()
        {
            DataParameters dati = base.GetFormulas();
            //flag per i saldi
            dati.Add(new DataParameter("StampaAnnotazioni", DataType.Boolean, Entity.StampaAnnotazioni));
            dati.Add(new DataParameter("NoSaldoProgressivo", DataType.Boolean, Entity.NoSaldoProgressivo));
            return dati;
        }
    }
}
