/*
 * Int codes 0 to 8 with no gaps; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoModulo
    {
        Nessuno = 0,

        ListaAzioni = 1,

        Questionario = 2,

        CicloCollaudo = 3,
        Semplice = 4,
        Analitico = 5,
        Lotto = 6,
        CollaudoFornitura = 7,
        RicezioneMateriali = 8
    }
}
