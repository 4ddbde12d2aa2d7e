/*
 * Declares the parameters an explosion of a distinta base is requested with: a Proprieta string, a
 * TipoFamigliaDocumento, fifteen boolean switches grouped by their Valorizza, Considera, Trasforma
 * and Esplodi prefixes, and a short Livello beside ConsideraLivelli.
 */
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Interfaccia per entità di tipo DistintaBaseParameter da richiedere nel comando ...
    /// </summary>
    public interface IParamertriEsplosioneDistintaBase
    {
        string Proprieta { get; set; }
        /// <summary>
        /// Famiglia here is a TipoFamigliaDocumento enum, unlike the string Famiglia of
        /// ICategorieArticoli.
        /// </summary>
        TipoFamigliaDocumento Famiglia { get; set; }
        bool ValorizzaProdottoFinito { get; set; }
        bool ConsideraPerScarto { get; set; }
        bool ConsideraProvenienza { get; set; }
        bool ConsideraDateValidita { get; set; }
        bool ConsideraSL { get; set; }
        bool ConsideraMP { get; set; }
        bool ConsideraCosti { get; set; }
        bool ConsideraFasi { get; set; }
        bool ConsideraNote { get; set; }
        bool ConsideraStop { get; set; }
        bool ConsideraLivelli { get; set; }
        short Livello { get; set; }
        bool TrasformaPFServizio { get; set; }
        bool TrasformaPFNota { get; set; }
        bool EsplodiSLNota { get; set; }
        bool EsplodiMPNota { get; set; }
    }
}
