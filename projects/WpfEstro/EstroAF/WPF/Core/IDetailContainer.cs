/*
 * Contract for a disposable detail container that is itself a command receiver, with settable
 * CommandReceiver and exception callback, and whose Show, Close and Cancel report their outcome
 * through callbacks rather than return values.
 */
using Pellarex.EstroAF.CommandPattern;
using System;

namespace Pellarex.EstroAF.WPF.Core {
	public interface IDetailContainer : IUICommandReceiver, IDisposable {
		IUICommandReceiver CommandReceiver { get; set; }
		Action<Exception> ExceptionCallback { get; set; }

		bool IsBrowsing { get; set; }
		void Show(object contextItem, object clientParam, Action callback);
		void Close(Action<bool, object> callback, Action<Exception> errorCallback);
		void Cancel(Action callback);
	}
}
