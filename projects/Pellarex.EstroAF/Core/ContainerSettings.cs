/*
 * Options bag for building a container; the constructor sets a non-cancelable token and an empty
 * FormatInfoList so neither starts null.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class ContainerSettings
    {
        public ContainerSettings ()
        {
            CancellationToken = System.Threading.CancellationToken.None;
            FormatInfoList = new FormatInfoList();
        }
        /// <summary>
        /// Still defaulted in the constructor; marked obsolete as a warning, not an error.
        /// </summary>
        [Obsolete("Argomento deprecato: passare il token come argomento del metodo = si perde la stack di chiamata", false)]
        public System.Threading.CancellationToken CancellationToken { get; set; }
        public FormatInfoList FormatInfoList { get; set; }
        public bool IsCardOrActiveCard { get; set; }
        public bool IsCustom { get; set; }
        public string ItemName { get; set; }
        public IUIManager Manager { get; set; }
        public bool IsScriptDesigner { get; set; }
    }
}
