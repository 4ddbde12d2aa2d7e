/*
 * Reads SysNoteEntity notes by item name and key value, and updates one.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface ISysNoteDAL
    {
        List<SysNoteEntity> GetNotes(string itemName, string pkValue);

        ResultEntity UpdateNote(SysNoteEntity entity);
    }
}
