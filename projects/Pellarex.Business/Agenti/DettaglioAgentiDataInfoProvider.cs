/*
 * Builds a DettaglioAgenti entity whose Dettaglio list is either empty, for a new record, or read
 * through DettaglioAgentiDataLayer for an existing document id.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
	public class DettaglioAgentiDataInfoProvider : EntityDataInfoProviderBase
	{
		#region EntityProviderBase
		protected override Type GetEDIType(string EDIName)
		{
		    return typeof(DettaglioAgenti);
		}
		protected override Type GetGenericParameterType(string ediName)
		{
            return null;
		}
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
            int idModPag = 0;
            DettaglioAgenti dett = new DettaglioAgenti();

            //creazione nuovo
            if (Parameters.Count == 0)
            {
                // Any parameter at all skips this branch, so an empty collection is the only
                // signal for a new record; the list is created here rather than left null.
                dett.Dettaglio = new System.Collections.Generic.List<RigaDettaglioAgenti>();
                return dett;
            }

            // The id is taken from idDocumento and handed to the data layer, which supplies the
            // rows of the detail list.
            idModPag = (int)Parameters.FindByName("idDocumento").Value;

            DettaglioAgentiDataLayer layer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");
            dett.Dettaglio = layer.Read(idModPag);

            return dett;
        }
        #endregion
    }
}
