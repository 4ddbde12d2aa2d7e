using System.Linq.Expressions;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    //*****************************************************************************************
    /// <summary>
    /// Classe per la gestione delle operazioni relative alle entità di prima nota
    /// </summary>
    public partial class PrimeNoteManager : UIManagerBase
    {       
    }
}
