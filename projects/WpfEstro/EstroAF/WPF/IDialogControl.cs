/*
 * Disposable dialog content with a caption and a settable IResult parent container.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public interface IDialogControl : IDisposable
    {
        IResult ParentContainer { get; set; }

        TextItem Caption { get; }
    }
}
