/*
 * Multi-select dialog over database sources. On load it marks the sources named in the client
 * parameter, which is either a comma list or the word "tutti". On Ok it turns the marked rows back
 * into a comma-separated string. Names are trimmed and compared case-insensitively.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Linq;

namespace Configurator
{
    public class ChooseDBSourceManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public ChooseDBSourceEntity Entity => mEntity as ChooseDBSourceEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // With no client parameter, no row is marked and SelectedDBSources is set to empty.
            if (this.ClientParam == null)
            {
                Entity.SelectedDBSources = string.Empty;
                return;
            }

            Entity.SelectedDBSources = this.ClientParam.ToString();
            List<string> dbList = new List<string>();
            // For example, " Tutti " matches after trimming and lowering, so every available
            // source is marked.
            if (Entity.SelectedDBSources.Trim().ToLower() == "tutti")
            {
                dbList = Entity.AvailableDBSources.Select(a => a.DBSource).ToList();
            }
            else
            {
                dbList = Entity.SelectedDBSources.Split(',').ToList();
            }

            foreach (var item in dbList)
            {
                // Names that match no available source are skipped. " db2" matches "DB2".
                var dbToCheck = Entity.AvailableDBSources.Where(a => a.DBSource.ToLower() == item.Trim().ToLower()).FirstOrDefault();
                if (dbToCheck != null) dbToCheck.IsSelected = TempTableColumnIsSelected.Selected;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                var selectedDB = Entity.AvailableDBSources.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected);
                string s = string.Empty;
                // Selecting no rows returns the same "Tutte" as selecting every row.
                if (selectedDB.Count() == Entity.AvailableDBSources.Count() || selectedDB.Count() == 0)
                {
                    s = "Tutte";
                }
                else
                {
                    foreach (var item in selectedDB)
                    {
                        s = s + $"{item.DBSource}, ";
                    }
                    // For example, sources A and B build "A, B, ", which trims to "A, B".
                    s = s.TrimEnd(' ', ',');
                }
                Entity.Result = s;
            }
        }
    }
}
