namespace Pellarex.EstroAF.WPF.Properties {
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Pellarex.EstroAF.WPF.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a &lt;!DOCTYPE html&gt;
        ///&lt;html&gt;
        ///&lt;HEAD&gt;
        ///    &lt;meta http-equiv=&quot;Content-Type&quot; content=&quot;text/html; charset=utf-8&quot;/&gt;
        ///    &lt;style type=&quot;text/css&quot;&gt;
        ///        body {
        ///            background-color: #ffffff;
        ///        }
        ///    &lt;/style&gt;
        ///    &lt;title&gt;HTML&lt;/title&gt;
        ///    &lt;link href=&quot;$url&quot; rel=&quot;stylesheet&quot;/&gt;
        ///    &lt;script type=&quot;text/javascript&quot; src=&quot;tinymce/tinymce.min.js&quot;&gt;&lt;/script&gt;
        ///&lt;/HEAD&gt;
        ///&lt;body id=&quot;html&quot;&gt;
        ///    &lt;form method=&quot;post&quot;&gt;
        ///        &lt;div&gt;
        ///            &lt;textarea id=&quot;htmleditor&quot;&gt;&lt;/textarea&gt;
        ///        &lt;/div&gt;
        ///    &lt;/form&gt;
        ///    &lt;script type=&quot;text/javascript&quot;&gt;
        ///        tinymce.init({
        ///        selector: &quot;textarea&quot;,  // change thi [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string ESHTMLEditor_TinyMCE {
            get {
                return ResourceManager.GetString("ESHTMLEditor_TinyMCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a &lt;html&gt;&lt;head&gt;
        ///		&lt;style&gt;
        ///			html {
        ///				overflow: hidden;
        ///			}
        ///			body {
        ///				overflow: hidden;
        ///			}
        ///			body, html {
        ///				margin: 0px;
        ///				padding: 0px;
        ///				background-color: #FFFFFF;
        ///			}
        ///			#element {
        ///				-webkit-animation-duration: 1500ms;
        ///				-webkit-animation-timing-function: ease-in-out;
        ///				-webkit-animation-direction: normal;
        ///				-webkit-animation-iteration-count: infinite;
        ///				-webkit-border-radius: 180px;
        ///			}
        ///			#element:before {
        ///				width: 100%;
        ///				height: 100%;
        ///				background-color:rgba(255,255,255,.5);
        ///				z-index: 1140;
        ///				content: &quot;&quot;;
        ///				visibility: visible;
        ///				position: absolute;
        ///				left: 0;
        ///				t [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string ESWebBrowser_BusyIndicator {
            get {
                return ResourceManager.GetString("ESWebBrowser_BusyIndicator", resourceCulture);
            }
        }
    }
}
