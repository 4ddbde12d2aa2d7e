/*
 * Backs a card screen where the TipoOrdine combo and the GestitoSOL control change their
 * editability with licences, actions and edits. Each load hides the Qualifica option and locks
 * TipoOrdine unless both the Acquisti and Produzione modules are licensed. GestitoSOL is locked on
 * load whenever TipoOrdine is non-zero. After a Modify action TipoOrdine becomes read-only, and
 * when the user changes TipoOrdine, GestitoSOL becomes editable only for Accettato.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;
    using Pellarex.Common;
    using Pellarex.Enum;

    public class StatoOrdineManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public StatoOrdineManager()
        {
        }

        public StatoOrdineEntity Entity => this.mEntity as StatoOrdineEntity;

        public ComboControlDescriptor TipoOrdine { get; protected set; }

        public ControlDescriptor GestitoSOL { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // disabilito il tipo ordine solo QUALIFICA
            this.TipoOrdine.HiddenValues.Clear();
            // Clearing first keeps repeated loads from adding Qualifica to the hidden list more
            // than once.
            this.TipoOrdine.HiddenValues.Add((int)TipoStatoOrdine.Qualifica);

            // impedisco in qualsiasi caso di poter decidere il tipo ordine eccetto
            // se il modulo è abilitato (30 ordini fornitori) e l'ordine è pianificabile (41)
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Acquisti) || !LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                // If either module is unlicensed, the combo is locked.
                this.TipoOrdine.IsReadOnly = true;
            }
            else
            {
                this.TipoOrdine.IsReadOnly = false;
            }

            // On load, GestitoSOL stays editable only when TipoOrdine is 0.
            this.GestitoSOL.IsReadOnly = this.Entity.TipoOrdine != (short)0 ? true : false;
        }

        protected override void OnAfterAction(string action)
        {
            if (action == "Modify")
            {
                // This runs before the base handler, so TipoOrdine is read-only once Modify
                // completes, whatever the load set.
                this.TipoOrdine.IsReadOnly = true;
            }

            base.OnAfterAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "TipoOrdine")
            {
                // On a user change, only Accettato unlocks GestitoSOL; every other value, 0
                // included, locks it.
                if (this.Entity.TipoOrdine == (short)TipoStatoOrdine.Accettato)
                {
                    this.GestitoSOL.IsReadOnly = false;
                }
                else
                {
                    this.GestitoSOL.IsReadOnly = true;
                }
            }
        }
    }
}
