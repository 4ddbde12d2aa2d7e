/*
 * Maps one security row that names a command by IdDeployment and CommandName, the same columns
 * SqlCommandConfig uses, and gives it a DBSource.
 */
namespace Pellarex.EstroAF.Core
{
    public class SqlCommandSecurityConfig
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("CommandName")]
        public string CommandName { get; set; }

        [Column("DBSource")]
        public string DBSource { get; set; }

    }

}
