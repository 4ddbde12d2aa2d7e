/*
 * Carries one settlement's period settings and rounded amounts as a plain data contract. The
 * constructor sets all six auto-properties at once; unlike the entity classes, these raise no
 * change notifications and have no column mapping.
 */
using System.Linq.Expressions;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = @"http://schemas.example/entity")]
    public class ImpostazioniLiquidazione
    {
        /// <summary>
        /// Two arguments land on differently named properties: importoLiquidazioneArrotondato goes
        /// to IVALiquidazioneArrotondata and importoInteressi goes to Interessi.
        /// </summary>
        public ImpostazioniLiquidazione(short anno, short periodo, short periodoTabellato, bool trimestrale, decimal importoLiquidazioneArrotondato, decimal importoInteressi)
        {
            Anno = anno;
            Periodo = periodo;
            PeriodoTabellato = periodoTabellato;
            Trimestrale = trimestrale;
            IVALiquidazioneArrotondata = importoLiquidazioneArrotondato;
            Interessi = importoInteressi;
        }

        [DataMember]
        public short Anno { get; set; }

        [DataMember]
        public short Periodo { get; set; }

        [DataMember]
        public short PeriodoTabellato { get; set; }

        [DataMember]
        public bool Trimestrale { get; set; }

        [DataMember]
        public decimal IVALiquidazioneArrotondata { get; set; }

        [DataMember]
        public decimal Interessi { get; set; }
    }
}
