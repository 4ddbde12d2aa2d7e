using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;
using System;
using System.Data;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio per la gestione delle dashboard
    /// </summary>
    public class DashboardService
    {
        /// <summary>
        /// Recupera i valori accessibili per la configurazione
        /// </summary>
        /// <returns></returns>
        public List<AreaInfo> GetArea()
        {
            return ConfigEngine.GetDashboardArea();
        }

        /// <summary>
        /// Recupera la configurazione delle dashboard, in base all'area, al tenant e all'utente
        /// </summary>
        /// <returns></returns>
        public List<DashboardConfig> GetDashboardConfig(string codArea)
        {
            // Only the area is passed. Tenant and user are not parameters of this call.
            return ConfigEngine.GetDashboardConfig(codArea);
        }

        /// <summary>
        /// Recupera la configurazione delle dashboard, in base all'area, al tenant e all'utente
        /// </summary>
        /// <returns></returns>
        public List<DashboardConfig> GetUserDashboardConfig()
        {
            // Takes no parameters, so any filtering happens inside ConfigEngine.
            return ConfigEngine.GetUserDashboardConfig();
        }

        /// <summary>
        /// Recupera i dati di dettaglio delle parti di dashboard
        /// </summary>
        public TempTable GetDashboardDetail(string partName, DataTable item)
        {
            // The detail, data and filter calls each create a new DashboardEngine. Configuration
            // calls go to ConfigEngine directly.
            var engine = new DashboardEngine();
            return engine.GetDashboardDetail(partName, item);
        }

        /// <summary>
        /// Salva la configurazione della dashboard utente
        /// </summary>
        /// <returns></returns>
        public ResultEntity SaveUserDashboardConfig(DashboardConfig config)
        {
            return ConfigEngine.SaveUserDashboardConfig(config);
        }

        /// <summary>
        /// Recupera la lista delle parti disponibili
        /// </summary>
        /// <returns></returns>
        public List<DashboardPartConfig> GetAllDashboardParts()
        {
            return ConfigEngine.GetAllDashboardParts();
        }

        /// <summary>
        /// Cancella la dashboard passata in parametro
        /// </summary>
        public bool DeleteUserDashboard(int idDashboard)
        {
            // Returns the engine's bool unchanged.
            return ConfigEngine.DeleteUserDashboard(idDashboard);
        }

        /// <summary>
        /// Esegue la modifica del nome della dashboard
        /// </summary>
        public ResultEntity RenameDashboard(DashboardConfig config)
        {
            return ConfigEngine.RenameDashboard(config);
        }

        /// <summary>
        /// Restituisce i dati
        /// </summary>
        public Tuple<DataTable, object> GetDashboardData(string partName, DataParameters parameters)
        {
            var engine = new DashboardEngine();
            // The tuple pairs the data table with an untyped second value that is passed on as is.
            return engine.GetDashboardData(partName, parameters);
        }

        /// <summary>
        /// Recupera la configurazione della finestra da mostrare
        /// </summary>
        public Tuple<TempTable, string> SelectPartFilter(string partName)
        {
            var engine = new DashboardEngine();
            // Returns the filter window's table together with a string, both unchanged from the
            // engine.
            return engine.SelectPartFilter(partName);
        }
    }
}
