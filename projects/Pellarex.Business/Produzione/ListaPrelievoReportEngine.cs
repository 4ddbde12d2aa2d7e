/*
 * Adds a pick-list location whose fill step copies document rows from the entity's RigheDocumenti
 * table into _RPTListaPrelievo with one INSERT ... SELECT. The rows are filtered by the selection
 * and non-stock options on the entity. The location is appended to those the base class returns,
 * and the fill delegate is only registered here, not executed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    public class ListaPrelievoReportEngine : ReportEngineBase
    {
        protected ListaPrelievoReportEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }

        public ListaPrelievoReportEntity Entity
        {
            get { return this.mEntity as ListaPrelievoReportEntity; }
        }

        protected override List<Pellarex.EstroAF.Engines.Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);

            // The delegate reads Entity and parameters when it runs, not when it is created, so
            // later changes to either are seen by the fill.
            locations.Add(new Location
            {
                ReportTable = "_RPTListaPrelievo",

                FillReportTable = delegate()
                {
                    StringBuilder sCommand = new StringBuilder();
                    StringBuilder sWhere = new StringBuilder();

                    sCommand.Clear();
                    // The column order here must match the SELECT list below, position by
                    // position. CodWIP receives an empty string and QtaDaPrelevare is filled from
                    // QtaEvadibile.
                    sCommand.Append("INSERT INTO _RPTListaPrelievo (Articolo, Descrizione, CodDep, NrOrdLav, NrRiga, UnMis, QtaRichiesta, CodWIP, IdDoc, IdRiga, QtaDisponibile, QtaDaPrelevare, NoMagazzino, UserName, ItemName ) ");

                    sCommand.Append("SELECT CodArt, Descrizione, Deposito, NumeroDocumento, Sequenza, CodUnMis, QtaRichiesta, '', IdDoc, IdRiga, QtaDisponibile, ");

                    sCommand.Append("QtaDaPrelevare = QtaEvadibile, NoMagazzino, @UserName, @ItemName ");

                    sCommand.AppendFormat("FROM {0} R ", Entity.RigheDocumenti.TableName);

                    sWhere.Clear();

                    // Without SoloSelezione, both selected and unselected rows qualify.
                    if (Entity.SoloSelezione)
                    {
                        sWhere.Append("WHERE R.IsSelected = 1 ");
                    }
                    else
                        sWhere.Append("WHERE (R.IsSelected = 0 OR R.IsSelected = 1) ");

                    // This clause is appended after the selection clause. With it, rows with
                    // NoMagazzino = 1 are included alongside stock rows, subject to the selection.
                    if (Entity.ConsideraArticoliNoMagazzino)
                    {
                        sWhere.Append("AND (R.NoMagazzino = 0 OR R.NoMagazzino = 1) ");
                    }
                    else
                        sWhere.Append("AND R.NoMagazzino = 0 ");

                    // The statement binds @UserName and @ItemName for every inserted row, so both
                    // are expected among parameters.
                    DataDBFactory.DBCreate().ExecuteCommand(sCommand.ToString() + sWhere.ToString(), parameters);
                }
            });

            return locations;

        }

    }
}
