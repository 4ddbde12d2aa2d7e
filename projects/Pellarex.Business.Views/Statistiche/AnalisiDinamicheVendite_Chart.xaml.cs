/*
 * Hosts a chart control inside a dynamic container whose parent window must be an
 * AnalisiDinamicheVendite, from which it reads the shared AnalisiDinamicheEntity and
 * ClientCommand. After base initialization it applies the common theme to chartControl1 and
 * enables it. Its action switch recognizes only "Refresh", which reads the pivot table's row count
 * from the entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using System;

namespace Pellarex.Statistiche
{
    public partial class AnalisiDinamicheVendite_Chart : DynamicContainerBase
    {
        public AnalisiDinamicheVendite_Chart()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {

            base.OnInitialized(e);
            // The theme is set after base initialization, when the named control created by
            // InitializeComponent is already available.
            DevExpress.Xpf.Core.ThemeManager.SetTheme(chartControl1, Common.CommonThemeControls.ApplyTemplate());
            chartControl1.IsEnabled = true;

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var owner = this.ParentWindow as AnalisiDinamicheVendite;
        }

        private void OnUICommandExecute(string commandKey)
        {
            switch (commandKey)
            {
                default:
                    break;
            }
        }

        private void OnAction(string action)	
        {
            switch (action)
            {
                case "Refresh":
                    _ = this.Entity.DatiPivot.Rows.Count;
                    break;

                default:
                    break;
            }
        }

        private ClientCommand mClientCommand
        {
            get
            {
                // The as cast yields null when the parent window is of another type, so reading
                // this property then throws a NullReferenceException; the Entity property below
                // follows the same rule.
                return (this.ParentWindow as AnalisiDinamicheVendite).ClientCommand;
            }
        }
        private AnalisiDinamicheEntity Entity
        {
            get
            {
                return (this.ParentWindow as AnalisiDinamicheVendite).Entity;
            }
        }

        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        private void ImpostaActiveView()
        {
            this.Dispatcher.Invoke(() =>
            {
            });

        }
    }

}
