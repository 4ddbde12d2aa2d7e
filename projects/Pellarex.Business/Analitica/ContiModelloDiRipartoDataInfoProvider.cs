/*
 * Returns every chart-of-accounts entry whose allocation code equals the requested allocation
 * model, as an array of ContiModelloDiRiparto. It overrides CreateEDIArray rather than CreateEDI,
 * and binds its own single parameter instead of passing Parameters straight through.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public class ContiModelloDiRipartoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ContiModelloDiRiparto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            // Parameters must contain a ModelloDiRiparto entry. Its value is converted to text and
            // bound as @modelloDiRiparto.
            DataParameter modelloDiRiparto = new DataParameter("@modelloDiRiparto", DataType.String, Parameters["ModelloDiRiparto"].Value.ToString());
            sb.Append("SELECT CodConto, Descrizione, CodRipartoAna ");
            sb.Append("FROM STDPianoDeiConti ");
            sb.Append("WHERE CodRipartoAna = @modelloDiRiparto ");

            EntityDataInfoBase[] EDI = db.ExecuteRead<List<ContiModelloDiRiparto>>(sb.ToString(), modelloDiRiparto).ToArray();
            
            return (EDI);
        }
    }
}
