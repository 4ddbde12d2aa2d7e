/*
 * Drives a job-order dashboard whose grids are loaded lazily by name. Read and ReadFromTemplate
 * copy company analytic parameters into the shared entity and then build its item-visibility map,
 * which depends on VisualizzaProvvisorie being set first. Action rebuilds mResult and, for
 * "Refresh", Action_Refresh adds one LazyPagedData1N per grid whose module licence is enabled.
 * When a grid is later fetched by name, ImpostaTipoMovimentazione writes that grid's movement type
 * onto the entity, the entity's parameters are built, and a heads procedure and a rows procedure
 * are paired on a shared key. Because the movement type lives on the one shared entity, each load
 * must set it before reading the parameters.
 */
using System;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Analitica
{
    /// <summary>
    /// Job-order dashboard engine. Each grid is loaded lazily by name. The names announced in
    /// Action_Refresh must match the cases in OnLoadLazyPagedData1N and ImpostaTipoMovimentazione
    /// exactly. Otherwise the grid falls through to the base loader with the EXTRACONTABILE
    /// movement type.
    /// </summary>
    public class CruscottoOperativoCommessaEngine : DataViewEngineBase
    {
        /// <summary>
        /// Kept as a field because Action_Refresh, which subclasses may override, appends to it. It
        /// is reassigned on every Action call.
        /// </summary>
        protected ResultEntity mResult;
        
        /// <summary>
        /// Protected, so only derived classes can call it directly; itemName is passed unchanged to
        /// the base engine.
        /// </summary>
        protected CruscottoOperativoCommessaEngine(string itemName) : base(itemName)
        {
        }
        
        /// <summary>
        /// Typed view of mEntity. The as cast yields null when mEntity holds another entity type,
        /// and every Entity member access in this class would then throw NullReferenceException.
        /// </summary>
        protected CruscottoOperativoCommessaEntity Entity
        {
            get
            {
                return mEntity as CruscottoOperativoCommessaEntity;
            }
        }
        
        /// <summary>
        /// Defaults for a fresh dashboard: every apportionment type, and open, closed and partial
        /// job orders all included. ReadFromTemplate does not set these, so a template keeps its
        /// own values.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // Runs first, so every assignment below overwrites whatever base.Read loaded into the
            // entity.
            base.Read(param);

            // No IsValid check is made here, so the flags below take the parameters' values in
            // whatever state they are returned.
            ParametriAziendaAnalitica ParAz = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);

            // Company parameters always overwrite whatever base.Read put in these flags.
            Entity.GestioneLineaProdotto = ParAz.GestisciLineaProdotto;
            // The entity's LineaBusiness flag is fed from the GestisciUnitaBusiness parameter; the
            // names differ but the mapping is one to one.
            Entity.GestioneLineaBusiness = ParAz.GestisciUnitaBusiness;
            
            Entity.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;

            // Must be set before LeggiVisibilitaVoci, which adds the provisional-document
            // visibility keys only when this flag is true.
            Entity.VisualizzaProvvisorie = ParAz.VisualizzaProvvisorieCruscottoOpCommessa;

            Entity.Aperti = true;
            Entity.Chiusi = true;
            Entity.Parziali = true;

            // Runs last, once VisualizzaProvvisorie is known. It adds keys rather than setting
            // them, so it must run only once against a given map.
            this.LeggiVisibilitaVoci();

            return mEntity;
        }

        /// <summary>
        /// Company settings are re-applied after the template load, so the template's copies of
        /// these flags are overwritten by the current company parameters. Filter defaults such as
        /// the open, closed and partial states are not reset here and keep the template's values.
        /// </summary>
        protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
        {
            // Loads the saved template into mEntity; the lines after this overwrite only the
            // company-driven flags and the visibility map.
            base.ReadFromTemplate(templateName);

            ParametriAziendaAnalitica ParAz = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);

            Entity.GestioneLineaProdotto = ParAz.GestisciLineaProdotto;
            Entity.GestioneLineaBusiness = ParAz.GestisciUnitaBusiness;

            // Set before LeggiVisibilitaVoci for the same reason as in Read.
            Entity.VisualizzaProvvisorie = ParAz.VisualizzaProvvisorieCruscottoOpCommessa;
            
            // Builds the visibility map from the template-loaded entity. VisualizzaProvvisorie was
            // just reset from the company parameters, so the provisional keys follow the current
            // company setting, not the template's.
            this.LeggiVisibilitaVoci();
            
            return mEntity;
        }

        /// <summary>
        /// Action_Refresh relies on mResult being assigned here; calling it on its own before any
        /// Action call would find mResult still null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // The base action may return null. A fresh result keeps Action_Refresh from failing on
            // mResult.Data.
            mResult = base.Action(actionName);
            if (null == mResult) mResult = new ResultEntity();

            // Only "Refresh" adds grids. Other actions return whatever the base produced.
            if (actionName == "Refresh")
            {
                // Grids are appended after whatever base.Action already put in Data, so any base
                // results come first in the list.
                this.Action_Refresh();
            }

            return mResult;
        }
        
        /// <summary>
        /// The entity is shared by every grid, so TipoMovimentazione is reset from the grid name on
        /// each load. It holds only the value for the last grid loaded.
        /// </summary>
        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            // Sets the movement type first. A plain paged grid whose name has no case in
            // ImpostaTipoMovimentazione gets EXTRACONTABILE.
            ImpostaTipoMovimentazione(name);
            
            // Called after the movement type is set, so parameters built from the entity reflect
            // the grid being loaded.
            Entity.GetDataParameters("Refresh");

            // The base loader performs the actual fetch; this override only prepares the shared
            // entity.
            return base.OnLoadLazyPagedData(name);
         }

        /// <summary>
        /// Each case pairs a heads procedure with a rows procedure. Both run with the same
        /// parameters and are joined on the key named in PropertyRelation. TipoMovimentazione is
        /// set before the parameters are read from the entity.
        /// </summary>
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(string name)
        {
            // Set only in branches that have a Filtro variant; branches without one pass their
            // rows procedure as a literal and leave this empty.
            string storedProcedure = string.Empty;

            // Must come before GetDataParameters: the same name selects TipoMovimentazione here
            // and the procedures in the switch below.
            ImpostaTipoMovimentazione(name);

            DataParameters Parameters = Entity.GetDataParameters("Refresh");

            // Names are compared exactly and case-sensitively, so each must be spelled as it is in
            // Action_Refresh and ImpostaTipoMovimentazione.
            switch (name)
            {
                // Both accounting grids run the same procedures. Loading DettaglioPNProvvisorie
                // passes PrimaNotaProvvisoria in the parameters, while DettaglioPNDefinitive
                // passes PrimaNotaDefinitiva.
                case "DettaglioPNDefinitive":
                case "DettaglioPNProvvisorie":
                    
                    // SoloRigheCommessa switches only the rows procedure to its Filtro variant.
                    // The heads procedure is the same either way.
                    if(Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RigheContabilitaCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheContabilitaCruscottoOperativoCommessa";
                    }

                    // Accounting heads and rows are joined on IdPrimaNota, typed Int on both
                    // sides.
                    return CreatePagedData1N<TestaContabilitaCruscottoOperativoCommessa, RigaContabilitaCruscottoOperativoCommessa>(
                        name,
                        "TesteContabilitaCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));

                // These sales-side documents, including DDTs issued to a supplier, share the ATT
                // documents procedures. Only TipoMovimentazione tells the cases apart.
                case "DettaglioOrdiniCliente":
                // For example, DettaglioDDTEmessi sets VENDITE_DOCUMENTI_FISCALE and
                // DettaglioDDTEmessiFornitore sets VENDITE_DOCUMENTI_FISCALE_FORNITORE before the
                // same heads and rows procedures run.
                case "DettaglioDDTEmessi":
                case "DettaglioDDTEmessiFornitore":
                case "DettaglioRicevuteFiscali":
                case "DettaglioRicevuteFiscaliProvvisorie":

                    // With SoloRigheCommessa true the rows procedure is the name ending in Filtro;
                    // with false it is the unfiltered name.
                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RigheATTDocumentiCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheATTDocumentiCruscottoOperativoCommessa";
                    }

                    // Every document grid uses the generic TestaDocumento and RigaDocumento types
                    // and joins heads to rows on IdDoc.
                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TesteATTDocumentiCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Provisional sales invoices and credit notes have their own procedure pair,
                // separate from the final ones handled further down.
                case "DettaglioFattureEmesseProvvisorie":
                case "DettaglioNoteCreditoEmesseProvvisorie":

                    if (Entity.SoloRigheCommessa)
                    {
                        // The Filtro name here abbreviates Operativo to Ope, so the filtered and
                        // unfiltered names differ by more than the suffix.
                        storedProcedure = "RigheATTFattureNCProvvCruscottoOpeCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheATTFattureNCProvvCruscottoOperativoCommessa";
                    }


                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                       name,
                       "TesteATTFattureNCProvvCruscottoOperativoCommessa", Parameters,
                       storedProcedure, Parameters,
                       new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Final sales invoices and credit notes. Which of the two is read is carried only
                // by TipoMovimentazione, FatturaEmessa or NotaDiCreditoEmessa.
                case "DettaglioFattureEmesse":
                case "DettaglioNoteCreditoEmesse":

                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RigheATTFattureNCCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheATTFattureNCCruscottoOperativoCommessa";
                    }

                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TesteATTFattureNCCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Final received invoices and credit notes; the provisional ones go to their own
                // procedure pair in a later branch.
                case "DettaglioFattureRicevute":
                case "DettaglioNoteCreditoRicevute":

                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RighePASFattureNCCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RighePASFattureNCCruscottoOperativoCommessa";
                    }

                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TestePASFattureNCCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // DDTs received from a customer go through the purchase-side PAS documents
                // procedures, like supplier orders and received DDTs.
                case "DettaglioDDTRicevutiCliente":
                case "DettaglioOrdiniFornitore":
                case "DettaglioDDTRicevuti":

                    // Same Filtro switch as the other document branches, here over the PAS
                    // documents rows procedures.
                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RighePASDocumentiCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RighePASDocumentiCruscottoOperativoCommessa";
                    }

                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TestePASDocumentiCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Provisional received invoices and credit notes. Their Filtro name uses the same
                // shortened Ope form as the provisional sales branch.
                case "DettaglioFattureRicevuteProvvisorie":
                case "DettaglioNoteCreditoRicevuteProvvisorie":

                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RighePASFattureNCProvvCruscottoOpeCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RighePASFattureNCProvvCruscottoOperativoCommessa";
                    }

                   
                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TestePASFattureNCProvvCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Work orders use the TRZ procedures; this grid is announced only when the
                // Produzione licence is enabled.
                case "DettaglioOrdiniLavorazione":

                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RigheTRZDocumentiCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheTRZDocumentiCruscottoOperativoCommessa";
                    }


                    return CreatePagedData1N<TestaDocumentoCruscottoOperativoCommessa, RigaDocumentoCruscottoOperativoCommessa>(
                        name,
                        "TesteTRZDocumentiCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

                // Warehouse movements have their own head and row types and join on IdMovMag
                // instead of IdDoc.
                case "DettaglioMovimentiMagazzinoMagazzino":
            
                    if (Entity.SoloRigheCommessa)
                    {
                        storedProcedure = "RigheMagazzinoCruscottoOperativoCommessaFiltro";
                    }
                    else
                    {
                        storedProcedure = "RigheMagazzinoCruscottoOperativoCommessa";
                    }

                    return CreatePagedData1N<TestaMagazzinoCruscottoOperativoCommessa, RigaMagazzinoCruscottoOperativoCommessa>(
                        name,
                        "TesteMagazzinoCruscottoOperativoCommessa", Parameters,
                        storedProcedure, Parameters,
                        new PropertyRelation("IdMovMag", "IdMovMag", DataType.Int));

                // Production orders, quotes, extra-accounting entries and timesheets have no
                // filtered rows procedure. SoloRigheCommessa has no effect on these grids.
                case "DettaglioOrdiniProduzione":

                    // This heads procedure is also used by the phase-progress branch below, with
                    // different rows.
                    return CreatePagedData1N<TestaProduzioneCruscottoOperativoCommessa, RigaProduzioneCruscottoOperativoCommessa>(
                        name,
                        "TesteProduzioneCruscottoOperativoCommessa", Parameters,
                        "RigheProduzioneCruscottoOperativoCommessa", Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                
                // Quotes are joined on IdPreventivo.
                case "DettaglioPreventiviCommessa":
                    
                    return CreatePagedData1N<TestaPreventivoCruscottoOperativoCommessa, RigaPreventivoCruscottoOperativoCommessa>(
                        name,
                        "TestePreventivoCruscottoOperativoCommessa", Parameters,
                        "RighePreventivoCruscottoOperativoCommessa", Parameters,
                        new PropertyRelation("IdPreventivo", "IdPreventivo", DataType.Int));

                // Joined on IdMovCommessa. Action_Refresh announces this grid on every refresh,
                // whatever licences are enabled.
                case "DettaglioExtracontabili":
                    
                    return CreatePagedData1N<TestaExtracontabileCruscottoOperativoCommessa, RigaExtracontabileCruscottoOperativoCommessa>(
                        name,
                        "TesteExtracontabiliCruscottoOperativoCommessa", Parameters,
                        "RigheExtracontabiliCruscottoOperativoCommessa", Parameters,
                        new PropertyRelation("IdMovCommessa", "IdMovCommessa", DataType.Int));
                // Timesheet heads and rows are joined on IdTimeSheet.
                case "DettaglioTimeSheet":
                    
                    return CreatePagedData1N<TestaTimeSheetCruscottoOperativoCommessa, RigaTimeSheetCruscottoOperativoCommessa>(
                      name,
                      "TesteTimeSheetCruscottoOperativoCommessa", Parameters,
                      "RigheTimeSheetCruscottoOperativoCommessa", Parameters,
                      new PropertyRelation("IdTimeSheet", "IdTimeSheet", DataType.Int));
                
                    
                // Phase progress reuses the production-order heads procedure with phase rows
                // instead of order rows, still joined on IdDoc.
                case "TesteAvanzamentoFasiCruscottoOperativoCommessa":
                    // This grid name does not start with Dettaglio, so it must be spelled
                    // identically in Action_Refresh and ImpostaTipoMovimentazione, where it gets
                    // AvanzamentoFeedBack.
                    return CreatePagedData1N<TestaProduzioneCruscottoOperativoCommessa, RigaAvanzamentoFasi>(
                        name,
                        "TesteProduzioneCruscottoOperativoCommessa", Parameters,
                        "RigheFasiProduzioneCruscottoOperativoCommessa", Parameters,
                        new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
                    
                // Unknown names go to the base loader. ImpostaTipoMovimentazione has already set
                // them to EXTRACONTABILE.
                default:
                    
                    return base.OnLoadLazyPagedData1N(name);
            }
        }
        
        /// <summary>
        /// Announces the lazy grids for a refresh, one group per licensed module. Nothing is loaded
        /// here; each grid is fetched later by name.
        /// </summary>
        protected virtual void Action_Refresh()
        {
            // Each block checks one module licence. A grid not added here is never requested, so
            // its loader branch is never reached for that installation.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioPNDefinitive"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioPNProvvisorie"));

            }

            // This check and the next test the same Vendite licence; together they add nine sales
            // grids.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite)) 
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniCliente"));
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTEmessi"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTEmessiFornitore"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureEmesse"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureEmesseProvvisorie"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoEmesse"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoEmesseProvvisorie"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioRicevuteFiscali"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioRicevuteFiscaliProvvisorie"));
            }


            // This check and the next test the same Acquisti licence; together they add seven
            // purchase grids.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniFornitore"));
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTRicevuti"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioDDTRicevutiCliente"));

                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureRicevute"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioFattureRicevuteProvvisorie"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoRicevute"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioNoteCreditoRicevuteProvvisorie"));
            }

            // The Produzione licence also decides the phase-progress and production-order grids
            // below, so with it off none of these three grids appear.
            if(LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniLavorazione"));
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioMovimentiMagazzinoMagazzino"));                
            }

            // The scheduler licence, not Produzione, governs both phase progress and production
            // orders. Produzione governs only work orders.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                mResult.Data.Add(new LazyPagedData1N("TesteAvanzamentoFasiCruscottoOperativoCommessa"));
                mResult.Data.Add(new LazyPagedData1N("DettaglioOrdiniProduzione"));
            }

            // Quotes per job order are announced only with the CostiPrevisionali licence.
            if (LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioPreventiviCommessa"));
            }

            // No licence check, so extra-accounting entries are always announced.
            mResult.Data.Add(new LazyPagedData1N("DettaglioExtracontabili"));

            // Last grid. The order of these additions is the order of entries in mResult.Data;
            // with every licence on there are 25 grids, one for each named case in the loaders.
            if (LicenseHelper.IsEnabled(ModuliGestionali.TimeSheet))
            {
                mResult.Data.Add(new LazyPagedData1N("DettaglioTimeSheet"));
            }
        }

        /// <summary>
        /// Fills the item-visibility map for the view. Each key is added, not set, so the map must
        /// not already hold any of these keys when this runs.
        /// </summary>
        protected virtual void LeggiVisibilitaVoci()
        {
            // One data layer instance answers every IsItemVisible call below.
            UtilityGestionaleDataLayer UtilityGestDL = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // Keys are fixed item names, not grid names: consumers look up, for example,
            // DdtEmessi, not DettaglioDDTEmessi.
            Entity.DictItemVisibility.Add("OrdiniCliente", UtilityGestDL.IsItemVisible("OrdiniCliente"));
            Entity.DictItemVisibility.Add("DdtEmessi", UtilityGestDL.IsItemVisible("DdtEmessi"));
            Entity.DictItemVisibility.Add("FattureEmesse", UtilityGestDL.IsItemVisible("FattureEmesse"));
            Entity.DictItemVisibility.Add("NoteAccreditoEmesse", UtilityGestDL.IsItemVisible("NoteAccreditoEmesse"));
            Entity.DictItemVisibility.Add("RicevuteFiscali", UtilityGestDL.IsItemVisible("RicevuteFiscali"));
            Entity.DictItemVisibility.Add("DdtEmessiAFornitore", UtilityGestDL.IsItemVisible("DdtEmessiAFornitore"));
            
            Entity.DictItemVisibility.Add("OrdiniFornitore", UtilityGestDL.IsItemVisible("OrdiniFornitore"));
            Entity.DictItemVisibility.Add("DdtRicevuti", UtilityGestDL.IsItemVisible("DdtRicevuti"));
            Entity.DictItemVisibility.Add("FattureRicevute", UtilityGestDL.IsItemVisible("FattureRicevute"));
            Entity.DictItemVisibility.Add("NoteAccreditoRicevute", UtilityGestDL.IsItemVisible("NoteAccreditoRicevute"));

            Entity.DictItemVisibility.Add("DdtRicevutiDaCliente", UtilityGestDL.IsItemVisible("DdtRicevutiDaCliente"));

            Entity.DictItemVisibility.Add("OrdineLavorazione", UtilityGestDL.IsItemVisible("OrdineLavorazione"));
            Entity.DictItemVisibility.Add("MovimentiMagazzino", UtilityGestDL.IsItemVisible("MovimentiMagazzino"));

            Entity.DictItemVisibility.Add("OrdineProduzione", UtilityGestDL.IsItemVisible("OrdineProduzione"));
            Entity.DictItemVisibility.Add("AvanzamentoFasi", UtilityGestDL.IsItemVisible("AvanzamentoFasi"));
            Entity.DictItemVisibility.Add("PreventiviPerCommessa", UtilityGestDL.IsItemVisible("PreventiviPerCommessa"));
            Entity.DictItemVisibility.Add("TimeSheet", UtilityGestDL.IsItemVisible("TimeSheet"));
            // No licence is checked in this method, so these keys are present even for modules
            // whose grids Action_Refresh leaves out.
            Entity.DictItemVisibility.Add("MovCommesse", UtilityGestDL.IsItemVisible("MovCommesse"));

            // These two keys complete the 20 that are always added; with VisualizzaProvvisorie
            // true the map ends with 26 keys.
            Entity.DictItemVisibility.Add("PrimeNoteDocumenti", UtilityGestDL.IsItemVisible("PrimeNoteDocumenti"));
            Entity.DictItemVisibility.Add("PrimeNoteContabili", UtilityGestDL.IsItemVisible("PrimeNoteContabili"));

            // Provisional-document keys exist only when VisualizzaProvvisorie is true, so readers
            // of the map must handle their absence.
            if (Entity.VisualizzaProvvisorie)
            {
                Entity.DictItemVisibility.Add("FattureEmesseProvvisorie", UtilityGestDL.IsItemVisible("FattureEmesseProvvisorie"));
                Entity.DictItemVisibility.Add("NoteAccreditoEmesseProvvisorie", UtilityGestDL.IsItemVisible("NoteAccreditoEmesseProvvisorie"));
                Entity.DictItemVisibility.Add("FattureRicevuteProvvisorie", UtilityGestDL.IsItemVisible("FattureRicevuteProvvisorie"));
                // This key is spelled NoteAccreditoRicevuteProvvisor, shorter than its siblings;
                // readers must use exactly this string.
                Entity.DictItemVisibility.Add("NoteAccreditoRicevuteProvvisor", UtilityGestDL.IsItemVisible("NoteAccreditoRicevuteProvvisor"));
                Entity.DictItemVisibility.Add("PrimeNoteContabiliProvv", UtilityGestDL.IsItemVisible("PrimeNoteContabiliProvv"));
                Entity.DictItemVisibility.Add("PrimeNoteDocumentiProvv", UtilityGestDL.IsItemVisible("PrimeNoteDocumentiProvv"));
            }
        }

        /// <summary>
        /// Maps the grid name to the movement type on the shared entity. Any name not listed,
        /// including grids handled by the base class, gets EXTRACONTABILE.
        /// </summary>
        void ImpostaTipoMovimentazione(string name)
        {
            // The 25 named cases are the same names handled by OnLoadLazyPagedData1N and announced
            // by Action_Refresh.
            switch (name)
            {
                case "DettaglioPNDefinitive":
                    // The two accounting grids differ only in this value, definitive versus
                    // provisional.
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.PrimaNotaDefinitiva;
                    break;
                case "DettaglioPNProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.PrimaNotaProvvisoria;
                    break;
                case "DettaglioDDTEmessi":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.VENDITE_DOCUMENTI_FISCALE;
                    break;
                case "DettaglioDDTEmessiFornitore":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.VENDITE_DOCUMENTI_FISCALE_FORNITORE;
                    break;
                case "DettaglioFattureEmesse":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.FatturaEmessa;
                    break;
                case "DettaglioFattureEmesseProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.FatturaEmessaProvvisoria;
                    break;
                case "DettaglioNoteCreditoEmesse":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.NotaDiCreditoEmessa;
                    break;
                case "DettaglioNoteCreditoEmesseProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.NotaDiCreditoEmessaProvvisoria;
                    break;
                case "DettaglioRicevuteFiscali":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.RicevutaFiscale;
                    break;
                case "DettaglioRicevuteFiscaliProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.RicevutaFiscaleProvvisoria;
                    break;
                case "DettaglioOrdiniCliente":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.OrdineDaCliente;
                    break;
                case "DettaglioDDTRicevuti":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.ACQUISTI_DOCUMENTI_FISCALE;
                    break;
                // DDTs received from a customer get their own type even though they share the PAS
                // procedures with supplier DDTs.
                case "DettaglioDDTRicevutiCliente":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.ACQUISTI_DOCUMENTI_FISCALE_CLIENTE;
                    break;
                case "DettaglioFattureRicevute":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.FatturaRicevuta;
                    break;
                case "DettaglioFattureRicevuteProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.FatturaRicevutaProvvisoria;
                    break;
                case "DettaglioNoteCreditoRicevute":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.NotaDiCreditoRicevuta;
                    break;
                case "DettaglioNoteCreditoRicevuteProvvisorie":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.NotaDiCreditoRicevutaProvvisoria;
                    break;
                case "DettaglioOrdiniFornitore":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.OrdineAFornitore;
                    break;
                case "DettaglioOrdiniLavorazione":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.OrdineLavorazione;
                    break;
                case "DettaglioMovimentiMagazzinoMagazzino":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.MovimentoDiMagazzino;
                    break;
                case "DettaglioOrdiniProduzione":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.OrdineProduzione;
                    break;
                case "TesteAvanzamentoFasiCruscottoOperativoCommessa":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.AvanzamentoFeedBack;
                    break;
                case "DettaglioPreventiviCommessa":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.Preventivo;
                    break;
                // Gives the same value as the default; the extra-accounting grid would get
                // EXTRACONTABILE even without this case.
                case "DettaglioExtracontabili":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.EXTRACONTABILE;
                    break;
                case "DettaglioTimeSheet":
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.TimeSheet;
                    break;
                // A null name also lands here, since it matches no string case.
                default:
                    Entity.TipoMovimentazione = TipoMovimentazioneCruscottoCommessa.EXTRACONTABILE; // default assoluto
                    break;
            }
        }
    }
}
