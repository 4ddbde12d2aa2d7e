/*
 * Int codes 0 to 5 with no gaps; NessunDefault (0) is the value of any unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultContoAnaliticoManLav
    {
        NessunDefault = 0,

        PersonaleMacchinari = 1,

        Ruolo = 2,

        AnagraficaLavorazione = 3,

        CategoriaLavorazione = 4,

        CentroDiLavoro = 5
    }
}
