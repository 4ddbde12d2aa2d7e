/*
 * Pairs a script name with a script it depends on, mapped to the columns Name and DependsOn.
 */
namespace Pellarex.Engines
{
    public class ScriptDependency 
    {
        [EstroAF.Column("Name")]
        public string LName { get; set; }
        [EstroAF.Column("DependsOn")]
        public string LDependsOn { get; set; }
    }
    }
