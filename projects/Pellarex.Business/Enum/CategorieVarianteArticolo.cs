namespace Pellarex.Enum
{
    /// <summary>
    /// None (0) means no variant category; the five categories follow in order.
    /// </summary>
    public enum CategorieVarianteArticolo
    {
        None = 0,

        CategoriaVariante1 = 1,

        CategoriaVariante2 = 2,

        CategoriaVariante3 = 3,

        CategoriaVariante4 = 4,

        CategoriaVariante5 = 5,
    }
}
