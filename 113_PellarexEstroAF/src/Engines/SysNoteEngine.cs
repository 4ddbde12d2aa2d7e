using System.Xml.Serialization;

namespace Pellarex.EstroAF.Engines
{
    public class SysNoteEngine
    {
        public ResultEntity UpdateNote(Core.SysNoteEntity entity)
        {
            return Core.SysNoteDALFactory.Create().UpdateNote(entity);
        }
    }
}
