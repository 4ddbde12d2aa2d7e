/*
 * Shows read-only information about a window's current entity. Init stores the configuration and
 * an entity getter and hooks Loaded. Each Loaded event fills the text blocks from the item name
 * and the entity's runtime type. Dispose unhooks the handler and drops both references.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Pagina "Info" del menu applicazione: mostra l'elemento di menu della finestra e il tipo,
    /// l'assembly e la versione della sua entity. Non dichiara azioni.
    /// </summary>
    public partial class UCConfig : UserControl, IDisposable, IUIApplicationMenuContent
    {
        private ITemplateConfig mConfiguration;
        private Func<AbstractBindableEntity> mGetEntity;

        public UCConfig()
        {
            InitializeComponent();
        }

        public static List<string> GetActions()
        {
            // A new empty list each call, so the page adds no commands to the menu.
            return new List<string>();
        }

        /// <summary>
        /// La entity è letta a ogni apertura della pagina, così le informazioni seguono il record
        /// corrente.
        /// </summary>
        public void Init(ITemplateConfig configuration, Func<AbstractBindableEntity> getEntity)
        {
            mConfiguration = configuration;
            mGetEntity = getEntity;
            // Nothing is filled here, so Init must run before the control loads or the first
            // display stays blank.
            this.Loaded += UCConfig_Loaded;
        }

        private void UCConfig_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing configuration shows an empty item name.
            tblItemName.Text = mConfiguration != null ? mConfiguration.ItemName : string.Empty;
            // A null getter and a null entity both take the branch that blanks the entity fields.
            AbstractBindableEntity entity = mGetEntity != null ? mGetEntity() : null;
            if (entity != null)
            {
                Type entityType = entity.GetType();
                tblEntityType.Text = entityType.FullName;
                // Assembly and version come from the assembly defining the entity's runtime type,
                // not from this control's assembly.
                tblAssembly.Text = entityType.Assembly.GetName().Name;
                tblVersion.Text = entityType.Assembly.GetName().Version.ToString();
            }
            else
            {
                tblEntityType.Text = string.Empty;
                tblAssembly.Text = string.Empty;
                tblVersion.Text = string.Empty;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
        }

        public void Dispose()
        {
            // The handler is removed before the references are cleared, so a later Loaded does not
            // refill the page.
            this.Loaded -= UCConfig_Loaded;
            BindingOperations.ClearAllBindings(this);
            mConfiguration = null;
            mGetEntity = null;
            this.Content = null;
        }

        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }
    }
}
