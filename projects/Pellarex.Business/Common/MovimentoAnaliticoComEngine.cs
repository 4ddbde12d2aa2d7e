/*
 * Chooses the analytic commercial movement that the modal entity shows, depending on the document
 * type, the linked document type, browsing mode and whether a movement was supplied. Read loads
 * the company's analytic parameters and the validity-dates flag, then checks five branches in
 * order, where the first match wins. The branches either reuse the supplied movement (with or
 * without recomputing its totals), build a filtered copy of it, or generate a new one through
 * MovimentiAnaliticiComDataLayer. Last, every row gets its original amount sign.
 */
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class MovimentoAnaliticoComEngine : ModalEngineBase
    {
        protected MovimentoAnaliticoComEngine(string itemName)
            : base(itemName)
        { }

        protected MovimentoAnaliticoComEntity Entity
        {
            get { return mEntity as MovimentoAnaliticoComEntity; }
        }
      
        protected override AbstractModalEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);

            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor));
            
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

            Entity.Parametri = param as ParametriMovimentiAnaliticiComEntity;

            // Goods collection, production unload and load from production, or a warehouse
            // movement linked to an unload from production, reuse the supplied movement and
            // recompute its totals, but only in browsing mode.
            if ((Entity.Parametri.TipoDocumento == TipologiaDocumento.RitiroMerce 
                || Entity.Parametri.TipoDocumento == TipologiaDocumento.ScaricoProduzione
                || Entity.Parametri.TipoDocumento == TipologiaDocumento.CaricoDaProduzione
                || (Entity.Parametri.TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino && Entity.Parametri.TipoDocumentoCollegato == TipologiaDocumento.ScaricoDaProduzione)) && Entity.Parametri.MovimentoAnaliticoCom != null && Entity.Parametri.OnlyBrowsing)
            {
                Entity.MovimentoAnaliticoCollegato = Entity.Parametri.MovimentoAnaliticoCom;
                Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento();
            }
            else if (Entity.Parametri.TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino && Entity.Parametri.TipoDocumentoCollegato == TipologiaDocumento.ScaricoDaProduzione && Entity.Parametri.MovimentoAnaliticoCom != null && Entity.Parametri.MovimentoAnaliticoCom.Testa.MovimentoManuale)
            {
                // Reached for a warehouse movement linked to an unload from production outside
                // browsing; a manually entered supplied movement is kept as is, with its totals
                // recomputed.
                Entity.MovimentoAnaliticoCollegato = Entity.Parametri.MovimentoAnaliticoCom;
                Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento();
            }
            else if (Entity.Parametri.TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino && Entity.Parametri.OnlyBrowsing)
            {
                // Any other warehouse movement in browsing mode shows only the transfer rows of
                // the supplied movement, or of a generated one if none was supplied.
                MovimentoAnaliticoCom MovimentoCom = null;

                if (Entity.Parametri.MovimentoAnaliticoCom == null)
                {                       
                    MovimentoCom = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer").GeneraMovimentoAnalitico(Entity.Parametri, false);
                }
                else
                {
                    MovimentoCom = Entity.Parametri.MovimentoAnaliticoCom;
                }

                MovimentoAnaliticoCom MovimentoTemp = new MovimentoAnaliticoCom();                

                MovimentoTemp.Testa = MovimentoCom.Testa;

                // A row is kept only when LinkIdRiga > 0 and its type is ProduzioneDirTrasf or
                // ProduzioneIndTrasf; all other rows are left out of the shown movement.
                foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in MovimentoCom.Righe.Where(r => r.LinkIdRiga > 0))
                {
                    if (riga.TipoMovimento == TipoMovimentoAnalitico.ProduzioneDirTrasf || riga.TipoMovimento == TipoMovimentoAnalitico.ProduzioneIndTrasf)
                        MovimentoTemp.Righe.Add(riga);
                }

                Entity.MovimentoAnaliticoCollegato = MovimentoTemp;
            }
            else if (Entity.Parametri.MovimentoAnaliticoCom != null && Entity.Parametri.OnlyBrowsing)
            {
                // For other document types, a supplied movement is shown in browsing mode without
                // recomputing its totals.
                Entity.MovimentoAnaliticoCollegato = Entity.Parametri.MovimentoAnaliticoCom;                
            }
            else
            {
                // In every remaining case a new movement is generated from the parameters.
                Entity.MovimentoAnaliticoCollegato = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer").GeneraMovimentoAnalitico(Entity.Parametri, false);
            }

            // Unlike the cost-centre details engine, signs are recorded for every row whatever the
            // branch: CostoVB when non-zero, else RicavoVB, with zero counted as positive.
            foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in Entity.MovimentoAnaliticoCollegato.Righe)
            {
                if (riga.CostoVB != 0)
                    riga.SegnoImportoRigaOriginale = riga.CostoVB < 0 ? Segno.Negativo : Segno.Positivo;
                else
                    riga.SegnoImportoRigaOriginale = riga.RicavoVB < 0 ? Segno.Negativo : Segno.Positivo;
            }
            return Entity;
        }

    }
}
