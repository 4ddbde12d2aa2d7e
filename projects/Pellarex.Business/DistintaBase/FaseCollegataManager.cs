/*
 * Lets the user tick a single row of RigheSelezioneLavorazioni in a modal window. BeforeDataEdit
 * refuses to tick a second row, and "Ok" writes the Sequenza of the ticked row into Entity.Result,
 * or 0 when none is ticked.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Services;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    public class FaseCollegataManager : UIManagerBase
    {
        private ModalCommand mServerCommand;

        public FaseCollegataEntity Entity
        {
            get { return (FaseCollegataEntity)mEntity; }
        }

        public GridControlDescriptor RigheSelezioneLavorazioni { get; protected set; }
        public ComboControlDescriptor RigheSelezioneLavorazioni_TipoFase { get; protected set; }
        public CodeControlDescriptor RigheSelezioneLavorazioni_CodiceFase { get; protected set; }

        public FaseCollegataManager()
        {

        }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ModalCommand>();

            RigheSelezioneLavorazioni.BeforeDataEdit = RigheSelezioneLavorazioni_BeforeDataEdit;

            RigheSelezioneLavorazioni_CodiceFase.ViewName = "AnagraficaFasi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                // FirstOrDefault returns null when nothing is ticked, which the else branch turns
                // into 0.
                var selezionataLavorazione = Entity.RigheSelezioneLavorazioni.Where(a => a.IsLavorazioneSelected).FirstOrDefault();

                if(selezionataLavorazione != null)
                    Entity.Result = selezionataLavorazione.Sequenza;
                else
                    Entity.Result = 0;
            }
        }

        /// <summary>
        /// Only a change from unticked to ticked is checked, so unticking is never refused.
        /// </summary>
        private void RigheSelezioneLavorazioni_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaFaseCollegata riga = arg.CurrentItem as RigaFaseCollegata;

            if(riga != null && arg.Property == "IsLavorazioneSelected" && !riga.IsLavorazioneSelected)
            {
                // Counts the other ticked rows, compared by Sequenza. For example, with row 20
                // ticked and row 30 being ticked, i is 1 and the edit is cancelled. A ticked row
                // with the same Sequenza as the current one is not counted.
                int i = Entity.RigheSelezioneLavorazioni.Where(a => a.IsLavorazioneSelected && a.Sequenza != riga.Sequenza ).Count();

                if (i > 0)
                    arg.CancelMessage = new TextItem("Impossibile selezionare un'ulteriore Lavorazione", -1);
            }
        }
    }
}
