/*
 * Creates a new SysTimelineDAL on each call, returned as ISysTimelineDAL.
 */
using Pellarex.EstroAF.Engines.Core;

namespace Pellarex.EstroAF.Core
{
    public class SysTimelineDALFactory
    {
        public static ISysTimelineDAL Create()
        {
            return new SysTimelineDAL();;
        }
    }
}
