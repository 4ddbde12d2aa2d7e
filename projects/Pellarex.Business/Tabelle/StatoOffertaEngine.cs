/*
 * Prepares a StatoOfferta card. After each base read, ImpostaId proposes the next IdStatoOfferta,
 * and Read also sets TipoOfferta from the item name the engine was built with.
 */
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.Tabelle;
using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.Tabelle
{
    public class StatoOffertaEngine : CardEngineBase
    {
        protected StatoOffertaEngine(string item)
            : base(item)
        {

        }

        protected StatoOffertaEntity Entity
        {
            get { return (StatoOffertaEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaId();
            // Only the exact item name StatoOfferta gives TipoOfferta 1, and any other name gives
            // 2. ReadFromEntity leaves TipoOfferta unchanged.
            if (mItemName == "StatoOfferta")
            {
                Entity.TipoOfferta = 1;
            }
            else
            {
                Entity.TipoOfferta = 2;
            }

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            ImpostaId();

            return mBusinessEntity;

        }


        private void ImpostaId()
        {
            var db = DataDBFactory.DBCreate();
            var dt = new DataTable();
            var sb = new StringBuilder();
            // The query takes MAX over the whole table plus one, and ISNULL makes an empty table
            // yield 1; a highest id of 7 yields 8. The aggregate always returns one row, so
            // Rows[0] exists.
            sb.Append("SELECT ISNULL(MAX(IdStatoOfferta),0) + 1 AS IdStatoOfferta ");
            sb.Append("FROM STDStatoOfferta ");
            db.ExecuteRead(dt, sb.ToString());
            Entity.StatoOfferta = dt.Rows[0].GetField<int>("IdStatoOfferta");
        }

    }
}
