/*
 * Backs a report filter form for article categories: family, class and nature; brand and model;
 * and customer and supplier classification categories at macro, category and sub levels. OnInit
 * points each code control at its lookup view and, for most levels below the top, at a
 * browse-filter callback. When the entity's hierarchy flag for a group is set, OnDataChanged keeps
 * that group consistent. Changing a parent clears its children, and choosing a child fetches its
 * record through the server command's AlbeTor to fill in its parents. The browse filters limit
 * each child lookup to the parent code already chosen, so a selection stays within one branch.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class CategorieArticoliRptManager : UIManagerBase
    {
        /// <summary>
        /// Command whose AlbeTor serves the parent lookups in OnDataChanged; it is null until
        /// OnInit creates it.
        /// </summary>
        protected ReportCommand mServerCommand;

        public CategorieArticoliRptManager()
            : base()
        {
        }

        /// <summary>
        /// OnInit only configures these descriptors and does not create them, so each must already
        /// be assigned when OnInit runs or the property writes there throw.
        /// </summary>
        public CodeControlDescriptor Famiglia { get; protected set; }
        public CodeControlDescriptor Classe { get; protected set; }
        public CodeControlDescriptor Natura { get; protected set; }

        public CodeControlDescriptor Marca { get; protected set; }
        public CodeControlDescriptor Modello { get; protected set; }

        public CodeControlDescriptor CategoriaClassificazioniClientiMacro { get; protected set; }
        public CodeControlDescriptor CategoriaClassificazioniClienti { get; protected set; }
        public CodeControlDescriptor CategoriaClassificazioniClientiSotto { get; protected set; }

        public CodeControlDescriptor CategoriaClassificazioniFornitoriMacro { get; protected set; }
        public CodeControlDescriptor CategoriaClassificazioniFornitori { get; protected set; }
        public CodeControlDescriptor CategoriaClassificazioniFornitoriSotto { get; protected set; }

        /// <summary>
        /// Uses an "as" cast, so an entity of another type gives null here instead of an exception,
        /// and the handlers below would then fail on first access.
        /// </summary>
        public new CategorieArticoliRptEntity Entity { get { return mEntity as CategorieArticoliRptEntity; } }

        public override void OnInit()
        {
            // Base initialisation runs first, before the command and descriptors are set up.
            base.OnInit();

            // The parent lookups in OnDataChanged go through this command's AlbeTor, so it has
            // to exist before any code change is handled.
            mServerCommand = CreateCommand<ReportCommand>();

            // Famiglia is the top of its hierarchy; its filter callback adds nothing, so every
            // family is listed.
            Famiglia.ViewName = "Famiglie";
            Famiglia.BrowserFilter = Famiglia_BrowserFilter;

            Classe.ViewName = "ClasseArticoli";
            Classe.BrowserFilter = Classe_BrowserFilter;

            Natura.ViewName = "NaturaArticoli";
            Natura.BrowserFilter = Natura_BrowserFilter;

            Marca.ViewName = "Marche";
            Marca.BrowserFilter = Marca_BrowserFilter;

            Modello.ViewName = "Modelli";
            Modello.BrowserFilter = Modello_BrowserFilter;

            // Macro levels get a view but no browser filter, so their lookups always list every
            // row.
            CategoriaClassificazioniClientiMacro.ViewName = "CatClassificazioniClientiMacro";

            CategoriaClassificazioniClienti.ViewName = "CatClassificazioniClienti";
            CategoriaClassificazioniClienti.BrowserFilter = CategoriaClassificazioniClienti_BrowserFilter;

            CategoriaClassificazioniClientiSotto.ViewName = "CatClassificazioniClientiSotto";
            CategoriaClassificazioniClientiSotto.BrowserFilter = CategoriaClassificazioniClientiSotto_BrowserFilter;

            CategoriaClassificazioniFornitoriMacro.ViewName = "CatClassificazioniFornMacro";

            CategoriaClassificazioniFornitori.ViewName = "CatClassificazioniForn";
            CategoriaClassificazioniFornitori.BrowserFilter = CategoriaClassificazioniFornitori_BrowserFilter;

            CategoriaClassificazioniFornitoriSotto.ViewName = "CatClassificazioniFornSotto";
            CategoriaClassificazioniFornitoriSotto.BrowserFilter = CategoriaClassificazioniFornitoriSotto_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // e.Property names the entity property that changed; each group reacts only when its
            // hierarchy flag is on, and any other property falls through to default.
            switch (e.Property)
            {
                case "Famiglia":
                    // A new family makes the current class and nature possibly invalid, so both
                    // are emptied, even when the family was cleared rather than changed.
                    if (Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Classe = string.Empty;
                        Entity.Natura = string.Empty;
                    }
                    break;

                case "Classe":
                    // Natura is emptied on any class change; the family is fetched only for a
                    // non-blank class, so clearing the class leaves the family as it was.
                    if (Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Natura = string.Empty;

                        if (!string.IsNullOrWhiteSpace(Entity.Classe))
                        {
                            Magazzino.ClasseArticolo classeArtciolo = Pellarex.Common.AlbeTorCommon.GetClasseArticolo(mServerCommand.AlbeTor, Entity.Classe);
                            Entity.Famiglia = classeArtciolo.Famiglia;
                        }
                    }
                    break;

                case "Natura":
                    // Clearing the nature does nothing here; a non-blank nature sets both parents
                    // from its record, e.g. choosing nature N1 whose record holds class C1 and
                    // family F1 sets Classe to C1 and Famiglia to F1.
                    if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Natura))
                    {
                        Magazzino.NaturaArticolo naturaArtciolo = Pellarex.Common.AlbeTorCommon.GetNaturaArticolo(mServerCommand.AlbeTor, Entity.Natura);
                        Entity.Famiglia = naturaArtciolo.Famiglia;
                        Entity.Classe = naturaArtciolo.Classe;
                    }
                    break;

                case "Marca":
                    // Brand and model form a two-level hierarchy: a brand change empties the
                    // model.
                    if (Entity.GerarchiaMarcaModello)
                    {
                        Entity.Modello = string.Empty;
                    }
                    break;

                case "Modello":
                    // A non-blank model sets the brand from the model record; clearing the model
                    // leaves the brand.
                    if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Modello))
                    {
                        Magazzino.ModelloArticolo modelloArtciolo = Pellarex.Common.AlbeTorCommon.GetModelloArticolo(mServerCommand.AlbeTor, Entity.Modello);
                        Entity.Marca = modelloArtciolo.Marca;
                    }
                    break;

                case "CategoriaClassificazioniClientiMacro":
                    // Customer classifications follow the same three-level pattern as family,
                    // class and nature: a macro change empties category and sub-category.
                    if (Entity.GerarchiaCategorieClassificazioniClienti)
                    {
                        Entity.CategoriaClassificazioniClienti = string.Empty;
                        Entity.CategoriaClassificazioniClientiSotto = string.Empty;
                    }
                    break;

                case "CategoriaClassificazioniClienti":
                    // The sub-category is emptied on any category change, and the macro is looked
                    // up only for a non-blank category.
                    if (Entity.GerarchiaCategorieClassificazioniClienti)
                    {
                        Entity.CategoriaClassificazioniClientiSotto = string.Empty;

                        if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniClienti))
                        {
                            Anagrafiche.CategoriaClassificazioniClienti catClassificazioniCliente = Anagrafiche.AlbeTorAnagrafica.GetCategoriaClassificazioniClienti(mServerCommand.AlbeTor, Entity.CategoriaClassificazioniClienti);
                            Entity.CategoriaClassificazioniClientiMacro = catClassificazioniCliente.MacroCategoria;
                        }
                    }
                    break;

                case "CategoriaClassificazioniClientiSotto":
                    // A non-blank sub-category sets both macro and category from its record.
                    if (Entity.GerarchiaCategorieClassificazioniClienti && !string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniClientiSotto))
                    {
                        Anagrafiche.CategoriaClassificazioniClientiSotto catClassificazioniClienteSotto = Anagrafiche.AlbeTorAnagrafica.GetCategoriaClassificazioniClientiSotto(mServerCommand.AlbeTor, Entity.CategoriaClassificazioniClientiSotto);
                        Entity.CategoriaClassificazioniClientiMacro = catClassificazioniClienteSotto.MacroCategoria;
                        Entity.CategoriaClassificazioniClienti = catClassificazioniClienteSotto.Categoria;
                    }
                    break;

                case "CategoriaClassificazioniFornitoriMacro":
                    // Supplier classifications mirror the customer cases above, with lookups on
                    // the supplier tables.
                    if (Entity.GerarchiaCategorieClassificazioniFornitori)
                    {
                        Entity.CategoriaClassificazioniFornitori = string.Empty;
                        Entity.CategoriaClassificazioniFornitoriSotto = string.Empty;
                    }
                    break;

                case "CategoriaClassificazioniFornitori":
                    if (Entity.GerarchiaCategorieClassificazioniFornitori)
                    {
                        Entity.CategoriaClassificazioniFornitoriSotto = string.Empty;

                        if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniFornitori))
                        {
                            Anagrafiche.CategoriaClassificazioniFornitori catClassificazioniCliente = Anagrafiche.AlbeTorAnagrafica.GetCategoriaClassificazioniFornitori(mServerCommand.AlbeTor, Entity.CategoriaClassificazioniFornitori);
                            Entity.CategoriaClassificazioniFornitoriMacro = catClassificazioniCliente.MacroCategoria;
                        }
                    }
                    break;

                case "CategoriaClassificazioniFornitoriSotto":
                    if (Entity.GerarchiaCategorieClassificazioniFornitori && !string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniFornitoriSotto))
                    {
                        Anagrafiche.CategoriaClassificazioniFornitoriSotto catClassificazioniClienteSotto = Anagrafiche.AlbeTorAnagrafica.GetCategoriaClassificazioniFornitoriSotto(mServerCommand.AlbeTor, Entity.CategoriaClassificazioniFornitoriSotto);
                        Entity.CategoriaClassificazioniFornitoriMacro = catClassificazioniClienteSotto.MacroCategoria;
                        Entity.CategoriaClassificazioniFornitori = catClassificazioniClienteSotto.Categoria;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Empty: no filter is applied to the family lookup.
        /// </summary>
        private void Famiglia_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
        }

        private void Classe_BrowserFilter(BrowserFilterArg arg)
        {
            // Example: with the hierarchy on and Famiglia "F1", the class lookup lists only rows
            // whose CodFamiglia equals "F1"; with a blank family or the flag off, all classes
            // appear.
            if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
            }
        }

        private void Natura_BrowserFilter(BrowserFilterArg arg)
        {
            // At most one filter is added: the class, being more specific, wins, and the family is
            // used only when the class is blank.
            if (Entity.GerarchiaFamigliaClasseNatura)
            {
                // filtro classe
                if (!string.IsNullOrWhiteSpace(Entity.Classe))
                    arg.Filters.Add(new DataParameter("CodClasse", "CodClasse", "MAGNaturaArticoli", DataType.String, Operator.Equal, Entity.Classe));

                // filtro famiglia
                else if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                    arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGFamiglie", DataType.String, Operator.Equal, Entity.Famiglia));
            }
        }

        /// <summary>
        /// Empty: no filter is applied to the brand lookup.
        /// </summary>
        private void Marca_BrowserFilter(BrowserFilterArg arg)
        {
        }

        private void Modello_BrowserFilter(BrowserFilterArg arg)
        {
            // With the hierarchy on and a brand chosen, the model lookup is limited to models with
            // that CodMarca.
            if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Marca))
            {
                arg.Filters.Add(new DataParameter("CodMarca", "CodMarca", "MAGModelli", DataType.String, Operator.Equal, Entity.Marca));
            }
        }

        private void CategoriaClassificazioniClienti_BrowserFilter(BrowserFilterArg arg)
        {
            // The category lookup is narrowed by macro category only when one is chosen.
            if (Entity.GerarchiaCategorieClassificazioniClienti &&
                !string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniClientiMacro))
            {
                arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniClienti", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniClientiMacro));
            }
        }

        private void CategoriaClassificazioniClientiSotto_BrowserFilter(BrowserFilterArg arg)
        {
            // As with natura: category takes precedence, and the macro category is used only when
            // the category is blank.
            if (Entity.GerarchiaCategorieClassificazioniClienti)
            {
                // filtro categoria
                if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniClienti))
                    arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", "STDCategorieClassificazioniClientiSotto", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniClienti));

                // filtro macro categoria
                else if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniClientiMacro))
                    arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniClientiMacro", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniClientiMacro));
            }
        }

        private void CategoriaClassificazioniFornitori_BrowserFilter(BrowserFilterArg arg)
        {
            // Supplier counterpart of the customer category filter, keyed on the supplier macro
            // category.
            if (Entity.GerarchiaCategorieClassificazioniFornitori &&
                !string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniFornitoriMacro))
            {
                arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniFornitori", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniFornitoriMacro));
            }
        }

        private void CategoriaClassificazioniFornitoriSotto_BrowserFilter(BrowserFilterArg arg)
        {
            // Supplier counterpart of the customer sub-category filter, with the same
            // category-before-macro precedence.
            if (Entity.GerarchiaCategorieClassificazioniFornitori)
            {
                // filtro categoria
                if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniFornitori))
                    arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", "STDCategorieClassificazioniFornitoriSotto", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniFornitori));

                // filtro macro categoria
                else if (!string.IsNullOrWhiteSpace(Entity.CategoriaClassificazioniFornitoriMacro))
                    arg.Filters.Add(new DataParameter("CodMacroCategoria", "CodMacroCategoria", "STDCategorieClassificazioniFornitoriMacro", DataType.String, Operator.Equal, Entity.CategoriaClassificazioniFornitoriMacro));
            }
        }
    }
}
