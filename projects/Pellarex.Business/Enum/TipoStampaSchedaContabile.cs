/*
 * Account card print detail: movements only at 0, the default, or with detail at 1.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStampaSchedaContabile
    {
        SoloMovimenti = 0,
        MovimentiDettaglio = 1
    }
}
