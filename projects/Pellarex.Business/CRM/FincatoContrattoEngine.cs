/*
 * Prints contracts in a range of contract numbers as a report and prepares the e-mail that goes
 * with them. GetFormulas adds the general sale conditions from the company parameters and the logo
 * path to the base formulas. GetLocations registers a report table whose filling is deferred to
 * CreaTemporaneo, which calls the CRMStampaDocumenti stored procedure with the range bounds.
 * GetFillMailProvider builds a PelderoMailProvider and fills in the {NumeroDocumento} and
 * {DataDocumento} substitutions from the contract named by the entity's IdDoc.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Analitica;



namespace Pellarex.CRM
{
    public class FincatoContrattoEngine : InvioMailBaseReportEngine
    {
        protected FincatoContrattoEngine(string itemName) : base(itemName)
        {

        }

        protected FincatoContrattoEntity Entity => mEntity as FincatoContrattoEntity;

        protected override DataParameters GetFormulas()
        {
            var parameters = base.GetFormulas();

            //recupero la configurazione parametri azienda
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
                        
            //aggiungo condizioni generali di vendita                                    
            parameters.Add(new DataParameter("CondizioniGenerali", DataType.String, parametriAzienda.CondizioniGenerali));

            //aggiungo il percorso del logo
            var logoPath = ServerSettings.LogoPath;
            // Path.Combine with one argument returns that path unchanged.
            parameters.Add(new DataParameter("PercorsoLogo", DataType.String, Path.Combine(logoPath)));

            return parameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> result = base.GetLocations(parameters);
            // The lambda captures the same parameters collection, so values CreaTemporaneo adds to
            // it are present when the stored procedure runs.
            result.Add(new Location() { ReportTable = "_RPTTMPIdDocFatture", FillReportTable = () => CreaTemporaneo(parameters) });

            return result;
        }

        protected override IFillMailProvider GetFillMailProvider()
        {
            PelderoMailProvider provider = new PelderoMailProvider();
            //fill common values
            FillInternalMailProvider(provider);            
            
            return provider;
        }

        /// <summary>
        /// Virtual so derived engines can add further substitutions after the common ones.
        /// </summary>
        protected virtual void FillInternalMailProvider(PelderoMailProvider mailProvider)
        {            
            //fill common values
            InitInvioMailProvider(mailProvider);

            //parametri aggiuntivi
            mailProvider.AlbeTor = AlbeTor;

            //cerco il doc di riferimento
            mailProvider.InfoDocumento = AlbeTorCommon.GetDocumentoGenerico(AlbeTor, TipologiaDocumento.Contratto, ((FincatoContrattoEntity)mEntity).IdDoc);
            
            //sostituzioni base
            mailProvider.SubstituteList.Add("{NumeroDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.NumeroDocumento);            
            // Both placeholders become empty strings when no contract is found for IdDoc; the date
            // uses a fixed dd/MM/yyyy format regardless of culture.
            mailProvider.SubstituteList.Add("{DataDocumento}", mailProvider.InfoDocumento == null ? string.Empty : mailProvider.InfoDocumento.DataDocumento.ToString("dd/MM/yyyy"));
        }
                
        /// <summary>
        /// Fills the report's temporary data for the requested contract-number range by running
        /// CRMStampaDocumenti.
        /// </summary>
        private void CreaTemporaneo(DataParameters parameters)
        {
            //ordino gli id dei documenti            
            var dl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");                      

            //lettura dei documenti
            var sorting = dl.CodBetween(Entity.DaNumeroContratto, Entity.ANumeroContratto, EntityHelper.GetStringLenFromAttribute(Entity, "DaNumeroContratto"), true, "CRMContratti", "NumeroContratto");

            //passo i documenti
            string query = string.Empty;
            // Elements 0 and 1 of the returned list become the lower and upper bounds. When the
            // list is empty, neither bound is added and the procedure runs with the other
            // parameters only.
            if (sorting.Count > 0)
            {
                parameters.Add(new DataParameter("@DaNumeroContratto", DataType.String, sorting[0]));
                parameters.Add(new DataParameter("@ANumeroContratto", DataType.String, sorting[1]));                
            }

            query = "CRMStampaDocumenti";
            DataDB db = DataDBFactory.DBCreate();
            // Runs on its own DataDB instance, separate from the report engine's connection.
            db.ExecuteStoredProc(query, parameters);
        }
    }
}
