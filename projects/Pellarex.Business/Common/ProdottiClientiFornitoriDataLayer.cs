/*
 * Both public methods call the STDProdottiControparte stored procedure on the caller's DataDB
 * through Execute. They pass the same counterpart, document and registry identifiers and differ
 * only in the @Segno value: Update sends Segno.Positivo and Delete sends Segno.Negativo. Enum
 * arguments are sent as their integer values.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class ProdottiClientiFornitoriDataLayer : DataLayerBase
    {

        /// <summary>
        /// Protected, so instances come only from derived classes that supply the item name to
        /// DataLayerBase.
        /// </summary>
        protected ProdottiClientiFornitoriDataLayer(string itemName) : base(itemName)
        {
        }

        public void Update(DataDB db, TipoAnagraficaOperativa tipoControparte,
            TipologiaDocumento tipoDocumento, int idDocumento, int idAnagrafica)
        {
            Execute(Segno.Positivo, db, tipoControparte, tipoDocumento, idDocumento, idAnagrafica);
        }

        public void Delete(DataDB db, TipoAnagraficaOperativa tipoControparte,
            TipologiaDocumento tipoDocumento, int idDocumento, int idAnagrafica)
        {
            Execute(Segno.Negativo, db, tipoControparte, tipoDocumento, idDocumento, idAnagrafica);
        }

        /// <summary>
        /// Runs on the caller's db, so the call joins any transaction or connection state that db
        /// already carries.
        /// </summary>
        private void Execute(Segno segno, DataDB db, TipoAnagraficaOperativa tipoControparte,
            TipologiaDocumento tipoDocumento, int idDocumento, int idAnagrafica)
        {
            var pars = new DataParameters();
            pars.Add(new DataParameter("@Segno", DataType.Int, (int)segno));
            pars.Add(new DataParameter("@TipoControparte", DataType.Int, (int)tipoControparte));
            pars.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)tipoDocumento));
            pars.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            db.ExecuteStoredProc("STDProdottiControparte", pars);
        }

    }
}
