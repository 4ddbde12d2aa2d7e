/*
 * Specializes the deferred-operations wizard engine for purchase documents by pointing it at the
 * purchase header and property tables and mapping each wizard step to a base transition. Steps
 * move from filters to selection, then simulation, then the check list. Each transition gets the
 * purchase document engine and entity types and an item name derived from the entity's document
 * type. Reading a template also resets document operations to supplier-order defaults.
 */
#region Using Directives

using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.Vendite;
using Pellarex.Produzione;


#endregion

namespace Pellarex.Acquisti
{
    public class OperazioniDifferiteAcquistiEngine : OperazioniDifferiteEngine
    {
        protected OperazioniDifferiteAcquistiEngine(string itemName) : base(itemName)
        {
            // These assignments run after the base constructor, so they replace any table names it
            // set.
            TabellaDocumenti = "PASDocTeste";
            TabellaProprieta = "PASProprieta";
        }

        protected OperazioniDifferiteAcquistiEntity Entity
        {
            get
            {
                // The as-cast yields null if mEntity holds another type, and members that use
                // Entity would then throw.
                return mEntity as OperazioniDifferiteAcquistiEntity;
            }
        }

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
            var result = new ResultEntity();
            // An unknown state runs no transition and returns the new, empty ResultEntity.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        DaImpostazioniASelezione(result);
                        break;
                    }
                case "Selezione":
                    {
                        DaSelezioneASimulazione<DocumentoAcquistoEngine, DocumentoOperativoEntity>(result, ItemName.GetItemName(Entity.TipoDocumento));
                        break;
                    }
                case "Simulazione":
                    {
                        DaSimulazioneAListaControllo<DocumentoAcquistoEngine, DocumentoAcquistoEntity>(result, false, ItemName.GetItemName(Entity.TipoDocumento));
                        break;
                    }
                case "ListaControllo":
                    {
                        // This is the same transition as from Simulazione, with the flag set to
                        // true to tell the two steps apart.
                        DaSimulazioneAListaControllo<DocumentoAcquistoEngine, DocumentoAcquistoEntity>(result, true, ItemName.GetItemName(Entity.TipoDocumento));
                        break;
                    }
            }
            return result;
        }

        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            // The base runs first, so the operations it left on the entity are then replaced.
            base.ReadFromTemplate(templateName);

            var defaultParam = new OperazioniDocumentiParamEntity();
            // Numbering, registration and printing start disabled.
            defaultParam.NumeraDocumento = false;
            defaultParam.RegistraDocumento = false;
            defaultParam.StampaDocumento = false;
            defaultParam.TipoDocumento = Enum.TipologiaDocumento.OrdineAFornitore;

            var defaultDoc = new OperazioniDocumenti();
            defaultDoc.SetDefaultOperazioni(defaultParam);

            Entity.OperazioniDocumenti = defaultDoc;

            return Entity;
        }

    }
}
