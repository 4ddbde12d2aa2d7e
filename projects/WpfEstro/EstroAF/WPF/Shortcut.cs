/*
 * Holds a named keyboard shortcut as data: a WPF key, its modifier keys and a property path
 * string.
 */
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class Shortcut
    {
        public string Name { get; set; }
        public string PropertyPath { get; set; }        
        public Key Key { get; set; }        
        public ModifierKeys Modifiers { get; set; }        
    }
}
