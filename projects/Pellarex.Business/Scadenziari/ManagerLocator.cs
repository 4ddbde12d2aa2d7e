/*
 * Holds one settable property per screen manager of the due-dates area, including some types from
 * the Pellarex.Scadenziario namespace. Nothing in this class creates them, so each property stays
 * null until something assigns it.
 */
using Pellarex.Scadenziario;

namespace Pellarex.Scadenziari
{
    public class ManagerLocator
    {
        public AnalisiScadenziarioAttivoManager AnalisiScadenziarioAttivo { get; set; }
        public AnalisiScadenziarioPassivoManager AnalisiScadenziarioPassivo { get; set; }
        public ApertureManager Aperture { get; set; }
        public ChiusureManager Chiusure { get; set; }
        public EstrattoClientiManager EstrattoClienti { get; set; }
        public ScadenzarioPassivoManager ScadenzarioPassivo { get; set; }
        public ScadenziariCommonManager ScadenziariCommon { get; set; }
        public ScadenziarioAttivoManager ScadenziarioAttivo { get; set; }
        public SituazioneClientiManager SituazioneClienti { get; set; }
        public SituazioneFornitoriManager SituazioneFornitori { get; set; }
        public DettaglioPercipienteManager DettaglioPercipiente { get; set; }
        public ScadenzarioContiContabiliManager ScadenzarioContiContabili { get; set; }

        public AnalisiAgeingManager AnalisiAgeing { get; set; }

        public CruscottoFlussiBancariManager CruscottoFlussiBancari { get; set; }

		public AssegnaBancaDittaTipologiaPagamentoManager AssegnaBancaDittaTipologiaPagamento { get; set; }
}
}
