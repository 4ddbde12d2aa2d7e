/*
 * Returns all lines of one redistribution plan as an array of RigaRibaltamento entries, selected
 * by @CodPiano from Parameters. Each line carries its destination job, sub-job, cost centre, sub
 * cost centre, product line, business unit and redistribution percentage.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class RighePianoRibaltamentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return (typeof(RigaRibaltamento));
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT CodPiano,CodCommessa,CodSottoCommessa,CodCDC,CodSottoCDC,PercRibaltamento, CodLineaProdotto, CodUnitaBusiness ");
            sb.Append("FROM ANAPianoRibaltamentoRighe ");
            sb.Append("WHERE CodPiano = @CodPiano ");

            // The typed list is converted to an array because CreateEDIArray must return
            // EntityDataInfoBase[].
            EntityDataInfoBase[] EDI = db.ExecuteRead<List<RigaRibaltamento>>(sb.ToString(), base.Parameters).ToArray() ;
            
            return (EDI);
        }

    }
}
