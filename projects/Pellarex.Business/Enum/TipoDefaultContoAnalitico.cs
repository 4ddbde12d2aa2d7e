/*
 * Int codes 0 to 5 with no gaps; NessunDefault (0) is the value of any unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultContoAnalitico
    {
        NessunDefault = 0,

        AnagraficaArticolo = 1,

        CategoriaArticolo = 2,

        AnagraficaCliFor = 3,

        CategoriaCliFor = 4,

        PianoDeiConti = 5
    }
}
