/*
 * Declares export hooks: initialise with parameters, before and after steps, a document check
 * returning error rows, and an action on a result.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    public interface IInvioVettori
    {
        void OnInit(EsportazioneVettoriParamEntity genericParam);
        void OnBefore();
        List<RigaEsportazioneVettoriErrore> CheckDocuments();
        void Action(ResultEntity result);
        void OnAfter();
    }
}
