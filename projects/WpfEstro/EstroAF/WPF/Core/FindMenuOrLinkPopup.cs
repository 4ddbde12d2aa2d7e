/*
 * A popup for find menus or links that sits 4 pixels below its placement target, is fixed at 600
 * by 400, and closes when focus or a click goes outside it (StaysOpen false).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF.Core
{
    public class FindMenuOrLinkPopup : Popup, IDisposable
    {

        private bool disposedValue;
        public FindMenuOrLinkPopup() : base()
        {
            StaysOpen = false;
            Width = 600;
            Height = 400;
            Placement = PlacementMode.Bottom;
            VerticalOffset = 4;
        }

        #region IDisposable Support
        /// <summary>
        /// Disposal only records that it happened and releases no resources, so repeated calls do
        /// nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


    }
}
