/*
 * Loads one CBI reason code from COGCausaliCBI as a CausaleCBI. The row is matched on the
 * @CodCausaleCBI value held in the inherited Parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
	/// <summary>	
	/// Classe per causali CBI.
	/// </summary>
	public class CausaleCBIDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is ignored, so every name maps to CausaleCBI.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaleCBI);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The column list must match the CausaleCBI properties that are expected to be filled.
            string sqlToExecute = @"SELECT CodCausaleCBI, Descrizione, CodContoContropartita, CodCausale, Commento, ContropartitaAnagrafica, IdTipologiaPagamento, EscludiDaLettura, 
                                Effetto, TipoEffetto
                            FROM COGCausaliCBI
                            WHERE CodCausaleCBI = @CodCausaleCBI ";

            // No extra parameters are built here. Parameters must already contain @CodCausaleCBI
            // for the query to run.
            return DataDBFactory.DBCreate().ExecuteRead<CausaleCBI>(sqlToExecute, this.Parameters);
        }

	}
}
