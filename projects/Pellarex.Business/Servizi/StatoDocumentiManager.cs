/*
 * Shows a document's status card mostly read-only. At load it locks the currency and counterparty
 * fields and the Emesso, Registrato and Magazzino flags, and hides flags that do not apply to the
 * document type. It also points the counterparty field at the register matching the entity's kind
 * of counterparty.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi {
    public class StatoDocumentiManager : UIManagerBase {
        protected CardCommand mServerCommand;
        public CodeControlDescriptor CodDivisa { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ChecklistControlDescriptor Flag { get; protected set; }
        public ControlDescriptor CampiDisattivati { get; protected set; }
        public ControlDescriptor CampiAttivati { get; protected set; }
        public ControlDescriptor ProvvigioneFattura { get; protected set; }
        public ControlDescriptor Magazzino { get; protected set; }
        public StatoDocumentiManager() { }
        public new StatoDocumentiEntity Entity {
            get { return (StatoDocumentiEntity)mEntity; }
        }
        public override void OnInit() {
            mServerCommand = CreateCommand<CardCommand>();
            CodDivisa.ViewName = "Divise";
            IdAnagrafica.ViewName = "AnagraficaClienti";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();

            MakeAllReadOnly();

            // Checked in order: Fornitore, then Lead, then the operating type CassaCorrispettivi.
            // Anything else falls back to AnagraficaClienti, the same view OnInit sets.
            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore) {
                IdAnagrafica.ViewName = "AnagraficaFornitori";
            }else if(Entity.TipologiaAnagrafica == TipoAnagrafica.Lead){
                IdAnagrafica.ViewName = "AnagraficaLeads";
            } else if (Entity.TipoAnagraficaOperativa == TipoAnagraficaOperativa.CassaCorrispettivi) {
                IdAnagrafica.ViewName = "CasseCorrispettivi";
            } else{
                IdAnagrafica.ViewName = "AnagraficaClienti";
            }

        }
        private void MakeAllReadOnly(){
            CampiDisattivati.IsReadOnly = true;
            CodDivisa.IsReadOnly = true;
            IdAnagrafica.IsReadOnly = true;
            Flag.ReadonlyValues.Add("Emesso");
            Flag.ReadonlyValues.Add("Registrato");
            Flag.ReadonlyValues.Add("Magazzino");

            // ProvvigioneFatturata stays visible only for documents outside the Ordine family that
            // are one of the four invoice or fee types. For example, an order or a NotaDiCredito
            // hides it.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Ordine) {
                Flag.HiddenValues.Add("ProvvigioneFatturata");
            } else if (Entity.TipoDocumento != TipologiaDocumento.FatturaEmessa &&
                Entity.TipoDocumento != TipologiaDocumento.FatturaRicevuta &&
                Entity.TipoDocumento != TipologiaDocumento.FatturaVenditaPA &&
                Entity.TipoDocumento != TipologiaDocumento.ParcellaVenditaPA
                ) {
                Flag.HiddenValues.Add("ProvvigioneFatturata");
            }
            // For NotaDiCredito and DocumentoDiTrasportoReso the Magazzino flag is hidden as well
            // as being read-only.
            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito || 
                Entity.TipoDocumento == TipologiaDocumento.DocumentoDiTrasportoReso) {
                Flag.HiddenValues.Add("Magazzino");
            }
        }
    }
}
