/*
 * Extends the mail-sending screen for operational documents. On load and whenever TipoDocumento
 * changes, the view-name hooks and the order-status setup are re-run for the current type.
 * Supplier orders lock the default form and the property and numbering lookups. Other types unlock
 * the default form and take the first description from GetListaPeldero as its value. Picking a row
 * opens that document's card while keeping the window open.
 */
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Operativi
{
    public class InvioMailOperativiManager : InvioMailManager
    {
        /// <summary>
        /// Direct cast, so a loaded entity of another type throws InvalidCastException instead of
        /// giving null.
        /// </summary>
        public InvioMailOperativiEntity Entity { get { return (InvioMailOperativiEntity)mEntity; } }

        #region Properties

        public CodeControlDescriptor Proprieta { get; protected set; }
        public CodeControlDescriptor Numerazione { get; protected set; }
        public CodeControlDescriptor StatoOrdine { get; protected set; }
        public ModalControlDescriptor FincatoDefault { get; protected set; }

        #endregion


        #region Public Method

        public override void OnInit()
        {
            base.OnInit();
            Numerazione.BrowserFilter = Numerazione_BrowserFilter;
            Documenti.UserSelect = Documenti_UserSelect;
            FincatoDefault.ModalValidation = false;
            FincatoDefault.BeforeOpen = SceltaFincatoDefault_BeforeOpen;
        }
        #endregion







        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaViewNameProprieta();
            ImpostaViewNameAnagrafica();
            ImpostaViewNameCategoriaAnagrafica();
            ImpostaViewNameNumerazione();
            ImpostaViewNameStatoOrdine();

            // On load the supplier-order lock is only ever set; unlocking happens in OnDataChanged
            // when the type changes.
            if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
            {
                FincatoDefault.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoDocumento")
            {
                ImpostaViewNameProprieta();
                ImpostaViewNameAnagrafica();
                ImpostaViewNameCategoriaAnagrafica();
                ImpostaViewNameNumerazione();
                ImpostaViewNameStatoOrdine();


                if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                {
                    FincatoDefault.IsReadOnly = true;
                    // Blanking the default form keeps a form chosen for another document type from
                    // carrying over to supplier orders.
                    Entity.FincatoDefault = "";
                }
                else
                {
                    FincatoDefault.IsReadOnly = false;

                    // A null result or an empty Descrizione list leaves the current default form
                    // untouched.
                    ListaPelderoResult result = AlbeTorOperativo.GetListaPeldero(mServerCommand.AlbeTor, Entity.TipoFamiglia, Entity.TipoDocumento);
                    if (result != null && result.Descrizione.Count > 0)
                        Entity.FincatoDefault = result.Descrizione.FirstOrDefault();
                }

            }
        }


        private void ImpostaViewNameStatoOrdine()
        {
            // Only OrdineDaCliente and MaterialiDaTerzi get an editable status lookup, each with
            // its own view. Every other type gets the read-only StatoOrdineATT view and
            // StatoOrdine reset to 0.
            if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                StatoOrdine.ViewName = "StatoOrdineATT";
                StatoOrdine.IsReadOnly = false;
            }
            else if (Entity.TipoDocumento == TipologiaDocumento.MaterialiDaTerzi)
            {
                StatoOrdine.ViewName = "StatoOrdinePAS";
                StatoOrdine.IsReadOnly = false;
            }
            else
            {
                StatoOrdine.IsReadOnly = true;
                StatoOrdine.ViewName = "StatoOrdineATT";
                Entity.StatoOrdine = 0;
            }
        }

        protected virtual  void ImpostaViewNameAnagrafica()
        {
        }

        protected virtual void ImpostaViewNameCategoriaAnagrafica()
        {
        }

        protected virtual void ImpostaViewNameProprieta()
        {
        }

        protected virtual void ImpostaViewNameNumerazione()
        {
            // The base version only makes every column of the document list visible again;
            // overrides can call it first and then hide their own columns.
            Documenti.HiddenColumns.Clear();
        }




        protected override void AbilitaCampi()
        {
            base.AbilitaCampi();

            // Evaluated after the base AbilitaCampi, so these two flags replace whatever it set
            // for them.
            Proprieta.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore;
            Numerazione.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore;
           
        }

        protected virtual void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
        }

      
        private void Documenti_UserSelect(UserSelectArg arg)
        {

            if (arg != null)
            {
                // Keeps the list window open after the selected row's document card is shown.
                arg.CloseWindow = false;
                InvioMailRiga riga = arg.CurrentItem as InvioMailRiga;

                VisualizzaDocumento(Entity.TipoDocumento, riga.IdDocumento);
            }
        }


        private void VisualizzaDocumento(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // ItemName.GetItemName maps the document type to the card item that ShowCard opens for
            // the given id.
            ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        protected virtual void SceltaFincatoDefault_BeforeOpen(BeforeOpenArg arg)
        { }


    }
}
