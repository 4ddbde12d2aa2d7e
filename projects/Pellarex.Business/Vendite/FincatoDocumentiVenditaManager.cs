/*
 * Base for the sales fincato print managers: it fixes the counterpart registry to customers and
 * adds the transport-sheet, accompanying-flag and language controls. OnDataLoaded decides which of
 * those controls are editable from the document type and the entity flags. AbilitaControlli locks
 * them again for a document that already exists. OnDataChanged keeps the counterpart view and the
 * language in step with edits, and after a preview OnAfterAction can open a second preview for the
 * transport sheet.
 */
using System.Collections.Generic;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Enum;
namespace Pellarex.Vendite
{
    public abstract class FincatoDocumentiVenditaManager : FincatoDocumentiOperativoManager
    {
        protected override string mViewAnagrafica => ViewNames.AnagraficaClienti;

        #region ControlDescriptor
        public ControlDescriptor SchedaTrasporto { get; protected set; }
        public ControlDescriptor Accompagnatoria { get; protected set; }
        #endregion

        #region CodeControlDescriptor
        public CodeControlDescriptor CodLingua { get; protected set; }
        #endregion


        public FincatoDocumentiVenditaEntity Entity
        {
            get
            {
                return mEntity as FincatoDocumentiVenditaEntity;
            }
        }

        #region Constructor
        public FincatoDocumentiVenditaManager()
        { }

        #endregion Constructor


        #region Methods
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Only the two preview actions can trigger the extra sheet, and only for the four
            // document types that also unlock the transport-sheet control on load.
            if (action == "Preview" || action == "PreviewNew")
            {
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata ||
                    Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoriaContabilita ||
                    Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                    Entity.TipoDocumento == TipologiaDocumento.ScontrinoFiscaleIVA)
                {
                    // Skipped when the documents come from the Fincatura origin; for every other
                    // origin the StampaSchedaTrasporto flag decides.
                    if (Entity.OrigineDocumenti != TipoOrigineStampaDocumenti.Fincatura)
                    {
                        if (Entity.StampaSchedaTrasporto)
                        {
                            // A fresh transport-sheet entity is fetched from the server with empty
                            // generic parameters and then filled from the current print
                            // parameters.
                            FincatoSchedaDiTrasportoEntity SchedaTrasportoEntity = mServerCommand.GetEntity<FincatoSchedaDiTrasportoEntity>(ItemName.FincatoSchedaDiTrasporto, new GenericParamEntity());

                            List<string> LProp = new List<string>();
                            LProp.Add("StatoChiusura");
                            LProp.Add("StatoChiusuraArray");
                            LProp.Add("StatoDocumento");
                            LProp.Add("ItemName");
                            // The four listed property names go to the mapper with both entities;
                            // ItemName is set explicitly right after, so the sheet always carries
                            // its own item name whatever the copy did.
                            EntityMapper.Copy(Entity, SchedaTrasportoEntity, LProp);
                            SchedaTrasportoEntity.ItemName = ItemName.FincatoSchedaDiTrasporto;

                            // Always opened with PrintAction.Preview, whichever of the two preview
                            // actions ran.
                            ClientCommand.ShowReport(ItemName.FincatoSchedaDiTrasporto, SchedaTrasportoEntity, null, null, PrintAction.Preview);
                        }
                    }
                }
            }


        }

       

        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

            // Only the two invoice types can be marked as accompanying; every other type gets the
            // flag locked.
            if(Entity.TipoDocumento==TipologiaDocumento.FatturaImmediata||Entity.TipoDocumento==TipologiaDocumento.FatturaAccompagnatoriaContabilita)
            {
                Accompagnatoria.IsReadOnly = false;
            }
            else
            {
                Accompagnatoria.IsReadOnly = true;
            }
            
            // gestione scheda di trasporto
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata && Entity.Accompagnatoria ||
                Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoriaContabilita && Entity.Accompagnatoria ||
                Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                Entity.TipoDocumento == TipologiaDocumento.ScontrinoFiscaleIVA)
            {
                SchedaTrasporto.IsReadOnly = false;
            }
            else
            {
                SchedaTrasporto.IsReadOnly = true;
            }
            // For receipts, the counterpart lookup follows the loaded TipologiaControparte: cash
            // registers for CassaCorrispettivi, customers otherwise; other types keep the view
            // already set.
            if (Entity.TipoDocumento == TipologiaDocumento.Scontrini)
            {
                if (Entity.TipologiaControparte == TipoAnagraficaOperativa.CassaCorrispettivi)
                {
                    IdAnagrafica.ViewName = ViewNames.CasseCorrispettivi;
                }
                else
                {
                    IdAnagrafica.ViewName = ViewNames.AnagraficaClienti;
                }
            }
            CodLingua.ViewName = "Lingue";
            CodLingua.IsReadOnly = false;
            // When language handling is disabled, the language is forced to IT and locked,
            // overwriting any loaded value.
            if (!Entity.AbilitaPelderoInLingua)
            {
                CodLingua.IsReadOnly = true;
                Entity.Lingua = "IT";
            }

            // An empty language also falls back to IT, so after load Lingua is never null or
            // empty.
            if (string.IsNullOrEmpty(Entity.Lingua))
            {
                Entity.Lingua = "IT";
            }

            // Without a counterpart (IdAnagrafica 0), the language stays locked until one is
            // chosen; see the IdAnagrafica branch of OnDataChanged.
            if (Entity.IdAnagrafica == 0)
            {
                CodLingua.IsReadOnly = true;
            }
            //FINE LINGUE 

        }

        protected override void AbilitaControlli()
        {
            base.AbilitaControlli();

            // A non-zero IdDocumento marks an existing document, whose accompanying flag and
            // language are locked whatever OnDataLoaded decided, provided derived classes call
            // this after the base load as the shown ones do.
            if (Entity.IdDocumento != 0)
            {
                Accompagnatoria.IsReadOnly = true;
                CodLingua.IsReadOnly = true;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
           
            base.OnDataChanged(e);

            //modifica intestazione in base a documento di emissione base
            if (Entity.TipoDocumento == TipologiaDocumento.Scontrini && e.Property == "Proprieta")
            {
                if (!string.IsNullOrWhiteSpace(Entity.Proprieta))
                {

                TipoAnagraficaOperativa TipologiaControparte = ((ProprietaDocumentoOperativo)AlbeTorCommon.GetProprietaDocumentoVendita(this.mServerCommand.AlbeTor, Entity.Proprieta)).CausaleContabileEDI.TipoAnagrafica;
                if (TipologiaControparte == TipoAnagraficaOperativa.CassaCorrispettivi)
                {
                        IdAnagrafica.ViewName = ViewNames.CasseCorrispettivi;

                }
                else
                    IdAnagrafica.ViewName = ViewNames.AnagraficaClienti;
                }


            }
            //LINGUE 
            if (e.Property == "IdAnagrafica" && Entity.AbilitaPelderoInLingua)
            {
                // Choosing a customer copies its language when it has one and otherwise keeps the
                // current Lingua; clearing the customer (0) resets to IT and locks the field,
                // matching the load rule.
                if (Entity.IdAnagrafica != 0)
                {
                    AnagraficaCliente MyAnag = (AnagraficaCliente)AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica);
                    if (MyAnag != null)
                    {
                        if (!string.IsNullOrEmpty(MyAnag.Lingua))
                            Entity.Lingua = MyAnag.Lingua;
                    }
                    CodLingua.IsReadOnly = false;
                   

                }
                else
                {
                    Entity.Lingua = "IT";
                    CodLingua.IsReadOnly = true;
                }
            }

        }
        #endregion Methods

    }
}
