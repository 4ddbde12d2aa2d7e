/*
 * Fills the modal entity with the analytic cost-centre movements linked to a document or to a
 * first-note entry. Read runs the base read and stores the parameters on the entity. In browsing
 * mode it reads the existing movements through MovimentiAnaliticiCDCDataLayer; otherwise it
 * generates them from the parameters. Any list still null is then replaced by an empty one related
 * on IdRelation. Last, the company's analytic settings are copied when they are valid.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class MovimentiAnaliticiCDCEngine : ModalEngineBase
    {
        protected MovimentiAnaliticiCDCEngine(string itemName)
            : base(itemName)
        { }

        protected MovimentiAnaliticiCDCEntity Entity
        {
            get { return mEntity as MovimentiAnaliticiCDCEntity; }
        }
      
        protected override AbstractModalEntity Read(EstroAF.GenericParamEntity param)
        {
            // The return value is discarded; everything below goes through Entity, which casts
            // mEntity.
            base.Read(param);

            // The branches below dereference Parametri without a check, so param must be a
            // ParametriMovimentiAnaliticiCDCEntity.
            Entity.Parametri = param as ParametriMovimentiAnaliticiCDCEntity;

            MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer = this.CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");

            if (Entity.Parametri.OnlyBrowsing)
            {
                // From a first note only the main movements are read; the expense list stays null
                // here and is replaced by an empty list further down.
                if (Entity.Parametri.ModaleDaPrimaNota)
                {
                    //da PN
                    Entity.MovimentiAnaliticiCollegati = movimentiAnaliticiCDCDataLayer.Read_PrimaNota(Entity.Parametri.IdDocumento);                    
                }
                else
                {
                    //da documento
                    if (Entity.Parametri.IdPrimaNota == 0)
                    {
                        // With no first-note id, the expense link references are looked up by
                        // document id and document type.
                        Entity.Parametri.RiferimentoLinkMovSpeseCdcEntity = movimentiAnaliticiCDCDataLayer.Read_RiferimentiLinkMovSpeseCdc(Entity.Parametri.IdDocumento, Entity.Parametri.TipoDocumento);
                    }
                    else
                    {
                        // Otherwise they are looked up by the first-note id alone.
                        Entity.Parametri.RiferimentoLinkMovSpeseCdcEntity = movimentiAnaliticiCDCDataLayer.Read_RiferimentiLinkMovSpeseCdc(Entity.Parametri.IdPrimaNota);
                    }


                    Entity.MovimentiAnaliticiCollegati = movimentiAnaliticiCDCDataLayer.Read_Documento(Entity.Parametri.IdDocumento, Entity.Parametri.TipoFamiglia, true);
                    // The expense read consumes the link references just stored in Parametri, so
                    // the lookup above must run first.
                    Entity.MovimentiAnaliticiCollegatiSpese = movimentiAnaliticiCDCDataLayer.Read_Spese_Documento(Entity.Parametri.IdDocumento, Entity.Parametri.TipoFamiglia, Entity.Parametri.TipoDocumento, Entity.Parametri.RiferimentoLinkMovSpeseCdcEntity, true);
                }
            }
            else
            {
                // Outside browsing, both lists are generated from the parameters instead of being
                // read.
                Entity.MovimentiAnaliticiCollegati = movimentiAnaliticiCDCDataLayer.GeneraMovimentiAnalitici(Entity.Parametri, false);
                Entity.MovimentiAnaliticiCollegatiSpese = movimentiAnaliticiCDCDataLayer.GeneraMovimentiAnaliticiSpese(Entity.Parametri);
            }

            // Whichever branch ran, Read never returns with a null movement list; both sides of
            // the empty list are related on IdRelation as an Int.
            if (Entity.MovimentiAnaliticiCollegati == null)
            {
                Entity.MovimentiAnaliticiCollegati = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(
                                                                   new System.Collections.Generic.List<TestaMovimentoAnaliticoCdcCollegatoEntity>(),
                                                                   new System.Collections.Generic.List<RigaMovimentoAnaliticoCdcCollegatoEntity>(),
                                                                   new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
            }

            if (Entity.MovimentiAnaliticiCollegatiSpese == null)
            {
                Entity.MovimentiAnaliticiCollegatiSpese = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(
                                                                   new System.Collections.Generic.List<TestaMovimentoAnaliticoCdcCollegatoEntity>(),
                                                                   new System.Collections.Generic.List<RigaMovimentoAnaliticoCdcCollegatoEntity>(),
                                                                   new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
            }

            ParametriAziendaAnalitica pa = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
            // The three flags are copied only when the company's analytic parameters are valid;
            // otherwise the entity keeps its current values.
            if (pa.IsValid)
            {
                Entity.GestisciLineaProdotto = pa.GestisciLineaProdotto;
                Entity.GestisciUnitaBusiness = pa.GestisciUnitaBusiness;
                Entity.AbilitaGestioneDateValidita = pa.AbilitaGestioneDateValidita;
            }

            return Entity;
        }

    }
}
