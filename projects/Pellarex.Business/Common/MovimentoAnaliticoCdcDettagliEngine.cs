/*
 * Prepares one detailed analytic cost-centre movement for a modal window. Read loads the company's
 * analytic parameters and the validity-dates flag, then takes the parameters. It either reuses the
 * movement passed in, recomputing its totals, or generates a new one through
 * MovimentiAnaliticiCDCDettagliDataLayer. Unless ANASegueCOGE is set, it then records the original
 * sign of each row's amount.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class MovimentoAnaliticoCdcDettagliEngine : ModalEngineBase
    {
        protected MovimentoAnaliticoCdcDettagliEngine(string itemName)
            : base(itemName)
        { }

        protected MovimentoAnaliticoCdcDettagliEntity Entity
        {
            get { return mEntity as MovimentoAnaliticoCdcDettagliEntity; }
        }
      
        protected override AbstractModalEntity Read(EstroAF.GenericParamEntity param)
        {
            base.Read(param);

            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor));
            
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;

            // Parametri is dereferenced below without a check, so param must be a
            // ParametriMovimentiAnaliticiCDCEntity.
            Entity.Parametri = param as ParametriMovimentiAnaliticiCDCEntity;

            MovimentoAnaliticoCdc MovimentoAnalitico = null;

            // Reuse needs both browsing mode and a supplied movement; if either is missing, a new
            // movement is generated.
            if (Entity.Parametri.OnlyBrowsing && Entity.Parametri.MovimentoAnaliticoDettagliatoCDC != null)
            {
                //Read del movimento, e basta...
                MovimentoAnalitico = Entity.Parametri.MovimentoAnaliticoDettagliatoCDC;
                MovimentoAnalitico.CalcoloTotaleMovimento(Entity.Parametri.ANASegueCOGE);
            }
            else
            {
                MovimentoAnalitico =  this.CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer").GeneraMovimentoAnalitico(Entity.Parametri, false);
            }

            Entity.MovimentoAnaliticoCollegato = MovimentoAnalitico;

            // Row signs are recorded only when analytic accounting does not follow general
            // accounting.
            if (!Entity.Parametri.ANASegueCOGE)
            {
                foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in Entity.MovimentoAnaliticoCollegato.Righe)
                {
                    // The sign comes from CostoVB when it is non-zero, else from RicavoVB, and
                    // zero counts as positive; for example CostoVB -50 gives Negativo, and CostoVB
                    // 0 with RicavoVB 0 gives Positivo.
                    if (riga.CostoVB != 0)
                        riga.SegnoImportoRigaOriginale = riga.CostoVB < 0 ? Segno.Negativo : Segno.Positivo;
                    else
                        riga.SegnoImportoRigaOriginale = riga.RicavoVB < 0 ? Segno.Negativo : Segno.Positivo;


                }
            }

            return Entity;
        }

    }
}
