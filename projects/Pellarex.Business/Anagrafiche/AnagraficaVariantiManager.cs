/*
 * Drives a variant card whose RigheVarianti grid holds three sale-price fields per row:
 * MaggPrezzoVend, PercMaggPrezzoVend and PrezzoVend. OnInit creates the card command and attaches
 * a before-edit hook to the grid. The hook refuses editing of one price field, by setting a cancel
 * message, while either of the other two on the same row is nonzero.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaVariantiManager : UIManagerBase
    {
        /// <summary>
        /// Card command created in OnInit.
        /// </summary>
        protected CardCommand mServerCommand;


        /// <summary>
        /// Grid delle righe relative alle Parti della variante
        /// </summary>
        public GridControlDescriptor RigheVarianti { get; protected set; }

        /// <summary>
        /// Restituisce l'entità gestita dal manager
        /// </summary>
        public AnagraficaVariantiEntity Entity => (AnagraficaVariantiEntity)mEntity;

        public AnagraficaVariantiManager() : base()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            // Assigning the handler here means every grid cell edit passes through
            // RigheVarianti_BeforeDataEdit.
            RigheVarianti.BeforeDataEdit = RigheVarianti_BeforeDataEdit;
        }

        /// <summary>
        /// If the current item is not a RigaVariante, curItem is null and no message is set.
        /// Properties other than the three prices pass unchecked. When both other fields are
        /// nonzero, the second check overwrites CancelMessage. For example, editing MaggPrezzoVend
        /// with PercMaggPrezzoVend 5 and PrezzoVend 10 ends with the message asking to zero Prezzo
        /// Vendita.
        /// </summary>
        private void RigheVarianti_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var curItem = arg.CurrentItem as RigaVariante;
            switch (arg.Property)
            {
                // MaggPrezzoVend
                case "MaggPrezzoVend":
                    if (curItem != null && curItem.PercMaggPrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare la Maggiorazione Prezzo Vendita %", -1);
                    }
                    if (curItem != null && curItem.PrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare il Prezzo Vendita", -1);
                    }
                    break;
                // PercMaggPrezzoVend
                case "PercMaggPrezzoVend":
                    if (curItem != null && curItem.MaggPrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare la Maggiorazione Prezzo Vendita", -1);
                    }
                    if (curItem != null && curItem.PrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare il Prezzo Vendita", -1);
                    }
                    break;
                // PrezzoVend
                case "PrezzoVend":
                    if (curItem != null && curItem.PercMaggPrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare la Maggiorazione Prezzo Vendita %", -1);
                    }
                    if (curItem != null && curItem.MaggPrezzoVend != 0)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile, azzerare la Maggiorazione Prezzo Vendita", -1);
                    }
                    break;
            }
        }


    }
}
