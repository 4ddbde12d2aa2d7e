/*
 * Registers the customer dashboard's document sections as named lazy placeholders, gated by module
 * licences, and later builds each one on demand under the same name. LeggiDocumenti fills the
 * shared mResult. The framework then asks OnLoadLazyPagedData1N for a header-plus-rows grid linked
 * by a key, or OnLoadLazyPagedData for a flat table. Both loaders start from
 * CreaParametriDocumenti, and most cases add a @TipoDocumento that selects the document kind.
 * Names not matched here go to the counterpart base engine, so a new section needs both a
 * registration and a case with the identical string.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    /// <summary>
    /// Customer dashboard. It registers the customer-side document sections on top of what the
    /// counterpart base engine adds.
    /// </summary>
    public class CruscottoClienteEngine : CruscottoControparteEngine
    {
        #region constructor
        /// <summary>
        /// Only derived classes can call this constructor; the item name goes unchanged to the
        /// counterpart base engine.
        /// </summary>
        protected CruscottoClienteEngine(String itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Narrows the base entity with as, so it yields null instead of throwing when the base
        /// entity is not a CruscottoClienteEntity.
        /// </summary>
        protected CruscottoClienteEntity Entity
        {
            get { return base.Entity as CruscottoClienteEntity; }
        }
        #endregion

        /// <summary>
        /// Nothing is queried here: each licensed module only registers named lazy placeholders.
        /// Rows load later, when OnLoadLazyPagedData1N or OnLoadLazyPagedData is called with that
        /// same name. A name must match a case label exactly, or it falls through to the base
        /// class.
        /// </summary>
        protected override ResultEntity LeggiDocumenti()
        {
            // Each module adds a pair: a LazyPagedData1N section under the plain name, served by
            // OnLoadLazyPagedData1N, and a flat LazyPagedData section with the Righe suffix,
            // served by OnLoadLazyPagedData.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Vendite))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOfferteVendita"));
                mResult.Data.Add(new LazyPagedData("DettaglioOfferteVenditaRighe"));
            }
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.OrdiniCliente))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniCliente"));
                mResult.Data.Add(new LazyPagedData("DettaglioOrdiniClienteRighe"));
            }
            // Item prices are registered under the active invoicing licence, so they appear only
            // with that module.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Vendite))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTEmessi"));
                mResult.Data.Add(new LazyPagedData("DettaglioDDTEmessiRighe"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureEmesse"));
                mResult.Data.Add(new LazyPagedData("DettaglioFattureEmesseRighe"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoEmesse"));
                mResult.Data.Add(new LazyPagedData("DettaglioNoteCreditoEmesseRighe"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioRicevuteFiscali"));
                mResult.Data.Add(new LazyPagedData("DettaglioRicevuteFiscaliRighe"));
                // This name has no 1N counterpart; only the flat loader handles it, through its
                // own SQL builder.
                mResult.Data.Add(new LazyPagedData("DettaglioPrezziArticoli"));
            }
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Acquisti))
            {
                // Received DDTs are gated by the Acquisti licence, and their loaders read the
                // ciclo passivo sources.
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTRicevutiCliente"));
                mResult.Data.Add(new LazyPagedData("DettaglioDDTRicevutiClienteRighe"));
            }
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Effetti))
            {
                // Unpaid bills and reminders register only a 1N section, with no Righe flat list.
                mResult.Data.Add(new LazyPagedData1N("DettaglioEffettiInsoluti"));
            }
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Scadenze))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioSolleciti"));
            }
            // Whatever the base method returns is ignored; the shared mResult is returned instead.
            base.LeggiDocumenti();
            return mResult;
        }

        #region caricamento LazyPagedData1N o LazyPagedData
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(String name)
        {
            // A new parameter set is built on every call, so a @TipoDocumento added for one
            // section never carries over into another load.
            DataParameters param = CreaParametriDocumenti();
            // Each document case adds its @TipoDocumento and passes the same param object as both
            // header and row parameters, so headers and rows are filtered by the same kind. For
            // example, DettaglioFattureEmesse reads ciclo attivo headers and rows with
            // FatturaEmessa, linked by IdDoc.
            switch (name)
            {
                case "DettaglioDDTEmessi":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.DDTEmessiAFatturare));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                case "DettaglioFattureEmesse":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.FatturaEmessa));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                case "DettaglioNoteCreditoEmesse":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.NotaDiCreditoEmessa));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                case "DettaglioRicevuteFiscali":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.RicevutaFiscale));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                case "DettaglioOfferteVendita":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.OffertaDiVendita));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                case "DettaglioOrdiniCliente":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.OrdineDaCliente));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloAttivo", param, "RigheDocumentiCruscottoControparteCicloAttivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                // Reminders use their own header and row sources and link by IdSollecito. No
                // @TipoDocumento is added, so only the base document parameters apply.
                case "DettaglioSolleciti":
                    return CreatePagedData1N<TestaSollecitiCruscottoCliente, RigaScadenzeSollecitiCruscottoCliente>(name, "TesteSolleciti", param, "RigheScadenzeSolleciti", param, new PropertyRelation("IdSollecito", "IdSollecito", DataType.Int));
                // Unpaid bills link headers to rows by IdDistinta and, like reminders, add no
                // document type.
                case "DettaglioEffettiInsoluti":
                    return CreatePagedData1N<TestaEffettiInsolutiCruscottoCliente, RigaScadenzeEffettiInsolutiPagamentiInCorsoCruscottoControparte>(name, "TesteEffettiInsoluti", param, "RigheScadenzeEffettiInsoluti", param, new PropertyRelation("IdDistinta", "IdDistinta", DataType.Int));
                // Received DDTs are the only section here that reads the ciclo passivo header and
                // row sources.
                case "DettaglioDDTRicevutiCliente":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.DDTRicevuto));
                    return CreatePagedData1N<TestaDocumentoCruscottoControparte, RigaDocumentoCruscottoControparte>(name, "TesteDocumentiCruscottoControparteCicloPassivo", param, "RigheDocumentiCruscottoControparteCicloPassivo", param, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                default:
                    // Names not listed here, including any sections registered by the base engine,
                    // are resolved by the base loader.
                    return base.OnLoadLazyPagedData1N(name);
            }
        }

        protected override AbstractPagedData OnLoadLazyPagedData(String name)
        {
            DataParameters param = CreaParametriDocumenti();
            // The SQL is chosen before the switch. Two names have dedicated builders called with
            // true, and every other name goes through ComponiSql, even one later handed to the
            // base loader, which does not receive this text.
            String sql = String.Empty;
            if (name == "DettaglioPrezziArticoli")
            {
                sql = ComponiSqlPrezziArticoli(true);
            }
            else if (name == "DettaglioArticoliClientiFornitori")
            {
                sql = ComponiSqlArticoliClientiFornitori(true);
            }
            else
            {
                sql = ComponiSql(name);
            }

            // Each Righe case pairs the SQL with the same @TipoDocumento as its 1N section. For
            // example, DettaglioOrdiniClienteRighe lists the rows of OrdineDaCliente documents as
            // TestaRigaDocumentoCruscottoControparte records.
            switch (name)
            {
                case "DettaglioDDTEmessiRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.DDTEmessiAFatturare));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioOfferteVenditaRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.OffertaDiVendita));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioOrdiniClienteRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.OrdineDaCliente));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioFattureEmesseRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.FatturaEmessa));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioRicevuteFiscaliRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.RicevutaFiscale));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioNoteCreditoEmesseRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.NotaDiCreditoEmessa));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioDDTRicevutiClienteRighe":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.DDTRicevuto));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                // Item prices are read with the issued-invoice document type.
                case "DettaglioPrezziArticoli":
                    param.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.FatturaEmessa));
                    return CreateTempTable<TestaRigaDocumentoCruscottoControparte>(name, sql, param);
                case "DettaglioArticoliClientiFornitori":
                    // This grid takes no document type, only the base document parameters.
                    return CreateTempTable<RigaProdottiClientiCruscottoCliente>(name, sql, param);
                // Any other name falls back to the base loader. Neither param nor sql is passed
                // on, so the base builds its own.
                default:
                    return base.OnLoadLazyPagedData(name);
            }
        }
        #endregion
    }
}
