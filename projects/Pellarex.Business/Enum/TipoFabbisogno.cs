/*
 * Int codes 0 to 6 with no gaps; Nessuno (0) is the default value of an unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoFabbisogno
    {
        Nessuno = 0,

        FabbisognoPuro = 1,

        FabbisognoConLotto = 2,
        CalcoloLottoStandard = 3,
        LottoAReordinareFisso = 4,
        FabbisognoFissoMassimo = 5,
        TuttiIPeriodi = 6
    }
}
