/*
 * Wraps an IEMailFile for display by exposing its name, its size in kilobytes formatted with the
 * "Numerico" format of the current user context, its upper-case extension, and a selection flag. A
 * second class pairs a menu item's name with its display text.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

#endregion

namespace Pellarex.EstroAF.WPF.UserControls
{
    public class EMailFileWrapper
    {
        public IEMailFile File { get; set; }

        public string Name => File != null ? File.Name : string.Empty;

        public string Size
        {
            get
            {
                if (File.Size > 0)
                {
                    // The size is divided by 1024 before formatting and suffixed with " KB"; any
                    // size of zero or less shows "0 KB".
                    return WpfUtility.FormatValue(File.Size / 1024, UserContext.Current.FormatInfoList["Numerico"]) + " KB";
                }
                else
                    return "0 KB";
            }
        }

        public string FileExtension
        {
            get
            {
                // Path.GetExtension keeps the leading dot, so "report.pdf" gives ".pdf", and
                // Substring(1) turns it into "PDF"; a name without an extension yields an empty
                // string.
                string extension = Path.GetExtension(File.Name);
                if (!string.IsNullOrWhiteSpace(extension))
                {
                    return extension.Substring(1).ToUpperInvariant();
                }

                return string.Empty;
            }
        }

        public bool IsSelected { get; set; }
    }
    public class EditEmailDialogMenuItem
    {
        public string Name { get; set; }

        public string Text { get; set; }
    }
}
