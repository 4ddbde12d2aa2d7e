/*
 * Manages a confirmation dialog whose OperazioniDocumento checklist mirrors the operations object
 * held on the entity. After load, the entity's read-only and hidden option lists are copied into
 * the checklist descriptor. A change to NumeraDocumento, RegistraDocumento, ForzaStatoInCorso or
 * ForzaStatoChiuso builds a parameter snapshot from the entity, lets the operations object
 * recompute itself for that kind of change, stores it back on the entity and then refreshes the
 * read-only list. "Ok" returns the entity itself as the result.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Produzione
{
    public class ConfermaDocumentoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }
        

        public ConfermaDocumentoEntity Entity
        {
            get
            {
                return mEntity as ConfermaDocumentoEntity;
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            // The read-only values are refreshed again after every data change, but the hidden
            // values are set only here on load.
            ImpostaCampiReadOnly();
            ImpostaVisibilitaOpzioni();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "NumeraDocumento":
                    Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.NumeraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                case "RegistraDocumento":
                    Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                // For the two force flags, the entity value is copied onto the operations object
                // before Imposta, so the recomputation sees the new flag. The other two cases rely
                // on the parameter snapshot alone.
                case "ForzaStatoInCorso":
                    Entity.OperazioniDocumento.ForzaStatoInCorso = Entity.ForzaStatoInCorso;
                    Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.ForzaOrdineInCorso);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
                case "ForzaStatoChiuso":
                    Entity.OperazioniDocumento.ForzaStatoChiuso = Entity.ForzaStatoChiuso;
                    Entity.OperazioniDocumento.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.ForzaOrdineChiuso);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumento);
                    break;
            }
            // This runs for every property, including those outside the switch, so the checklist
            // reflects the latest ReadOnlyValues after any change.
            ImpostaCampiReadOnly();
        }

        

        /// <summary>
        /// The snapshot copies seven entity fields at call time, so it has to be built after the
        /// entity already holds the changed value. It is virtual so that a derived manager can
        /// supply a different snapshot.
        /// </summary>
        protected virtual OperazioniOrdineProduzioneParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            return new OperazioniOrdineProduzioneParamEntity()
            {
                DocumentoEmesso        = Entity.DocumentoEmesso,
                DocumentoRegistrato    = Entity.DocumentoRegistrato,
                ForzaStatoChiuso       = Entity.ForzaStatoChiuso,
                ForzaStatoInCorso      = Entity.ForzaStatoInCorso,
                NumeraDocumento        = Entity.NumeraDocumento,
                RegistraDocumento      = Entity.RegistraDocumento,
                StampaDocumento        = Entity.StampaDocumento
                
            };

        }

        protected virtual void ImpostaCampiReadOnly()
        {
            // Clearing and then copying replaces the descriptor list instead of merging into it,
            // so a value removed from the entity list stops being read-only.
            OperazioniDocumento.ReadonlyValues.Clear();
            foreach (string readValue in Entity.OperazioniDocumento.ReadOnlyValues)
            {
                OperazioniDocumento.ReadonlyValues.Add(readValue);
            }
        }

        protected virtual void ImpostaVisibilitaOpzioni()
        {
            OperazioniDocumento.HiddenValues.Clear();
            foreach (string hideValue in Entity.OperazioniDocumento.HiddenValues)
            {
                OperazioniDocumento.HiddenValues.Add(hideValue);
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    Entity.Result = Entity;
                    break;
                case "Close":
                    break;
            }
        }
    }
}
