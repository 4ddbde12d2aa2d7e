
/*
 * Holds one named script with its drop and create statements and its TipoScript kind.
 */
namespace Pellarex.Engines
{
    public class ScriptStatement
    {
        public string Name { get; set; }
        public string DropStatement { get; set; }
        public string CreateStatement { get; set; }

        public TipoScript TipoScript {get;set;}
    }
}
