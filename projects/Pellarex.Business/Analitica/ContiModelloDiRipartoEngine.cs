/*
 * Builds the list of accounts that can be linked to a distribution model. Read copies the already
 * linked rows and CodRiparto from the parameters, then calls LeggiContiAbbinabili, which reads
 * both from Entity. LeggiContiAbbinabili marks the already linked rows as selected and puts them
 * first. It then appends, unselected, each normal cost/revenue account that has no CDC
 * distribution code and is not yet in the list.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class ContiModelloDiRipartoEngine : ModalEngineBase
    {
        protected ContiModelloDiRipartoEngine(string itemName)
            : base(itemName) { }

        protected ContiModelloDiRipartoEntity Entity => mEntity as ContiModelloDiRipartoEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            var p = param as ContiModelloDiRipartoParamEntity;

            Entity.ContiGiaAbbinati = p.ContiGiaAbbinati;
            Entity.CodRiparto = p.CodRiparto;
            // This call must come after ContiGiaAbbinati and CodRiparto are set, because
            // LeggiContiAbbinabili reads both from Entity.
            Entity.RigheConti = LeggiContiAbbinabili();

            return mEntity;
        }

        private ObservableList<RigaContiModello> LeggiContiAbbinabili()
        {
            List<PianoDeiContiSemplificato> tuttiConti = AlbeTorCommon.GetPianoDeiContiCompleto(
                AlbeTor,
                TipoBilancioConto.CostiRicaviMargine
            );
            List<RigaContiModello> righeGiaAbbinate = Entity.ContiGiaAbbinati;
            // righeGiaAbbinate, listaCompleta and Entity.ContiGiaAbbinati are one list object.
            // Rows appended below therefore also end up in ContiGiaAbbinati, and later lookups in
            // the loop see them, so an account code repeated in the chart is added once.
            List<RigaContiModello> listaCompleta = Entity.ContiGiaAbbinati;
            listaCompleta.ForEach(a => a.Selezionato = true);

            // Only accounts of type Normale with a blank CodiceRipartoCdc qualify.
            foreach (var conto in tuttiConti.Where(a => a.TipoContoContabile == TipoConto.Normale && string.IsNullOrWhiteSpace(a.CodiceRipartoCdc)))
            {
                if (righeGiaAbbinate.FirstOrDefault(a => a.CodConto == conto.Conto) == null)
                {
                    RigaContiModello riga = new();
                    riga.CodConto = conto.Conto;
                    riga.DescrizioneConto = conto.Descrizione;
                    riga.Selezionato = false;
                    riga.CodRiparto = Entity.CodRiparto;

                    listaCompleta.Add(riga);
                }
            }
            return new ObservableList<RigaContiModello>(
                listaCompleta.ToList()
            );
        }
    }
}
