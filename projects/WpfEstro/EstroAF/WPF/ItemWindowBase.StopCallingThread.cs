/*
 * Declares an empty part of the partial window class and an exception type that carries only a
 * wrapped inner exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF
{
	public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
	{
	}

	public class StopCallingThreadException : Exception
	{
		/// <summary>
		/// The message passed to the base is blank, so the cause has to be read from
		/// InnerException.
		/// </summary>
		public StopCallingThreadException(Exception innerException)
			: base("", innerException)
		{
		}
	}
}
