/*
 * Controls the editing card for a per-commessa quote. OnInit attaches lookup views, browser
 * filters and grid callbacks to control descriptors: the ones declared here and the analytic-row
 * grids from the base class. OnDataLoaded sets read-only flags after each load. OnAllowAction
 * enables or disables named actions from the entity's card state, its progress state and the
 * contents of its rows. The filter callbacks read the current Entity each time a lookup opens, so
 * they see the values the user has entered at that moment.
 */
using Pellarex.EstroAF;
using Entities = Pellarex.Analitica.PreventiviPerCommessaEntity;
using System;
using Pellarex.Entity;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        #region Constructors



        public PreventiviPerCommessaManager():
            base()
        {
        }
      
        #endregion

        #region Properties

        
        /// <summary>
        /// Casts the base field mEntity to the quote entity type. It yields null when mEntity is
        /// null and throws InvalidCastException if mEntity holds a different entity type.
        /// </summary>
        public Entities Entity
        {
            get
            {
                return (Entities)mEntity;
            }
        }



        /// <summary>
        /// These descriptors have protected setters and are dereferenced without null checks in
        /// OnInit. Each one must hold an instance before OnInit runs, or the first assignment to it
        /// throws NullReferenceException.
        /// </summary>
        public ControlDescriptor NumeroPreventivo { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor CodPagamento { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public CodeControlDescriptor CodCommessa { get; protected set; }

        public ComboControlDescriptor StatoAvanzamento { get; protected set; }

        public ControlDescriptor DatePreventivo { get; protected set; }

        public CodeControlDescriptor ProprietaOrdineNonIvato { get; protected set; }

        public GridControlDescriptor RigheSAL { get; protected set; }

        public CodeControlDescriptor RigheSAL_SottocentroSottocommessa { get; protected set; }

        public CodeControlDescriptor RigheSAL_TipologiaPreventivo { get; protected set; }

        public CodeControlDescriptor RigheSAL_CondizionePagamento { get; protected set; }

        public ComboControlDescriptor RigheSAL_TipoRiga { get; protected set; }

        public CodeControlDescriptor RigheSAL_ProdottoFinito { get; protected set; }

        public ControlDescriptor PreventivoIvato { get; protected set; }

        public CodeControlDescriptor DichiarazioneIntenti { get; protected set; }


        #endregion

        #region Init

        public override void OnInit()
        {
            // The base initialisation runs first, and the assignments below then attach this
            // card's views and callbacks to the descriptors.
            base.OnInit();

            //Anagrafica
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            CodCommessa.ViewName = "Commesse";
            CodPagamento.ViewName = "CondizioniPagamento";
            CodClasse.ViewName = "CodClassePreventiviCommessa";
            // Classes offered for the quote are limited to the year of its registration date (see
            // CodClasse_BrowserFilter).
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            //Altri dati
            ProprietaOrdineNonIvato.ViewName = "ProprietaOrdineDaCliente";
            // The filter changes with the entity's VAT flag, so toggling PreventivoIvato changes
            // which ownership records the lookup offers.
            ProprietaOrdineNonIvato.BrowserFilter = ProprietaOrdineNonIvato_BrowserFilter;

            //Righe Analitico
            RigheMovimentoAnaliticoGenericoCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            // All cost grids share RigheMovimentoAnalitico_BeforeDataEdit. Among the revenue
            // grids, generic, materials, detected materials and services each get their own
            // handler, and the remaining revenue grids share
            // RigheMovimentoAnaliticoRicavo_BeforeDataEdit.
            RigheMovimentoAnaliticoGenericoRicavo.BeforeDataEdit = RigheMovimentoAnaliticoGenericoRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoManodopera.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoManodoperaRicavo.BeforeDataEdit = RigheMovimentoAnaliticoRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoManodoperaEsterna.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.BeforeDataEdit = RigheMovimentoAnaliticoRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoMaterialiCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoMaterialiRicavo.BeforeDataEdit = RigheMovimentoAnaliticoMaterialiRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoMaterialiRilevatiCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.BeforeDataEdit = RigheMovimentoAnaliticoMaterialiRilevatiRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoServiziCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoServiziRicavo.BeforeDataEdit = RigheMovimentoAnaliticoServiziRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoLavIntCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoLavIntRicavo.BeforeDataEdit = RigheMovimentoAnaliticoRicavo_BeforeDataEdit;

            RigheMovimentoAnaliticoLavEstCosto.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
            RigheMovimentoAnaliticoLavEstRicavo.BeforeDataEdit = RigheMovimentoAnaliticoRicavo_BeforeDataEdit;

            //BeforeDelete
            RigheMovimentoAnaliticoGenericoCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            // Most grids share RigheMovimentoAnalitico_BeforeDelete. The two labour-revenue grids
            // share RigheMovimentoAnaliticoManodoperaRicavo_BeforeDelete, and the services-revenue
            // grid has its own handler.
            RigheMovimentoAnaliticoGenericoRicavo.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;

            RigheMovimentoAnaliticoManodopera.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoManodoperaRicavo.BeforeDelete = RigheMovimentoAnaliticoManodoperaRicavo_BeforeDelete;

            RigheMovimentoAnaliticoManodoperaEsterna.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.BeforeDelete = RigheMovimentoAnaliticoManodoperaRicavo_BeforeDelete;

            RigheMovimentoAnaliticoMaterialiCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoMaterialiRicavo.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;

            RigheMovimentoAnaliticoMaterialiRilevatiCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;

            RigheMovimentoAnaliticoServiziCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoServiziRicavo.BeforeDelete = RigheMovimentoAnaliticoServizioRicavo_BeforeDelete;

            RigheMovimentoAnaliticoLavIntCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoLavIntRicavo.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;

            RigheMovimentoAnaliticoLavEstCosto.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnaliticoLavEstRicavo.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;

            //SAL Collegato
            RigheMovimentoAnaliticoGenericoRicavo_SALCollegato.BeforeOpen = RigheMovimentoAnaliticoGenericoRicavo_SALCollegato_BeforeOpen;
            // With ModalValidation off and ItemName set, opening this field shows the
            // "PreventiviSelezioneSAL" item, prepared by the BeforeOpen callback above.
            RigheMovimentoAnaliticoGenericoRicavo_SALCollegato.ModalValidation = false;
            RigheMovimentoAnaliticoGenericoRicavo_SALCollegato.ItemName = "PreventiviSelezioneSAL";

            //Righe Sal

            RigheSAL_SottocentroSottocommessa.ViewName = "SottoCommesse";
            RigheSAL_SottocentroSottocommessa.BrowserFilter = RigheSAL_SottocentroSottocommessa_BrowserFilter;
            // The SAL grid has callbacks for editing, before and after deletion, and row-position
            // changes, so that logic can follow the current billing-plan row.
            RigheSAL.BeforeDataEdit = RigheSAL_BeforeDataEdit;
            RigheSAL.BeforeDelete = RigheSAL_BeforeDelete;
            RigheSAL.AfterDelete = RigheSAL_AfterDelete;
            RigheSAL.CurrentPositionChanged = RigheSAL_CurrentPositionChanged;
            RigheSAL_CondizionePagamento.ViewName = "CondizioniPagamento";
            RigheSAL_TipologiaPreventivo.ViewName = "TipologiePreventivi";
            RigheSAL_TipologiaPreventivo.BrowserFilter = RigheSAL_TipologiaPreventivo_BrowserFilter;

            //Dettaglio
            RigheSAL.DetailItemName = "DettaglioPianoFatturazione";
            // The detail item "DettaglioPianoFatturazione" gets its entity from
            // RigheSAL_OnDetailGetEntity and hands results back through RigheSAL_OnDetailClose.
            RigheSAL.OnDetailGetEntity = RigheSAL_OnDetailGetEntity;
            RigheSAL.OnDetailClose = RigheSAL_OnDetailClose;

            RigheSAL_ProdottoFinito.ViewName = "AnagraficaArticoli";
            RigheSAL_ProdottoFinito.BrowserFilter = RigheSAL_ProdottoFinito_BrowserFilter;

            // Seven TipoRigaSAL values go into HiddenValues, so the row-type combo on this card
            // leaves them out. The other enum values stay selectable.
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.MateriePrimeConsumabili);
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.ProdottiFiniti);
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.Provvigioni);
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.LavorazioniEsterne);
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.CommessaDerivata);
            RigheSAL_TipoRiga.HiddenValues.Add((int)TipoRigaSAL.FasiRilevate);
            RigheSAL_TipoRiga.HiddenValues.Add((int)Enum.TipoRigaSAL.Risconto);

            //Preventivo Ivato
            DichiarazioneIntenti.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti.BrowserFilter = DichiarazioneIntenti_BrowserFilter;
        }

        /// <summary>
        /// Adds one equality filter on TipoValoreUnitario, which is Ivato when the quote is
        /// VAT-inclusive and NonIvato otherwise. When Entity is null no filter is added and the
        /// lookup opens unfiltered.
        /// </summary>
        private void ProprietaOrdineNonIvato_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                if (Entity.PreventivoIvato)
                {
                    filters.Filters.Add(new DataParameter("TipoValUnitario", "TipoValoreUnitario", null, DataType.Int, Operator.Equal, TipoValoreUnitario.Ivato));
                }
                else
                {
                    filters.Filters.Add(new DataParameter("TipoValUnitario", "TipoValoreUnitario", null, DataType.Int, Operator.Equal, TipoValoreUnitario.NonIvato));
                }
            }
        }

        /// <summary>
        /// Adds one equality filter on Anno, taken from the year of Entity.DataRegistrazione. For
        /// example, a quote registered in year Y offers only classes with Anno = Y. With no entity
        /// the lookup is unfiltered.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
            }
        }
        
        #endregion

        #region Load Events

        protected override void OnDataLoaded()
        {
            // The base load runs first, and the read-only flags below are then set from the
            // freshly loaded entity.
            base.OnDataLoaded();
            // PreventivoIvato becomes read-only whenever CheckModificaTipoPreventivo returns true,
            // so the VAT mode can only change when that check allows it.
            PreventivoIvato.IsReadOnly = CheckModificaTipoPreventivo();
            ImpostaViewNameAnagraficaPreventivo();
            AbilitazioneCampiColonneGeneraAnalitica();
            // Entity is dereferenced without a null check here, so every load must leave an entity
            // in place. GeneraAnalitica is locked when the quote is Chiuso or when the
            // CostiPrevisionali module is not licensed; either condition alone is enough.
            GeneraAnalitica.IsReadOnly = Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Chiuso || !LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali);
        }

        protected override bool OnAllowAction(string action)
        {
            // Each case either returns its own answer or breaks, and a break leaves the decision
            // to the base class at the end.
            switch (action)
            {
                case "LeadsCliente":
                    // A quote that has not been saved yet (Added) cannot open LeadsCliente. Once
                    // saved, the base class decides.
                    if (Entity.EntityState == CardEntityState.Added)
                        return false;

                    break;
                case "RicalcolaRighe":
                case "RicalcolaRigheRicavo":

                    // Recalculation goes on to the base class only when the quote is saved, no SAL
                    // row has a nonzero PercentualeRicarico, and the state is neither InStudio nor
                    // Chiuso. For example, a saved quote in another state whose SAL rows all have
                    // PercentualeRicarico 0 passes; a single row at 10 returns false.
                    if (Entity.EntityState != CardEntityState.Added &&
                        Entity.RigheSAL.Where(a => a.PercentualeRicarico != 0).Count() <= 0 &&
                        Entity.StatoAvanzamento != StatoAvanzamentoPreventivo.InStudio &&
                        Entity.StatoAvanzamento != StatoAvanzamentoPreventivo.Chiuso)
                    {
                        break;
                    }
                    return false;

                case "GenerazioneOrdiniFatturazione":
                case "GenerazioneOrdiniProduzione":
                    // These two actions return true only when the entity is Added and also Chiuso,
                    // and false in every other case. They are never passed to the base class.
                    if (Entity.EntityState == CardEntityState.Added &&
                        Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Chiuso)
                    {
                        return true;
                    }
                    return false;

                case "CMImportXls":
                    // Spreadsheet import is allowed only on a card already stored, either
                    // unchanged (None) or Modified, and is never allowed on a new Added card.
                    return Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.None;

                case "SbloccaPreventivo":
                    // Unlocking requires an unchanged card (None) in state Chiuso, and none of the
                    // sixteen preventivo row collections may contain a row with RigaRettifica set.
                    // The first collection that has such a row ends the chain and reaches the
                    // return false below. The base class is never consulted for this action.
                    if (Entity.EntityState == CardEntityState.None && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Chiuso)
                        if (Entity.RighePreventivoGenericoCosto.Where(a => a.RigaRettifica).Count() == 0)
                            if (Entity.RighePreventivoGenericoRicavo.Where(a => a.RigaRettifica).Count() == 0)
                                if (Entity.RighePreventivoManodopera.Where(a => a.RigaRettifica).Count() == 0)
                                    if (Entity.RighePreventivoManodoperaRic.Where(a => a.RigaRettifica).Count() == 0)
                                        if (Entity.RighePreventivoManodEsterna.Where(a => a.RigaRettifica).Count() == 0)
                                            if(Entity.RighePreventivoManodEsternaRic.Where(a => a.RigaRettifica).Count() == 0)
                                                if(Entity.RighePreventivoMaterialiCosto.Where(a => a.RigaRettifica).Count() == 0)
                                                    if(Entity.RighePreventivoMaterialiRicavo.Where(a => a.RigaRettifica).Count() == 0)
                                                        if(Entity.RighePreventivoMatRilevCosto.Where(a => a.RigaRettifica).Count() == 0)
                                                            if(Entity.RighePreventivoMatRilevRicavo.Where(a => a.RigaRettifica).Count() == 0) 
                                                                if(Entity.RighePreventivoServiziCosto.Where(a => a.RigaRettifica).Count() == 0)
                                                                    if(Entity.RighePreventivoServiziRicavo.Where(a => a.RigaRettifica).Count() == 0)
                                                                        if(Entity.RighePreventivoLavIntCosto.Where(a => a.RigaRettifica).Count() == 0)
                                                                            if(Entity.RighePreventivoLavIntRicavo.Where(a => a.RigaRettifica).Count() == 0)
                                                                                if(Entity.RighePreventivoLavEstCosto.Where(a => a.RigaRettifica).Count() == 0)
                                                                                    if(Entity.RighePreventivoLavEstRicavo.Where(a => a.RigaRettifica).Count() == 0)
                                                                                        return true;
                    return false;
            }
            // Any action not named above is decided entirely by the base class.
            return base.OnAllowAction(action);
        }

        #endregion
    }
}
