/*
 * Plain data holder for an online id, an active flag and a database count.
 */
namespace Configurator
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    public class SOParameterEntity
    {
        public int IDOnline { set; get; }
        public bool IsActive { set; get; }
        public int NumberOfDatabase { set; get; }

        public SOParameterEntity() { }
    }
}
