/*
 * Lists the notes of a client or supplier that apply to the current document type. On "ReadData",
 * Action builds the query from two helpers. GetTabellaNote picks the notes table for the registry
 * type, and GetWhereClause picks the flag column for Entity.TipoDocumento, tested against a
 * parameter set to true. Each returned note becomes one widget row. The helpers are called only
 * after the Cliente/Fornitore check, so GetTabellaNote's empty-string case is never used in this
 * query.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce le note di un'anagrafica per il tipo di documento
    /// </summary>
    public class NoteAnagraficheEngine : WidgetEngineBase
    {
        protected NoteAnagraficheEngine(string itemName) : base(itemName)
        { }

        protected NoteAnagraficheEntity Entity
        {
            get
            {
                return (NoteAnagraficheEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Notes are read only for clients and suppliers. For any other registry type, ReadData returns without
        /// adding rows.
        /// </summary>
        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":
                    ResultEntity result = new ResultEntity();

                    if(Entity.TipoAnagrafica == TipoAnagrafica.Cliente || Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        // The table name and condition are inserted as text from the helpers'
                        // fixed strings; only the id and the flag value travel as parameters.
                        string queryClausolaFrom =  $@"SELECT Nota FROM {GetTabellaNote()}";
                        string clausolaWhere = $" WHERE IdAnagrafica = @idAnagrafica AND {GetWhereClause()}";

                        string query = string.Format("{0}{1}", queryClausolaFrom, clausolaWhere);

                        DataParameters parms = new DataParameters();
                        parms.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                        // Every flag column in GetWhereClause is compared with this true value, so
                        // only notes marked for the selected document type are returned.
                        parms.Add(new DataParameter("@documentoSelezionato", DataType.Boolean, true));

                        DataDB db = DataDBFactory.DBCreate();
                        DataTable dataTable = new DataTable();

                        db.ExecuteRead(dataTable, query, parms);

                        // With no rows nothing is added, and the widget stays empty rather than
                        // showing a placeholder.
                        if(dataTable.Rows.Count > 0)
                        { 
                            for (int i = 0; i < dataTable.Rows.Count; i++)
                            {
                                base.AddRow(null, new TextItem("{0}", dataTable.Rows[i].GetField<string>("Nota")).Text);
                            }
                        }
                    }

                    return result;
                default:
                    return base.ExecuteAction(actionName);
            }
        }

		/// <summary>
		/// Maps Cliente and Fornitore to their own notes tables; any other type returns an empty
		/// string.
		/// </summary>
		private string GetTabellaNote()
        {
			switch (Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
					return "STDAnagraficaClientiNote";
				case TipoAnagrafica.Fornitore:
					return "STDAnagraficaFornitoriNote";
				default:
					return "";
			}		
        }

		/// <summary>
		/// Returns a condition fragment with a leading space. A document type that has no column
		/// for the registry type, or any registry type other than Cliente or Fornitore, yields " 0
		/// = 1". That condition is always false, so the query still runs but returns no notes.
		/// Example: a supplier with TipoDocumento FatturaEmessa gets " 0 = 1".
		/// </summary>
		private string GetWhereClause()
		{
            TipoAnagrafica tipoAnagrafica = this.Entity.TipoAnagrafica;

            if (tipoAnagrafica == TipoAnagrafica.Cliente)
			{
				switch (this.Entity.TipoDocumento)
				{
					case TipologiaDocumento.Preventivo:
						return " Offerte = @documentoSelezionato";
					case TipologiaDocumento.ConfermaOrdineCliente:
						return " OrdiniCliente = @documentoSelezionato";
					case TipologiaDocumento.DDTEmesso:
						return " Ddt = @documentoSelezionato";
					case TipologiaDocumento.FatturaEmessa:
						return " Fattura = @documentoSelezionato";
					case TipologiaDocumento.NotaDiCreditoEmessa:
						return " NotaAcc = @documentoSelezionato";
					case TipologiaDocumento.RicevutaFiscale:
						return " RicFisc = @documentoSelezionato";
					default:
						return " 0 = 1";
				}
			}
			else if (tipoAnagrafica == TipoAnagrafica.Fornitore)
			{
				switch (this.Entity.TipoDocumento)
				{
					// Suppliers have only two note flags: supplier order confirmations and
					// supplier requests for quotation.
					case TipologiaDocumento.ConfermaOrdineFornitore:
						return " OrdFor = @documentoSelezionato";
					case TipologiaDocumento.RichiestaDiOffertaFornitore:
						return " RichOffForn = @documentoSelezionato";
					default:
						return " 0 = 1";
				}
			}
			else
			{
				return " 0 = 1";
			}
        }
	}
}
