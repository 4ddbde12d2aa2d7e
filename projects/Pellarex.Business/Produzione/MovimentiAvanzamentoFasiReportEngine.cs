/*
 * Filters a report of phase-progress movements by registration date and production order number,
 * and lists those bounds as header lines. GetRecordSelections extends the base parameters with a
 * date filter on PRDDocAvanzamentoFasi.DataReg and an order filter on PRDDocTeste.NumeroDocumento.
 * GetHeaderSelection reads the same entity fields.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    public class MovimentiAvanzamentoFasiReportEngine : ReportEngineBase
    {
        protected MovimentiAvanzamentoFasiReportEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
        }

        public MovimentiAvanzamentoFasiReportEntity Entity
        {
            get { return this.mEntity as MovimentiAvanzamentoFasiReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // The date filter applies only when both bounds are set. For example, a start date
            // with no end date adds no date filter, though the header still prints the start.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                DateTime[] pers = { Entity.DataRegistrazioneDa, Entity.DataRegistrazioneA };
                parameters.Add(new DataParameter("DataReg", "DataReg", "PRDDocAvanzamentoFasi", DataType.Date, Operator.Between, pers));
            }

            // Order bounds are expanded through CodBetween using the declared length of
            // NrOrdineDa; an empty result adds no order filter.
            List<string> nrOrdineInPeriodo = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NrOrdineDa, Entity.NrOrdineA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "NrOrdineDa"), false, "PRDDocTeste", "NumeroDocumento");
            if (nrOrdineInPeriodo.Count > 0)
            {
                parameters.Add(new DataParameter("NrOrdine", "NumeroDocumento", "PRDDocTeste", DataType.String, Operator.Between, nrOrdineInPeriodo));
            }

            return parameters;
        }

        /// <summary>
        /// Each bound is printed whenever it is set, with dates formatted by what
        /// CurrentUserContext.Data returns for the current user.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headers = new List<TextItem>();
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
            {
                headers.Add(new TextItem("Dalla Data:{0}", -1, Entity.DataRegistrazioneDa.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                headers.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazioneA.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineDa))
            {
                headers.Add(new TextItem("Dall' Ordine:{0}", -1, Entity.NrOrdineDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineA))
            {
                headers.Add(new TextItem("All' Ordine:{0}", -1, Entity.NrOrdineA));
            }

            return headers;
        }
    }
}
