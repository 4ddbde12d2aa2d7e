/*
 * Exception carrying a TextItem whose Text becomes the exception message.
 */
using System;

namespace Pellarex.EstroAF
{
    public class ModuleNotActiveException : Exception
    {
        public TextItem TextItem { get; set; }

        public ModuleNotActiveException(TextItem message) : base(message.Text)
        {
            this.TextItem = message;
        }
    }
}
