/*
 * Exposes the host resources a script editor works with: the main ribbon, routed-command handlers,
 * bindings and descriptors, a Dispatcher, a cancellation token, the UI manager and a script
 * console obtained through GetScriptConsole.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core {
	public interface IScriptEditorHost {
		Ribbon MainRibbon { get; }
		ExecutedRoutedEventHandler CommandExecuted { get; }
		CanExecuteRoutedEventHandler CommandCanExecute { get; }
		Dispatcher Dispatcher { get; }
		CancellationToken CancellationToken { get; }
		IUIManager UIManager { get; }
		CommandBindingCollection CommandBindings { get; }
		List<CommandDescriptor> Commands { get; }

		IScriptConsole GetScriptConsole();
	}
}
