/*
 * Sets up a report on the progressive use of dichiarazioni d'intento. Read defaults the document
 * date range from the application date, and GetHeaderSelection extends the base header with the
 * register and the date range. The check, selection and location overrides only pass through to
 * the base class.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    public class ProgressivoUtilizzoDichIntentoEngine : InvioMailBaseReportEngine
    {
        #region Contructor
        /// <summary>
        /// Inizializza la classe <see cref="ProgressivoUtilizzoDichIntentoEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected ProgressivoUtilizzoDichIntentoEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected ProgressivoUtilizzoDichIntentoEntity Entity { get { return mEntity as ProgressivoUtilizzoDichIntentoEntity; } }

        #endregion

        #region method override

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is assigned to mEntity, so the defaults below are written onto the
            // entity that base.Read returned.
            mEntity = base.Read(param);
            var dt = UserContext.Current.DataApplicazione;
            // The range is the pair of dates that DateUtility.PrimoGiornoMese and UltimoGiornoMese
            // return for the application date.
            Entity.DataDocumentoDa = DateUtility.PrimoGiornoMese(dt);
            Entity.DataDocumentoA = DateUtility.UltimoGiornoMese(dt);
            return Entity;
        }

        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);
        }

        protected override DataParameters GetRecordSelections()
        {
            return base.GetRecordSelections();
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            return base.GetLocations(parameters);
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);
            List<TextItem> lstTextBreakRecord = base.GetHeaderSelection();
            // Any TipoAnagrafica other than Cliente is labelled Fornitori, and dates are formatted
            // with the current user's format data.
            lstTextBreakRecord.Add(new TextItem("Registro {0} ", -1, Entity.TipoAnagrafica == TipoAnagrafica.Cliente ? "Clienti" : "Fornitori"));


            // A date bound counts only if IsNullDate is false. Two set bounds give one combined
            // line, one set bound gives its own line, and no set bound gives no line.
            if (!Entity.DataDocumentoDa.IsNullDate()
                && !Entity.DataDocumentoA.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Dalla Data Documento {0} alla Data Documento {1} ", -1, Entity.DataDocumentoDa.ToString(fi), Entity.DataDocumentoA.ToString(fi)));
            else if (!Entity.DataDocumentoDa.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Dalla Data Documento {0} ", -1, Entity.DataDocumentoDa.ToString(fi)));
            else if (!Entity.DataDocumentoA.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Alla Data Documento {0} ", -1, Entity.DataDocumentoA.ToString(fi)));

            return lstTextBreakRecord;
        }
        #endregion
    }
}
