/*
 * Loads the documents of a SignBook signing practice for the "Dettagli Pratica SignBook" popup.
 * Read takes the practice id from the "IdPraticaSignBook" parameter, selects the DMSDocInfo rows
 * carrying that id through a parameterised query, and stores them, numbered in IdDoc order, in
 * DettagliPratica.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    #region DettagliPraticaSignBookEngine

    /// <summary>
    /// Engine del popup "Dettagli Pratica SignBook"
    /// </summary>
    public class DettagliPraticaSignBookEngine : ModalEngineBase
    {
        #region Constructors

        protected DettagliPraticaSignBookEngine(string itemName)
			: base(itemName)
		{
		}

        #endregion

        #region Properties

        protected DettagliPraticaSignBookEntity Entity
        {
            // A direct cast, so an entity of another type throws InvalidCastException here instead
            // of yielding null.
            get { return (DettagliPraticaSignBookEntity)this.mEntity; }
        }
    
        #endregion

        #region AbstractEngine Member

        protected override AbstractModalEntity Read(GenericParamEntity param)
		{
            base.Read(param);

            // Stays empty when no parameter entity is passed.
            string idPraticaSignBook = "";
            if (param != null)
			{
            // Legge il valore del parametro passato come argomento.
                idPraticaSignBook = (string) param.Parameters.FindByName("IdPraticaSignBook").Value;
			}

            // Apertura della connessione al DB.
            DataDB DBschedulazioniSignbook = DataDBFactory.DBCreate();
             
             // ROW_NUMBER assigns NrRiga 1..n in IdDoc order; for example documents with IdDoc 7,
             // 3 and 9 get NrRiga 2, 1 and 3.
             string query = "SELECT NrRiga = ROW_NUMBER() " +
                                        "OVER(ORDER BY IDDoc), " +
                                        "IdDoc, " +
                                        "Nome, " +
                                        "Descrizione, " +
                                        "IdPraticaFirmaSignBook, " +
                                        "IdFileSignBook " +
                           "FROM DMSDocInfo " +
                           "WHERE IdPraticaFirmaSignBook = @IdPraticaSignBook";
            // The id arrives as a string but is passed as DataType.Int.
            DataParameter parameters = new DataParameter("IdPraticaSignBook", DataType.Int, idPraticaSignBook);
            // The rows are read into an ObservableList of RigaDocumentoSignBook that replaces any
            // previous DettagliPratica.
            Entity.DettagliPratica = DBschedulazioniSignbook.ExecuteRead<ObservableList<RigaDocumentoSignBook>>(query,parameters);
			
            return mEntity;
		}

        #endregion
    }

	#endregion

    
}
