/*
 * Disposable dialog control that holds a settable UserMessageResult.
 */
using Pellarex.EstroAF.WPF.UserControls;
using System;

namespace Pellarex.EstroAF.WPF.UserControls {
	public interface IUserMessageControl : IDialogControl, IDisposable {
		UserMessageResult Result { get; set; }
	}
}
