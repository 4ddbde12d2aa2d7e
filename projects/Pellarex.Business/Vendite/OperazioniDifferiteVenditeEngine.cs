/*
 * Configures the deferred-operations wizard for sales documents. The constructor points the base
 * engine at the ATTDocTeste documents and ATTProprieta properties tables. ToNextState moves the
 * wizard from filters to selection, simulation and check list; the simulation step uses
 * operations-document engine types, while both later steps use sales-document types. Each step
 * takes its item name from the entity's document type. Loading a template resets the document
 * operations to defaults with numbering, registration and printing off.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;

namespace Pellarex.Vendite
{
    public class OperazioniDifferiteVenditeEngine : OperazioniDifferiteEngine
    {
        #region Protected constructor

        protected OperazioniDifferiteVenditeEngine(String itemName)
            : base(itemName)
        {
            // Set in the constructor, so the tables are fixed before any wizard state is opened or
            // saved.
            TabellaDocumenti = "ATTDocTeste";
            TabellaProprieta = "ATTProprieta";
        }
        #endregion
        #region Protected properties

        protected OperazioniDifferiteVenditeEntity Entity
        {
            get { return mEntity as OperazioniDifferiteVenditeEntity; }
        } 
        #endregion

        #region Protected methods

        /// <summary>
        /// This override and SaveState only delegate to the base engine.
        /// </summary>
        protected override AbstractWizardEntity OpenState(WizardState state)
        {
            return base.OpenState(state);
        }

        protected override ResultEntity SaveState(WizardState state)
        {
            return base.SaveState(state);
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity resultEntity = new ResultEntity();

            // An unrecognized current state performs no transition and returns the new result
            // unchanged.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    DaImpostazioniASelezione(resultEntity);
                    break;
                case "Selezione":
                    DaSelezioneASimulazione<DocumentoOperativoEngine, DocumentoOperativoEntity>(resultEntity, ItemName.GetItemName(Entity.TipoDocumento));
                    break;
                // Simulazione and ListaControllo call the same method, differing only in the
                // boolean flag: false here, true for the check list.
                case "Simulazione":
                    DaSimulazioneAListaControllo<DocumentoVenditaEngine, DocumentoVenditaEntity>(resultEntity, false, ItemName.GetItemName(Entity.TipoDocumento));
                    break;
                case "ListaControllo":
                    DaSimulazioneAListaControllo<DocumentoVenditaEngine, DocumentoVenditaEntity>(resultEntity, true, ItemName.GetItemName(Entity.TipoDocumento));
                    break;
            }

            return resultEntity;
        }

        protected override AbstractWizardEntity ReadFromTemplate(String templateName)
        {
            base.ReadFromTemplate(templateName);
            // The settings turn off numbering, registration and printing and use type Nessuno. The
            // resulting defaults replace whatever operations the base template read placed on the
            // entity.
            OperazioniDocumentiParamEntity settingEntity = new OperazioniDocumentiParamEntity();
            settingEntity.NumeraDocumento = false;
            settingEntity.RegistraDocumento = false;
            settingEntity.StampaDocumento = false;
            settingEntity.TipoDocumento = TipologiaDocumento.Nessuno;

            OperazioniDocumenti operazioni = new OperazioniDocumenti();
            operazioni.SetDefaultOperazioni(settingEntity);

            Entity.OperazioniDocumenti = operazioni;

            return Entity;
        } 
        #endregion
    }
}
