using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Interfaces.Core;


#pragma warning disable 1587

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Definisce il comportamento generico di un controllo generico
	/// </summary>
	public class GenericBehaviour : IUIControlBehaviour , IDisposable, IDebugInfoProvider
	{
        /// <summary>
        /// Cancellation token della "logica" del CB, non coincide con quello del suo container
        /// </summary>
        protected CancellationToken mCancellationToken = CancellationToken.None;

        /// <summary>
        /// The command is created lazily on first access, through the virtual factory.
        /// CommandReceiver must therefore be set before any member that uses Command is called.
        /// </summary>
        protected ControlCommandBase Command 
		{
			get
			{
				if (mCommand == null)
				{
					mCommand = CreateControlCommand();
				}
				return mCommand;
			}
		}

		/// <summary>
		/// Permette ad una classe derivata di inizilizzare il comando se serve, sovrascrive questo metodo se serve fare un'inizializzazione più complessa
		/// </summary>
		protected virtual ControlCommandBase CreateControlCommand()
		{
			return new ControlCommandBase(UICommandInvokerFactory.Create(CommandReceiver));
		}

		public bool IsWindowShortcut(string keyAsString, string modifiersAsString)
		{
			return Command.IsWindowShortcut(keyAsString, modifiersAsString);
		}
		public bool IsWindowActive()
		{
			return Command.IsWindowActive();
		}


		/// <summary>
		/// Indica l'oggetto che ha creato il controllo, se null vuol dire che non ha un container
		/// </summary>
		public IUICommandReceiver CommandReceiver { get; set; }

        #region IDebugInfoProvider
        private ControlCommandBase mCommand;
		private string mItemName;
		private bool mIsCustom;

		/// <summary>
		/// These are filled only by GetContainerSettings. Until then ItemName is null and is
		/// reported as "n.a.".
		/// </summary>
		string IDebugInfoProvider.ItemName
		{ get { return mItemName; } }
		bool IDebugInfoProvider.IsCustom
		{ get { return mIsCustom; } }

		protected IDebugInfoProvider iDebug { get { return this; } }

		#endregion

		/// <summary>
		/// Without a row, the request goes to the grid action path.
		/// </summary>
		public void ExecuteAction(string action, Action callback = null)
		{
			ExecuteGridAction(action, callback);
		}

		public void ExecuteAction(string action, object row, Action callback = null)
		{
			try
			{
				// The exception gets ItemName and IsCustom added, then "throw;" rethrows it with
				// its original stack trace.
				Command.ExecuteAction(action, row, callback);
			}
			catch (Exception ex)
			{
				iDebug.Add(ex);
				throw;
			}
		}

		public void ExecuteGridAction(string action, Action callback = null)
		{
			try
			{
				Command.ExecuteGridAction(action, callback);
			}
			catch (Exception ex)
			{
				iDebug.Add(ex);
				throw;
			}
		}


		/// <summary>
		/// Verifica se è possibile eseguire una azione definita per la griglia
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public bool CanExecuteAction(string action)
		{
			try
			{
				return Command.CanExecuteAction(action);
			}
			catch (Exception ex)
			{
				iDebug.Add(ex);
				throw;
			}
		}


		/// <summary>
		/// Mostra un messaggio
		/// </summary>
		public void ShowMessage(TextItem title, MessageList messages)
		{
			Command.ShowMessage(title, messages);
		}


		/// <summary>
		/// Mostra un messaggio con una eccezione
		/// </summary>
		public void ShowMessage(Exception ex)
		{
			Command.ShowMessage(ex);
		}



		public ContainerSettings GetContainerSettings()
		{
			ContainerSettings retSettings = Command.GetContainerSettings();
			// Caches token, item name and custom flag. Debug info added to exceptions reflects the
			// last call.
			mCancellationToken = retSettings.CancellationToken;
			mItemName = retSettings.ItemName;
			mIsCustom = retSettings.IsCustom;
			return retSettings;
		}

        /// <summary>
        /// Imposta il focus sul primo elemento, shiftPressed = TRUE se è stato premuto il tasto SHIFT
        /// Viene lanciato all'apertura del form
        /// </summary>
        /// <param name="shiftPressed"></param>
        public bool SetFocusOnFirstElement(bool shiftPressed)
		{
			return Command.SetFocusOnFirstElement(shiftPressed);
		}

		public void AdvancedPasteOperation(string json)
		{
			Command.AdvancedPasteOperation(json);
		}


		void IDisposable.Dispose()
		{
			Dispose();
		}

		protected virtual void Dispose()
		{
			// Handlers are removed before the command is disposed. Because the field is reset to
			// null, a later access to Command builds a new command.
			this.RemoveAllEventHandlers();
			(mCommand as IDisposable)?.Dispose();
			mCommand = null;
		}
	}

    public static class IDebugInfoProviderExt
    {
        /// <summary>
        /// Mette debug info nell'exception
        /// </summary>
        public static void Add(this IDebugInfoProvider instance, Exception ex)
		{
			// Exceptions are swallowed so that adding debug info can never replace the exception
			// being rethrown.
			try
			{
				ex.AddInfo("ItemName", instance.ItemName ?? "n.a.");
				ex.AddInfo("Personalizzato", instance.IsCustom);
			}
			catch (Exception){}
		}
	}
}
