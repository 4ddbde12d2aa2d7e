// Type: Pellarex.Common.IInvioMailProvider
using Pellarex.Enum;

namespace Pellarex.Common
{
  /// <summary>
  /// Contract exposing four read-write properties: an IdAnagrafica, its TipoAnagrafica, a reply-to
  /// address and an OraInvio.
  /// </summary>
  public interface IInvioMailProvider
  {
    int IdAnagrafica { get; set; }

    TipoAnagrafica TipologiaAnagrafica { get; set; }

    string IndirizzoReplyTo { get; set; }

    /// <summary>
    /// Held as a plain string, so no time format is enforced here.
    /// </summary>
    string OraInvio { get; set; }
  }
}
