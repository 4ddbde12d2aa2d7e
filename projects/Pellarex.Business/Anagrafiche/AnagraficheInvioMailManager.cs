/*
 * Manages a modal grid of mail-sending rows for registry records. Each row picks an address type
 * and, when that type is Riferimenti, a reference type from the TipiRiferimenti lookup. The
 * reference-type column is unlocked only while the current row's address type is Riferimenti. That
 * rule is checked again whenever the grid position moves and whenever TipoIndirizzo or IdTemplate
 * change. On Ok, the entity's unfiltered row list becomes the dialog result.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class AnagraficheInvioMailManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public GridControlDescriptor Slave { get; protected set; }

        public CodeControlDescriptor Slave_TipoRiferimento { get; protected set; }

        public AnagraficheInvioMailEntity Entity
        {
            get { return (AnagraficheInvioMailEntity)mEntity; }
        }

        public AnagraficheInvioMailManager()
        {
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Ok")
            {
                // The unfiltered list is used, so rows hidden by any grid filter are returned as
                // well.
                Entity.Result = Entity.Mail1N.UnfilteredSlave;
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            Slave.CurrentPositionChanged = Slave_CurrentPositionChanged;
            // Rows are fixed: the user can edit them but cannot add or remove any.
            Slave.AllowAddNew = false;
            Slave.AllowDelete = false;

            Slave_TipoRiferimento.ViewName = "TipiRiferimenti";
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.Property)
            {
                case "TipoIndirizzo":
                case "IdTemplate":
                    RigaAnagraficheInvioMail au = e.CurrentItem as RigaAnagraficheInvioMail;
                    // Leaving Riferimenti clears the row's reference type and its description, so
                    // no stale reference is kept.
                    if (au.TipoIndirizzo != TipoIndirizzoMail.Riferimenti)
                    {
                        Slave_TipoRiferimento.IsReadOnly = true;
                        au.TipoRiferimento = string.Empty;
                        au.DescrizioneRiferimento = string.Empty;
                    }
                    else
                        Slave_TipoRiferimento.IsReadOnly = false;
                    break;

                case "TipoRiferimento":
                    RigaAnagraficheInvioMail rigaCorrente = e.CurrentItem as RigaAnagraficheInvioMail;
                    if (rigaCorrente != null)
                    {
                        if (!string.IsNullOrWhiteSpace(rigaCorrente.TipoRiferimento))
                        {
                            // The description is copied from the last selection made in the
                            // reference column's lookup browser.
                            rigaCorrente.DescrizioneRiferimento = Slave_TipoRiferimento.LastBrowserResult.Description;
                        }
                        else
                            rigaCorrente.DescrizioneRiferimento = string.Empty;
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the same lock rule as OnDataSlaveChanged; it is repeated on row change because
        /// the single column descriptor serves every row.
        /// </summary>
        private void Slave_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if ((arg.CurrentItem as RigaAnagraficheInvioMail).TipoIndirizzo != TipoIndirizzoMail.Riferimenti)
            {
                Slave_TipoRiferimento.IsReadOnly = true;
            }
            else
                Slave_TipoRiferimento.IsReadOnly = false;
        }
    }
}
