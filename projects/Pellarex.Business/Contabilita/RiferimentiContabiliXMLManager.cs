/*
 * Drives a screen that lists XML accounting references and opens the linked document or prima nota
 * of the selected grid row. The chosen analysis type and document type decide which registry the
 * Anagrafica picker browses and which document types are locked. They also decide when the
 * selected registry id is reset. ImpostaViewNameAnagrafica runs after each such change and after
 * load. Refresh goes to the server through mServerCommand, which is created in OnInit.
 * OnAllowAction enables the open actions only when the current row carries the needed id and
 * disables Save and Cancel.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Contabilita
{
    public class RiferimentiContabiliXMLManager : UIManagerBase
    {
        #region fields

        /// <summary>
        /// Questo campo detiene le risorse necessarie per eseguire azioni lato server
        /// </summary>
        protected ActionViewCommand mServerCommand;

        #endregion fields

        #region costruttore

        public RiferimentiContabiliXMLManager() : base()
        {
        }

        #endregion costruttore

        #region proprietà

        /// <summary>
        /// View model
        /// </summary>
        public RiferimentiContabiliXMLEntity Entity
        {
            get { return mEntity as RiferimentiContabiliXMLEntity; }
        }

        /// <summary>
        /// Descrittore del controllo <b>Anagrafica</b>
        /// </summary>
        public CodeControlDescriptor Anagrafica
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>RigheRiferimentiXML</b>
        /// </summary>
        public GridControlDescriptor RigheRiferimentiXML
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>Analisi</b>
        /// </summary>
        public RadiolistControlDescriptor Analisi
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore del controllo <b>TipoDoc</b>
        /// </summary>
        public RadiolistControlDescriptor TipoDoc
        {
            get;
            protected set;
        }

        #endregion proprietà

        #region metodi

        #region metodi public

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TipoAnalisi":
                    // Any change of analysis type resets the document type to Tutti. Passiva then
                    // locks the sales and customer document types, and every other analysis type
                    // unlocks them.
                    Entity.TipoDocumento = TipoDocRiferimentiXML.Tutti;
                    if (Entity.TipoAnalisi == TipoAnalisiRiferimentiXML.Passiva)
                    {
                        TipoDoc.ReadonlyValues.Add((int)TipoDocRiferimentiXML.DocumentoVendita);
                        TipoDoc.ReadonlyValues.Add((int)TipoDocRiferimentiXML.DocumentoCliente);
                    }
                    else
                    {
                        TipoDoc.ReadonlyValues.Remove((int)TipoDocRiferimentiXML.DocumentoVendita);
                        TipoDoc.ReadonlyValues.Remove((int)TipoDocRiferimentiXML.DocumentoCliente);
                    }

                    // The id is reset only when the value really differs, because the registry
                    // behind the picker may switch between customers and suppliers.
                    if ((TipoAnalisiRiferimentiXML)e.OldValue != Entity.TipoAnalisi)
                    {
                        Entity.IdAnagrafica = 0;
                    }
                    ImpostaViewNameAnagrafica();

                    break;

                case "TipoDocumento":
                    // Only under Entrambi does the document type switch the registry, so the id is
                    // cleared only when moving into or out of the sales/customer group. Tutti to
                    // DocumentoVendita clears it, while DocumentoVendita to DocumentoCliente keeps
                    // it.
                    if (Entity.TipoAnalisi == TipoAnalisiRiferimentiXML.Entrambi)
                    {
                        bool daDocVenAdAltro = ((TipoDocRiferimentiXML)e.OldValue == TipoDocRiferimentiXML.DocumentoCliente || (TipoDocRiferimentiXML)e.OldValue == TipoDocRiferimentiXML.DocumentoVendita) && (Entity.TipoDocumento != TipoDocRiferimentiXML.DocumentoCliente && Entity.TipoDocumento != TipoDocRiferimentiXML.DocumentoVendita);
                        bool daAltroADocVen = (TipoDocRiferimentiXML)e.OldValue != TipoDocRiferimentiXML.DocumentoCliente && (TipoDocRiferimentiXML)e.OldValue != TipoDocRiferimentiXML.DocumentoVendita && (Entity.TipoDocumento == TipoDocRiferimentiXML.DocumentoCliente || Entity.TipoDocumento == TipoDocRiferimentiXML.DocumentoVendita);
                        if (daDocVenAdAltro || daAltroADocVen)
                        {
                            Entity.IdAnagrafica = 0;
                        }
                    }
                    ImpostaViewNameAnagrafica();
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            var result = new ResultEntity();
            // Read once for all actions, and null when no row is selected.
            RigaRiferimentiXML rigaCorrente = RigheRiferimentiXML.CurrentItem as RigaRiferimentiXML;

            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", this.Entity);
                    break;

                case "ApriPrimaNota":
                    // OnAllowAction enables this only for a current row with a nonzero
                    // IdPrimaNota.
                    ClientCommand.ShowCard("PrimeNoteDocumenti", rigaCorrente.IdPrimaNota);
                    break;

                case "ApriDocumento":
                    string itemName = string.Empty;
                    // Only these four document types map to a card name. Any other type leaves
                    // itemName empty.
                    switch (rigaCorrente.TipoDoc)
                    {
                        case TipologiaDocumento.FatturaEmessa: itemName = "FattureEmesse"; break;
                        case TipologiaDocumento.NotaDiCreditoEmessa: itemName = "NoteAccreditoEmesse"; break;
                        case TipologiaDocumento.FatturaRicevuta: itemName = "FattureRicevute"; break;
                        case TipologiaDocumento.NotaDiCreditoRicevuta: itemName = "NoteAccreditoRicevute"; break;
                    }
                    ClientCommand.ShowCard(itemName, rigaCorrente.IdDoc);
                    break;
            }
        }
        protected override bool OnAllowAction(string action)
        {
            base.OnAllowAction(action);
            RigaRiferimentiXML rigaCorrente = RigheRiferimentiXML.CurrentItem as RigaRiferimentiXML;
            // Open actions need a current row with a nonzero id, Save and Cancel are always off,
            // and any other action is allowed.
            switch (action)
            {
                case "ApriDocumento":
                    return rigaCorrente != null ? rigaCorrente.IdDoc != 0 : false;

                case "ApriPrimaNota":
                    return rigaCorrente != null ? rigaCorrente.IdPrimaNota != 0 : false;

                case "Save":
                case "Cancel":
                    return false;

                default:
                    return true;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // After load the lookup view matches the loaded values, and both document types are
            // unlocked whatever TipoAnalisi was loaded.
            ImpostaViewNameAnagrafica();

            TipoDoc.ReadonlyValues.Remove((int)TipoDocRiferimentiXML.DocumentoVendita);
            TipoDoc.ReadonlyValues.Remove((int)TipoDocRiferimentiXML.DocumentoCliente);
        }

        #endregion metodi public

        #region metodi protected

        /// <summary>
        /// Fornitori always uses the supplier lookup. Entrambi uses suppliers only for the
        /// sales/customer types. Any other analysis type uses the customer lookup.
        /// </summary>
        private void ImpostaViewNameAnagrafica()
        {
            switch (Entity.TipoAnalisi)
            {
                // Passiva always browses suppliers.
                case TipoAnalisiRiferimentiXML.Passiva:
                    Anagrafica.ViewName = "AnagraficaFornitori";
                    break;

                case TipoAnalisiRiferimentiXML.Entrambi:
                    if ((Entity.TipoDocumento == TipoDocRiferimentiXML.DocumentoVendita) || (Entity.TipoDocumento == TipoDocRiferimentiXML.DocumentoCliente))
                    {
                        Anagrafica.ViewName = "AnagraficaFornitori";
                    }
                    else
                    {
                        Anagrafica.ViewName = "AnagraficaClienti";
                    }
                    break;

                default:
                    Anagrafica.ViewName = "AnagraficaClienti";
                    break;
            }
        }

        #endregion metodi protected

        #endregion metodi
    }
}
