/*
 * Handles customer discount-matrix records. On load, the discount category stored on the record is
 * resolved for the customer registry type and attached to the entity. Before an added or modified
 * record is saved, a query looks for another matrix row with the same filled-in key fields whose
 * validity range overlaps the new one. If one is found, an error is added to the message list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class MatriceScontiClientiEngine : CardEngineBase
    {

        #region Constructor
        protected MatriceScontiClientiEngine(string item) : base(item) { }
        #endregion

        #region Properties
        protected MatriceScontiClientiEntity Entity { get { return (MatriceScontiClientiEntity)mBusinessEntity; } }
        #endregion

        #region Methods
        #region Read

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The stored category code is resolved with the customer registry type; the supplier
            // engine does the same lookup with the supplier type.
            CategoriaSconto cat = AlbeTorTabelle.GetCategoriaSconto(
                AlbeTor, Pellarex.Enum.TipoAnagrafica.Cliente, Entity.CategoriaSconto);
            Entity.SetCategoriaSconto(cat);
            return Entity;
        }
        #endregion

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Only added or modified records are checked; deletions and unchanged records skip the
            // duplicate search.
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    CheckDuplicateKey(messageList);
                    break;
            }
        }

        /// <summary>
        /// Builds the query text and its parameters together, adding a key filter only for fields
        /// that have a value. A blank text field or an IdAnagrafica of 0 leaves that column
        /// unfiltered, so it matches any stored value. For filled fields, ISNULL makes a NULL
        /// column compare as '' or 0.
        /// </summary>
        protected void CheckDuplicateKey(MessageList messageList)
        {
            var sb = new StringBuilder();
            var dp = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var dt = new System.Data.DataTable();

            // Excludes the record's own row, so saving an existing record does not report itself
            // as a duplicate.
            dp.Add(new DataParameter("@IdMatriceClientiArticolo", DataType.Int, Entity.IdMatriceClientiArticolo));
            sb.Append("SELECT CodCatCliente, CodCatScontoArt, IdAnagrafica, CodArt ");
            sb.Append("FROM STDScontiClientiArticolo ");
            sb.Append("WHERE IdMatriceClientiArticolo <> @IdMatriceClientiArticolo ");

            if (!String.IsNullOrWhiteSpace(Entity.CategoriaCliente))
            {
                dp.Add(new DataParameter("@CodCliFor", DataType.String, Entity.CategoriaCliente));
                sb.Append("AND ISNULL(CodCatCliente,'') = @CodCliFor ");
            }
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaScontoArticolo))
            {
                dp.Add(new DataParameter("@CodCatScontoArt", DataType.String, Entity.CategoriaScontoArticolo));
                sb.Append("AND ISNULL(CodCatScontoArt,'') = @CodCatScontoArt ");
            }
            if (!String.IsNullOrWhiteSpace(Entity.Articolo))
            {
                dp.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                sb.Append("AND ISNULL(CodArt,'') = @CodArt ");
            }
            if (Entity.IdAnagrafica != 0)
            {
                dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                sb.Append("AND ISNULL(IdAnagrafica,0) = @IdAnagrafica ");
            }
            dp.Add(new DataParameter("@DataInizioValidita", DataType.Date, Entity.DataInizioValidita));
            dp.Add(new DataParameter("@DataFineValidita", DataType.Date, Entity.DataFineValidita));
            // The whole date block sits inside one outer parenthesis joined by AND, so it narrows
            // the key filters instead of bypassing them. The third branch alone is the overlap
            // test; for example, an existing range of days 10–20 and a new one of days 15–30 match
            // because 10 <= 30 and 20 >= 15. Every branch compares DataFineValidita, so a stored
            // row with NULL there never matches.
            sb.Append("AND (((DataInizioValidita between @DataInizioValidita AND @DataFineValidita AND DataFineValidita >= @DataFineValidita) ");
            sb.Append("OR (DataInizioValidita <= @DataInizioValidita AND DataFineValidita between @DataInizioValidita and @DataFineValidita) ");
            sb.Append("OR (DataInizioValidita <= @DataFineValidita AND DataFineValidita >= @DataInizioValidita)) ");
            sb.Append("OR (DataInizioValidita >= @DataInizioValidita and DataFineValidita <= @DataFineValidita) OR (DataInizioValidita <= @DataInizioValidita and DataFineValidita >= @DataFineValidita))");
            db.ExecuteRead(dt, sb.ToString(), dp);
            // Any overlapping row, even one, blocks the save with a generic error that does not
            // say which row matched.
            if (dt.Rows.Count != 0)
                messageList.Add(new MessageItem("Matrice Sconto già inserita", -1, MessageType.Error));
        }
        #endregion
    }
}
