using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Entità che riceve la mail, devono essere definite come queste proprietà.
    /// </summary>
    public interface IInvioMailEntity
    {
        /// <summary>
        /// Identifica l'anagrafica della entità ricevente la mail
        /// </summary>
        int IdAnagrafica { get; set; }

        /// <summary>
        /// Indica tipologia anagrafica (cliente/fornitore/agente)
        /// </summary>
        TipoAnagrafica TipologiaAnagrafica { get; set; }
    }
}
