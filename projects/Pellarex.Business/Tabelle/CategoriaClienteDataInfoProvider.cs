/*
 * Fetches the customer category whose CodCatCliente equals @CodCatCliente from
 * STDCategorieClienti. It takes every column of that table and returns the row as a
 * CategoriaCliente. The key value comes from the provider's Parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Tabelle
{
    public class CategoriaClienteDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CategoriaCliente);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            string sb = "SELECT STDCategorieClienti.* FROM STDCategorieClienti"
                + " WHERE CodCatCliente = @CodCatCliente";

            return DataDBFactory.DBCreate().ExecuteRead<CategoriaCliente>(sb, this.Parameters);
        }
    }
 }
