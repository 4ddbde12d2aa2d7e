/*
 * Builds the IVA register check report for the month before the application date. Read sets the
 * year, month and register type on the entity. GetLocations turns that month into a date range and
 * registers the stored procedure that fills the report's temporary table. GetHeaderSelection
 * prints the register and sezionale in the header. The procedure runs only when the framework
 * invokes the location's action, after the dates have already been added to the shared parameters.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class ControlloRegistriIvaEngine : InvioMailBaseReportEngine
    {
        protected ControlloRegistriIvaEngine(string itemName) : base(itemName)
        {
        }

        protected ControlloRegistriIvaEntity Entity
        {
            get { return (ControlloRegistriIvaEntity)mEntity; }
        }

        /// <summary>
        /// Legge dai parametri.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // January rolls back to December of the previous year. An application date in January
            // of year Y gives Anno Y-1 and Periodo 12, and one in March of Y gives Anno Y and
            // Periodo 2.
            if (UserContext.Current.DataApplicazione.Month == 1)
            {
                Entity.Anno = Convert.ToInt16(UserContext.Current.DataApplicazione.Year - 1);
                Entity.Periodo = Convert.ToInt16(12);
            }
            else
            {
                Entity.Anno = Convert.ToInt16(UserContext.Current.DataApplicazione.Year);
                Entity.Periodo = Convert.ToInt16(UserContext.Current.DataApplicazione.Month - 1);
            }

            // The register type is set to purchases here, whatever base.Read loaded.
            Entity.TipoRegistroIva = TipoRegistro.Acquisti;

            return mEntity;
        }

        /// <summary>
        /// Prepara le tabelle temporanee con i dati da stampare
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);

            // Both bounds come from the same Periodo and Anno, so the range covers exactly one
            // calendar month. They are added before the location is registered, so the deferred
            // stored procedure call sees them.
            parameters.Add("@DataInizio", DataType.Date, DateUtility.PrimoGiornoMese(this.Entity.Periodo, this.Entity.Anno));
            parameters.Add("@DataFine", DataType.Date, DateUtility.UltimoGiornoMese(this.Entity.Periodo, this.Entity.Anno));


            locations.Add(new Location()
            {
                ReportTable = "_RPTTMPChekRegIva",
                FillReportTable = () =>
                {
                    // The lambda captures the same parameters object, so any value added to it
                    // before the fill runs is passed to the procedure.
                    DataDBFactory.DBCreate().ExecuteStoredProc("COGControlloRegistriIva", parameters);
                }
            });

            return locations;
        }

        /// <summary>
        /// Inserisce la descrizione del registro prelevandola dall'enumerato.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            var lst = new List<TextItem>();

            // A register type with no case here adds no title line. The sezionale line below is
            // added in every case.
            switch (Entity.TipoRegistroIva)
            {
                case TipoRegistro.Acquisti:
                    lst.Add(new TextItem("Registro Acquisti", -1));
                    break;
                case TipoRegistro.Vendite:
                    lst.Add(new TextItem("Registro Contabile Vendite", -1));
                    break;
                case TipoRegistro.Corrispettivi:
                    lst.Add(new TextItem("Registro Contabile Corrispettivi", -1));
                    break;
            }

            lst.Add(new TextItem("Sezionale {0}: {1}", -1, Entity.SezionaleIva, Entity.Descrizione));

            return lst;
        }
    }
}
