/*
 * Reads and saves the list of view names and asks for a view's standard query, all through keyed
 * commands sent to the injected command receiver. Update skips the receiver entirely when the list
 * is empty.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ViewNameService : IViewNameEditor
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public ViewNameService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<ViewNameEntity> Read()
        {
            return (List<ViewNameEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadViewNames",
                Params = new object[] { }
            });
        }

        public Pellarex.EstroAF.ResultEntity Update(List<ViewNameEntity> list)
        {
            // An empty list returns a new default ResultEntity without calling the receiver; a
            // null list throws NullReferenceException.
            if (list.Count > 0)
            {
                return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
                {
                    Key = "Script_UpdateViewNames",
                    Params = new object[] { list }
                });
            }
            return new Pellarex.EstroAF.ResultEntity();
        }

        /// <summary>
        /// Sends viewName and listName in that order and casts the reply to string.
        /// </summary>
        public string GetStandardQuery(string viewName, string listName)
        {
            return (string)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_GetStandardSQLView",
                Params = new object[] { viewName, listName }
            });
        }
    }
}
