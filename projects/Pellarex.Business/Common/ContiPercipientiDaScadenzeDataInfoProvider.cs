/*
 * Lists the payee accounts and contribution amounts for the accounting rows of one journal entry,
 * found through the scadenza each row settles. Each row's COGScadenze entry points through
 * LinkApertura to the opening scadenza. The opening accounting rows lead to the PRCDatiParcelle
 * fee record, and from there to the CodContoErario and CodContoEnasarcoCaricoAg accounts in
 * PRCCausaliPerc. The caller must supply @IdPrimaNota, @TipoCliFor and @TipoRata.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;

using System.Linq;

namespace Pellarex.Common
{
   public class ContiPercipientiDaScadenzeDataInfoProvider :  EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ContiPercipientiDaScadenze);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            DataDB vDB =  DataDBFactory.DBCreate ();
            // The second use of COGPrimeNoteRCont, aliased RigheContabiliApertura, moves from the
            // settling row to the opening rows that carry IdParcella. Because every join is an
            // inner join, a row without an opening link, fee record or matching reason code is
            // left out.
            string sqlstr = "SELECT COGPrimeNoteRCont.IdRiga, CogScadenze.LinkApertura, PRCCausaliPerc.CodContoErario, PRCCausaliPerc.CodContoEnasarcoCaricoAg \r\n" +
                            "                            , ContributoAz, ContributoInailAz, ContributoAzVB, ContributoInailAzVB, PRCDatiParcelle.TotaleDocumentoVB, PRCDatiParcelle.TotaleDocumento \r\n" +
                            "                             FROM COGPrimeNoteRCont \r\n" +
                            "                            INNER JOIN COGScadenze on COGPrimeNoteRCont.IdScadenza = COGScadenze.IdScadenza \r\n" +
                            "                            inner join COGPrimeNoteRCont RigheContabiliApertura On COGScadenze.LinkApertura = RigheContabiliApertura.IdScadenza \r\n" +
                            "                            inner join PRCDatiParcelle ON RigheContabiliApertura.IdParcella = PRCDatiParcelle.IdParcella \r\n" +
                            "                             inner join PRCCausaliPerc ON PRCDatiParcelle.CodCausale = PRCCausaliPerc.CodCausale \r\n" +
                            "                            WHERE COGPrimeNoteRCont.IdPrimaNota = @IdPrimaNota AND COGPrimeNoteRCont.TipoCliFor = @TipoCliFor AND COGScadenze.TipoRata = @TipoRata";

            // The query is read into a List and then copied to an array of the base entity type.
            EntityDataInfoBase [] res = vDB.ExecuteRead<System.Collections.Generic.List<ContiPercipientiDaScadenze>>(sqlstr, Parameters).ToArray();

            return res;

        }
    }
}
