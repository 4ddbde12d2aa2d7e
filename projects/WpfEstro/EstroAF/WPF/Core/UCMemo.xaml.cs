using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Pagina "Note" del menu applicazione delle schede: mostra la nota del record in tbxMemo.
    /// All'apertura chiede alla finestra il testo (OpenMemo); Salva e Annulla passano alla
    /// finestra SaveMemo e CancelMemo, che legge il testo da tbxMemo o lo ricarica.
    /// </summary>
    public partial class UCMemo : UserControl, IDisposable, IUIApplicationMenuContent
    {
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        private ExecutedRoutedEventHandler mParentCommandExecuted;

        public UCMemo()
        {
            InitializeComponent();
        }

        public static List<string> GetActions()
        {
            return new List<string>()
            {
                EstroAppCommands.OpenMemoCommand.GetActionFromCommand(),
                EstroAppCommands.SaveMemoCommand.GetActionFromCommand(),
                EstroAppCommands.CancelMemoCommand.GetActionFromCommand(),
            };
        }

        /// <summary>
        /// Va chiamato prima che la pagina si carichi: al Loaded la nota è letta tramite il comando
        /// OpenMemo della finestra.
        /// </summary>
        public void Init(ExecutedRoutedEventHandler commandExecutedHandler, CanExecuteRoutedEventHandler commandCanExecute)
        {
            mParentCommandExecuted = commandExecutedHandler;
            mParentCommandCanExcecute = commandCanExecute;

            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.OpenMemoCommand, MemoCommandExecuted, UIOpenMemoCommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.SaveMemoCommand, MemoCommandExecuted, UIOpenMemoCommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.CancelMemoCommand, MemoCommandExecuted, UIOpenMemoCommandCanExecute));
            this.btnSave.Command = EstroAppCommands.SaveMemoCommand;
            this.btnCancel.Command = EstroAppCommands.CancelMemoCommand;
            this.Loaded += UCMemo_Loaded;
        }

        /// <summary>
        /// Testo della nota letto dal server; null svuota il campo.
        /// </summary>
        public void SetMemoText(string text)
        {
            Dispatcher.SafeInvoke(() =>
            {
                tbxMemo.Text = text ?? string.Empty;
            }, System.Threading.CancellationToken.None);
        }

        private void MemoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            mParentCommandExecuted(sender, e);
        }

        private void UIOpenMemoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // While hidden, the commands are disabled without asking the parent handler.
            if (this.IsVisible)
            {
                mParentCommandCanExcecute(sender, e);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void UCMemo_Loaded(object sender, RoutedEventArgs e)
        {
            RoutedCommand openMemo = (RoutedCommand)EstroAppCommands.OpenMemoCommand;
            if (openMemo.CanExecute(null, this))
            {
                openMemo.Execute(null, this);
            }
            tbxMemo.Focus();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
        }

        public void Dispose()
        {
            this.Loaded -= UCMemo_Loaded;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.CommandBindings.Clear();
            this.btnSave.Command = null;
            this.btnCancel.Command = null;
            this.btnSave.DisposeIfPossible();
            this.btnCancel.DisposeIfPossible();
            mParentCommandExecuted = null;
            mParentCommandCanExcecute = null;
            this.Content = null;
        }

        void IUIApplicationMenuContent.Activate()
        {
            this.tbxMemo.Focus();
        }
    }
}
