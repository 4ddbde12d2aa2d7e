/*
 * Outcome kinds for a disposal, such as Plusvalenza or Minusvalenza; NonDefinito, value 0, is the
 * default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRisultatoDismissione
    {
        NonDefinito = 0,
        Plusvalenza = 1,
        Minusvalenza = 2,
        InsussistenzaPassiva = 3,
        Zero = 4,
        PareggioConRicaviEInt = 5
    }
}
