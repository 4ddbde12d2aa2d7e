/*
 * Annual VAT return report mask built on DichiarazioneIvaReportManager, whose OnInit creates the
 * report command used here. When a non-zero year is entered, the annual VAT settlement for that
 * year and the entity's period is fetched and passed to the entity. Before a preview,
 * CheckLiquidazione returns a warning when no valid settlement exists. When the period is not
 * definitive, it asks the user to confirm.
 */
using System;
using EstroAF = Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class DichiarazioneIvaAnnualeManager : DichiarazioneIvaReportManager
    {
        public DichiarazioneIvaAnnualeManager() : base() { }

        public new DichiarazioneIvaAnnualeEntity Entity
        {
            get { return mEntity as DichiarazioneIvaAnnualeEntity; }
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // The default year 0 is skipped, so clearing the year triggers no lookup.
            if (e.Property == "Anno" && Entity.Anno != default(int))
            {
                //recupero l'oggetto liquidazione
                var liquidazione = AlbeTorContabilita.GetLiquidazioneIva(mServerCommand.AlbeTor, Entity.Anno, Enum.TipoLiquidazioneIva.Annuale, Entity.Periodo);
                
                // gestisco la valorizzazione biuni derivabili dalla liquidazione e la disabilitazione di campi come di consueto dichiarazione iva
                Entity.SetLiquidazioneIva(liquidazione);
            }
        }

        protected override EstroAF.MessageList OnBeforeAction(string action)
        {
            // For both preview actions the check replaces the base handling; every other action
            // goes to the base.
            if (action == "Preview" || action == "PreviewNew")
                return CheckLiquidazione();
            else
                return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Returns an empty list when the settlement is valid and definitive, or when the user
        /// answers Yes; otherwise it returns a single warning.
        /// </summary>
        private EstroAF.MessageList CheckLiquidazione()
        {
            var messageList = new EstroAF.MessageList();


            
            if (!Entity.LiquidazioneIvaEDI.IsValid)
                messageList.Add(new EstroAF.MessageItem("Attenzione, per il periodo selezionato non è presente una liquidazione annuale. Lanciare la liquidazione annuale del periodo e salvare i dati in definitivo", -1, EstroAF.MessageType.Warning));

            else if (!Entity.LiquidazioneIvaEDI.PeriodoDefinitivo)
            {
                //Chiedo conferma all'utente se vuole continuare
                if (ClientCommand.ShowUserMessage(new EstroAF.TextItem("Il periodo non è stato liquidato. Il riepilogo non conterrà dati significativi. Si desidera continuare?", -1), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.No)
                    messageList.Add(new EstroAF.MessageItem("Operazione interrotta dall'utente", -1, EstroAF.MessageType.Warning));

            }

            return messageList;

        }
    }
}
