/*
 * Copies document rows into the _RPTPrelievoMP report table with one INSERT…SELECT, appended after
 * the base report locations. The source table is named by the entity's row set. The SQL runs only
 * when the location's fill action is invoked, and it uses the same parameters object given to
 * GetLocations. DepAzienda is always written as empty and DettagliPresenti as 0.
 */
using System;
using System.Collections.Generic;
using Pellarex.Vendite;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
namespace Pellarex.Vendite
{
    public class PickingListReportEngine : InvioMailBaseReportEngine
    {        
        protected PickingListReportEngine(String itemName)
            : base(itemName)
        {
        }

        protected PickingListReportEntity Entity
        {
            get { return mEntity as PickingListReportEntity; }
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<EstroAF.Engines.Location> locations = base.GetLocations(parameters);

            
            locations.Add(new EstroAF.Engines.Location
            {
                ReportTable = "_RPTPrelievoMP",
                FillReportTable = () =>
                {
                    StringBuilder builderCommand = new StringBuilder();
                    builderCommand.Append(@"INSERT INTO _RPTPrelievoMP (Articolo, Descrizione, CodDep, PrevistoInvio, NrOrdLav, NrRiga, UnMis, QtaDaInviare, DepAzienda, IdDoc, IdRiga, QtaDisponibile, DettagliPresenti, UserName, ItemName) ");
                    // Columns match the INSERT list by position: QtaEvadibile fills QtaDaInviare,
                    // DataPresuntaConsegna fills PrevistoInvio and NumeroDocumento fills NrOrdLav.
                    builderCommand.Append(@"SELECT CodArt, Descrizione, Deposito, DataPresuntaConsegna, NumeroDocumento, NrRiga, CodUnMis, QtaEvadibile, '', IdDoc, IdRiga, QtaDisponibile, 0, @UserName, @ItemName ");                    
                    // The table name goes into the SQL text, because identifiers cannot be bound
                    // as parameters.
                    builderCommand.AppendFormat(@"FROM {0} ", Entity.RigheDocumenti.TableName);

                    // Without this filter, every row of the table is copied.
                    if (Entity.VisualizzaSoloSelezionati)
                    {
                        builderCommand.Append(@"WHERE IsSelected = 1 ");
                    }

                    // @UserName and @ItemName are bound from these parameters, so they must
                    // already be present when the fill runs.
                    DataDBFactory.DBCreate().ExecuteCommand(builderCommand.ToString(), parameters);
                    return; 
                }
            });
            return locations;
        }      
     }
}
