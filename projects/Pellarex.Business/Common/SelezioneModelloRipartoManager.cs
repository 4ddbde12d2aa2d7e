using CommonEntity;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity 'Selezione Modello Riparto'.
    /// </summary>
    public class SelezioneModelloRipartoManager : UIManagerBase
    {
        #region Variabili Private.
        protected ModalCommand mServerCommand = null;
        #endregion

        #region Proprieta'.
        /// <summary>
        /// Typed Entity
        /// </summary>
        public SelezioneModelloRipartoEntity Entity { get { return (SelezioneModelloRipartoEntity)mEntity; } }
        /// <summary>
        /// Codice del modello di riparto.
        /// </summary>
        public CodeControlDescriptor ModelloDiRiparto { get; protected set; }
        #endregion

        #region Costruttore della classe.
        /// <summary>
        /// Crea una nuova istanza della classe <see cref="SelezioneModelloRipartoManager"/>.
        /// </summary>
        public SelezioneModelloRipartoManager() : base()
        {

        }
        #endregion

        public override void OnInit()
        {
            base.OnInit();
            // The command is created here because its AlbeTor is needed for the allocation
            // model lookup in OnDataChanged.
            mServerCommand = CreateCommand<ModalCommand>();

            ModelloDiRiparto.ViewName = "ModelliRiparto";
            ModelloDiRiparto.BrowserFilter = ModelloDiRiparto_BrowserFilter;
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "CodRiparto")
            {
                // A blank code triggers no lookup and clears the previously loaded allocation model.
                if (!string.IsNullOrWhiteSpace(Entity.CodRiparto))
                {
                    Entity.ModelloRipartoEDI = AlbeTorCommon.GetModelloDiRiparto(mServerCommand.AlbeTor, Entity.CodRiparto);
                }
                else
                {
                    Entity.ModelloRipartoEDI = null;
                }
            }
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                // Only the Ok action publishes a result, and the result is the entity itself; any
                // other action leaves Result untouched.
                Entity.Result = Entity;
            }
        }

        /// <summary>
        /// Filtra i Modelli di Riparto in funzione del Tipo Riparto selezionato.
        /// </summary>
        protected virtual void ModelloDiRiparto_BrowserFilter(BrowserFilterArg arg)
        {
            // When the allocation type is Undefined no filter is added, so the browser lists
            // models of every type.
            if (Entity.TipoRipartoCausale != Pellarex.Enum.TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANAModRipCdcTesta", DataType.Int, Operator.Equal, Entity.TipoRipartoCausale));
            }
        }

    }
}
