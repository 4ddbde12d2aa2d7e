/*
 * Disposable contract for a document search panel: reads search entities or templates, switches
 * between filters and the document list, resets filters, and returns the selected document and
 * list filters.
 */
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public interface IDMSSearchPanel : IDisposable
    {
        DMSDocInfo GetSelectedDocument();

        void ReadFromTemplate(DMSSearchEntity entity);

        void ReadEntity(DMSSearchEntity entity);

        void ShowFilters();

        void ShowDocumentList();

        void ResetFilters();

        DataParameters GetListViewFilters();
    }
}
