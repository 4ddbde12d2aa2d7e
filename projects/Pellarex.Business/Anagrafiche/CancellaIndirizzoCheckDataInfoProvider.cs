/*
 * Asks the STDAnagIndirizzi_AllowDelete stored procedure whether an address may be deleted. It
 * does so only when TipoOperazione is "Anagrafica".
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Web;

namespace Pellarex.Anagrafiche
{
    public class CancellaIndirizzoCheckDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CancellaIndirizzoCheck);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }


        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB db = DataDBFactory.DBCreate();
            // For any other operation type no check runs and null is returned.
            if ((string)Parameters["TipoOperazione"].Value == "Anagrafica")
            {
                // Parameters are copied by position (1, 2, 3), so their order in Parameters
                // decides what the procedure receives.
                DataParameters p = new DataParameters();
                p.Add(Parameters[1]);
                p.Add(Parameters[2]);              
                p.Add(Parameters[3]);
                return db.ExecuteStoredProc<CancellaIndirizzoCheck>("STDAnagIndirizzi_AllowDelete", p);
            }
            return null;
        }
    }
}
