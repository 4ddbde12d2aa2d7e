/*
 * Multi-select dialog over groups. On load it marks the groups whose CodGroup appears in the
 * client parameter, which is either a comma list or the word "tutti". On Ok it turns the marked
 * rows back into a comma-separated string. Codes are trimmed and compared case-insensitively.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Linq;

namespace Configurator
{
    public class ChooseGroupManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public ChooseGroupEntity Entity => mEntity as ChooseGroupEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // With no client parameter, no group is marked and SelectedGroups is set to empty.
            if (this.ClientParam == null)
            {
                Entity.SelectedGroups = string.Empty;
                return;
            }

            Entity.SelectedGroups = this.ClientParam.ToString();
            List<string> groupList = new List<string>();
            // For example, "TUTTI " becomes "tutti" after trimming and lowering, so every
            // available group is marked.
            if (Entity.SelectedGroups.Trim().ToLower() == "tutti")
            {
                groupList = Entity.AvailableGroups.Select(a => a.CodGroup).ToList();
            }
            else
            {
                groupList = Entity.SelectedGroups.Split(',').ToList();
            }

            foreach (var item in groupList)
            {
                // Codes that match no available group are skipped. " g1" marks "G1".
                var groupToCheck = Entity.AvailableGroups.Where(a => a.CodGroup.ToLower() == item.Trim().ToLower()).FirstOrDefault();
                if (groupToCheck != null) groupToCheck.IsSelected = TempTableColumnIsSelected.Selected;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                var selectedGroups = Entity.AvailableGroups.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected);
                string s = string.Empty;
                // Selecting no groups and selecting all of them both return the Text of a TextItem
                // built from "Tutti".
                if (selectedGroups.Count() == Entity.AvailableGroups.Count() || selectedGroups.Count() == 0)
                {
                    s = new TextItem("Tutti", -1).Text;
                }
                else
                {
                    foreach (var item in selectedGroups)
                    {
                        s = s + $"{item.CodGroup}, ";
                    }
                    // For example, G1 and G2 build "G1, G2, ", which trims to "G1, G2".
                    s = s.TrimEnd(' ', ',');
                }
                Entity.Result = s;
            }
        }
    }
}
