/*
 * Reads and saves the list of enum names by sending keyed UICommand objects to the injected
 * command receiver and casting whatever Execute returns.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.Designer
{
    public class EnumNameService : IEnumEditor
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public EnumNameService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<EnumEntity> Read()
        {
            // The explicit cast throws InvalidCastException if the receiver returns another type;
            // a null result passes through as null.
            return (List<EnumEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadEnumNames",
                Params = new object[] { }
            });
        }

        public Pellarex.EstroAF.ResultEntity Update(List<EnumEntity> list)
        {
            // An empty list never reaches the receiver and gets a new default ResultEntity back; a
            // null list throws NullReferenceException at Count.
            if (list.Count > 0)
            {
                return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
                {
                    Key = "Script_UpdateEnumNames",
                    Params = new object[] { list }
                });
            }
            return new Pellarex.EstroAF.ResultEntity();
        }
    }
}
