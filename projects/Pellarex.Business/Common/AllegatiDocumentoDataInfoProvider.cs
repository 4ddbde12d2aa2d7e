/*
 * Returns the attachments of one document, as AllegatiDocumento entries, keeping only those
 * flagged to be attached to e-mail by default. CreateEDIArray reads the attachment list through
 * DMSEngine and wraps each kept item.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per parametri di tipo AllegatiDocumento (DMSEngine_Info) .
    /// </summary>
    public class AllegatiDocumentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AllegatiDocumento);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            var entity = CreateEDI(ediName);
            DataParameters parameters = Parameters;

            System.Collections.Generic.List<AllegatiDocumento> allegati = new System.Collections.Generic.List<AllegatiDocumento>();
            DMSEngine dmaEngine = new DMSEngine();
            // Parameters are read by position: the first is the document's unique code and the
            // second its document class, and both are turned into strings.
            string uniqueCode = ((object)parameters[0].Value).ToString();
            string docClass = ((object)parameters[1].Value).ToString();

            // Attachments without AttachToEmailByDefault are dropped, and an empty list yields an
            // empty array.
            var filteredDoc = dmaEngine.ReadAttachmentList(docClass, uniqueCode).Where(i => i.AttachToEmailByDefault).ToList();

            foreach (var doc in filteredDoc)
            {
                var allegatiDoc = new AllegatiDocumento(doc);
                allegati.Add(allegatiDoc);
            }

            EntityDataInfoBase[] returnData = allegati.ToArray();

            return returnData;
        }
    }
}
