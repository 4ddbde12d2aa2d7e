/*
 * Drives the editable grid of agent rows behind a modal dialog, where each row carries an agent, a
 * commission percentage and amount, and a discount. OnInit creates the modal command, attaches a
 * validity-date filter to the agent lookup column and attaches an edit guard to the grid.
 * OnDataSlaveChanged reacts to each cell change. Choosing an agent loads commission data through
 * AlbeTorAgenti, using the per-line lookup or the header-level lookup depending on
 * Entity.GestioneAgentiinTesta. Changing the percentage or the discount recomputes the amounts.
 * The commission lookups read AlbeTor from mServerCommand, so OnInit must run before any row is
 * edited. OnAction "Ok" hands the rows back through Entity.Result.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Agenti
{
    public class DettaglioAgentiManager : UIManagerBase
    {
        public DettaglioAgentiManager() 
        {
        }

        /// <summary>
        /// Created in OnInit. Its AlbeTor, cast to EDIAbstractFactoryBase, is the factory passed to
        /// both AlbeTorAgenti lookups in OnDataSlaveChanged.
        /// </summary>
        protected ModalCommand mServerCommand;

        /// <summary>
        /// Casts the base mEntity with "as", so it is null when the loaded entity is of another
        /// type. Every handler below reads the document values through it.
        /// </summary>
        public DettaglioAgentiEntity Entity
        {
            get { return mEntity as DettaglioAgentiEntity; }
        }

        /// <summary>
        /// Agent code column of each grid row. OnInit gives it the validity filter, and
        /// OnDataLoaded gives it its lookup view.
        /// </summary>
        public CodeControlDescriptor RigheDettaglio_IdAnagrafica { get; protected set; }
        public GridControlDescriptor RigheDettaglio { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            RigheDettaglio_IdAnagrafica.BrowserFilter = RigheDettaglio_IdAnagrafica_BrowserFilter;

            RigheDettaglio.BeforeDataEdit = RigheDettaglio_BeforeDataEdit;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Set after base.OnDataLoaded and again on every load, so the agent column always
            // browses the AnagraficaAgenti view.
            RigheDettaglio_IdAnagrafica.ViewName = "AnagraficaAgenti";
        }


        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaDettaglioAgenti riga = e.CurrentItem as RigaDettaglioAgenti;
            // The row is flagged as manual on any cell change, before the switch runs, including
            // changes to properties the switch ignores.
            riga.RigaManuale = true;

            switch (e.Property)
            {
                // Editing either the agent code or its name leads to the same agent lookup.
                case "IdAnagrafica":
                case "RagioneSociale":
                    // An agent id of zero or less counts as no agent, and the else branch then
                    // blanks the name and zeroes the percentage and every amount.
                    if(riga.IdAnagrafica > 0)
                    {
                        if (!Entity.GestioneAgentiinTesta)
                        {
                            // Per-line lookup from the agent id, both commission types, customer
                            // id and type, category, article, discount percentage, net unit value
                            // and quantity.
                            List<ProvvigioneAgente> provvigioni = AlbeTorAgenti.GetProvvigioneAgenteArray((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, riga.IdAnagrafica, Entity.TipoProvvigioneAgente1, Entity.TipoProvvigioneAgente2, Entity.IdAnagrafica, Entity.TipoAnagrafica, Entity.Categoria, Entity.Articolo, Entity.PercentualeSconto, Entity.ValoreUnitarioNetto, Entity.Quantita);

                            // The lookup result is written into the entity through
                            // SetProvvigioniAgenti, with this row as the target.
                            RunWithoutNotification(() =>
                            {
                                Entity.SetProvvigioniAgenti(provvigioni, riga);
                            });
                        }
                        else
                        {
                            // Header-level variant, which also takes the flag, the second agent
                            // and the two area-manager ids.
                            List<ProvvigioneAgente> provvigioni = AlbeTorAgenti.GetProvvigioneAgenteTestaArray((EDIAbstractFactoryBase)((ServerCommandBase)mServerCommand).AlbeTor, riga.IdAnagrafica, Entity.TipoProvvigioneAgente1, Entity.TipoProvvigioneAgente2, Entity.IdAnagrafica, Entity.TipoAnagrafica, Entity.Categoria, Entity.Articolo, Entity.PercentualeSconto, Entity.ValoreUnitarioNetto, Entity.Quantita, Entity.GestioneAgentiinTesta, Entity.IdAgente2, Entity.IdCapoArea1, Entity.IdCapoArea2);

                            RunWithoutNotification(() =>
                            {
                                Entity.SetProvvigioniAgenti(provvigioni, riga);
                            });
                        }
                    }
                    else
                    {
                        riga.RagioneSociale = string.Empty;
                        riga.Provvigione = 0.0M;
                        riga.ImportoProvvigione = 0.0M;
                        riga.ImportoProvvigioneVB = 0.0M;
                        riga.ImportoSconto = 0.0M;
                        riga.ImportoScontoVB = 0.0M;
                    }
                    break;
                case "Provvigione":
                    // A zero percentage zeroes the amount and its VB copy before the recalculation
                    // below.
                    if (riga.Provvigione == 0)
                    {
                        riga.ImportoProvvigione = 0.0M;
                        riga.ImportoProvvigioneVB = riga.ImportoProvvigione;
                    }

                    // A row with no linked agent computes its commission on the document's taxable
                    // amounts and CONAI amounts, both plain and VB.
                    if(riga.IdLinkAgente == 0)
                    { 
                        riga.CalcolaProvvigione(Entity.CambioDocumentoEDI, Entity.Imponibile, Entity.ImponibileVB, Entity.ImportoConai, Entity.ImportoConaiVB, true);
                    }
                    else
                    {
                        // A linked row uses as its base the amounts of the first row whose
                        // IdAnagrafica equals IdLinkAgente, with CONAI passed as zero. For
                        // example, if the linked row has ImportoProvvigione 100, this row's
                        // commission is computed on 100.
                        decimal ImportoProvvLink = Entity.RigheDettaglioAgenti.Where(a => a.IdAnagrafica == riga.IdLinkAgente).FirstOrDefault().ImportoProvvigione;
                        decimal ImportoProvvVBLink = Entity.RigheDettaglioAgenti.Where(a => a.IdAnagrafica == riga.IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;
                        riga.CalcolaProvvigione(Entity.CambioDocumentoEDI, ImportoProvvLink, ImportoProvvVBLink, 0.0M, 0.0M, true);
                    }

                    break;
                case "Sconto":
                    // The discount is recomputed first, from quantity, unit value and the customer
                    // discount amount, so the commission recalculation that follows already sees
                    // it.
                    riga.CalcolaSconto(Entity.CambioDocumentoEDI, Entity.Quantita, Entity.ValoreUnitario, Entity.ImportoScontoCliente);

                    if (riga.IdLinkAgente == 0)
                    {
                        riga.CalcolaProvvigione(Entity.CambioDocumentoEDI, Entity.Imponibile, Entity.ImponibileVB, Entity.ImportoConai, Entity.ImportoConaiVB, true);
                    }
                    else
                    {
                        decimal ImportoProvvLink = Entity.RigheDettaglioAgenti.Where(a => a.IdAnagrafica == riga.IdLinkAgente).FirstOrDefault().ImportoProvvigione;
                        decimal ImportoProvvVBLink = Entity.RigheDettaglioAgenti.Where(a => a.IdAnagrafica == riga.IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;
                        riga.CalcolaProvvigione(Entity.CambioDocumentoEDI, ImportoProvvLink, ImportoProvvVBLink, 0.0M, 0.0M, true);
                    }
                    break;
                case "ImportoProvvigione":
                    // An amount typed in directly clears the percentage and becomes the VB amount
                    // as well, overriding any value computed from a percentage.
                    riga.Provvigione = 0.0M;
                    riga.ImportoProvvigioneVB = riga.ImportoProvvigione;
                    break;
            }
        }

        /// <summary>
        /// "Ok" publishes the edited rows through Result, and "Cancel" leaves Result unchanged. The
        /// local parameters object is not read afterwards.
        /// </summary>
        protected override void OnAction(string action)
        {
            DataParameters dp = new DataParameters();

            switch (action)
            {
                case "Ok":
                    Entity.Result = Entity.RigheDettaglioAgenti;
                    break;
                case "Cancel":
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Applies only when date validity is enabled. The forced pattern ORs the two parameters,
        /// so the browser lists agents whose FineValidita is on or before DataRegistrazione, or
        /// whose FineValidita is null.
        /// </summary>
        private void RigheDettaglio_IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.LessEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Rows with no agent (IdAnagrafica 0) refuse edits to Sconto and Provvigione.
        /// ImportoProvvigioneVB is refused on every row, so only the change handlers ever set it.
        /// Both refusals use the message "Campo non editabile" with id -1.
        /// </summary>
        private void RigheDettaglio_BeforeDataEdit(BeforeDataEditArg args)
        {
            RigaDettaglioAgenti riga = args.CurrentItem as RigaDettaglioAgenti;

            TextItem msgCL = new TextItem("Campo non editabile", -1);

            if ((args.Property == "Sconto" || args.Property == "Provvigione") && riga.IdAnagrafica == 0)
            {
                args.CancelMessage = msgCL;
            }
            else if (args.Property == "ImportoProvvigioneVB")
            {
                args.CancelMessage = msgCL;
            }
        }
    }
}
