using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// CategorieCostiTrasporti Manager
    /// </summary>
    public class CategorieCostiTrasportiManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private CardCommand mServerCommand;

        /// <summary>
        /// Cost detail grid; its unit-of-measure column looks up the "UnitaMisura" view.
        /// </summary>
        public GridControlDescriptor DettaglioCosti { get; protected set; }
        public CodeControlDescriptor DettaglioCosti_UnMis { get; protected set; }

        /// <summary>
        /// Restituisce il serveraction command corrente
        /// </summary>
        public ServerCommandBase GetServerCommand()
        {
            // Null until OnInit has run.
            return mServerCommand;
        }

        /// <summary>
        /// Restituisce il client command corrente
        /// </summary>
        public ClientCommand GetClientCommand()
        {
            return ClientCommand;
        }

        /// <summary>
        /// Restituisce l'entità corrente
        /// </summary>
        public AbstractUpdatableEntity GetEntity()
        {
            return Entity;
        }

        /// <summary>
        /// Restituisce la lista di formattazione corrente
        /// </summary>
        public FormatInfoList GetFormatInfoList()
        {
            return FormatInfoList;
        }

        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public CategorieCostiTrasportiEntity Entity
        {
            // Direct cast: throws if mEntity is another entity type.
            get { return (CategorieCostiTrasportiEntity)mEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public CategorieCostiTrasportiManager()
        {


        }

        #endregion

        /// <summary>
        /// Descrizione.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();

            // Lookup view for the unit-of-measure column of the cost grid.
            DettaglioCosti_UnMis.ViewName = "UnitaMisura";

        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            // A new empty list is returned instead of the base result, so this screen adds no
            // messages before any action.
            MessageList ret = new MessageList();

            return ret;
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);


        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);


        }
    }
}
