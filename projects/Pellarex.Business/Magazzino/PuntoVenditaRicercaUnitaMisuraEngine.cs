/*
 * Loads every unit of measure for the point-of-sale lookup when the window is read.
 * LeggiUnitaMisura runs one fixed query with no filter and stores the code and description rows,
 * sorted by code, on the entity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaRicercaUnitaMisuraEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaRicercaUnitaMisuraEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaRicercaUnitaMisuraEntity Entity
        {
            get { return mEntity as PuntoVenditaRicercaUnitaMisuraEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.RigheUnitaMisura = LeggiUnitaMisura();

            return Entity;
        }
        #endregion

        #region Methods
        private List<RigaUnitaMisuraPV> LeggiUnitaMisura()
        {
            var selectTestata = new StringBuilder();
            var db = DataDBFactory.DBCreate();


            // There is no filter or parameter, so the whole table is returned each time Read runs.
            selectTestata.Append("SELECT CodUnMis,Descrizione FROM MAGUnitaMisura ORDER BY CodUnMis  ");

            return db.ExecuteRead<List<RigaUnitaMisuraPV>>(selectTestata.ToString());
        }
        #endregion
    }
}
