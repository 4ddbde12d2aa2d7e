/*
 * Holds the outcome of a template-save dialog: the entered name, category and user, whether it is
 * a company template, and the chosen message result.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public class TemplateSaveDialogResult
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string User { get; set; }
        public bool IsCompanyTemplate { get; set; }
        public UserMessageResult MessageResult { get; set; }
    }
}
