/*
 * Loads one packaging-type row (code, description, volume) from STDTipologieConfezioni for the
 * entity-data framework that calls these overrides; the type hooks report a fixed type and
 * CreateEDI runs the lookup.
 */
using System;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class TipologiaConfezioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The requested name is ignored, so every request maps to TipologiaConfezione.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(TipologiaConfezione);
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
            qb.Append("SELECT CodTipologia, Descrizione, Volume FROM STDTipologieConfezioni");
            qb.Append(" WHERE CodTipologia = @CodTipologia");

            // The value for @CodTipologia comes from the inherited Parameters.
            return objdb.ExecuteRead<TipologiaConfezione>(qb.ToString(), dataParams);
        }
    }
    
}
