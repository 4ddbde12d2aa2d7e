/*
 * Lists pricing kinds for price lists, from 0 to 20 with no gaps.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; RicaricoLordo and RicaricoNetto are 2 and 3.
    /// </summary>
    public enum TipoPrezzoListino
    {
        Nessuno = 0,

        PrezzoDefinito = 1,

        RicaricoLordo = 2,

        RicaricoNetto = 3,
        /// <summary>
        /// Ricarico = 4 and RicaricoPercentuale = 20 are separate from RicaricoLordo and
        /// RicaricoNetto, so a test for any markup kind has to name all four.
        /// </summary>
        Ricarico = 4,
        PrezzoDaArticolo = 5,
        PrezzoDaCalcolo = 6,
        PrezzoDaCosto = 7,
        Commissione = 8,
        Provvigione = 9,
        Modificatore = 10,
        UltimoCosto = 11,
        ListinoAnagrafico = 12,
        ListinoGenerico = 13,
        Cliente = 14,
        CRM = 15,
        Lotto = 16,
        ProjectServiceManagement = 17,
        PercentualeSconto1 = 18,
        TuttiPercentualeSconto = 19,
        RicaricoPercentuale = 20,
    }
}
