/*
 * Grid designer column selector: Init receives the list binding, the grid containers and an
 * exception callback, and Result exposes the customization outcome.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF.Core {
	public interface IGridDesignerColumnSelector {
		void Init(IListBinding listControl, List<UIGridContainer> uiGridContainers, Action<Exception> exceptionCallback);
		DataListViewCustomizationResult Result { get; }
	}
}
