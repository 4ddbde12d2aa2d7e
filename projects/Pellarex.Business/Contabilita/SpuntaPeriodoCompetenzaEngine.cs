/*
 * Drives the accruals and deferrals check report. Read sets the current financial year code and
 * turns on all four accrual/deferral categories. GetLocations first lets the entity set its print
 * type, then adds the _RPTTMPRateiRisconti table filled by COGSpuntaRateiRisconti.
 * GetHeaderSelection lists the year and any account filters.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class SpuntaPeriodoCompetenzaEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected SpuntaPeriodoCompetenzaEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is a direct cast, so a different entity type in mEntity throws
        /// InvalidCastException.
        /// </summary>
        protected SpuntaPeriodoCompetenzaEntity Entity => (SpuntaPeriodoCompetenzaEntity)this.mEntity;

        #endregion

        #region Overrides

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var entity = this.Entity;

            // The financial year comes from the current company context, replacing whatever the
            // base read set.
            entity.CodEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor).CodiceEsercizio;

            // By default all four categories are selected, so a fresh report includes every
            // accrual and deferral type.
            entity.RateiAttiviPosticipiRicavi = true;
            entity.RateiPassiviPosticipiCosti = true;
            entity.RiscontiAttiviAnticipiCosti = true;
            entity.RiscontiPassiviAnticipiRicavi = true;

            return entity;
        }

        #endregion

        #region Overrides

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // This runs before the location is added and again on every GetLocations call. The
            // procedure receives the parameters the caller already built.
            Entity.SetTipoStampaPeriodoCompetenza();


            locations.Add(new Location
            {
                ReportTable = "_RPTTMPRateiRisconti",
                FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGSpuntaRateiRisconti", parameters)
            });

            return locations;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection() ?? new List<TextItem>();

            // The financial year line is always shown. The description and the two account ends
            // below are checked independently, so any combination of them can appear.
            list.Add(new TextItem("Esercizio:{0}", -1, Entity.CodEsercizio.ToString()));

            if (!string.IsNullOrWhiteSpace(this.Entity.DescrizioneConto))
            {
                list.Add(new TextItem("Descrizione Conto:{0}", -1, Entity.DescrizioneConto));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CodContoDa))
            {
                list.Add(new TextItem("Dal Conto:{0}", -1, Entity.CodContoDa));
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.CodContoA))
            {
                list.Add(new TextItem("Al Conto:{0}", -1, Entity.CodContoA));
            }

            return list;
        }

        #endregion
    }
}
