/*
 * Drives a maturity-schedule form whose registry, category, payment-type and bank lookups browse
 * the AnagraficaFornitori, CategorieFornitori, TipologiePagamento and BancheDitta views. OnInit
 * sets up those lookups. OnDataChanged runs the shared ScadenziariCommonManager handler first and
 * then keeps dependent fields in step with the user's edits. A chosen bank fills its description,
 * and a detailed print forces annotations. The document and open-instalment limits move the
 * closed-instalment date.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Descrizione di riepilogo per ScadenzarioPassivoManager.
	/// </summary>
	public class ScadenzarioPassivoManager : ScadenziariCommonManager 
	{
        /// <summary>
        /// Entita' gestita dalla Maschera
        /// </summary>
        public new ScadenziarioPassivoEntity Entity
        {
            get
            {
                // Narrows the inherited entity to the schedule type; the as cast yields null if
                // the loaded entity is of another type.
                return this.mEntity as ScadenziarioPassivoEntity;
            }
        }

        public ScadenzarioPassivoManager() 
		{
		}
		
		/// <summary>
		/// ComboBox Categorie Soggetto
		/// </summary>
        public CodeControlDescriptor CategoriaSoggetto { get; protected set; }
	
		/// <summary>
		/// ComboBox Tipologie Pagamento
		/// </summary>
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }

        /// <summary>
        /// ComboBox Banca Ditta
        /// </summary>
        public CodeControlDescriptor BancaDitta { get; protected set; }
       
          
		/// <summary>
		/// checkbox stmpa annotazioni riga scadenza
		/// </summary>
		public ControlDescriptor StampaAnnotazioni { get; protected set; }

		/// <summary>
		/// Each lookup descriptor gets the view it browses; IdAnagrafica also gets the BrowserStart
		/// value shared with the other registry lookups in UIUtility.
		/// </summary>
		public override void OnInit()
		{
            this.IdAnagrafica.ViewName = "AnagraficaFornitori";
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.CategoriaSoggetto.ViewName = "CategorieFornitori";
            this.TipologiaPagamento.ViewName = "TipologiePagamento";
            this.BancaDitta.ViewName = "BancheDitta";

		}
		
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first, so an IdAnagrafica edit has already refreshed
            // RagioneSociale before the cases below.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "BancaDitta":
                    {
                        // A zero bank code leaves DescrizioneBanca as it was; otherwise the
                        // description is taken from the row last picked in the bank lookup.
                        if (this.Entity.BancaDitta != 0)
                        {
                            this.Entity.DescrizioneBanca = this.BancaDitta.LastBrowserResult.Description;
                            return;
                        }
                    }
                    break;
                case "TipoStampa":
                    {
                        // A detailed print always carries annotations, so the checkbox is ticked
                        // and locked; any other print type unlocks and clears it, so switching
                        // back discards the earlier choice.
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
              
                case "DocumentiFinoAl":                 
                    {
                        // Only a real date is copied into RateChiuseAl; clearing DocumentiFinoAl
                        // keeps the closed-instalment date unchanged.
                        if (!DBHelper.IsNullDate(this.Entity.DocumentiFinoAl))
                        {
                            this.Entity.RateChiuseAl = this.Entity.DocumentiFinoAl;
                            return;
                        }
                    }
                    break;
                    case "RateAperteFinoAl":
                    {
                        if (!DBHelper.IsNullDate(this.Entity.RateAperteFinoAl))
                        {                                                       
                                           // RateChiuseAl follows the new open limit only when it
                                           // still equals the previous RateAperteFinoAl
                                           // (e.OldValue, cast to DateTime) and is not the null
                                           // date. For example, if both limits held the same day
                                           // and the open limit moves a month on, the closed limit
                                           // moves too; a closed limit the user set to a different
                                           // day is kept.
                                           if (this.Entity.RateChiuseAl == (DateTime)e.OldValue && !DBHelper.IsNullDate(this.Entity.RateChiuseAl))
                            {
                                this.Entity.RateChiuseAl = this.Entity.RateAperteFinoAl;
                            }   
                        }
                    }
                     break;
            }

        }
	}
}
