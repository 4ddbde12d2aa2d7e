/*
 * Gathers the batch-handling managers into one object, with one publicly readable and writable
 * auto-property per manager. It has no constructor or logic of its own, so each property stays
 * null until something assigns it. The managers exposed here include ImportaScadenzeEffettiManager
 * and ConfermaBonificiLiberiManager.
 */
using System.Xml.Serialization;

using Pellarex.Distinte;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Contabilita;

namespace Pellarex.Distinte
{
	/// <summary>
	/// Each property is independent: setting or replacing one does not affect the others, and
	/// nothing here checks that a manager has been assigned before it is read.
	/// </summary>
	public class ManagerLocator
	{

		public AnnullaPresentazioneManager AnnullaPresentazione { get; set;}
		public BonificiManager Bonifici { get; set;}
		public ContabilizzazioneDistinteEffettiManager ContabilizzazioneDistinteEffetti { get; set;}
		public ContabilizzazioneDistinteManager ContabilizzazioneDistinte { get; set;}
		public DistintaEffettiManager DistintaEffetti { get; set;}
		public DistinteEffettiManager DistinteEffetti { get; set;}
		public DistinteIncassiManager DistinteIncassi { get; set;}
		public DistinteIncassiPagamentiEffettiManager DistinteIncassiPagamentiEffetti { get; set;}
		public DistinteIncassiPagamentiManager DistinteIncassiPagamenti { get; set;}
		public DistintePagamentiManager DistintePagamenti { get; set;}
		public PortafoglioEffettiManager PortafoglioEffetti { get; set;}
		public ElencoDistinteManager ElencoDistinte { get; set;}
		public GenerazioneFileBonificiManager GenerazioneFileBonifici { get; set;}
		public GenerazioneFileBonRIBAManager GenerazioneFileBonRIBA { get; set;}
		public GenerazioneFileSEPAManager GenerazioneFileSEPA { get; set;}
		public ImportaScadenzeEffettiManager ImportaScadenzeEffetti { get; set;}
		public ImportaScadenzeIncassiPagamentiManager ImportaScadenzeIncassiPagamenti { get; set;}
		public ImpostaDivisaManager ImpostaDivisa { get; set;}
		public IncPagInCorsoManager IncPagInCorso { get; set;}
		public ListaSpuntaDistinteManager ListaSpuntaDistinte { get; set;}
		public PortafoglioBancheManager PortafoglioBanche { get; set;}
		public ScadenziarioEffettiManager ScadenziarioEffetti { get; set;}
		public SituazioneEffettiManager SituazioneEffetti { get; set;}
		public StampaEffettiManager StampaEffetti { get; set;}
		public ContabilizzazioneInsolutiDaFileManager ContabilizzazioneInsolutiDaFile { get; set;}
        /// <summary>
        /// These last entries follow the same pattern as the earlier ones and are reached the same
        /// way, by property name.
        /// </summary>
        public BonificiLiberiManager BonificiLiberi { get; set; }
        public ConfermaBonificiLiberiManager ConfermaBonificiLiberi { get; set; }
        public AutorizzazioneDistintePagamentiManager AutorizzazioneDistintePagamenti { get; set; }
    }
}
