/*
 * Picks which column selector type to instantiate for a window. A null window gives null.
 * DataListGridColumnSelector is chosen only in the superuser data-list case; every other case gets
 * GridDesignerColumnSelector.
 */
using System;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class GridDesignerColumnSelectorFactory
    {
        public static IGridDesignerColumnSelector Create(System.Windows.Controls.ContentControl window)
        {
            if (window == null)
                return null;
            
            Type selector = typeof(GridDesignerColumnSelector);
            // The user check lowercases the name before comparing, and the type test is exact, so
            // subclasses of WindowDataList get the default selector. Module 98 must also be
            // active.
            if (UserContext.Current != null && UserContext.Current.User.ToLower() == "superuser" && window.GetType() == typeof(WindowDataList) && UserContextCore.Current.IsModuleActive(98))
            {
                var datalist = window as WindowDataList;
                // SDK lists and lists whose names end in CreatedByMe or ModifiedByMe keep the
                // default selector.
                if (!datalist.Config.IsFromSDK && !datalist.CurrentListName.EndsWith("CreatedByMe") && !datalist.CurrentListName.EndsWith("ModifiedByMe"))
                {
                    selector = typeof(DataListGridColumnSelector);
                }
            }

            return TypeHelper.Create(selector) as IGridDesignerColumnSelector;

        }
    }
}
