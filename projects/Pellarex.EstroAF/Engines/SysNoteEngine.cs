/*
 * Forwards a note update to the data-access object built by SysNoteDALFactory and returns its
 * result.
 */
using System.Xml.Serialization;

namespace Pellarex.EstroAF.Engines
{
    public class SysNoteEngine
    {
        public ResultEntity UpdateNote(Pellarex.EstroAF.Core.SysNoteEntity entity)
        {
            return Pellarex.EstroAF.Core.SysNoteDALFactory.Create().UpdateNote(entity);
        }
    }
}
