using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Percipienti
{
    /// <summary>
    /// Classe Engine per il report Analisi Parcelle. Genera l'Entity della pagina
    /// </summary>
    public class AnalisiParcelleReportEngine : InvioMailBaseReportEngine
    {

        #region "--- Costruttori e distruttori ---"
        /// <summary>
        /// contruttore della classe 
        /// </summary>
        /// <param name="itemName">Nome del webmethod o dell'azione</param>
        protected AnalisiParcelleReportEngine(string itemName)
               : base(itemName)
        {

        }
        #endregion

        #region "--- Properties Protected ---"

        /// <summary>
        /// Proprietà che restituisce l'Entity di tipo AnalisiParcelleReportEntity.
        /// </summary>
        /// <returns>Oggetto di tipo AnalisiParcelleReportEntity</returns>
        protected AnalisiParcelleReportEntity Entity
        {
            get
            {
                // "as" gives null rather than an exception when mEntity is of another type.
                return this.mEntity as AnalisiParcelleReportEntity;
            }
        }
        #endregion

        #region "--- Method Protected ---"

        /// <summary>
        /// Compone l'intestazione con le informazioni di selezione
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The base selection lines come first, then the payee, the start date and the end
            // date, each only when set.
            List<TextItem> list = base.GetHeaderSelection();
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);

            // An IdAnagrafica of zero means no payee filter, so no "Di" line is added.
            if (Entity.IdAnagrafica != 0)
                list.Add(new TextItem("Di {0} ", -1, Entity.RagioneSociale));

            // Null dates, as DBHelper.IsNullDate reports them, add no line; set dates use the
            // current user's format.
            if (!DBHelper.IsNullDate(Entity.DataInizio))
                list.Add(new TextItem("Dal {0}", -1, Entity.DataInizio.ToString(fi)));

            if (!DBHelper.IsNullDate(Entity.DataFine))
                list.Add(new TextItem("Al {0}", -1, Entity.DataFine.ToString(fi)));

            return list;
        }
        #endregion

    }
}
