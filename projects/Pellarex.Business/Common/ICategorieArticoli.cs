/*
 * Declares ten string classification properties for articles, such as CategoriaMerceologica,
 * Famiglia, Marca and Reparto, with accessors only, so storage and validation belong to
 * implementations.
 */
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    ///Interfaccia Articoli
    /// </summary>
    public interface ICategorieArticoli
    {
        string CategoriaMerceologica { get; set; }
        string CategoriaStatistica { get; set; }
        string Famiglia { get; set; }
        string Classe { get; set; }
        string Natura { get; set; }
        string Marca { get; set; }
        string Modello { get; set; }
        string CategoriaProvvigioni { get; set; }
        string Reparto { get; set; }
        string CategoriaValorizzazione { get; set; }
    }
}
