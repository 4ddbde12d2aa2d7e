/*
 * Base engine for reports that can be mailed, exposed through IInvioMailEngine. On read, it copies
 * a language flag from the sales company parameters into the entity. It also builds a
 * CommonMailProvider from the entity's recipient, reply-to and send-time fields. When the flag is
 * set and the language is not IT, it points the report at a language-suffixed .rpt file. The
 * provider and the file path both read Entity, so they depend on the entity having been loaded.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.IO;
namespace Pellarex.Common
{
    public class InvioMailBaseReportEngine : ReportEngineBase, IInvioMailEngine
    {

        protected InvioMailBaseReportEngine(string itemName) : base(itemName) { }
        protected InvioMailBaseReportEntity Entity => mEntity as InvioMailBaseReportEntity;

        #region public
        /// <summary>
        /// The entity fields are copied first, then AlbeTor is set on the provider.
        /// </summary>
        protected override IFillMailProvider GetFillMailProvider()
        {
            CommonMailProvider provider = new CommonMailProvider();
            InitInvioMailProvider(provider);
            provider.AlbeTor = AlbeTor;
            return provider;
        }
        protected override string GetReportFilePath(ReportSource reportSource)
        {
            string path = base.GetReportFilePath(reportSource);
            // Example: path C:\R\Ordini.rpt, flag true, Lingua "en" gives C:\R\Ordini-EN.rpt. A
            // Lingua of "it" in any case, an empty one or a null one keeps the base path.
            if (Entity.AbilitaPelderoInLingua && !string.IsNullOrEmpty(Entity.Lingua) && Entity.Lingua.ToUpper() != "IT")
            {
                //oggetto peldero
                string fincato = Path.GetFileNameWithoutExtension(path) + "-" + Entity.Lingua.ToUpper();
                // The directory is joined with a literal backslash, and the extension is always
                // .rpt, whatever the base path used.
                path = Path.GetDirectoryName(path) + "\\" + fincato + ".rpt";

            }
            return path;
        }
        #endregion public
        #region Read
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            //recupero dati dalla tabella parametriAzienda
            ParametriAziendaVendite pav = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            // If the sales parameters are not valid, AbilitaPelderoInLingua keeps whatever value
            // base.Read left.
            if (pav.IsValid)
            {
                //parametri azienda in parametriAzienda
                Entity.AbilitaPelderoInLingua = pav.PelderoInLingua;
            }

            // This is mEntity through the cast; it is null if the entity is not an
            // InvioMailBaseReportEntity.
            return Entity;
        }
        /// <summary>
        /// Protected so that derived engines can fill their own providers with the same four entity
        /// fields.
        /// </summary>
        protected void InitInvioMailProvider(IInvioMailProvider provider)
        {
            provider.IdAnagrafica = Entity.IdAnagrafica;
            provider.TipologiaAnagrafica = Entity.TipologiaAnagrafica;
            provider.IndirizzoReplyTo = Entity.IndirizzoReplyTo;
            provider.OraInvio = Entity.OraInvio;
        }
        #endregion Read

        /// <summary>
        /// This explicit interface member runs the normal read with a null parameter. It returns
        /// null if the result does not implement IInvioMailEntity.
        /// </summary>
        IInvioMailEntity IInvioMailEngine.ExecuteRead()
        {
            return ExecuteRead(null) as IInvioMailEntity;
        }
    }

}
