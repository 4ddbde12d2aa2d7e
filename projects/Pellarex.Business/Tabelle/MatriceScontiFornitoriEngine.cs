/*
 * Handles supplier discount-matrix records. On load, the stored discount category is resolved for
 * the supplier registry type and attached to the entity. Before an added or modified record is
 * saved, it is rejected if another row already pairs the same supplier category with the same
 * article discount category.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Tabelle
{
    public class MatriceScontiFornitoriEngine : CardEngineBase
    {
        protected MatriceScontiFornitoriEngine(string item) : base(item) { }

        protected MatriceScontiFornitoriEntity Entity { get { return (MatriceScontiFornitoriEntity)mBusinessEntity; } }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Same lookup as for customers, but with the supplier registry type.
            CategoriaSconto cat = AlbeTorTabelle.GetCategoriaSconto(
                AlbeTor, Pellarex.Enum.TipoAnagrafica.Fornitore, Entity.CategoriaSconto);
            Entity.SetCategoriaSconto(cat);
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    CheckDuplicateKey(messageList);
                    break;
            }
        }

        /// <summary>
        /// Unlike the customer check, this one has no dates and no optional filters: all three
        /// parameters are always sent. Plain = is used, so a row with a NULL category never counts
        /// as a duplicate.
        /// </summary>
        protected void CheckDuplicateKey(MessageList messageList)
        {
            var sb = new StringBuilder();
            var dp = new DataParameters();
            var db = DataDBFactory.DBCreate();
            var dt = new System.Data.DataTable();

            // Excluding the record's own id keeps an edited record from matching itself.
            dp.Add(new DataParameter("@IdScontiCat", DataType.Int, Entity.IdScontiCategoria));
            dp.Add(new DataParameter("@CodCatScontoArt", DataType.String, Entity.CategoriaScontoArticolo));
            dp.Add(new DataParameter("@CodCliFor", DataType.String, Entity.CategoriaFornitore));
            sb.Append("SELECT CodCatFornitore, CodCatScontoArt ");
            sb.Append("FROM STDScontiPerCategorieFornitore ");
            sb.Append("WHERE IdScontiCat <> @IdScontiCat AND CodCatFornitore = @CodCliFor AND CodCatScontoArt = @CodCatScontoArt");
            db.ExecuteRead(dt, sb.ToString(), dp);
            if (dt.Rows.Count != 0)
                messageList.Add(new MessageItem("Matrice Sconto già inserita", -1, MessageType.Error));
        }
    }
}
