/*
 * Reads and updates ViewNameEntity lists and returns a standard query for a view and list name.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IViewNameEditor
    {
        List<ViewNameEntity> Read();

        ResultEntity Update(List<ViewNameEntity> list);

        string GetStandardQuery(string viewName, string listName);
    }
}
