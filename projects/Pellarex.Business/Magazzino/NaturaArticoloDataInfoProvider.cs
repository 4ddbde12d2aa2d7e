/*
 * Reads one item nature by code from MAGNaturaArticoli together with its class and that class's
 * family. Each comes with its end of validity. The provider's Parameters are passed directly to
 * the query and must include @CodNatura.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Magazzino
{
    public class NaturaArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(NaturaArticolo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataParameters lParams = this.Parameters;

            StringBuilder lStrBldr = new StringBuilder();
            // Both FineValidita columns are aliased so the class and family dates map to separate
            // properties. The LEFT JOINs keep the nature row when it has no class, or the class no
            // family, leaving those columns null.
            lStrBldr.Append("SELECT N.CodNatura, N.Descrizione, F.CodFamiglia, FineValiditaFamiglia = F.FineValidita, C.CodClasse, FineValiditaClasse = C.FineValidita ");
            lStrBldr.Append("FROM MAGNaturaArticoli N ");
            lStrBldr.Append("LEFT JOIN MAGClasseArticoli C ");
            lStrBldr.Append("ON N.CodClasse = C.CodClasse ");
            lStrBldr.Append("LEFT JOIN MAGFamiglie F ");
            lStrBldr.Append("ON C.CodFamiglia = F.CodFamiglia ");
            lStrBldr.Append("WHERE N.CodNatura = @CodNatura ");

            DataDB lDb = DataDBFactory.DBCreate();

            NaturaArticolo lInstance = lDb.ExecuteRead<NaturaArticolo>(lStrBldr.ToString(), lParams);

            return lInstance;
        }
    }
}
