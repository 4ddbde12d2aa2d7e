/*
 * Reads one work centre from PRDCentrilavoro by @CodCentro, together with its cost-account codes.
 * It also works out an effective CodLivelloIspezione from the centre, its department and the
 * company parameters. The row is mapped into a CentroLavoro.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Tabelle
{
    public class CentroLavoroDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CentroLavoro);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // CodLivelloIspezione falls back in order: the centre's own value, then its
            // department's value from PRDReparti, then the value in STDParametriAziendaExt, and
            // finally an empty string. The LEFT JOIN keeps centres that have no department. The
            // CROSS APPLY returns no row when STDParametriAziendaExt is empty, and one row for
            // each parameter row when that table holds several.
            String sb = @";WITH CTE_Parametri AS 
                                (
	                                SELECT CodLivelloIspezione
	                                FROM STDParametriAziendaExt 
                                )

                                SELECT PRDCL.CodCentro, PRDCL.Descrizione, PRDCL.Critico, PRDCL.CodReparto, PRDCL.CodMacchina, PRDCL.CodOperaio, PRDCL.CodCdc, PRDCL.CodSottoCdc, 
	                                PRDCL.CodContoANACdcDefault, PRDCL.CodContoANAComDefault, PRDCL.CodContoANALavIntComDefault, PRDCL.CodContoANACdcLavIntDefault, 
                                    PRDCL.CodContoANACdcDefaultRicavo, PRDCL.CodContoANAComDefaultRicavo, PRDCL.CodContoANALavIntComDefaultRicavo, PRDCL.CodContoANACdcLavIntDefaultRicavo,
	                                CodLivelloIspezione = ISNULL(PRDCL.CodLivelloIspezione, ISNULL(R.CodLivelloIspezione, ISNULL(P.CodLivelloIspezione, '')))
                                FROM PRDCentrilavoro PRDCL
                                    LEFT JOIN PRDReparti R ON PRDCL.CodReparto = R.CodReparto
                                    CROSS APPLY CTE_Parametri P
                                WHERE CodCentro = @CodCentro";

            return DataDBFactory.DBCreate().ExecuteRead<CentroLavoro>(sb, this.Parameters);
        }
    }
}
