/*
 * Runs the quick-insert form for a new product, which can be built from a template or from a
 * variant base article. OnInit wires the lookups and their browser filters, and OnDataLoaded
 * adapts the product label and hidden sections to the product type. When a base article is chosen,
 * OnDataChanged reads its variant count and categories from the server onto the entity and calls
 * ImpostaAbilitazioneControlliVarianti to unlock the matching variant pickers. The Variante
 * filters read those stored categories, so each picker lists only values of its own category. On
 * Ok the server creates the product, and its code and description are copied back onto the entity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// QuickInsertAnagraficaProdotti Manager
    /// </summary>
    public class QuickInsertAnagraficaProdottiManager: UIManagerBase
    {
        #region Command

        /// <summary>
        /// Created in OnInit; it supplies ExecuteAction for Ok and the AlbeTor handle used to read
        /// the base article's variant setup.
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Descriptors

        /// <summary>
        /// QuickInsertAnagraficaProdotti
        /// </summary>
        public AccordionControlDescriptor QuickInsertAnagraficaProdotti { get; protected set; }

        /// <summary>
        /// TemplateName
        /// </summary>
        public CodeControlDescriptor TemplateName { get; set; }

        /// <summary>
        /// Prodotto
        /// </summary>
        public TextControlDescriptor Prodotto { get; set; }

        /// <summary>
        /// CodiceBaseVariante
        /// </summary>
        public CodeControlDescriptor CodiceBaseVariante { get; set; }

        /// <summary>
        /// Variante1
        /// </summary>
        public CodeControlDescriptor Variante1 { get; set; }

        /// <summary>
        /// Variante2
        /// </summary>
        public CodeControlDescriptor Variante2 { get; set; }

        /// <summary>
        /// Variante3
        /// </summary>
        public CodeControlDescriptor Variante3 { get; set; }

        /// <summary>
        /// Variante4
        /// </summary>
        public CodeControlDescriptor Variante4 { get; set; }

        /// <summary>
        /// Variante5
        /// </summary>
        public CodeControlDescriptor Variante5 { get; set; }

        /// <summary>
        /// Separatore delle varianti
        /// </summary>
        public TextControlDescriptor Separatore { get; set; }

        /// <summary>
        /// TipoRiga
        /// </summary>
        public ComboControlDescriptor TipoRiga { get; set; }

        /// <summary>
        /// CodUnMisBase
        /// </summary>
        public CodeControlDescriptor CodUnMisBase { get; set; }

        #endregion

        /// <summary>
        /// QuickInsertAnagraficaProdottiEntity
        /// </summary>
        public QuickInsertAnagraficaProdottiEntity Entity 
        { 
            // A direct cast: it throws if mEntity holds another entity type.
            get { return (QuickInsertAnagraficaProdottiEntity)mEntity; }
        }                    
        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();            

            this.TemplateName.ViewName = "InserimentoDaModello";
            // The template list is narrowed by TemplateName_BrowserFilter according to the
            // entity's product type.
            this.TemplateName.BrowserFilter = TemplateName_BrowserFilter;

            this.CodiceBaseVariante.ViewName = "AnagraficaArticoli";
            // CodiceBaseVariante_BrowserFilter limits the base to articles flagged both as variant
            // base and as variant-managed.
            this.CodiceBaseVariante.BrowserFilter = CodiceBaseVariante_BrowserFilter;

            this.Variante1.ViewName = "AnagraficaVarianti";
            // All five variant pickers start locked; only ImpostaAbilitazioneControlliVarianti
            // unlocks them, once a base article with variants is chosen.
            this.Variante1.IsReadOnly = true;
            this.Variante1.BrowserFilter = Variante1_BrowserFilter;

            this.Variante2.ViewName = "AnagraficaVarianti";
            this.Variante2.IsReadOnly = true;
            this.Variante2.BrowserFilter = Variante2_BrowserFilter;

            this.Variante3.ViewName = "AnagraficaVarianti";
            this.Variante3.IsReadOnly = true;
            this.Variante3.BrowserFilter = Variante3_BrowserFilter;

            this.Variante4.ViewName = "AnagraficaVarianti";
            this.Variante4.IsReadOnly = true;
            this.Variante4.BrowserFilter = Variante4_BrowserFilter;

            this.Variante5.ViewName = "AnagraficaVarianti";
            this.Variante5.IsReadOnly = true;
            this.Variante5.BrowserFilter = Variante5_BrowserFilter;

            // The separator stays locked until a base article with at least one variant is chosen.
            this.Separatore.IsReadOnly = true;

            // The base unit lookup has no browser filter, so it lists the whole UnitaMisura view.
            this.CodUnMisBase.ViewName = "UnitaMisura";
        }

        #endregion

        #region OnDataLoaded

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Article-like types (Articolo, Kit, MateriaPrima, Produzione) keep the base-variant
            // section and get the Articolo label. Servizio, EsecuzioneConto and Lavorazione hide
            // that section, and EsecuzioneConto also keeps the default label. Any other type
            // changes nothing.
            switch (this.Entity.TipoProdotto)
            {
                case TipoRigaDocumento.Articolo:
                case TipoRigaDocumento.Kit:
                case TipoRigaDocumento.MateriaPrima:
                case TipoRigaDocumento.Produzione:                    
                    Prodotto.Description = "Articolo";
                    break;
                case TipoRigaDocumento.Servizio:
                    this.QuickInsertAnagraficaProdotti.HiddenContainers.Add("QuickInsertAnagraficaProdotti_BaseVariante");                    
                    Prodotto.Description = "Servizio";
                    break;
                case TipoRigaDocumento.EsecuzioneConto:
                    this.QuickInsertAnagraficaProdotti.HiddenContainers.Add("QuickInsertAnagraficaProdotti_BaseVariante");                    
                    break;
                case TipoRigaDocumento.Lavorazione:
                    this.QuickInsertAnagraficaProdotti.HiddenContainers.Add("QuickInsertAnagraficaProdotti_BaseVariante");                    
                    Prodotto.Description = "Lavorazione";
                    break;                
            }
        }

        #endregion

        #region OnAction

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Ok")
            {
                // The server creates the product. If it reports messages, the whole result is
                // stored instead of copying product data.
                ResultEntity result = this.mServerCommand.ExecuteAction(action, this.Entity);

                if (result.HasMessages)
                    Entity.Result = result;
                else
                { 
                    // On success the new product code becomes both the key and the edit value, and
                    // its description becomes the label shown to the caller.
                    Entity.PkValue = result.Data.Get<string>("Prodotto");                
                    Entity.EditValue = result.Data.Get<string>("Prodotto");
                    Entity.LabelValue = result.Data.Get<string>("Descrizione");                    
                }
            }

            // Runs after every action, not only Ok, and sets Result to the entity itself.
            this.Entity.Result = this.Entity;
        }

        #endregion

        #region OnDataChanged

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {                                
                case "CodiceBaseVariante":
                    // A non-blank base article clears any typed product code and description, then
                    // loads the article's variant count and up to five category codes from the
                    // server.
                    if (!string.IsNullOrWhiteSpace(Entity.CodiceBaseVariante))
                    {
                        this.Entity.Prodotto = string.Empty;
                        this.Entity.Descrizione = string.Empty;

                        ProdottiArticoli articoli = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, this.Entity.CodiceBaseVariante);

                        this.Entity.NumeroVarianti = articoli.NumeroVarianti;

                        this.Entity.CategoriaVariante1 = articoli.CategoriaVariante1;
                        this.Entity.CategoriaVariante2 = articoli.CategoriaVariante2;
                        this.Entity.CategoriaVariante3 = articoli.CategoriaVariante3;
                        this.Entity.CategoriaVariante4 = articoli.CategoriaVariante4;
                        this.Entity.CategoriaVariante5 = articoli.CategoriaVariante5;

                        // Uses the count just stored on the entity, so pickers and the separator
                        // match the chosen article.
                        this.ImpostaAbilitazioneControlliVarianti(this.Entity.NumeroVarianti);
                    }
                    else
                    {
                        // Clearing the base resets the count to 0 and empties every category. With
                        // a count of 0, ImpostaAbilitazioneControlliVarianti locks all pickers and
                        // the separator.
                        this.Entity.NumeroVarianti = 0;

                        this.Entity.CategoriaVariante1 = string.Empty;
                        this.Entity.CategoriaVariante2 = string.Empty;
                        this.Entity.CategoriaVariante3 = string.Empty;
                        this.Entity.CategoriaVariante4 = string.Empty;
                        this.Entity.CategoriaVariante5 = string.Empty;

                        ImpostaAbilitazioneControlliVarianti(this.Entity.NumeroVarianti);
                    }
                    break;
            }
        }

        #endregion

        #region OnAllowAction

        protected override bool OnAllowAction(string action)
        {
            if (action == "Ok")
                return !this.Entity.IsReadOnly;

            return base.OnAllowAction(action);
        }

        #endregion

        #region ImpostaAbilitazioneControlliVarianti

        /// <summary>
        /// Unlocks all five pickers first, then relocks those beyond numeroVarianti. Active pickers
        /// are labelled with their category codes and the rest with their default names. Example: a
        /// count of 3 leaves Variante1–3 editable and labelled CategoriaVariante1–3, while
        /// Variante4 and Variante5 are locked and labelled Variante4 and Variante5.
        /// </summary>
        protected virtual void ImpostaAbilitazioneControlliVarianti(int numeroVarianti)
        {
            this.Variante5.IsReadOnly = false;
            this.Variante4.IsReadOnly = false;
            this.Variante3.IsReadOnly = false;
            this.Variante2.IsReadOnly = false;
            this.Variante1.IsReadOnly = false;

            // The separator is editable for any count except 0.
            this.Separatore.IsReadOnly = numeroVarianti == 0;

            // A count outside 0–5 matches no case, so all five pickers stay editable and keep
            // their current labels.
            switch (numeroVarianti)
            {
                case 5:
                    this.Variante1.Description = this.Entity.CategoriaVariante1;
                    this.Variante2.Description = this.Entity.CategoriaVariante2;
                    this.Variante3.Description = this.Entity.CategoriaVariante3;
                    this.Variante4.Description = this.Entity.CategoriaVariante4;
                    this.Variante5.Description = this.Entity.CategoriaVariante5;
                    break;
                case 4:
                    this.Variante5.IsReadOnly = true;

                    this.Variante1.Description = this.Entity.CategoriaVariante1;
                    this.Variante2.Description = this.Entity.CategoriaVariante2;
                    this.Variante3.Description = this.Entity.CategoriaVariante3;
                    this.Variante4.Description = this.Entity.CategoriaVariante4;
                    this.Variante5.Description = "Variante5";
                    break;
                case 3:
                    this.Variante5.IsReadOnly = true;
                    this.Variante4.IsReadOnly = true;

                    this.Variante1.Description = this.Entity.CategoriaVariante1;
                    this.Variante2.Description = this.Entity.CategoriaVariante2;
                    this.Variante3.Description = this.Entity.CategoriaVariante3;
                    this.Variante4.Description = "Variante4";
                    this.Variante5.Description = "Variante5";
                    break;
                case 2:
                    this.Variante5.IsReadOnly = true;
                    this.Variante4.IsReadOnly = true;
                    this.Variante3.IsReadOnly = true;
                        
                    this.Variante1.Description = this.Entity.CategoriaVariante1;
                    this.Variante2.Description = this.Entity.CategoriaVariante2;
                    this.Variante3.Description = "Variante3";
                    this.Variante4.Description = "Variante4";
                    this.Variante5.Description = "Variante5";
                    break;
                case 1:
                    this.Variante5.IsReadOnly = true;
                    this.Variante4.IsReadOnly = true;
                    this.Variante3.IsReadOnly = true;
                    this.Variante2.IsReadOnly = true;

                    this.Variante1.Description = this.Entity.CategoriaVariante1;
                    this.Variante2.Description = "Variante2";
                    this.Variante3.Description = "Variante3";
                    this.Variante4.Description = "Variante4";
                    this.Variante5.Description = "Variante5";
                    break;
                case 0:
                    this.Variante5.IsReadOnly = true;
                    this.Variante4.IsReadOnly = true;
                    this.Variante3.IsReadOnly = true;
                    this.Variante2.IsReadOnly = true;
                    this.Variante1.IsReadOnly = true;

                    this.Variante1.Description = "Variante1";
                    this.Variante2.Description = "Variante2";
                    this.Variante3.Description = "Variante3";
                    this.Variante4.Description = "Variante4";
                    this.Variante5.Description = "Variante5";
                    break;
            }
        }

        #endregion

        #region Filters

        private void CodiceBaseVariante_BrowserFilter(BrowserFilterArg arg)
        {
            // An article is listed only when both flags are true in MAGAnagraficaArticoli.
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("GestitoVarianti", "GestitoVarianti", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));
        }

        private void Variante1_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only variant rows whose category equals the one loaded for slot 1 by
            // OnDataChanged.
            arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe",
                                                  DataType.String, Operator.Equal, this.Entity.CategoriaVariante1));
        }

        private void Variante2_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter as slot 1, using the category loaded for slot 2.
            arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe",
                                                  DataType.String, Operator.Equal, this.Entity.CategoriaVariante2));
        }

        private void Variante3_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter, using the slot 3 category.
            arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe",
                                                  DataType.String, Operator.Equal, this.Entity.CategoriaVariante3));
        }

        private void Variante4_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter, using the slot 4 category.
            arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe",
                                                  DataType.String, Operator.Equal, this.Entity.CategoriaVariante4));
        }

        private void Variante5_BrowserFilter(BrowserFilterArg arg)
        {
            // Same filter, using the slot 5 category.
            arg.Filters.Add(new DataParameter("CodCategoriaVariante", "CodCategoriaVariante", "MAGVariantiRighe",
                                                  DataType.String, Operator.Equal, this.Entity.CategoriaVariante5));
        }

        protected virtual void TemplateName_BrowserFilter(BrowserFilterArg arg)
        {
            // Always filters on template type 1, then adds an item name by product type:
            // article-like types map to AnagraficaArticoli, Servizio to AnagraficaServizi and
            // Lavorazione to AnagraficaFasi. Other types, such as EsecuzioneConto, get only the
            // template-type filter.
            arg.Filters.Add(new DataParameter("TemplateType", "TemplateType", null, DataType.Int, Operator.Equal, 1));
            if (Entity.TipoProdotto == TipoRigaDocumento.Articolo || Entity.TipoProdotto == TipoRigaDocumento.Kit ||
                Entity.TipoProdotto == TipoRigaDocumento.MateriaPrima || Entity.TipoProdotto == TipoRigaDocumento.Produzione)
            {
                arg.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.Equal, "AnagraficaArticoli"));
            }
            else
            {
                if (Entity.TipoProdotto == TipoRigaDocumento.Servizio)
                    arg.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.Equal, "AnagraficaServizi"));
                else
                {
                    if (Entity.TipoProdotto == TipoRigaDocumento.Lavorazione)
                        arg.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.Equal, "AnagraficaFasi"));
                }
            }
        }
        #endregion
    }
}
