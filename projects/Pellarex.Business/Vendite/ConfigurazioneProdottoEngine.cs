using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine per la gestione del business object ConfigurazioniProdotto: the card of a product
    /// configuration, header in MAGConfigurazioniProdottoTeste and rows in
    /// MAGConfigurazioniProdottoRighe.
    /// </summary>
    public class ConfigurazioneProdottoEngine : CardEngineBase
    {
        #region Costruttore

        protected ConfigurazioneProdottoEngine(string item) : base(item) { }

        #endregion

        #region Proprietà

        protected ConfigurazioneProdottoEntity Entity
        {
            get => (ConfigurazioneProdottoEntity)mBusinessEntity;
        }

        #endregion

        #region Metodi di Override

        /// <summary>
        /// After the base read, the configuration is flagged as used when a document or MPS row
        /// refers to it.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            Entity.ConfigurazioneMovimentata = ConfigurazioneUtilizzata(Entity.IdConfigurazione);
            return mBusinessEntity;
        }

        /// <summary>
        /// A regenerated configuration keeps its header, read again from
        /// MAGConfigurazioniProdottoTeste, and starts with no rows: the configurator adds them
        /// all again, so the saved rows follow the current variants and options. The save
        /// deletes the old rows first (CardEntityState.Regenerated).
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@IdConfigurazione", DataType.Int, (int)pkValue));
            db.ExecuteRead(Entity, "SELECT * FROM MAGConfigurazioniProdottoTeste WHERE IdConfigurazione = @IdConfigurazione", pars);

            return Entity;
        }

        #endregion

        private bool ConfigurazioneUtilizzata(int idConfigurazione)
        {
            if (idConfigurazione == 0)
                return false;

            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@IdConfigurazione", DataType.Int, idConfigurazione));

            StringBuilder sqlText = new StringBuilder();
            sqlText.Append("SELECT IdConfigurazione FROM ATTDocRighe WHERE IdConfigurazione = @IdConfigurazione ");
            sqlText.Append("UNION ALL ");
            sqlText.Append("SELECT IdConfigurazione FROM PRDMpsRighe WHERE IdConfigurazione = @IdConfigurazione");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlText.ToString(), pars);
            return dt.Rows.Count > 0;
        }
    }
}
