/*
 * Adds sales offer documents to a counterpart dashboard for a lead. The offer sources are
 * registered as lazy data only when the sales module is licensed. They are built on demand by
 * name: the headers with their rows, linked by IdDoc, and a flat header-plus-row table. Each is
 * filtered by the offer document type added to the shared document parameters.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
    public class CruscottoLeadEngine : CruscottoControparteEngine
    {
        protected CruscottoLeadEngine(string itemName)
            : base(itemName)
        { }

        protected CruscottoLeadEntity Entity
        {
            get { return base.Entity as CruscottoLeadEntity; }
        }

        #region overrides
        /// <summary>
        /// When the sales module is not licensed, nothing is added and mResult is returned as it
        /// stands.
        /// </summary>
        protected override ResultEntity LeggiDocumenti()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOfferteVendita"));
                mResult.Data.Add(new LazyPagedData("DettaglioOfferteVenditaRighe"));
            }

            return mResult;
        }

        /// <summary>
        /// Any name other than "DettaglioOfferteVendita" yields null. The same parameter set serves
        /// both the header query and the row query.
        /// </summary>
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(string name)
        {
            DataParameters parameters = CreaParametriDocumenti();

            if (name == "DettaglioOfferteVendita")
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OffertaDiVendita));

                return CreatePagedData1N
                            <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                "DettaglioOfferteVendita",
                                "TesteDocumentiCruscottoControparteCicloAttivo", parameters,
                                "RigheDocumentiCruscottoControparteCicloAttivo", parameters,
                                new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
            }
            return null;
        }

        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            DataParameters parameters = CreaParametriDocumenti();
            string sql = string.Empty;

            // The SQL is composed for every name, but only the offer-rows branch uses it. Other
            // names fall through to the base implementation, which gets only the name.
            sql = ComponiSql(name);

            if (name == "DettaglioOfferteVenditaRighe")
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OffertaDiVendita));

                return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                            "DettaglioOfferteVenditaRighe",
                            sql,
                            parameters);
            }

            return base.OnLoadLazyPagedData(name);
        }

        #endregion
    }
}
