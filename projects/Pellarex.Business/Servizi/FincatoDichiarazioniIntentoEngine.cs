/*
 * Prepares a report over dichiarazioni d'intento. Read fixes the counterparty type to Fornitore
 * and the declaration type to Importazione. GetLocations adds a location whose fill step copies
 * declarations into the _RPTTMPDichiarazioniIntento work table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class FincatoDichiarazioniIntentoEngine : InvioMailBaseReportEngine
    {
        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="FincatoDichiarazioniIntentoEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected FincatoDichiarazioniIntentoEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected FincatoDichiarazioniIntentoEntity Entity { get { return mEntity as FincatoDichiarazioniIntentoEntity; } }

        #endregion

        #region method override

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Both values are set after base.Read, so they replace whatever base.Read loaded into
            // the entity.
            base.Read(param);
            Entity.TipoAnagrafica = TipoAnagrafica.Fornitore;
            Entity.TipoDichiarazione = TipoDichiarazioneIntento.Importazione;

            return Entity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> listLocations = base.GetLocations(parameters);

            // FillReportTable is a deferred action. It captures parameters and runs the INSERT
            // only when the framework invokes it.
            listLocations.Add(new Location
            {
                ReportTable = "_RPTTMPDichiarazioniIntento",
                FillReportTable = () =>
                {
                    StringBuilder sb = new StringBuilder();
                    // The SELECT has no WHERE clause, so every STDDichiarazioniIntento row is
                    // inserted with IdParametri 1. The @UserName and @ItemName values must be
                    // present in parameters.
                    sb.Append("INSERT INTO _RPTTMPDichiarazioniIntento (IdDichiarazione, IdParametri, UserName, ItemName) ");
                    sb.Append("SELECT STDDichiarazioniIntento.IdDichiarazione, 1, @UserName, @ItemName ");
                    sb.Append("FROM  STDDichiarazioniIntento ");
                    DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
                }

            });

            return listLocations;
        }

        #endregion
    }
}
