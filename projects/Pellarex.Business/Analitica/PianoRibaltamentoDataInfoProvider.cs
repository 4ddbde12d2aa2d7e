/*
 * Builds a full redistribution plan in two steps. The header comes from ANAPianoRibaltamentoTesta
 * by plan code, and its lines are then attached through
 * AlbeTorAnalitica.GetRighePianoRibaltamento. The header holds the origin filters (accounts, cost
 * centres, jobs), the destination types and codes, the distribution method and the reversal
 * settings. The caller must put CodPiano in Parameters, because it feeds both the header query and
 * the line loading.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Provider di piani di ribaltamento
    /// </summary>
    public class PianoRibaltamentoDataInfoProvider : EntityDataInfoProviderBase
    {
        
        protected override Type GetEDIType(string EDIName)
        {
            return(typeof(PianiRibaltamento));
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return (null);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT CodPiano,Descrizione,TipoDestinazione,CodCausale,TipoRipartizione,TipoContoAnaliticoDest,CodContoAnaliticoDest, ");
            sb.Append("TipoContoContabileDest,CodContoContabileDest,TipoSottoCommessaDest,CodSottoCommessaDest,TipoSottoCDCDest,CodSottoCDCDest, ");
            sb.Append("CodStato,TipoOrigine,CodContoContabile,CodContoAnalitico,CodCDC,CodSottoCDC,CodCommessa,CodSottoCommessa, ");
            sb.Append("TipoLineaProdottoDest, TipoLineaBusinessDest, LineaProdottoDest, LineaBusinessDest, StornaDaOrigine, CodCausaleStorno, TipoRipartizioneStorno ");
            sb.Append("FROM ANAPianoRibaltamentoTesta ");
            sb.Append("WHERE CodPiano = @CodPiano ");

            PianiRibaltamento pianoRibaltamento = db.ExecuteRead<PianiRibaltamento>(sb.ToString(), Parameters);
            //Carico all'interno del piano di ribaltamento l'array delle righe di ribaltamento
            string codPiano = Parameters["CodPiano"].Value.ToString();
            pianoRibaltamento.RigheRibaltamento = AlbeTorAnalitica.GetRighePianoRibaltamento(AlbeTor, codPiano);
            


            return (pianoRibaltamento);
        }

    }//fine class PianoRibaltamentoDataInfoProvider

}//fine namespace
