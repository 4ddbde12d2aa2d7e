using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe dell'Engine delle numerazioni delle commesse.
    /// </summary>
    public class NumerazioniCommesseEngine : CardEngineBase
    {
        #region Costruttori
        /// <summary>
        /// La visibilita' del costruttore viene ristretta al fine di forzare l'utilizzo della Factory.<br />
        /// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
        /// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected NumerazioniCommesseEngine(string item)
            : base(item)
        {
        }
        #endregion
        #region Proprietà

        /// <summary>
        /// Entity della Windows Card gestita dall'engine e coinvolta nella transazione.
        /// </summary>
        public NumerazioniCommesseEntity Entity
        {
            get { return (NumerazioniCommesseEntity)mBusinessEntity; }
        }
        #endregion

        #region Operazioni su database

        /// <summary>
        /// Operazioni di lettura dal database per le primitive: associate nel model: Esegui, LeggiSelezionato.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            // The base result is stored in mBusinessEntity first, because Entity casts that field.
            // Setting Anno then changes the same object that is returned.
            mBusinessEntity = base.Read();
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return mBusinessEntity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The query runs only when inserting, because the && short-circuits on other states.
            if (Entity.EntityState == CardEntityState.Added &&
                EsisteNumerazione())
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
        }

        /// <summary>
        /// True when ANAProgressivoCommessa holds a row for the same year and class code. A null
        /// scalar is read as no row found.
        /// </summary>
        private bool EsisteNumerazione()
        {
            StringBuilder commandText = new StringBuilder();
            DataParameters parameters = new DataParameters()
            {
                new DataParameter("@Anno", DataType.Int, Entity.Anno),
                new DataParameter("@CodClasse", DataType.String, Entity.CodClasse)
            };

            commandText.Append("SELECT TOP 1 IdClasse ");
            commandText.Append("FROM ANAProgressivoCommessa ");
            commandText.Append("WHERE Anno = @Anno AND CodClasse = @CodClasse ");

            return DataDBFactory.DBCreate().ExecuteScalar(commandText.ToString(), parameters) != null;
        }

        #endregion
    }
}
