/*
 * Drives the carrier-by-province card: it binds the region and carrier lookups and, when a carrier
 * is picked in a detail row, copies its name into that row.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// VettoriProvincia Manager
    /// </summary>
    public class VettoriProvinciaManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private CardCommand mServerCommand;

        /// <summary>
        /// Controllo Regione.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale Regione.<remarks>
        public CodeControlDescriptor Regione { get; protected set; }

        /// <summary>
        /// Carrier lookup of the Dettagli grid; its last browser result supplies the row's carrier
        /// name.
        /// </summary>
        public CodeControlDescriptor Dettaglio_IdVettore { get; protected set; }

        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public VettoriProvinciaEntity Entity
        {
            get { return mEntity as VettoriProvinciaEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public VettoriProvinciaManager()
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

            // The region code browses the Regioni view, and the detail carrier code browses the
            // AnagraficaVettori view.
            Regione.ViewName = "Regioni";
            Dettaglio_IdVettore.ViewName = "AnagraficaVettori";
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
            // Returns a new empty list instead of the base result, so this card produces no
            // messages before an action.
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

            // Only the IdVettore column of Dettagli is handled. The name is taken from the
            // lookup's most recent browser selection rather than read by id, so it matches the
            // carrier last chosen in that control.
            if (e.DataSlave == "Dettagli" && e.Property == "IdVettore")
            {
                ((RegioniProvinceRighe)e.CurrentItem).RagioneSocialeVettore = Dettaglio_IdVettore.LastBrowserResult.Description;
            }
        }
    }
}
