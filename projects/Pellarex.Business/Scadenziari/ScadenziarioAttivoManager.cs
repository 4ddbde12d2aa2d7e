/*
 * Drives a maturity-schedule form whose lookups browse the AnagraficaClienti, CategorieClienti and
 * BancheDitta views, and adds risk evaluation on top of the shared base. OnInit configures the
 * lookups. OnDataLoaded turns risk evaluation on, seeds DataRischio from RateAperteFinoAl and
 * locks the effects options when the Scadenze module is not licensed. OnDataChanged then keeps
 * DataRischio, RateChiuseAl, the bank description and the annotation flag consistent with what the
 * user edits.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Descrizione di riepilogo per ScadenziarioAttivoManager.
	/// </summary>
	public class ScadenziarioAttivoManager : ScadenziariCommonManager 
	{
        /// <summary>
        /// Entita' gestita dalla Maschera
        /// </summary>
        public new ScadenziarioAttivoEntity Entity
        {
            get
            {
                // The as cast yields null when the loaded entity is not a
                // ScadenziarioAttivoEntity.
                return this.mEntity as ScadenziarioAttivoEntity;
            }
        }

        public ScadenziarioAttivoManager() 
		{
    	}
		
        /// <summary>
        /// ComboBox Categorie Soggetto
        /// </summary>
        public CodeControlDescriptor CategoriaSoggetto { get; protected set; }

        /// <summary>
        /// ComboBox Banca Ditta
        /// </summary>
        public CodeControlDescriptor BancaDitta { get; protected set; }

        /// <summary>
		/// DataLimite gestione rischi
		/// </summary>
		public ControlDescriptor DataRischio { get; protected set; }

		/// <summary>
		/// checkbox che determina se fare collegamento o meno con ES_riepilogo scadenze
		/// </summary>
		public ControlDescriptor RiepilogoEffetti { get; protected set; }

        /// <summary>
        /// checkbox stmpa annotazioni riga scadenza
        /// </summary>
        public ControlDescriptor StampaAnnotazioni { get; protected set; }

        /// <summary>
        /// checkbox Valuta solo effetti INSOLUTI alla data limite indicata.
        /// </summary>
        public ControlDescriptor Effetti { get; protected set; }

        /// <summary>
        /// checkbox abilita/disabilita gestione rischi
        /// </summary>
        public ControlDescriptor ValutaRischio { get; protected set; }
        	
        public override void OnInit()
        {
            // The registry lookup browses AnagraficaClienti with the same BrowserStart value used
            // by the other registry lookups.
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.CategoriaSoggetto.ViewName = "CategorieClienti";
            this.BancaDitta.ViewName = "BancheDitta";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Risk evaluation starts enabled and its limit date starts equal to the
            // open-instalment limit, which is also what the ValutaRischio case sets when the box
            // is ticked.
            this.Entity.ValutaRischio = true;
            this.Entity.DataRischio = this.Entity.RateAperteFinoAl;
            // The three effects-related controls are editable only while the Scadenze module is
            // licensed; the license is queried once per control.
            this.RiepilogoEffetti.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            this.Effetti.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            this.ValutaRischio.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Scadenze);
            // The effects choice is reset to InsolutiEriba on every load, so a value from an
            // earlier load is not kept.
            this.Entity.ConsideraEffetti = ConsideraEffetti.InsolutiEriba;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "BancaDitta":
                    {
                        // A zero bank code leaves DescrizioneBanca alone; any other code copies
                        // the description of the row last picked in the bank lookup.
                        if (this.Entity.BancaDitta != 0)
                        {
                            this.Entity.DescrizioneBanca = this.BancaDitta.LastBrowserResult.Description;
                            return;
                        }
                    }
                    break;

                case "TipoStampa":
                    {
                        // A detailed print forces annotations on and locks the checkbox; other
                        // print types unlock and clear it.
                        if (this.Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
                        {
                            this.StampaAnnotazioni.IsReadOnly = true;
                            this.Entity.StampaAnnotazioni = true;
                            return;
                        }
                        else
                        {
                            this.StampaAnnotazioni.IsReadOnly = false;
                            this.Entity.StampaAnnotazioni = false;
                            return;
                        }
                    }
           
                case "ValutaRischio":
                    {
                        // Ticking risk evaluation unlocks the limit date and resets it to
                        // RateAperteFinoAl. Unticking locks it and stores the null-date value, so
                        // a hand-edited limit is lost either way.
                        if (this.Entity.ValutaRischio)
                        {
                            this.DataRischio.IsReadOnly = false;
                            this.Entity.DataRischio = this.Entity.RateAperteFinoAl;
                            return;
                        }
                        else
                        {
                            this.DataRischio.IsReadOnly = true;
                            this.Entity.DataRischio = DBHelper.NullDateValue;
                            return;
                        }
                    }
                 case "RateAperteFinoAl":
                    {
                        // While risk evaluation is on, DataRischio tracks every new
                        // RateAperteFinoAl, the null date included; this happens before the
                        // RateChiuseAl check below.
                        if (this.Entity.ValutaRischio)
                        {
                            this.Entity.DataRischio = this.Entity.RateAperteFinoAl;
                        }

                        if (!DBHelper.IsNullDate(this.Entity.RateAperteFinoAl))
                        {
                           // RateChiuseAl moves to the new open limit only if it still held the
                           // old one (e.OldValue) and is not null. Two dates that were equal stay
                           // equal, while a closed limit the user set differently is left as it
                           // is.
                           if (this.Entity.RateChiuseAl == (DateTime)e.OldValue && !DBHelper.IsNullDate(this.Entity.RateChiuseAl))
                            {
                                this.Entity.RateChiuseAl = this.Entity.RateAperteFinoAl;
                            }
                        }
                    }
                    break;
                    case "DocumentiFinoAl":
                    {
                        // A real document limit is copied into RateChiuseAl; a cleared one leaves
                        // RateChiuseAl unchanged.
                        if (!DBHelper.IsNullDate(this.Entity.DocumentiFinoAl))
                        {
                            this.Entity.RateChiuseAl = this.Entity.DocumentiFinoAl;
                            return;
                        }
                    }
                    break;
            }
           
        }
    }
}
