/*
 * Card engine for carrier categories. It adds a format check on two plug-in names to the base save
 * checks: NomeDll for exports and NomeDllRitiri for pickups. EsportazioneVettoriEngine and
 * EsportazioneRitiriEngine later split these names on the comma and create the plug-in from them.
 * Read, PrepareUpdate and Update only delegate to CardEngineBase.
 */
namespace Pellarex.Trasporti
{
    using System;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using System.IO;
    using System.Data;

    /// <summary>
    /// Engine di <B>CategoriaVettoriEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class CategorieVettoriEngine : CardEngineBase
    {
        #region Protected Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="CategorieVettoriEngine"/>
        /// </summary>
        /// <param name="item">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected CategorieVettoriEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Protected Properties.

        /// <summary>
        /// Entity di borsellino Categoria Vettori
        /// </summary>
        protected CategorieVettoriEntity Entity
        {
            get
            {
                // The typed view over mBusinessEntity that CheckUpdate uses to read the two
                // plug-in names.
                return (CategorieVettoriEntity)this.mBusinessEntity;
            }
        }

        #endregion

        /// <summary>
        /// Read
        /// </summary>
        /// <returns></returns>
        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        /// <summary>
        /// Eseguo il check sull'Entity.
        /// </summary>
        /// <param name="messageList">lista dei messaggi</param>
        protected override void CheckUpdate(MessageList messageList)
        {
            // Base checks run first, and each plug-in name is then checked on its own, so both
            // names can add an error in one save.
            base.CheckUpdate(messageList);

            MessageItem msg = this.CheckDLL(this.Entity.NomeDll, "Logiche Esportazione");
            if (msg != null)
            {
                messageList.Add(msg);
            }

            // NomeDllRitiri is the name EsportazioneRitiriEngine returns from GetNomeDLL.
            msg = this.CheckDLL(this.Entity.NomeDllRitiri, "Logiche Esportazione Ritiri");
            if (msg != null)
            {
                messageList.Add(msg);
            }
        }

        /// <summary>
        /// Returns null when the name is blank or splits on commas into exactly two parts.
        /// Otherwise it returns an error labelled with nome. For example, "Ns.Classe, Assembly"
        /// passes, "Ns.Classe" gives one part and fails, and "A, B, C" gives three parts and fails.
        /// </summary>
        private MessageItem CheckDLL(string NomeDll, string nome)
        {
            if (!string.IsNullOrWhiteSpace(NomeDll) && !string.IsNullOrWhiteSpace(NomeDll))
            {
                // The exporter reads arr[0] and arr[1] without checking the length, so this
                // two-part rule is what keeps a saved name from failing there.
                string[] arr = NomeDll.Trim().Split(new[] { ',' });
                if (arr.Length == 2)
                {
                    try
                    {
                        string className = arr[0].Trim();
                        string nameSpace = arr[1].Trim();
                         
                        // A tenant id that Convert.ToInt32 cannot parse throws here, and the catch
                        // below turns that into an error message instead of an exception.
                        string file = ExtensionPathHelper.GetPath(Convert.ToInt32(UserContext.Current.GetData("IdTenant")));
                        // For example, the second part "Plugin" gives the path <tenant extension
                        // root>/bin/Plugin.dll.
                        string dllPathName = Path.Combine(file, "bin", nameSpace) + ".dll";
                    }
                    catch (Exception ex)
                    {
                        // Any exception while resolving the tenant path becomes an error message
                        // with code -1 and the exception text.
                        return new MessageItem("Errore: " + ExceptionHelper.ToString(ex), -1, MessageType.Error);
                    }
                }
                else
                {
                    return new MessageItem(string.Format(" Il qualified name presente in {0} è sbagliato.", nome), -1, MessageType.Error);
                }
            }

            // Blank names pass without a message.
            return null;
        }


        /// <summary>
        /// Esegui la prima Update di salvataggio
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        /// <summary>
        /// Esegui la seconda Update di salvataggio.
        /// </summary>
        /// <param name="db">connessione db</param>
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
    }
}
