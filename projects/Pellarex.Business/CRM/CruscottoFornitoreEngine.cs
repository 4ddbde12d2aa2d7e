/*
 * Builds the supplier dashboard's document lists on demand. LeggiDocumenti adds named placeholders
 * to mResult, each gated by a module licence check, and then calls the base so it can add its own
 * lists. When a list is later requested by name, OnLoadLazyPagedData1N builds head/rows pairs
 * linked by a key property, and OnLoadLazyPagedData builds flat row sets from SQL composed by
 * name. Both loaders start from a fresh CreaParametriDocumenti set and usually add a
 * @TipoDocumento that narrows the query to one document type. Any name not matched is passed to
 * the base class, so registered names and case labels have to agree.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM
{
    /// <summary>
    /// Supplier dashboard. It registers lazy document lists only for the licensed modules, and
    /// builds each list by name when it is first requested.
    /// </summary>
    public class CruscottoFornitoreEngine : CruscottoControparteEngine
    {
        /// <summary>
        /// The item name is only passed on to the base constructor; this class adds no state of its
        /// own.
        /// </summary>
        protected CruscottoFornitoreEngine(string itemName)
            : base(itemName)
        { }

        /// <summary>
        /// Hides the base Entity. The cast yields null when the base entity is not a
        /// CruscottoFornitoreEntity.
        /// </summary>
        protected CruscottoFornitoreEntity Entity
        {
            get { return base.Entity as CruscottoFornitoreEntity; }
        }

        #region overrides

        /// <summary>
        /// This only registers list names. The data is built later in OnLoadLazyPagedData1N or
        /// OnLoadLazyPagedData, so each name added here must match a case label there or in the
        /// base. The base lists are appended after the supplier lists.
        /// </summary>
        protected override ResultEntity LeggiDocumenti()
        {
            // Each block registers a 1N head list and a flat list with the same prefix plus
            // "Righe". The 1N name is resolved in OnLoadLazyPagedData1N and the Righe name in
            // OnLoadLazyPagedData.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioRichiesteOffertaFornitore"));
                mResult.Data.Add(new LazyPagedData("DettaglioRichiesteOffertaFornitoreRighe"));
            }

            // Orders to the supplier are gated by the same Acquisti check as the offer requests
            // above, in a separate block.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniFornitore"));
                mResult.Data.Add(new LazyPagedData("DettaglioOrdiniFornitoreRighe"));
            }

            // The Terzisti check gates these work-order lists and, further down, the DDTs issued
            // to the supplier.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniLavorazione"));
                mResult.Data.Add(new LazyPagedData("DettaglioOrdiniLavorazioneRighe"));
            }

            // The received-DDT module also gates received invoices, credit notes and item prices,
            // so none of them appear without it.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTRicevuti"));
                mResult.Data.Add(new LazyPagedData("DettaglioDDTRicevutiRighe"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureRicevute"));
                mResult.Data.Add(new LazyPagedData("DettaglioFattureRicevuteRighe"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoRicevute"));
                mResult.Data.Add(new LazyPagedData("DettaglioNoteCreditoRicevuteRighe"));
                // A flat list with no head/rows relation. Its SQL comes from
                // ComponiSqlPrezziArticoli, not ComponiSql.
                mResult.Data.Add(new LazyPagedData("DettaglioPrezziArticoli"));
            }

            // These are registered under the Terzisti check, not the Acquisti check used for the
            // received DDTs above.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTEmessiFornitore"));
                mResult.Data.Add(new LazyPagedData("DettaglioDDTEmessiFornitoreRighe"));
            }

            // Only a 1N entry here. Its rows are loaded inside the same 1N through IdDistinta, so
            // no separate rows list is registered.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
                mResult.Data.Add(new LazyPagedData1N("DettaglioPagamentiInCorso"));

            // The base call's return value is discarded and mResult is returned, so only entries
            // the base adds to mResult reach the caller.
            base.LeggiDocumenti();

            return mResult;
        }

        /// <summary>
        /// Receives a name registered as LazyPagedData1N and returns a head list whose rows are
        /// linked through the PropertyRelation. For example, with IdDoc, a head with IdDoc 42 is
        /// paired with the rows whose IdDoc is 42.
        /// </summary>
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(string name)
        {
            // A fresh parameter set is built on every call. Each case adds @TipoDocumento to this
            // one instance, which is then passed to both the head query and the rows query.
            DataParameters parameters = CreaParametriDocumenti();

            // Every case returns directly, so a @TipoDocumento added in one case never reaches
            // another within the same call.
            switch (name)
            {
                case "DettaglioDDTRicevuti":
                    {
                        // The document type set here is the only thing that separates this list
                        // from the other passive-cycle lists, which share the same head and rows
                        // queries.
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DDTRicevuto));

                        // The first argument repeats the case label, so the returned data carries
                        // the name the caller asked for. The two strings after it name the head
                        // and rows queries rather than holding SQL text.
                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioDDTRicevuti",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                // This case and the following ones up to DettaglioOrdiniLavorazione differ from
                // the received-DDT case only in the document type and the list name.
                case "DettaglioFattureRicevute":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.FatturaRicevuta));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioFattureRicevute",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                case "DettaglioNoteCreditoRicevute":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.NotaDiCreditoRicevuta));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioNoteCreditoRicevute",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                case "DettaglioRichiesteOffertaFornitore":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OffertaFornitore));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioRichiesteOffertaFornitore",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                case "DettaglioOrdiniFornitore":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineAFornitore));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioOrdiniFornitore",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                case "DettaglioOrdiniLavorazione":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DocumentoCaricoLavorazione));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioOrdiniLavorazione",
                                    "TesteDocumentiCruscottoControparteCicloPassivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloPassivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                // DDTs issued to the supplier use the active-cycle queries, while every other
                // supplier document uses the passive-cycle ones.
                case "DettaglioDDTEmessiFornitore":
                    {
                        parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DDTRicevuto));

                        return CreatePagedData1N
                                <TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(
                                    "DettaglioDDTEmessiFornitore",
                                    "TesteDocumentiCruscottoControparteCicloAttivo", parameters,
                                    "RigheDocumentiCruscottoControparteCicloAttivo", parameters,
                                    new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    }
                // No @TipoDocumento is added here. Heads and rows are joined on IdDistinta rather
                // than IdDoc.
                case "DettaglioPagamentiInCorso":
                    {
                        // This case uses its own head and row types and the TestePagamentiInCorso
                        // and RigheScadenzePagamentiInCorso queries. It is filtered only by what
                        // CreaParametriDocumenti supplies.
                        return CreatePagedData1N
                                <TestaPagamentiInCorsoCruscottoFornitore, RigaScadenzeEffettiInsolutiPagamentiInCorsoCruscottoControparte>(
                                    "DettaglioPagamentiInCorso",
                                    "TestePagamentiInCorso", parameters,
                                    "RigheScadenzePagamentiInCorso", parameters, 
                                    new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int));
                    }
                // Names not handled here, such as the lists registered by base.LeggiDocumenti, are
                // resolved by the base class.
                default:
                    // The parameters built above are not passed on, because the base receives only
                    // the name.
                    return base.OnLoadLazyPagedData1N(name);
            }
        }

        /// <summary>
        /// Receives a name registered as plain LazyPagedData and returns a flat row set built by
        /// CreateTempTable from the SQL chosen before the switch and the parameters completed in
        /// each case.
        /// </summary>
        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            // A new set is created on every call, so the @TipoDocumento added below is never added
            // twice, even when the same list is loaded again.
            DataParameters parameters = CreaParametriDocumenti();
            // The SQL is chosen before the switch. It is also computed for names that fall through
            // to the base, where it goes unused.
            string sql = string.Empty;

            if (name == "DettaglioPrezziArticoli")
            {
                // Item prices have their own SQL builder. The false argument is passed the same
                // way for both special lists.
                sql = ComponiSqlPrezziArticoli(false);
            }
            else if (name == "DettaglioArticoliClientiFornitori")
            {
                sql = ComponiSqlArticoliClientiFornitori(false);
            }
            else
            {
                // Every Righe list gets its SQL from ComponiSql keyed by the list name. The
                // document type is then supplied through the @TipoDocumento parameter added in the
                // matching case.
                sql = ComponiSql(name);
            }
               
            // The parameter set must be complete before CreateTempTable is called, since that call
            // receives both the SQL and the parameters together.
            switch (name)
                {
                    // Each Righe case uses the same document type as its matching 1N case, so the
                    // flat rows and the head/rows view cover the same documents.
                    case "DettaglioRichiesteOffertaFornitoreRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OffertaFornitore));

                            // The returned set takes the case label as its name, keeping it
                            // aligned with the name registered in LeggiDocumenti.
                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioRichiesteOffertaFornitoreRighe",
                                        sql,
                                        parameters);
                        }
                    case "DettaglioOrdiniFornitoreRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineAFornitore));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioOrdiniFornitoreRighe",
                                        sql,
                                        parameters);
                        }
                    case "DettaglioDDTRicevutiRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DDTRicevuto));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioDDTRicevutiRighe",
                                        sql,
                                        parameters);
                        }
                    case "DettaglioFattureRicevuteRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.FatturaRicevuta));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioFattureRicevuteRighe",
                                        sql,
                                        parameters);
                        }
                    case "DettaglioNoteCreditoRicevuteRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.NotaDiCreditoRicevuta));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioNoteCreditoRicevuteRighe",
                                        sql,
                                        parameters);
                        }
                    // The type passed here matches the one used for DettaglioDDTEmessiFornitore in
                    // the 1N loader.
                    case "DettaglioDDTEmessiFornitoreRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DDTRicevuto));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioDDTEmessiFornitoreRighe",
                                        sql,
                                        parameters);
                        }
                    // The work-order rows are filtered by the same document type as the
                    // DettaglioOrdiniLavorazione heads.
                    case "DettaglioOrdiniLavorazioneRighe":
                        {
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.DocumentoCaricoLavorazione));

                            return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioOrdiniLavorazioneRighe",
                                        sql,
                                        parameters);
                        }
                    // Item prices are taken from received invoices only.
                    case "DettaglioPrezziArticoli":
                        {
                            // The SQL comes from ComponiSqlPrezziArticoli, but the same
                            // @TipoDocumento name is used, so that SQL is filtered through this
                            // parameter as well.
                            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.FatturaRicevuta));

                            var pagedData = CreateTempTable<TestaRigaDocumentoCruscottoControparte>(
                                        "DettaglioPrezziArticoli",
                                        sql,
                                        parameters);

                            return pagedData;
                        }
                    // This list adds no @TipoDocumento and is not registered by LeggiDocumenti in
                    // this class.
                    case "DettaglioArticoliClientiFornitori":
                        {
                            // This is the only flat list here whose rows are typed as
                            // RigaProdottiFornitoriCruscottoFornitore instead of
                            // TestaRigaDocumentoCruscottoControparte.
                            var pagedData = CreateTempTable<RigaProdottiFornitoriCruscottoFornitore>(
                                        "DettaglioArticoliClientiFornitori",
                                        sql,
                                        parameters);

                            return pagedData;
                        }
                    default:
                        // Only the name is passed to the base, so neither the sql nor the
                        // parameters prepared above carry over to it.
                        return base.OnLoadLazyPagedData(name);
                }

        }
        #endregion
    }
}
