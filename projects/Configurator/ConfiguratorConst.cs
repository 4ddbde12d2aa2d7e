/*
 * Being const, both strings are copied into calling code at compile time, so changing them needs
 * those callers rebuilt.
 */
namespace Configurator
{
    public class ConfiguratorConst
    {
        public const string ALL_DBSOURCE = "Tutte";
        public const string ALL_GROUPS = "Tutti";
    }
}
