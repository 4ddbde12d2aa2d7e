/*
 * Backs a serial number traceability screen. OnInit creates the server command and configures the
 * lookups and lists; after that, changes to either serial field reload that serial's master data
 * into the entity. The Refresh action is passed to the server command together with the entity,
 * and CMVisualizzaDocumento opens the document selected in the document list.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Qualita;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
    public class TracciabilitaMatricoleManager : UIManagerBase
    {
        protected DataViewCommand mServerCommand;

        /// <summary>
        /// Typed view of the base class's mEntity.
        /// </summary>
        public TracciabilitaMatricoleEntity Entity
        {
            get { return (TracciabilitaMatricoleEntity)mEntity; }
        }

        public TracciabilitaMatricoleManager()
            : base()
        {

        }

        public CodeControlDescriptor IdMatricola { get; set; }

        public CodeControlDescriptor MatricolaEsterna { get; set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor Articolo { get; protected set; }

        public ListViewControlDescriptor DettaglioTesteDocumenti { get; set; }

        public ListViewControlDescriptor DettaglioRigheMagazzino { get; set; }

        #region Override

        /// <summary>
        /// All six descriptors are dereferenced here, so they must be assigned before OnInit runs;
        /// Articolo and IdAnagrafica are shown read-only.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<DataViewCommand>();

            DettaglioTesteDocumenti.AllowFilterBar = true;
            DettaglioRigheMagazzino.AllowFilterBar = true;

            IdMatricola.ViewName = "AnagraficaMatricole";
            MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";

            Articolo.ViewName = "AnagraficaArticoliMatricole";
            Articolo.IsReadOnly = true;

            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IdAnagrafica.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IdMatricola":
                    ImpostaDatiAnagraficiMatricola();
                    break;

                // The external serial lookup gives the same id key, so it is copied into
                // IdMatricola before the master data is reloaded.
                case "IdMatricolaEsterna":
                    Entity.IdMatricola = Entity.IdMatricolaEsterna;
                    ImpostaDatiAnagraficiMatricola();
                    break;
            }
        }

        /// <summary>
        /// Returns an empty list, so no action is blocked.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList infoErrors = new MessageList();

            return infoErrors;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                case "CMVisualizzaDocumento":
                    VisualizzaDocumento();
                    break;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Loads the serial's master data by IdMatricola. IdMatricolaEsterna gets the same id when
        /// the record has an external serial and 0 otherwise, and then the entity copies in the
        /// rest of the data.
        /// </summary>
        private void ImpostaDatiAnagraficiMatricola()
        {
            AnagraficaMatricola anagraficaMatricola = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor, Entity.IdMatricola);

            if (!string.IsNullOrWhiteSpace(anagraficaMatricola.MatricolaEsterna))
                Entity.IdMatricolaEsterna = Entity.IdMatricola;
            else
                Entity.IdMatricolaEsterna = 0;

            Entity.SetDatiAnagraficiMatricola(anagraficaMatricola);
        }

        private void VisualizzaDocumento()
        {
            // The current row is used only when it is a
            // TestaDocumentoCommonTracciabilitaMatricole, and with no selection nothing happens.
            // Its TipoDocumento picks the card name and its IdDocumento picks the record.
            TestaDocumentoCommonTracciabilitaMatricole testaDocumento = DettaglioTesteDocumenti.CurrentItem as TestaDocumentoCommonTracciabilitaMatricole;

            if (testaDocumento != null)
            {
                ClientCommand.ShowCard(ItemName.GetItemName((TipologiaDocumento)testaDocumento.TipoDocumento), testaDocumento.IdDocumento);
            }
        }

        #endregion
    }
}
