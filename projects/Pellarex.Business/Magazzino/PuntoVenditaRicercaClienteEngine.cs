/*
 * Loads the customer list for the point-of-sale customer search as soon as the window is read.
 * LeggiClienti runs one fixed query with no parameters. The query joins the registry with the
 * customer table, keeps rows with Cliente = 1 and CassaCorrispettivi = 0, and sorts them by
 * company name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaRicercaClienteEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaRicercaClienteEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaRicercaClienteEntity Entity
        {
            get { return mEntity as PuntoVenditaRicercaClienteEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.RigheClienti = LeggiClienti();

            return Entity;
        }
        #endregion

        #region Methods
        private List<RigaClientePV> LeggiClienti()
        {
            var selectTestata = new StringBuilder();

            var db = DataDBFactory.DBCreate();


            selectTestata.Append("SELECT A.IdAnagrafica, RagioneSociale, CodiceFiscale, PartitaIva, ");
            // Address and city are joined with a space. Under SQL Server's default null handling,
            // a NULL in either column makes the whole value NULL.
            selectTestata.Append("IndirizzoCompleto = Indirizzo + ' ' + Citta ");
            selectTestata.Append("FROM STDAnagrafiche A ");
            selectTestata.Append("INNER JOIN STDAnagraficaClienti AC ON A.IdAnagrafica = AC.IdAnagrafica ");
            selectTestata.Append("WHERE Cliente = 1 AND A.CassaCorrispettivi = 0 ");
            selectTestata.Append("ORDER BY A.RagioneSociale ");

            // The result columns are read into a list of RigaClientePV, which Read stores on the
            // entity.
            return db.ExecuteRead<List<RigaClientePV>>(selectTestata.ToString());
        }
        #endregion
    }
}
