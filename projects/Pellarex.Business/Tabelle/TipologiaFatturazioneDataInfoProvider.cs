/*
 * Loads one billing-type row (code, description) from STDTipologieFatturazione for the entity-data
 * framework, in the same way as the packaging-type provider but with a different table and
 * columns.
 */
using System;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class TipologiaFatturazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Ignores the requested name and always answers TipologiaFatturazione.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(TipologiaFatturazione);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            DataParameters dataParams = this.Parameters;

            var objdb = DataDBFactory.DBCreate();

            StringBuilder qb = new StringBuilder();
            qb.Append("SELECT CodTipologia, Descrizione FROM STDTipologieFatturazione");
            qb.Append(" WHERE CodTipologia = @CodTipologia");

            // The inherited Parameters must already hold the @CodTipologia value before this runs;
            // the row is read into a TipologiaFatturazione.
            return objdb.ExecuteRead<TipologiaFatturazione>(qb.ToString(), dataParams);
        }
    }
}
