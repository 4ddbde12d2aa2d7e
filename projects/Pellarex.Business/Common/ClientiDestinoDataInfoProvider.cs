/*
 * Lists the delivery destinations of one registry entry. CreateEDI reads each
 * STDAnagraficheDestini row whose IdAnagrafica is @IdAnagrafica, takes each destination's own name
 * from STDAnagrafiche, and wraps the resulting ClienteDestino list in a ClientiDestino through
 * SetRighe.
 */
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{ 
    public class ClientiDestinoDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase 
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ClientiDestino);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // IdAnagraficaDestino is selected instead of the owner's id, so each row identifies
            // the destination itself.
            sb.Append("SELECT IdAnagraficaDestino, SincronizzaDestino, RagioneSociale ");
            sb.Append("FROM STDAnagraficheDestini ");
            // The join uses the destination's id, so RagioneSociale is the destination's name.
            // Because it is an INNER JOIN, destinations with no registry row are dropped.
            sb.Append("INNER JOIN STDAnagrafiche ON STDAnagraficheDestini.IdAnagraficaDestino =  STDAnagrafiche.IdAnagrafica ");
            // The owner filter names its table because STDAnagrafiche also has an IdAnagrafica
            // column.
            sb.Append("WHERE STDAnagraficheDestini.IdAnagrafica = @IdAnagrafica ");
            var list = dataDB.ExecuteRead<System.Collections.Generic.List<ClienteDestino>>(sb.ToString(), this.Parameters);
            // The container is returned whatever the list holds.
            Pellarex.Common.ClientiDestino obreRaiDestini = new Pellarex.Common.ClientiDestino();
            obreRaiDestini.SetRighe(list);

            return obreRaiDestini;
        }
    }
}
