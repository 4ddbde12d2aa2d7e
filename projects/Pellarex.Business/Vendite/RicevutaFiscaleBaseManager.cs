/*
 * Manages receipt-type sales documents on top of DocumentoVenditaManager. The type of party on the
 * property's accounting causal decides two things: whether the party lookup shows cash registers
 * or customers, and whether the activity actions are offered. When a property change switches that
 * type, the chosen party is cleared. OnBeforeAction checks Intrastat first, and OnAction adds
 * receipt-specific actions after the base handling. The document operation parameters always
 * number and register the document, but never print it. On load, fields that do not apply to
 * receipts are locked or hidden, and the VAT sectional browser gets a corrispettivi filter for
 * most document types.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Common;
using System;

namespace Pellarex.Vendite
{
    public class RicevutaFiscaleBaseManager : DocumentoVenditaManager
    {
        /// <summary>
        /// Both OnDataChanged_CodProprieta and OnDataLoaded assign this to IdAnagrafica.ViewName,
        /// so the party browser follows the current causal.
        /// </summary>
        protected override string GetViewNameAnagrafica 
        { 
            get
            {
                if (Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
                    return "CasseCorrispettivi";
                else
                    return "AnagraficaClienti";
            }
        }


        protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
        {
            // The type is captured before the base handler runs. If CodiceProprieta is blank it
            // stays Nessuna, so any other type read afterwards counts as a change.
            TipoAnagraficaOperativa ta = TipoAnagraficaOperativa.Nessuna;

            if (!String.IsNullOrWhiteSpace(Entity.CodiceProprieta))
            {
                ta = Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica;
            }

            // The comparison below reads ProprietaEDI after this call, so the old type has to be
            // captured before it.
            base.OnDataChanged_CodProprieta(e);

            IdAnagrafica.ViewName = GetViewNameAnagrafica;

           // For example, going from Nessuna or a customer type to CassaCorrispettivi clears
           // IdAnagrafica and ContoClienteFornitore, so a party from the other list is not kept.
           if (Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != ta)
           {
               Entity.IdAnagrafica = 0;
               Entity.ContoClienteFornitore = String.Empty;
           }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Activity actions are offered only when the party is not a cash register.
                case "VisualizzaAttivita": return base.OnAllowAction(action) && Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.CassaCorrispettivi;
                case "InserisciAttivita": return base.OnAllowAction(action) && !(Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi);


                case "ImportatoreOrdiniDaCliente":
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(Enum.ModuliGestionali.OrdiniCliente);

                case "ImportatoreRicevuteFiscaliProvvisorie":
                    // Provisional receipts can be imported only into a document that is neither
                    // imported itself nor provisional.
                    return base.OnAllowAction(action) && Entity.TestaImportata == false && Entity.Provvisoria == false;
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // For Intrastat, the messages from VerificaApriIntrastat replace the base checks
            // entirely.
            if (action == "Intrastat")
                return VerificaApriIntrastat();

            return base.OnBeforeAction(action);
        }

        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            var param = base.ImpostaOperazioniDocumentiParamEntity();
            param.NumeraDocumento = true;
            param.RegistraDocumento = true;

            // A document that is already issued keeps registration but skips numbering.
            if (Entity.Emesso)
                param.NumeraDocumento = false;

            param.StampaDocumento = false;

            // All three conditions are needed. For example, a blank CausaleMagazzino gives false
            // even when warehouse rows exist and Accompagnatoria is set.
            param.RegistraMagazzino = !String.IsNullOrWhiteSpace(Entity.CausaleMagazzino) && RigheMagazzinoPresenti() && Entity.Accompagnatoria;

            return param;
        }

        protected override void OnAction(string action)
        {
            // The base handling runs for every action before the receipt-specific cases below.
            base.OnAction(action);

            switch (action)
            {
                case "CastellettoIva":
                    base.ApriCastellettoIva();
                    break;

                case "ImportatoreOrdiniDaCliente":
                    ApriImportatore(action, TipologiaDocumento.OrdineDaCliente, false);
                    break;

                case "ImportatoreRicevuteFiscaliProvvisorie":
                    ApriImportatore(action, TipologiaDocumento.RicevutaFiscaleProvvisoria, false);
                    break;

                case "Intrastat":
                    base.ApriIntrastat();
                    break;
            }

        }


        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaVisibilitaCampiRicevutaFiscale();

            IdAnagrafica.ViewName = GetViewNameAnagrafica;

            // The VAT sectional becomes read-only once a number has been assigned.
            SezionaleIva.IsReadOnly = Entity.NumerazioneGiaAssegnata;
        }

        private void ImpostaVisibilitaCampiRicevutaFiscale()
        {
            CodTipologiaFat.IsReadOnly = true;
            DataEvasione.IsReadOnly = true;
            DataEvasioneRichiesta.IsReadOnly = true;
            StatoOrdine.IsReadOnly = true;
            CodCausaleIntra.IsReadOnly = true;
            Priorita.IsReadOnly = true;
            OpzioniDDT.IsReadOnly = true;
            // These option values are hidden rather than made read-only.
            OpzioniIntrastat.HiddenValues.Add("Intrastat");
            OpzioniIntrastat.HiddenValues.Add("NoIntraBis");
            OpzioniIntrastat.HiddenValues.Add("NoIntraQuater");
            OpzioniContabili.HiddenValues.Add("IvaEsigibilitaDifferita");
            // PA checks can be edited only when the settings mark the document as being for a
            // public entity.
            ControlliPA.IsReadOnly = Entity.Impostazioni.IsEntePubblico == false;
            StatoDocumentoPA.IsReadOnly = true;
        }

        protected override void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
        {
            base.SezionaleIva_BrowserFilter(arg);

            // AutofatturaTSE, RicevutaFiscaleProvvisoria and FatturaEmessa keep only the base
            // filter. Every other type also needs TipoVentilazione in COGNumerazioniIva to equal
            // Corrispettivi.
            if(Entity.TipoDocumento != TipologiaDocumento.AutofatturaTSE &&
                Entity.TipoDocumento != TipologiaDocumento.RicevutaFiscaleProvvisoria &&
                Entity.TipoDocumento != TipologiaDocumento.FatturaEmessa
                )
                arg.Filters.Add(new DataParameter("TipoVentilazione", "TipoVentilazione", "COGNumerazioniIva", DataType.Int, Operator.Equal, TipoCorrispettivo.Corrispettivi));
        }
    }
}
