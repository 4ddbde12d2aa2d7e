/*
 * Drives the customer sales-return document, built on the operational return manager. OnInit
 * points the customer, address, agent and return-reason lookups at their views. Header changes
 * pull the customer's first carrier and the pickup reason's motivation code, and lock or unlock
 * the address fields from IndirizzoManuale. A row's pickup reason sets which documents it will
 * generate; quantities for disabled documents are zeroed and refused on edit. Two import actions
 * open the customer-pickup importer for received DDTs or invoices, and are enabled only when
 * certain conditions hold.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Pellarex.EstroAF;
using System.ServiceModel;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    #region ViewModel


    public class DocumentoResoVenditeManager : DocumentoResoOperativoManager
    {
        #region Proprieta'

        // Controller 
        public CodeControlDescriptor IdIndirizzoMerce { get; protected set; }
        public CodeControlDescriptor RigheDocumento_CausaleRitiro { get; protected set; }
        public CodeControlDescriptor IdAnagraficaRiferimento { get; protected set; }
        public CodeControlDescriptor IdAnagraficaSpedizione { get; protected set; }
        public CodeControlDescriptor IdAgente { get; protected set; }
        public TextControlDescriptor Indirizzo { get; protected set; }
        public TextControlDescriptor Citta { get; protected set; }
        public TextControlDescriptor Cap { get; protected set; }
        public TextControlDescriptor Provincia { get; protected set; }
        public CodeControlDescriptor CodCausaleCollegata { get; protected set; }
        public DocumentoResoVenditeEntity Entity
        {
            get { return (DocumentoResoVenditeEntity)mEntity; }
        }


        #endregion

        #region Metodi

        #region from MasterChildUIManager

        public override void OnInit()
        {
            base.OnInit();
            // The command is later cast to ServerCommandBase to reach AlbeTor, which every lookup
            // to the AlbeTor helpers in this class goes through.
            mServerCommand = CreateCommand<EstroAF.CardCommand>();

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdIndirizzoMerce.ViewName = "AnagraficaIndirizziClienti";
            IdIndirizzoMerce.BrowserFilter = IdIndirizzoMerce_BrowserFilter;
            IdAnagraficaRiferimento.ViewName = "AnagraficaClienti";
            IdAnagraficaRiferimento.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagraficaSpedizione.ViewName = "AnagraficaClienti";
            IdAnagraficaSpedizione.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente.ViewName = "AnagraficaAgenti";
            RigheDocumento_CausaleRitiro.ViewName = "CausaliResi";
            CodCausaleCollegata.ViewName = "CausaliResi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The address fields are locked or unlocked from IndirizzoManuale after every load and
            // again whenever IndirizzoManuale changes.
            AbilitaDatiIndirizzo();
        }

        private void AbilitaDatiIndirizzo()
        {
            // With IndirizzoManuale false, all four address fields become read-only; setting it
            // true unlocks them together.
            Indirizzo.IsReadOnly = !Entity.IndirizzoManuale;
            Cap.IsReadOnly = !Entity.IndirizzoManuale;
            Citta.IsReadOnly = !Entity.IndirizzoManuale;
            Provincia.IsReadOnly = !Entity.IndirizzoManuale;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "IdAnagrafica":
                    // A customer id of 0 or less counts as no customer, and the carrier is reset
                    // to 0 rather than left from the previous customer.
                    if (Entity.IdAnagrafica > 0)
                    {
                        AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, Entity.IdAnagrafica );
                        
                        // The carrier defaults to the customer's first carrier (IdVettore1).
                        // Choosing another customer overwrites any carrier picked by hand.
                        Entity.IdVettore = anagraficaCliente.IdVettore1;
                    } else
                    {
                        Entity.IdVettore = 0;
                    }
                    break;

                case "IndirizzoManuale":
                    AbilitaDatiIndirizzo();
                    break;

                case "CodCausaleRitiro":
                    // Changing the header pickup reason replaces CodMotivazione with the one
                    // stored on that reason.
                    Pellarex.Trasporti.CausaleRitiroMerce causaliRitiroMerce = Pellarex.Trasporti.AlbeTorTrasporti.GetCausaleRitiroMerce((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, Entity.CodCausaleRitiro);
                    Entity.CodMotivazione = causaliRitiroMerce.CodMotivazione;
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            RigaDocumentoReso riga = e.CurrentItem as RigaDocumentoReso;

            switch (e.Property)
            {
                case "CodCausaleRitiro":
                    // Only a change to the row's pickup reason recomputes its document flags.
                    // Other row edits leave the flags as they are.
                    ImpostaFlagGenerazioneDocumenti(riga);
                    break;
            }
        }

        private void ImpostaFlagGenerazioneDocumenti(RigaDocumentoReso riga)
        {
            // A blank reason leaves both the flags and the quantities unchanged.
            if (!string.IsNullOrWhiteSpace(riga.CodCausaleRitiro))
            {
                Pellarex.Trasporti.CausaleRitiroMerce causaliRitiroMerce = Pellarex.Trasporti.AlbeTorTrasporti.GetCausaleRitiroMerce((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, riga.CodCausaleRitiro);
                // When the reason record is not valid, the flags keep their previous values, and
                // the zeroing below is then based on those old flags.
                if (causaliRitiroMerce.IsValid)
                {
                    riga.GeneraDDTRicevutoCliente = causaliRitiroMerce.GeneraDDTRicevutoCliente;
                    riga.GeneraOrdineSostituzione = causaliRitiroMerce.GeneraOrdineSostituzione;
                    riga.GeneraNC = causaliRitiroMerce.GeneraNC;
                    riga.GeneraNCProvvisoria = causaliRitiroMerce.GeneraNCProvvisoria;
                }

                // Each quantity belongs to one document type. For example, a reason with GeneraNC
                // false but GeneraNCProvvisoria true keeps QtaNC, while GeneraOrdineSostituzione
                // false sets QtaDaRispedire to 0.
                if (!riga.GeneraDDTRicevutoCliente)
                    riga.QtaReso = 0;

                if (!riga.GeneraOrdineSostituzione)
                    riga.QtaDaRispedire = 0;

                if (!riga.GeneraNC && !riga.GeneraNCProvvisoria)
                    riga.QtaNC = 0;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            EstroAF.ResultEntity result = new EstroAF.ResultEntity();

            switch (action)
            {
                case "ImportatoreDDTCliente":
                    // Both import actions open the same importer and differ only in the document
                    // type passed, using the header's pickup reason.
                    ApriImportatore("ImportatorePerRitiriCliente", TipologiaDocumento.DDTRicevuto, Entity.CodCausaleRitiro);
                    break;

                case "ImportatoreFattureCliente":
                    ApriImportatore("ImportatorePerRitiriCliente", TipologiaDocumento.FatturaRicevuta, Entity.CodCausaleRitiro);
                    break;

            }

        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreDDTCliente":
                    // All conditions must hold for the action to be enabled: the base allows it,
                    // the Trasporti module is licensed, the card is Added or Modified, and a
                    // header pickup reason is set. Failing any one of them returns false.
                    if (base.OnAllowAction(action) && EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                        if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleRitiro))
                                return true;

                    return false;

                case "ImportatoreFattureCliente":
                    if (base.OnAllowAction(action) && EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                        if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleRitiro))
                                return true;

                    return false;

                default:
                    // Every other action is left entirely to the base manager.
                    return base.OnAllowAction(action);
            }
        }

        private PrezziScontiProdottoRigaDocumento RicavaPrezzoArticolo(ProdottiArticoli articolo, RigaDocumentoReso riga)
        {

            // The exchange data is read only to get the base currency's code for the price lookup
            // below.
            Cambio cambio = AlbeTorCommon.GetCambio((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor);

            // Looks up price and discounts for the row's article as of the pickup date, for
            // quantity 1 in the article's sales unit of measure and the base currency, using the
            // document's customer.
            return AlbeTorCommon.GetPrezziScontiProdotto((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, Entity.DataRitiro, "PORD", riga.CodArt, 1, articolo.UnitaMisuraVendita, cambio.ValutaBase.Divisa, Pellarex.Enum.TipoAnagrafica.Cliente, Entity.IdAnagrafica, TipoFamigliaDocumento.Documento, 1, false);

        }

        private void IdIndirizzoMerce_BrowserFilter(BrowserFilterArg arg)
        {
            // Only goods-shipping addresses are listed. When a card is loaded, they are further
            // restricted to the document's customer.
            arg.Filters.Add(new EstroAF.DataParameter("TipoIndirizzo", "TipoIndirizzo", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoIndirizzo.SpedizioneMerce));
            if (Entity != null)
            {
                arg.Filters.Add(new EstroAF.DataParameter("IdAnagrafica", "IdAnagrafica", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.IdAnagrafica));
            }
        }

        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            base.RigheDocumento_BeforeDataEdit(args);

            // Rows that are not RigaDocumentoReso get no extra restriction beyond what the base
            // class applies.
            RigaDocumentoReso riga = args.CurrentItem as RigaDocumentoReso;

            if (riga != null)
            {
                // One shared message is used for all three columns. Setting CancelMessage is how
                // the edit is refused.
                TextItem testMessage = new TextItem("Campo non editabile", -1);

                switch (args.Property)
                {
                    case "QtaDaRispedire":
                        // QtaDaRispedire is editable only when the row generates a replacement
                        // order and is not a note row. This mirrors the zeroing in
                        // ImpostaFlagGenerazioneDocumenti.
                        if (!(riga.GeneraOrdineSostituzione && riga.TipoRiga != TipoRigaDocumento.Nota))
                        {
                            args.CancelMessage = testMessage;
                        }
                        break;
                    case "QtaNC":
                        // QtaNC is editable when either a credit note or a provisional credit note
                        // is generated, again excluding note rows.
                        if (!((riga.GeneraNC || riga.GeneraNCProvvisoria) && riga.TipoRiga != TipoRigaDocumento.Nota))
                        {
                            args.CancelMessage = testMessage;
                        }
                        break;
                    case "QtaReso":
                        // QtaReso is editable only for rows that generate a customer-received DDT
                        // and are not notes.
                        if (!(riga.GeneraDDTRicevutoCliente && riga.TipoRiga != TipoRigaDocumento.Nota))
                        {
                            args.CancelMessage = testMessage;
                        }
                        break;
                }
            }
        }
        #endregion
        #endregion
    }

    #endregion
}
