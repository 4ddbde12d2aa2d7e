/*
 * Builds the header lines for a dichiarazioni d'intento report, extending the lines returned by
 * the base class. It names the register and echoes the competence period in the current user's
 * date format. When a counterparty is chosen, it looks up that counterparty's RagioneSociale and
 * prints it next to its code.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class DichiarazioneIntentoReportEngine : InvioMailBaseReportEngine
    {

        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="DichiarazioneIntentoReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected DichiarazioneIntentoReportEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property


        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected DichiarazioneIntentoReportEntity Entity { get { return mEntity as DichiarazioneIntentoReportEntity; } }

        #endregion
        #region method override

        protected override List<TextItem> GetHeaderSelection()
        {
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);
            List<TextItem> lstTextBreakRecord = base.GetHeaderSelection();

            // Any TipoAnagrafica other than Cliente is labelled Fornitori.
            lstTextBreakRecord.Add(new TextItem("Registro {0} ", -1, Entity.TipoAnagrafica == TipoAnagraficaOperativa.Cliente ? "Clienti" : "Fornitori"));
            // A period bound is printed only if IsNullDate reports it as set. When both bounds are
            // set they share one line, when one is set it gets its own line, and when neither is
            // set no period line is added.
            if (!Entity.DaDataDichiarazione.IsNullDate()
                && !Entity.ADataDichiarazione.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Dall'Inizio Periodo Competenza {0} Al Fine Periodo Competenza {1} ", -1, Entity.DaDataDichiarazione.ToString(fi), Entity.ADataDichiarazione.ToString(fi)));
            else if (!Entity.DaDataDichiarazione.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Dall'Inizio Periodo Competenza {0} ", -1, Entity.DaDataDichiarazione.ToString(fi)));
            else if (!Entity.ADataDichiarazione.IsNullDate())
                lstTextBreakRecord.Add(new TextItem("Al Fine Periodo Competenza  {0} ", -1, Entity.ADataDichiarazione.ToString(fi)));

            if (Entity.IdAnagrafica != 0)
            {
                // The lookup runs only for a non-zero IdAnagrafica, and its result is cast to
                // Anagrafica. Double quotes in RagioneSociale are replaced by two single quotes
                // before printing. If TipoAnagrafica is neither Cliente nor Fornitore, the lookup
                // still runs but no line is added.
                var desFormatted = ((Anagrafica)AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, Entity.TipoAnagrafica, Entity.IdAnagrafica)).RagioneSociale;
                if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && Entity.IdAnagrafica != 0)
                    lstTextBreakRecord.Add(new TextItem("Cliente {0}: {1}", -1, Entity.IdAnagrafica.ToString(), desFormatted.Replace("\"", "''")));
                if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && Entity.IdAnagrafica != 0)
                    lstTextBreakRecord.Add(new TextItem("Fornitore {0}: {1}", -1, Entity.IdAnagrafica.ToString(), desFormatted.Replace("\"", "''")));
            }
            return lstTextBreakRecord;
        }
        #endregion
    }
}
