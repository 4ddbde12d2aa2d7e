/*
 * Rewrites an HTML string so each blob image reference found by HtmlHelper.GetBlobUrlImages is
 * replaced by HtmlHelper.EmbedBlobInfo output, built from the file name and base64 that the
 * caller's readBlobInfo delegate returns for the serialized reference. Command wiring follows
 * WebBrowserBehaviour, narrowing its command type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using System;
using System.Threading.Tasks;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Comportamento per la gestione del controllo HTMLEditor.
    /// </summary>
    public class HTMLEditorBehaviour : WebBrowserBehaviour
    {
        /// <summary>
        /// Comando specifico della gestione di un controllo HTMLEditor.
        /// </summary>
        protected new HTMLEditorCommand Command
        {
            get { return (HTMLEditorCommand)base.Command; }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new HTMLEditorCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }

        public async Task<string> ProcessHtmlAsync(string html, Func<string, Task<BlobInfo>> readBlobInfo)
        {
            // The literal text null, in any letter case, or blank input counts as no content, so
            // the method returns null.
            if (string.Equals(html, "null", StringComparison.OrdinalIgnoreCase) || string.IsNullOrWhiteSpace(html))
            {
                html = null;
            }

            if (html != null)
            {
                var blobs = HtmlHelper.GetBlobUrlImages(html);
                foreach (var blob in blobs)
                {
                    var blobUrl = JsonHelper.Serialize(blob);
                    var info = await readBlobInfo(blobUrl);
                    var base64ImageWithInfo = HtmlHelper.EmbedBlobInfo(info.FileName, info.Base64);
                    // String.Replace swaps every occurrence of this blob string, so a blob
                    // repeated in the markup is fully rewritten in one pass.
                    html = html.Replace(blob, base64ImageWithInfo);
                }
            }

            return html;
        }

        public class BlobInfo
        {
            public string FileName { get; set; }

            public string Base64 { get; set; }
        }
    }
}
