/*
 * Reads the transport-cost settings of one carrier registry entry, as an
 * AnagraficaVettoreCostiTrasporto, looked up by IdAnagrafica.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per anagrafiche vettori generiche.
    /// </summary>
    public class AnagraficaVettoreCostiTrasportoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaVettoreCostiTrasporto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sqlToExecute = new StringBuilder();
            sqlToExecute.Append("SELECT * FROM STDAnagraficaVettoriCostiTrasporto ");
            sqlToExecute.Append("WHERE IdAnagrafica = @IdAnagrafica ");

            // The caller's Parameters are passed as they stand, so they must hold @IdAnagrafica.
            // All columns of the table are read.
            return (AnagraficaVettoreCostiTrasporto)DataDBFactory.DBCreate().ExecuteRead<AnagraficaVettoreCostiTrasporto>(sqlToExecute.ToString(), Parameters); 
        }

    }
}
