/*
 * Production settings that fix which availability figures are shown and load movement-detail flags
 * from company production parameters. The header (TestaOP) flags go onto the order entity, and the
 * raw-material flags go onto this settings object.
 */
using System.Runtime.Serialization ;

using Pellarex.EstroAF ;
using Pellarex.Common ;

using Pellarex.DistintaBase ;
using Pellarex.Anagrafiche ;

using Pellarex.Contabilita ;





namespace Pellarex.Produzione
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class ImpostazioniProduzione : ImpostazioniBase	{
		
		public override bool DettagliMovimentazioneObbligatori	{
			get; set;
		}
		
		
		/// <summary>
		/// The getter always returns true and ignores the inherited field that the setter writes.
		/// </summary>
		public override bool VisualizzaDisponibile	{
			get {
				return true;
			}
			set {
				mVisualizzaDisponibile = value;
			}
		}
		
		public override bool VisualizzaPresuntoDisponibile	{
			get {
				return true;
			}
			set {
				mVisualizzaPresuntoDisponibile = value;
			}
		}
		
		/// <summary>
		/// The getter always returns false, whatever value was last stored through the setter.
		/// </summary>
		public override bool VisualizzaVendibile	{
			get {
				return false;
			}
			set {
				mVisualizzaVendibile = value;
			}
		}

		
		/// <summary>
		/// Both arguments are dereferenced without checks, so a null throws NullReferenceException.
		/// </summary>
		public virtual void SetParametriDettagliMovimentazione(OrdineProduzioneEntity entity, ParametriAziendaProduzione parametriProduzione)	{
			entity.DettagliMovimentazioneObbligatoriTestaOP = parametriProduzione.DettagliMovimentazioneObbligatoriTestaOP;
			entity.CaricaDettagliAutomaticiTestaOP = parametriProduzione.CaricaDettagliAutomaticiTestaOP ;
			this.DettagliMovimentazioneObbligatori = parametriProduzione.DettagliMovimentazioneObbligatoriMateriePrime ;
			this.ScaricaDettagliAutomatici = parametriProduzione.ScaricaDettagliAutomaticiMateriePrime ;
		}
		
		
	}
	
	
} // namespace Pellarex.Produzione
