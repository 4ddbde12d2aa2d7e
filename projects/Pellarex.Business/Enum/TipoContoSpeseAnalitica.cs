namespace Pellarex.Enum
{
    /// <summary>
    /// Analytic account of the expenses: not kept (0) or a specific account.
    /// </summary>
    public enum TipoContoSpeseAnalitica
    {
        NonGestito = 0,

        ContoSpecifico = 1,
    }
}
