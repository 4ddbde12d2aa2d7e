using System;
using Pellarex.EstroAF;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;
using DataContractAttribute = System.Runtime.Serialization.DataContractAttribute;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new[] { "CambiGiornalieri", "Divise" })]
    public class CambioConsolidati : EntityDataInfoBase
    {
        // Fixings are stored multiplied by 100, and every conversion divides by it again. A fixing
        // of 1.25 is stored as 125.
        private const decimal MOLTIPLICATORE = 100;

        #region Properties

        [DataMember]
        public string DescrizioneCambio { get; protected set; }


        [DataMember]
        public bool CambioInverso { get; protected set; }


        [DataMember]
        public Common.Valuta ValutaBase { get; protected set; }


        [DataMember]
        public Common.Valuta ValutaDocumento { get; protected set; }


        [DataMember]
        public decimal FixingPatrimoniale { get; protected set; }


        [DataMember]
        public decimal FixingEconomico { get; protected set; }


        [DataMember]
        public string PeriodoFixing { get; protected set; }


        // These private fields are serialized because the data contract serializer does not run
        // the constructor. The scaled rates travel with the instance and are not recomputed on
        // deserialization.
        [DataMember]
        private decimal mCambioCorrentePatrimoniale = 0;


        [DataMember]
        private decimal mCambioCorrenteEconomico = 0;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Costruttore di Default
        /// </summary>
        /// <param name="divisaBase">Divisa di base</param>
        /// <param name="divisaDocumento">Divisa del documento</param>
        /// <param name="fixingPatrimoniale">Cambio Patrimoniale</param>
        /// <param name="fixingEconomico">Cambio Economico</param>
        /// <param name="periodoFixing">Periodo in cui è stato usato il cambio, il cui valore del Fixing è esposto perramettro per migliorare le prestazioni</param>
        /// <param name="inverso">Specifica se il cambio si inverso o meno</param>
        public CambioConsolidati(Common.Valuta divisaBase, Common.Valuta divisaDocumento, decimal fixingPatrimoniale,
                                    decimal fixingEconomico, string periodoFixing, bool inverso)
            : base()
        {
            // Unlike SetFixing, the constructor does not force the fixings to 1 when the base and
            // document currencies match.
            IsValid = true;
            ValutaBase = divisaBase;
            ValutaDocumento = divisaDocumento;
            FixingPatrimoniale = fixingPatrimoniale;
            FixingEconomico = fixingEconomico;
            PeriodoFixing = periodoFixing;
            CambioInverso = inverso;
            mCambioCorrentePatrimoniale = (fixingPatrimoniale * MOLTIPLICATORE);
            mCambioCorrenteEconomico = (fixingEconomico * MOLTIPLICATORE);
        }

        #endregion Constructors

        #region Methods

        private decimal TruncCurrency(decimal v)
        {
            // v is kept as is when rounding to 4 and to 5 decimals agree; otherwise it is
            // truncated to 4. For 1.23456, the results are 1.2346 and 1.23456, so it returns
            // 1.2345. For 1.23450001, both give 1.2345, so it returns 1.23450001 untouched.
            if (Math.Round(v, 4, MidpointRounding.AwayFromZero) == Math.Round(v, 5, MidpointRounding.AwayFromZero))
                return v;

            return Math.Truncate(v * 10000) / 10000;
        }

        /// <summary>
        /// Calcolo del controvalore
        /// </summary>
        /// <param name="valoreVB">Valore in valuta Base</param>
        /// <returns>Il controvalore</returns>
        public decimal Controvalore(decimal valoreVB, Enum.NaturaContoAggregato naturaConto)
        {
            decimal cambioCorrente = mCambioCorrentePatrimoniale;

            // Only ContoEconomico selects the economic rate. Every other nature uses the
            // patrimonial one.
            if(naturaConto == Enum.NaturaContoAggregato.Economico)
            {
                cambioCorrente = mCambioCorrenteEconomico;
            }

            // A zero rate means no conversion. Returning early also avoids a division by zero in
            // the direct branch.
            if(cambioCorrente == 0)
            {
                return TruncCurrency(valoreVB);
            }

            // With fixing 1.25 and 100 in base currency, an inverse rate gives 125 and a direct
            // rate gives 80. ControvaloreVB applies the opposite operation.
            if (CambioInverso)
                return ValutaDocumento.Arrotonda(valoreVB * cambioCorrente / MOLTIPLICATORE);              
            else
                return ValutaDocumento.Arrotonda(valoreVB / cambioCorrente * MOLTIPLICATORE);
        }


        /// <summary>
        /// Calcolo della valuta di base
        /// </summary>
        /// <param name="valore">Valore in divisa</param>
        /// <returns></returns>
        public decimal ControvaloreVB(decimal valore, Enum.NaturaContoAggregato naturaConto)
        {
            decimal cambioCorrente = mCambioCorrentePatrimoniale;

            if (naturaConto == Enum.NaturaContoAggregato.Economico)
            {
                cambioCorrente = mCambioCorrenteEconomico;
            }

            if (cambioCorrente == 0)
            {
                return TruncCurrency(valore);
            }

            if(CambioInverso)
                return ValutaBase.Arrotonda(valore / cambioCorrente * MOLTIPLICATORE);
            else
                return ValutaBase.Arrotonda(valore * cambioCorrente / MOLTIPLICATORE);
        }

        /// <summary>
        /// Calcolo controvalore
        /// </summary>
        /// <param name="valore">Valore in divisa</param>
        /// <returns></returns>
        public decimal ControValoreUnitarioVB(decimal valore, Enum.NaturaContoAggregato naturaConto)
        {
            decimal cambioCorrente = mCambioCorrentePatrimoniale;

            if (naturaConto == Enum.NaturaContoAggregato.Economico)
            {
                cambioCorrente = mCambioCorrenteEconomico;
            }

            if (cambioCorrente == 0)
            {
                // The zero-rate path uses unit rounding here, not TruncCurrency as in the other
                // two conversions.
                return ValutaBase.ArrotondaValoreUnitario(valore); ;
            }

            if (CambioInverso)
                return ValutaBase.ArrotondaValoreUnitario(valore / cambioCorrente * MOLTIPLICATORE);
            else
                return ValutaBase.ArrotondaValoreUnitario(valore * cambioCorrente / MOLTIPLICATORE);
        }
        /// <summary>
        /// Permette di impostare i valori di fixing patrimoniale ed economico in questa istanza
        /// </summary>
        /// <param name="fixingPatrimoniale">Il valore di fixing patrimoniale</param>
        /// <param name="fixingEconomico">Il valore di fixing economico</param>
        public void SetFixing(decimal fixingPatrimoniale, decimal fixingEconomico)
        {
            FixingPatrimoniale = fixingPatrimoniale;
            FixingEconomico = fixingEconomico;                       

            //siamo nel caso di una scrittura in valuta di conto i cambi patrimoniale ed economico sono 1 
            if (ValutaBase.Divisa == ValutaDocumento.Divisa)
            {
                // Fixings equal to 1 give a stored rate of 100, so conversions return the amount
                // only rounded. These assignments overwrite the arguments.
                FixingPatrimoniale = 1;
                FixingEconomico = 1;
            }

            // The conversions read these scaled values, not the Fixing properties. They must be
            // recomputed after every fixing change.
            mCambioCorrentePatrimoniale = FixingPatrimoniale * MOLTIPLICATORE;
            mCambioCorrenteEconomico = FixingEconomico * MOLTIPLICATORE;
        }

        #endregion Methods

    }
}
