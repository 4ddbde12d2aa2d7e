/*
 * Runs a wizard in which the user picks an article's family, class, nature, brand and model
 * through lookup controls. OnInit creates the server command and binds each lookup to its view and
 * browse filter. It dereferences the five descriptors, so they must already be assigned by then.
 * When the hierarchy flags are on, OnDataChanged keeps the choices consistent: changing a parent
 * clears its children, and picking a child fills its parents from records fetched through the
 * command's AlbeTor. The browse filters then limit each child list to the chosen parent.
 */
using CommonEntity;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System;

namespace Pellarex.Common
{
    public class CategorieArticoliWizardManager : UIManagerBase
    {

        #region Field

        #region Private
        /// <summary>
        /// Stays null until OnInit, and OnDataChanged reads its AlbeTor for the class, nature and
        /// model lookups.
        /// </summary>
        private WizardCommand mServerCommand = null;
        #endregion

        #endregion 'Fields'

        #region Properties

        #region Protected
        public CodeControlDescriptor Famiglia { get; protected set; }
        public CodeControlDescriptor Classe { get; protected set; }
        public CodeControlDescriptor Natura { get; protected set; }
        public CodeControlDescriptor Marca { get; protected set; }
        public CodeControlDescriptor Modello { get; protected set; }
        #endregion

        /// <summary>
        /// Typed Entity
        /// </summary>
        public CategorieArticoliWizardEntity Entity { get { return (CategorieArticoliWizardEntity)mEntity; } }
        
        #endregion 'Properties'

        #region Constructor

        public CategorieArticoliWizardManager() : base()
        {
        }

        #endregion 'Constructor'

        #region Method

        #region Standard Method

        public override void OnInit()
        {
            base.OnInit();
            // Must be created before any data change reaches OnDataChanged, which uses this
            // command for its lookups.
            mServerCommand = CreateCommand<WizardCommand>();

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
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Se la proprietà è Natura dobbiamo ricevere i valori per valorizzare famiglia e classe
            switch (e.Property)
            {
                case "Famiglia":
                    // A new family can make the current class and nature invalid, so both are
                    // cleared, but only when the family, class and nature hierarchy is enabled.
                    if (Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Classe = string.Empty;
                        Entity.Natura = string.Empty;
                    }
                    break;
                case "Classe":
                    if (Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Natura = string.Empty;
                        // A blank class skips the lookup, which leaves the family unchanged.
                        if (!string.IsNullOrWhiteSpace(Entity.Classe))
                        {
                            ClasseArticolo classe = Pellarex.Common.AlbeTorCommon.GetClasseArticolo(mServerCommand.AlbeTor, Entity.Classe);
                            // The family is taken from the stored class record, so picking a class
                            // fills in its parent.
                            Entity.Famiglia = classe.Famiglia;
                        }
                    }
                    break;
                case "Natura":
                    // Picking a nature fills both parents from the nature record, for example
                    // family and class from that one lookup, so the user needs no earlier
                    // selections.
                    if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Natura))
                    {
                        NaturaArticolo natura = Pellarex.Common.AlbeTorCommon.GetNaturaArticolo(mServerCommand.AlbeTor, Entity.Natura);
                        Entity.Famiglia = natura.Famiglia;
                        Entity.Classe = natura.Classe;
                    }
                    break;
                case "Marca":
                    if (Entity.GerarchiaMarcaModello)
                    {
                        // Changing the brand clears the model, which might belong to another
                        // brand.
                        Entity.Modello = string.Empty;
                    }
                    break;
                case "Modello":
                    if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Modello))
                    {
                        ModelloArticolo modello = Pellarex.Common.AlbeTorCommon.GetModelloArticolo(mServerCommand.AlbeTor, Entity.Modello);
                        // The brand is filled from the model record, mirroring the class-to-family
                        // case.
                        Entity.Marca = modello.Marca;
                    }
                    break; ;
            }
        }

        #endregion 'Standard Method'

        #region Custom Method

        #region Browser Filter

        /// <summary>
        /// No filter is applied, so the browser lists every family.
        /// </summary>
        private void Famiglia_BrowserFilter(BrowserFilterArg arg)
        {
            // Non servono filtri
        }
        
        private void Classe_BrowserFilter(BrowserFilterArg arg)
        {
            // Without the hierarchy flag or a chosen family, all classes are listed.
            if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
            }
        }
        
        private void Natura_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.GerarchiaFamigliaClasseNatura)
            {
                // The class takes priority over the family. With class C1 the list is filtered on
                // CodClasse = C1. With no class but family F1, it is filtered on CodFamiglia = F1.
                // With neither, the list is unfiltered.
                if (!string.IsNullOrWhiteSpace(Entity.Classe))
                {
                    arg.Filters.Add(new DataParameter("CodClasse", "CodClasse", "MAGNaturaArticoli", DataType.String, Operator.Equal, Entity.Classe));
                }
                else if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                {
                    arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGFamiglie", DataType.String, Operator.Equal, Entity.Famiglia));
                }
            }
        }

        /// <summary>
        /// No filter is applied, so every brand is listed.
        /// </summary>
        private void Marca_BrowserFilter(BrowserFilterArg arg)
        {
            // Non servono filtri
        }

        private void Modello_BrowserFilter(BrowserFilterArg arg)
        {
            // Models are restricted to the selected brand only when the brand and model hierarchy
            // is on and a brand is set.
            if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Marca))
            {
                arg.Filters.Add(new DataParameter("CodMarca", "CodMarca", "MAGModelli", DataType.String, Operator.Equal, Entity.Marca));
            }
        }

        #endregion

        #endregion


        #endregion 'Methods'

    }

}
