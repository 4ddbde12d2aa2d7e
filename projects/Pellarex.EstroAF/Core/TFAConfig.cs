/*
 * Maps the TFAEnabled and MachineRequiresTFA flags to columns of the same name.
 */
namespace Pellarex.EstroAF.Core
{
    public class TFAConfig
    {
        [Column("TFAEnabled")]
        public bool TFAEnabled { get; set; }

        [Column("MachineRequiresTFA")]
        public bool MachineRequiresTFA { get; set; }

    }
}
