/*
 * Backs a modal dialog that works out transport costs for an operative document. On data load it
 * copies the rows that are not free, the carrier, the weight, cube and goods totals and the date
 * from the document passed as ClientParam into the entity. On "Ok" it sends the entity to the
 * server through mServerCommand and stores the returned result. OnInit must run before "Ok",
 * because it creates the command.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Operativi
{
    public class CalcolaSpeseTrasportoManager: UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used only by the "Ok" action to run the server-side calculation.
        /// </summary>
        protected ModalCommand mServerCommand;
        public CalcolaSpeseTrasportoEntity Entity { get { return mEntity as CalcolaSpeseTrasportoEntity; } }
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // With no client parameter the entity keeps whatever values it was loaded with.
            if (ClientParam != null)
            {
                var documentoOperativoEntity = ClientParam as DocumentoOperativoEntity;
                // Only rows not marked Gratuito count; the count decides whether a service list is
                // built.
                var numeroRighe = documentoOperativoEntity
                    .RigheServiziTrasporto
                    .Where(a => !a.Gratuito).Count();
                if (numeroRighe > 0)
                {
                    // Example: rows with Servizio "A" (charged), "B" (free) and "C" (charged) give
                    // "A,C"; when every row is free the else branch sets an empty string.
                    Entity.Servizi = string.Join(",", documentoOperativoEntity
                        .RigheServiziTrasporto
                        .Where(a => !a.Gratuito)
                        .Select(a=>a.Servizio));
                }
                else
                {
                    Entity.Servizi = string.Empty;
                }
                Entity.IdVettore1 = documentoOperativoEntity.CodaDocumento.Vettore1;
                Entity.TotalePesoLordo = documentoOperativoEntity.CodaDocumento.TotalePesoLordo;
                Entity.TotaleMerceVB = documentoOperativoEntity.TotaleMerceVB;
                Entity.TotaleCubaggio = documentoOperativoEntity.CodaDocumento.TotaleCubaggio;
                Entity.DataDocumento = documentoOperativoEntity.DataDocumento;
                Entity.SpeseVettoriDataParameters = documentoOperativoEntity.GetSpeseVettoriDataParameters();
            }

        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Ok":
                    // The direct cast throws InvalidCastException if the server returns any other
                    // type.
                    var result = (CalcolaSpeseTrasportoResult)mServerCommand.ExecuteAction(
                      "Ok",
                      Entity);
                    Entity.Result = result;
                    break;
                // Cancel leaves Result as it was.
                case "Cancel":
                    
                    break;

            }
        }
    }
}
