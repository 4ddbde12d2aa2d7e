/*
 * Applies the same category consistency rules as the action-view manager, but on a data view
 * driven by a DataViewCommand. OnInit binds the five code controls to their lookup views and
 * filter callbacks. OnDataChanged blanks the fields below an edited one, or fills the fields above
 * it from a record fetched through AlbeTor. The filters limit each lookup to the parent already
 * chosen. Each rule is active only while the entity's GerarchiaFamigliaClasseNatura or
 * GerarchiaMarcaModello flag is true.
 */
#region Using directives
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using Pellarex.Magazzino;

#endregion

namespace Pellarex.Common
{
    public class CategorieArticoliDataViewManager : UIManagerBase
    {
        #region Proprietà Componenti Ui

        /// <summary>
        /// All five are dereferenced in OnInit and must already be assigned when it is called.
        /// </summary>
        public CodeControlDescriptor Famiglia { get; protected set; }
        public CodeControlDescriptor Classe { get; protected set; }
        public CodeControlDescriptor Natura { get; protected set; }
        public CodeControlDescriptor Marca { get; protected set; }
        public CodeControlDescriptor Modello { get; protected set; }

        #endregion

        #region Proprietà Private

        /// <summary>
        /// Its AlbeTor is the source for the class, nature and model records read in OnDataChanged.
        /// </summary>
        private DataViewCommand mServerCommand;

        #endregion

        #region Proprietà Pubbliche

        /// <summary>
        /// Returns null if mEntity is not a CategorieArticoliDataViewEntity; every handler below
        /// assumes it is not null.
        /// </summary>
        public CategorieArticoliDataViewEntity Entity 
        { 
            get 
            { 
                return mEntity as CategorieArticoliDataViewEntity; 
            } 
        }
        #endregion

        #region Costruttore

        #endregion

        #region Metodi Private

        #endregion

        #region OnInit
        public override void OnInit()
        {
            base.OnInit();

            // The command has to be created here, before any edit triggers a lookup that uses it.
            mServerCommand = CreateCommand<DataViewCommand>();

            // Each control gets the view it browses and the callback that can add conditions when
            // that view is queried.
            this.Famiglia.ViewName = "Famiglie";
            this.Famiglia.BrowserFilter = Famiglia_BrowserFilter;

            this.Classe.ViewName = "ClasseArticoli";
            this.Classe.BrowserFilter = Classe_BrowserFilter;

            this.Natura.ViewName = "NaturaArticoli";
            this.Natura.BrowserFilter = Natura_BrowserFilter;

            this.Marca.ViewName = "Marche";
            this.Marca.BrowserFilter = Marca_BrowserFilter;

            this.Modello.ViewName = "Modelli";
            this.Modello.BrowserFilter = Modello_BrowserFilter;
        }
        #endregion OnInit

        #region OnDataLoaded

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion OnDataLoaded

        #region OnDataChanged
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only these five property names trigger a cascade; any other change passes through
            // after the base call.
            switch(e.Property)
            {
                case "Famiglia":
                    #region Famiglia
                    // Changing the family clears the class and nature so they cannot point to
                    // another family.
                    if(Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Classe = string.Empty;
                        Entity.Natura = string.Empty;
                    }
                    break;
                    #endregion Famiglia
                case "Classe":
                    #region Classe
                    // The nature is reset whenever the class changes. A non-blank class then pulls
                    // its family from the class record, while a blank class leaves the family
                    // untouched.
                    if (Entity.GerarchiaFamigliaClasseNatura)
                    {
                        Entity.Natura = string.Empty;
                        if (!string.IsNullOrWhiteSpace(Entity.Classe))
                        {
                            ClasseArticolo classe = AlbeTorCommon.GetClasseArticolo(this.mServerCommand.AlbeTor, Entity.Classe);
                            Entity.Famiglia = classe.Famiglia;
                        }
                    }
                    break;
                    #endregion Classe
                case "Natura":
                    #region Natura
                    // When a nature is chosen, both family and class are taken from its record, so
                    // picking a nature first fills both upper levels.
                    if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Natura))
                    {
                        NaturaArticolo natura = AlbeTorCommon.GetNaturaArticolo(this.mServerCommand.AlbeTor, Entity.Natura);
                        Entity.Famiglia = natura.Famiglia;
                        Entity.Classe = natura.Classe;
                    }
                    break;
                    #endregion Natura
                case "Marca":
                    #region Marca
                    // Changing the brand blanks the model beneath it.
                    if (Entity.GerarchiaMarcaModello)
                    {
                        Entity.Modello = string.Empty;
                    }
                    break;
                    #endregion Marca
                case "Modello":
                    #region Modello
                    // Choosing a model sets the brand stored on that model's record.
                    if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Modello))
                    {
                        ModelloArticolo modello = AlbeTorCommon.GetModelloArticolo(this.mServerCommand.AlbeTor, Entity.Modello);
                        Entity.Marca = modello.Marca;
                    }
                    break;
                    #endregion Modello
            }
        }

        #endregion OnDataChanged

        /// <summary>
        /// Left empty: families are never filtered.
        /// </summary>
        private void Famiglia_BrowserFilter(BrowserFilterArg arg)
        {

        }

        private void Classe_BrowserFilter(BrowserFilterArg arg)
        {
            // Class lookups are limited by CodFamiglia when a family is set and the hierarchy is
            // on.
            if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
            }
        }

        private void Natura_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.GerarchiaFamigliaClasseNatura)
            {
                // The class filter is tried first and the family filter is used only as a
                // fallback, so at most one condition is added. If both codes are blank, the list
                // is unfiltered.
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
        /// Left empty: brands are never filtered.
        /// </summary>
        private void Marca_BrowserFilter(BrowserFilterArg arg)
        {

        }

        private void Modello_BrowserFilter(BrowserFilterArg arg)
        {
            // Model lookups are limited by CodMarca once a brand is set under the brand-model
            // hierarchy.
            if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Marca))
            {
                arg.Filters.Add(new DataParameter("CodMarca", "CodMarca", "MAGModelli", DataType.String, Operator.Equal, Entity.Marca));
            }
        }
    }
}
