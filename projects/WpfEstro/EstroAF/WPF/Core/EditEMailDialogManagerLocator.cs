/*
 * Holds a DMSSearchManager instance in the EditEMailDialog property.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    public class EditEMailDialogManagerLocator
    {
        public DMSSearchManager EditEMailDialog { get; set; }
    }
}
