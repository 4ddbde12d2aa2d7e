/*
 * Declares reading and replacing a list of selected widget names for an item; neither member takes
 * a user.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public interface IUserWidgetSelectionDAL
    {
        List<string> GetUserSelection(string itemName);
        bool SetUserSelection(string itemName, List<string> userSelections);
    }
}
