/*
 * Drives a document-confirmation dialog whose checklist offers numbering, registration, stock
 * registration and stock value updates. When one of these flags changes, the entity's
 * OperazioniDocumento recalculates itself from a snapshot of document state and user choices, and
 * is stored back. The checklist's read-only items are then copied from it again. Hidden items are
 * copied only once, at load. "Ok" returns the entity itself as the result.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class ConfermaDocumentoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        # region Controls Layout
        public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }

        #endregion

        public ConfermaDocumentoEntity Entity { get { return mEntity as ConfermaDocumentoEntity; } }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            ImpostaCampiReadOnly();
            ImpostaVisibilitaOpzioni();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Each flag passes the matching TipoDataChanged, so Imposta knows which toggle moved.
            // SetOperazioniDocumenti then stores the recalculated set back on the entity. Other
            // properties skip the recalculation.
            switch (e.Property)
            {
                case "NumeraDocumento":
                    Entity.OperazioniDocumento.Imposta(
                        ImpostaOperazioniDocumentiParamEntity(),
                        TipoDataChanged.NumeraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                case "RegistraDocumento":
                    Entity.OperazioniDocumento.Imposta(
                        ImpostaOperazioniDocumentiParamEntity(),
                        TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                case "RegistraMagazzino":
                    Entity.OperazioniDocumento.Imposta(
                        ImpostaOperazioniDocumentiParamEntity(),
                        TipoDataChanged.RegistraMagazzino);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                case "AggiornaValoriMagazzino":
                    Entity.OperazioniDocumento.Imposta(
                        ImpostaOperazioniDocumentiParamEntity(),
                        TipoDataChanged.AggiornaValoriMagazzino);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;

            }
            // Runs after every change, so the checklist locks follow whatever Imposta just
            // decided.
            ImpostaCampiReadOnly(); 
        }

        /// <summary>
        /// Merges the document's current state flags, read from OperazioniDocumento, with the
        /// user's choices, read from the entity. Being virtual, an override changes what Imposta
        /// receives.
        /// </summary>
        protected virtual OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            var operazioniDocumentoParam = new OperazioniDocumentiParamEntity()
            {
                TipoDocumento = Entity.OperazioniDocumento.TipoDocumento,
                DocumentoEmesso = Entity.OperazioniDocumento.DocumentoEmesso,
                DocumentoRegistrato = Entity.OperazioniDocumento.DocumentoRegistrato,
                DocumentoRegistratoMagazzino = Entity.OperazioniDocumento.DocumentoRegistratoMagazzino,
                DocumentoStampato = Entity.OperazioniDocumento.DocumentoStampato,
                AggiornaValoriMagazzino = Entity.AggiornaValoriMagazzino,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                RegistraMagazzino = Entity.RegistraMagazzino,
                StampaDocumento = Entity.StampaDocumento,
            };
            return operazioniDocumentoParam;
        }

        protected virtual void ImpostaCampiReadOnly()
        {
            // Clearing before copying releases items that the entity no longer reports as
            // read-only.
            OperazioniDocumento.ReadonlyValues.Clear();
            foreach (var itemtoRead in Entity.OperazioniDocumento.ReadOnlyValues)
            {
                OperazioniDocumento.ReadonlyValues.Add(itemtoRead);
            }
        }

        protected virtual void ImpostaVisibilitaOpzioni()
        {
            // Called only from OnDataLoaded, so hidden options are fixed for the dialog's
            // lifetime.
            OperazioniDocumento.HiddenValues.Clear();
            foreach (var itemToHide in Entity.OperazioniDocumento.HiddenValues)
            {
                OperazioniDocumento.HiddenValues.Add(itemToHide);
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // The caller receives the entity with its chosen flags and its recalculated
                    // OperazioniDocumento.
                    Entity.Result = Entity;
                    
                    break;
                // Close leaves Result unset.
                case "Close":

                    break;
            }
        }
    }

}
