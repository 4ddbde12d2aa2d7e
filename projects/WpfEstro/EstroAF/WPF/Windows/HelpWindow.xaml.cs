/*
 * Help window that opens with the navigator window's icon, left, top and height. It exposes an
 * ItemName dependency property and reports whether the embedded help control found help. Dispose
 * is implemented explicitly, so callers must reach it through IDisposable.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System;

namespace Pellarex.EstroAF.WPF.Windows
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window, IDisposable
    {
        public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register("ItemName", typeof(string), typeof(HelpWindow), new UIPropertyMetadata(null));
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }
        public HelpWindow()
        {
            InitializeComponent();
            // Requires EstroApplication.Current and its NavigatorWindow to exist at construction.
            // Width is not copied, so only the position and height match.
            this.Icon = EstroApplication.Current.NavigatorWindow.Icon;
            this.Left = EstroApplication.Current.NavigatorWindow.Left;
            this.Top = EstroApplication.Current.NavigatorWindow.Top;
            this.Height = EstroApplication.Current.NavigatorWindow.Height;
        }

        //Dispose
        void IDisposable.Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            ((IDisposable)ucHelp).Dispose();
        }

        public bool HelpIsFound
        {
            // False when the help control is absent, otherwise whatever that control reports.
            get { return this.ucHelp != null && this.ucHelp.HelpIsFound; }
        }
    }
}
