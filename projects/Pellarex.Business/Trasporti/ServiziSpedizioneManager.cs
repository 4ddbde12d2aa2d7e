/*
 * Drives the shipping service card, whose cost is either set on the header or split into rows in
 * the Scaglioni grid. The TipoCalcolo and CalcolatoSu values decide, in AbilitaControlli, which of
 * the header cost fields, the grid and the row percentage column are editable, and that method
 * zeroes or clears whatever it locks. Cost and percentage exclude each other, both on the header
 * and on each row: entering one resets the other to zero.
 */
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Servizi Spedizione Manager
    /// </summary>
    public class ServiziSpedizioneManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private CardCommand mServerCommand;

        /// <summary>
        /// Controllo Scaglioni.
        /// </summary>                                                      
        /// <remarks>Oggetto rappresentativo del campo gestionale Scaglioni.<remarks>
        public GridControlDescriptor Scaglioni { get; protected set; }

        public ControlDescriptor Percentuale { get; protected set; }
        public ControlDescriptor Percentuale_Righe { get; protected set; }
        public ControlDescriptor CostoUnitario { get; protected set; }
        public ControlDescriptor CostoMinimo { get; protected set; }

        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public ServiziSpedizioneEntity Entity
        {
            get { return (ServiziSpedizioneEntity)mEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ServiziSpedizioneManager()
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

            // Starts locked; after load, AbilitaControlli unlocks it for calculation types other
            // than IncrementaVendita and NonModifica.
            Scaglioni.IsReadOnly = true;
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            AbilitaControlli();

        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ret = base.OnBeforeAction(action);

            return ret;
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "TipoCalcolo")
            {
                // IncrementaVendita and NonModifica are the header-cost types. Leaving a type
                // other than IncrementaVendita while rows are present asks before deleting them,
                // and a No answer restores the old type. Example: switching from another type with
                // three rows to NonModifica and answering No puts the old type back, and
                // AbilitaControlli then keeps the grid editable.
                if (Entity.TipoCalcolo == TipoCalcoloServiziTrasporto.IncrementaVendita || Entity.TipoCalcolo == TipoCalcoloServiziTrasporto.NonModifica)
                {
                    if ((TipoCalcoloServiziTrasporto)e.OldValue != TipoCalcoloServiziTrasporto.IncrementaVendita && Entity.ServiziSpedizioneRighe.Count > 0)
                    {
                        if (base.ClientCommand.ShowUserMessage(new TextItem("Attenzione, cambiando la tipologia a fisso verranno cancellate le righe. proseguire?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            Entity.ServiziSpedizioneRighe.Clear();
                        }
                        else
                        {
                            Entity.TipoCalcolo = (TipoCalcoloServiziTrasporto)e.OldValue;
                        }

                    }
                }
                AbilitaControlli();

            }

            if (e.Property == "CalcolatoSu")
            {
                AbilitaControlli();
            }
            // Header cost and percentage exclude each other: a new Costo zeroes Percentuale, and
            // the reverse.
            if (e.Property == "Costo")
            {
                Entity.Percentuale = 0;
            }
            if (e.Property == "Percentuale")
            {
                Entity.Costo = 0;
            }
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Every slave change is cast to a ServiziSpedizioneRighe row, whichever grid raised
            // it.
            ServiziSpedizioneRighe riga = (ServiziSpedizioneRighe)e.CurrentItem;

            // A row with no calculation type gets CostoFisso as its default on its first edit.
            if (riga.TipoCalcoloRiga == TipoCalcoloCostiTrasporto.NonDefinito)
            {
                riga.TipoCalcoloRiga = TipoCalcoloCostiTrasporto.CostoFisso;
            }

            // The same exclusivity applies per row: setting a row's Costo zeroes its Percentuale,
            // and the reverse.
            if (e.Property == "Costo")
            {
                riga.Percentuale = 0;
            }
            if (e.Property == "Percentuale")
            {
                riga.Costo = 0;
            }


        }

        #region Event Handlers
        /// <summary>
        /// For IncrementaVendita and NonModifica it clears all rows and locks the grid. Percentage
        /// then stays editable only when CalcolatoSu is Peso; otherwise it is zeroed and locked,
        /// and with NonApplicabile the unit and minimum costs are locked too. Other types unlock
        /// the grid, lock and zero the header cost, percentage and minimum, and leave the row
        /// percentage column editable only for Peso; otherwise every row percentage is set to 0.
        /// Example: rows at 5 and 10 percent with CalcolatoSu not Peso both end at 0.
        /// </summary>
        private void AbilitaControlli()
        {
            if (Entity.TipoCalcolo == TipoCalcoloServiziTrasporto.IncrementaVendita || Entity.TipoCalcolo == TipoCalcoloServiziTrasporto.NonModifica)
            {
                Entity.ServiziSpedizioneRighe.Clear();
                Scaglioni.IsReadOnly = true;
                CostoUnitario.IsReadOnly = false;
                CostoMinimo.IsReadOnly = false;
                Percentuale.IsReadOnly = false;

                if (Entity.CalcolatoSu == TipoCalcolatoSuServiziTrasporto.Peso)
                {
                    Percentuale.IsReadOnly = false;
                    return;
                }
                else
                {
                    Entity.Percentuale = 0;
                    Percentuale.IsReadOnly = true;
                    if (Entity.CalcolatoSu == TipoCalcolatoSuServiziTrasporto.NonApplicabile)
                    {
                        CostoUnitario.IsReadOnly = true;
                        CostoMinimo.IsReadOnly = true;
                        Percentuale.IsReadOnly = true;
                    }
                }
            }
            else
            {
                Scaglioni.IsReadOnly = false;
                CostoUnitario.IsReadOnly = true;
                CostoMinimo.IsReadOnly = true;
                Percentuale.IsReadOnly = true;
                Entity.Costo = 0;
                Entity.Percentuale = 0;
                Entity.CostoMinimo = 0;
                if (Entity.CalcolatoSu == TipoCalcolatoSuServiziTrasporto.Peso)
                {
                    Percentuale_Righe.IsReadOnly = false;
                    return;

                }
                else
                {
                    // ToList takes a snapshot of the rows, so List.ForEach can be used on them.
                    Entity.ServiziSpedizioneRighe.ToList().ForEach(cc => cc.Percentuale = 0);
                    Percentuale_Righe.IsReadOnly = true;
                }

            }

        }
        #endregion
    }
}
