/*
 * Holds a DMSDocListEntity reference; Dispose releases nothing.
 */
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class DMSAttachmentManager : IDisposable
    {
        #region Public Instance Members
        public DMSDocListEntity Entity { get; set; }
        #endregion

        public void Dispose()
        {
        }
    }
}
