/*
 * Loads one commission category: CreateEDI selects code, description, percentage and scale type
 * from STDCategorieProvvigioni and maps the row to CategorieProvvigioniAgenti, returning that same
 * type for any entity name.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
	public class CategorieProvvigioniAgentiDataInfoProvider : EntityDataInfoProviderBase
	{
		#region EntityProviderBase
		protected override Type GetEDIType(string EDIName)
		{
		    return typeof(CategorieProvvigioniAgenti);
		}
		protected override Type GetGenericParameterType(string ediName)
		{
            return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
            StringBuilder sq = new StringBuilder();

            sq.Append("SELECT CodCatProvv, Descrizione, PercProvv, TipoScalaProvvigione FROM STDCategorieProvvigioni ");
            sq.Append("WHERE CodCatProvv = @CodCatProvv ");

            // The inherited Parameters collection binds @CodCatProvv, so it must contain a
            // parameter with that name.
            return DataDBFactory.DBCreate().ExecuteRead<CategorieProvvigioniAgenti>(sq.ToString(), Parameters);
        }
        #endregion
    }
}
