namespace Pellarex.Enum
{
    /// <summary>
    /// Who opens a quality declaration: the test report, a test, the supplier registry or the
    /// planning. No number is implied by the code, so the members follow the order first met.
    /// </summary>
    public enum TipoChiamanteDichiarazione
    {
        RapportoControllo = 0,

        Test = 1,

        Pianificazione = 2,

        Fornitore = 3,
    }
}
