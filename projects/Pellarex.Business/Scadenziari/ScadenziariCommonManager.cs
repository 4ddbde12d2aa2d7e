/*
 * Base class for the schedule and statement forms. It owns the IdAnagrafica lookup and the
 * TipoPrimeNote combo used by the subclasses, and it creates a CardCommand in OnInit. Each data
 * load rebuilds the combo's hidden values from the license, and choosing a registry entry fills
 * RagioneSociale from the lookup.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Descrizione di riepilogo per ScadenziariCommonManager.
	/// </summary>
	public class ScadenziariCommonManager : UIManagerBase
	{
        /// <summary>
        /// Holds the command built by OnInit through CreateCommand.
        /// </summary>
        protected CardCommand mServerCommand;
		public ScadenziariCommonManager() 
		{
		}

        /// <summary>
        /// Entita' gestita dalla Maschera
        /// </summary>
        public new ScadenziariCommonEntity Entity
        {
            get
            {
                // The as cast gives null when the loaded entity is not a ScadenziariCommonEntity.
                return this.mEntity as ScadenziariCommonEntity;
            }
        }
       
          /// <summary>
		/// ComboBox tipo ii adottare nella stampa list delle prime note di rettifica di valore
		/// </summary>
        public ComboControlDescriptor TipoPrimeNote { get; protected set; }

        /// <summary>
        /// ComboBox Codice Cliente/Fornitore
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }	

		public override void OnInit()
		{
            this.mServerCommand = this.CreateCommand<CardCommand>();

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ((EnumControlDescriptorBase<ComboItem>)this.TipoPrimeNote).HiddenValues.Clear();
            // Without the PrimeNoteProvvisorie module licensed, the combo values -1 and 1 are
            // hidden from the user.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                ((EnumControlDescriptorBase<ComboItem>)this.TipoPrimeNote).HiddenValues.Add(-1);
                ((EnumControlDescriptorBase<ComboItem>)this.TipoPrimeNote).HiddenValues.Add(1);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "IdAnagrafica")
            {
                // Code 0 means no entry is selected, so the name is blanked instead of being read
                // from the lookup, whose last result may belong to an earlier pick.
                if (this.Entity.IdAnagrafica == 0)
                {
                    this.Entity.RagioneSociale = string.Empty;
                    return;
                 }
                this.Entity.RagioneSociale = this.IdAnagrafica.LastBrowserResult.Description;
            }
        }
    }
}
