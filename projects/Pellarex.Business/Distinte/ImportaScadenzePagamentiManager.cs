/*
 * Subclass of ImportaScadenzeIncassiPagamentiManager with no behaviour of its own; its Entity
 * property casts the inherited mEntity to ImportaScadenzeIncassiPagamentiEntity and gives null for
 * any other type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using System;

namespace Pellarex.Distinte
{
    public class ImportaScadenzePagamentiManager : ImportaScadenzeIncassiPagamentiManager
    {
        protected ModalCommand mServerCommand;
        private Boolean mIncludiEffetti;

        public ImportaScadenzePagamentiManager()
        {
        }

        public new ImportaScadenzeIncassiPagamentiEntity Entity
        {
            get { return this.mEntity as ImportaScadenzeIncassiPagamentiEntity; }
        }
    }
}
