/*
 * Internal enum offering three choices, implicitly numbered 0, 1 and 2.
 */
namespace Pellarex.Analitica
{
    internal enum TipoParseStringa
    {
        /// <summary>
        /// Being 0, this is the default of an unset value.
        /// </summary>
        SoloAlias,
        SoloCampo,
        AliasECampo
    }

}
