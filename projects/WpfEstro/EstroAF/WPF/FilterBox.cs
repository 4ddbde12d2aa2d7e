/*
 * Three interfaces that link a filter UI together. An IFilterColumn reaches its
 * IFilterBarContainer through UIControl, and that container exposes both the IFilterBox and the
 * column again. The box holds the column definition, read-only and show flags, and opens or closes
 * the operator panel.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public interface IFilterBarContainer
    {
        IFilterBox FilterBox { get; }

        IFilterColumn Column { get; }

        void SetEnableOnSelectDefinitionColumn(Boolean enabled);
    }

    public interface IFilterBox
    {
        AbstractDefinition Definition { get; }

        Boolean IsReadOnly { get; set; }

        Boolean ShowFilter { get; set; }

        void OpenFilterOperatorPanel();

        void CloseFilterOperatorPanel();
    }

    public interface IFilterColumn
    {
        Boolean ShowFilter { get; set; }

        IFilterBarContainer UIControl { get; set; }

        /// <summary>
        /// Read-only, unlike ShowFilter, so callers can check it but cannot switch it here.
        /// </summary>
        Boolean FilterIsEnabled { get; }
    }
}
