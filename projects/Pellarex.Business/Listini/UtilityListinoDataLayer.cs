using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    /// <summary>
    /// Classe per la gestione del DataLayer per il productset ListiniProductSet
    /// </summary>
    public class UtilityListinoDataLayer : DataLayerBase
    {
        #region COSTRUTTORI
        /// <summary>
        /// Creates a new instance of the UtilityListinoDataLayer class
        /// </summary>
        /// <param name="itemName"></param>
        protected UtilityListinoDataLayer(string itemName): base(itemName)
		{
		}
		#endregion
        #region METODI PUBBLICI


        /// <summary>
        /// Metodo che determina il listino 
        /// </summary>
        /// <param name="prodotto">Codice Articolo/Servizio/Lavorazione</param>
        /// <param name="idListino">Identificativo del listino</param>
        /// <param name="tipoListino">Tipologia del listino</param>
        /// <param name="tipoAnagrafica">Tipologia dell'anagrafica per il listino</param>
        /// <param name="idAnagrafica">Identificativo dell'anagrafica per il listino</param>
        /// <param name="dataListino">data listino</param>
        /// <param name="unitaMisura">Unita di Misura</param>
        /// <param name="quantita">Quantità</param>
        /// <param name="valoreUnitarioIvato">ValoreUnitario Ivato</param>
        /// <param name="divisa">Divisa</param>
        /// <param name="idPromozione">ridPromozione</param>
        /// <param name="fattoreConversione">FattoreConversione</param>
        /// <returns></returns>
        public virtual DataRow DeterminaListino( string prodotto, int idListino, TipoListino tipoListino, TipoAnagrafica tipoAnagrafica, int idAnagrafica, DateTime dataListino, string unitaMisura, decimal quantita, bool valoreUnitarioIvato, string divisa, int idPromozione, decimal fattoreConversione)
        {
            // Runs STDDeterminaListino and returns only its first row, or null when the procedure
            // returns none, so callers must handle null. Any further rows are dropped.
            DataDB myDataDB = DataDBFactory.DBCreate();
            DataParameters myParameters = new DataParameters();
            DataTable resuldDataTable = new DataTable();
            myParameters.Add(new DataParameter("@Prodotto", DataType.String, prodotto));
            myParameters.Add(new DataParameter("@IdListino", DataType.Int, idListino));
            // The enums are passed as their Int values, so their numbers must stay as the
            // procedure reads them. Renumbering TipoListino or TipoAnagrafica changes what is sent
            // here.
            myParameters.Add(new DataParameter("@TipoListino", DataType.Int, tipoListino));
            myParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, tipoAnagrafica));
            myParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            // SmallDateTime keeps whole minutes only, so seconds in dataListino are rounded. A
            // date outside its range fails conversion instead of reaching the procedure.
            myParameters.Add(new DataParameter("@DataRiferimento", DataType.Date, dataListino));
            myParameters.Add(new DataParameter("@UnitaMisura", DataType.String, unitaMisura));
            // Quantity and conversion factor go as Decimal. The procedure receives them as given,
            // with no check here for zero or negative values.
            myParameters.Add(new DataParameter("@Qta", DataType.Decimal, quantita));
            myParameters.Add(new DataParameter("@Ivato", DataType.Boolean, valoreUnitarioIvato));
            myParameters.Add(new DataParameter("@Divisa", DataType.String, divisa));
            myParameters.Add(new DataParameter("@IdPromozione", DataType.Int, idPromozione));
            myParameters.Add(new DataParameter("@MinorPrezzo", DataType.Boolean, false));// nonostante sia un parametro, in questo caso si passa sempre false, perchè questo metodo è chiamato per ogni articolo
            myParameters.Add(new DataParameter("@FattoreConversione", DataType.Decimal, fattoreConversione));
            myParameters.Add(new DataParameter("@CloudUser", DataType.String, ""));

            myDataDB.ExecuteStoredProc(resuldDataTable, "STDDeterminaListino", myParameters);
            if (resuldDataTable.Rows.Count != 0)
                return resuldDataTable.Rows[0];
            return null;
        }


        /// <summary>
        /// Metodo che determina il listino 
        /// </summary>
        /// <param name="prodotto">Codice Articolo/Servizio/Lavorazione</param>
        /// <param name="idListino">Identificativo del listino</param>
        /// <param name="tipoListino">Tipologia del listino</param>
        /// <param name="tipoAnagrafica">Tipologia dell'anagrafica per il listino</param>
        /// <param name="idAnagrafica">Identificativo dell'anagrafica per il listino</param>
        /// <param name="dataListino">data listino</param>
        /// <param name="unitaMisura">Unita di Misura</param>
        /// <param name="quantita">Quantità</param>
        /// <param name="valoreUnitarioIvato">ValoreUnitario Ivato</param>
        /// <param name="divisa">Divisa</param>
        /// <param name="idPromozione">ridPromozione</param>
        /// <param name="fattoreConversione">FattoreConversione</param>
        /// <returns></returns>
        public DataRow FornitoreMinorPrezzo(string prodotto, int idListino, TipoListino tipoListino, TipoAnagrafica tipoAnagrafica, int idAnagrafica, DateTime dataListino, string unitaMisura, decimal quantita, bool valoreUnitarioIvato, string divisa, int idPromozione, decimal fattoreConversione)
        {
            // Same procedure and parameters as DeterminaListino except @MinorPrezzo, which is true
            // here. Only the first row is returned, or null when there is none. The two methods
            // must keep their parameter lists in step, since the procedure serves both.
            DataDB myDataDB = DataDBFactory.DBCreate();
            DataParameters myParameters = new DataParameters();
            DataTable resuldDataTable = new DataTable();
            myParameters.Add(new DataParameter("@Prodotto", DataType.String, prodotto));
            myParameters.Add(new DataParameter("@IdListino", DataType.Int, idListino));
            myParameters.Add(new DataParameter("@TipoListino", DataType.Int, tipoListino));
            myParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, tipoAnagrafica));
            myParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            myParameters.Add(new DataParameter("@DataRiferimento", DataType.Date, dataListino));
            myParameters.Add(new DataParameter("@UnitaMisura", DataType.String, unitaMisura));
            myParameters.Add(new DataParameter("@Qta", DataType.Decimal, quantita));
            myParameters.Add(new DataParameter("@Ivato", DataType.Boolean, valoreUnitarioIvato));
            myParameters.Add(new DataParameter("@Divisa", DataType.String, divisa));
            myParameters.Add(new DataParameter("@IdPromozione", DataType.Int, idPromozione));
            myParameters.Add(new DataParameter("@MinorPrezzo", DataType.Boolean, true));
            myParameters.Add(new DataParameter("@FattoreConversione", DataType.Decimal, fattoreConversione));
            myParameters.Add(new DataParameter("@CloudUser", DataType.String, ""));

            myDataDB.ExecuteStoredProc(resuldDataTable, "STDDeterminaListino", myParameters);
            if (resuldDataTable.Rows.Count != 0)
                return resuldDataTable.Rows[0];
            return null;
        }
        #endregion
    }
}
