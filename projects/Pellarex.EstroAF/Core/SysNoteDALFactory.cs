/*
 * Returns a new SysNoteDAL as an ISysNoteDAL on each call.
 */
namespace Pellarex.EstroAF.Core
{
    public class SysNoteDALFactory
    {
        public static ISysNoteDAL Create()
        {
            return new Engines.Core.SysNoteDAL();;
        }
    }
}
