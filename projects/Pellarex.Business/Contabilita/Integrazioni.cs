namespace Pellarex.Contabilita
{
    using System.Runtime.Serialization;

    using Pellarex.Enum;

    /// <summary>
    /// The info analitica integrazione source.
    /// </summary>
    [DataContract(Name = "InfoAnaliticaIntegrazioneSource", Namespace = "http://www.pellarex.it/entity")]
    public class InfoAnaliticaIntegrazioneSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoAnaliticaIntegrazioneSource"/> class.
        /// </summary>
        /// <param name="causaleAnalitica">
        /// The causale analitica.
        /// </param>
        /// <param name="contoAnalitico">
        /// The conto analitico.
        /// </param>
        /// <param name="cdc">
        /// The cdc.
        /// </param>
        /// <param name="sottocdc">
        /// The sottocdc.
        /// </param>
        /// <param name="lineaBusiness">
        /// The linea business.
        /// </param>
        /// <param name="lineaProdotto">
        /// The linea prodotto.
        /// </param>
        public InfoAnaliticaIntegrazioneSource(string causaleAnalitica, string contoAnalitico, string cdc, string sottocdc, string lineaBusiness, string lineaProdotto)
        {
            // DataContractSerializer skips constructors when deserializing, so these assignments
            // run only for instances built in code. Every argument is stored as given, with no
            // null check or trimming.
            this.CausaleAnalitica = causaleAnalitica;
            this.ContoAnalitico = contoAnalitico;
            // The parameter cdc fills CentroDiCosto and sottocdc fills Sottocentro. Members carry
            // no explicit Name, so these property names are the serialized keys, and renaming one
            // changes the contract.
            this.CentroDiCosto = cdc;
            this.Sottocentro = sottocdc;
            this.LineaBusiness = lineaBusiness;
            this.LineaProdotto = lineaProdotto;
        }

        /// <summary>
        /// Gets or sets the causale analitica.
        /// </summary>
        [DataMember]
        public string CausaleAnalitica { get; set; }

        /// <summary>
        /// Gets or sets the conto analitico.
        /// </summary>
        [DataMember]
        public string ContoAnalitico { get; set; }

        /// <summary>
        /// Gets or sets the centro di costo.
        /// </summary>
        [DataMember]
        public string CentroDiCosto { get; set; }

        /// <summary>
        /// Gets or sets the sottocentro.
        /// </summary>
        [DataMember]
        public string Sottocentro { get; set; }

        /// <summary>
        /// Gets or sets the linea business.
        /// </summary>
        [DataMember]
        public string LineaBusiness { get; set; }

        /// <summary>
        /// Gets or sets the linea prodotto.
        /// </summary>
        [DataMember]
        public string LineaProdotto { get; set; }
    }

    /// <summary>
    /// The info analitica com integrazione source.
    /// </summary>
    [DataContract(Name = "InfoAnaliticaCOMIntegrazioneSource", Namespace = "http://www.pellarex.it/entity")]
    public class InfoAnaliticaCOMIntegrazioneSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfoAnaliticaCOMIntegrazioneSource"/> class.
        /// </summary>
        /// <param name="causaleAnalitica">
        /// The causale analitica.
        /// </param>
        /// <param name="contoAnalitico">
        /// The conto analitico.
        /// </param>
        /// <param name="commessa">
        /// The commessa.
        /// </param>
        /// <param name="sottocommessa">
        /// The sottocommessa.
        /// </param>
        /// <param name="lineaBusiness">
        /// The linea business.
        /// </param>
        /// <param name="lineaProdotto">
        /// The linea prodotto.
        /// </param>
        public InfoAnaliticaCOMIntegrazioneSource(string causaleAnalitica, string contoAnalitico, string commessa, string sottocommessa, string lineaBusiness, string lineaProdotto)
        {
            // This overload leaves TipoMovimento at the enum's default value. A caller that needs
            // a specific movement type must use the seven-argument constructor or set the property
            // afterwards.
            this.CausaleAnalitica = causaleAnalitica;
            this.ContoAnalitico = contoAnalitico;
            // Commessa and Sottocommessa sit where the cost-centre class has CentroDiCosto and
            // Sottocentro. The other four fields match it name for name, so the two serialized
            // shapes stay parallel.
            this.Commessa = commessa;
            this.Sottocommessa = sottocommessa;
            this.LineaBusiness = lineaBusiness;
            this.LineaProdotto = lineaProdotto;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoAnaliticaCOMIntegrazioneSource"/> class.
        /// </summary>
        /// <param name="causaleAnalitica">
        /// The causale analitica.
        /// </param>
        /// <param name="contoAnalitico">
        /// The conto analitico.
        /// </param>
        /// <param name="commessa">
        /// The commessa.
        /// </param>
        /// <param name="sottocommessa">
        /// The sottocommessa.
        /// </param>
        /// <param name="lineaBusiness">
        /// The linea business.
        /// </param>
        /// <param name="lineaProdotto">
        /// The linea prodotto.
        /// </param>
        /// <param name="tipoMovimento">
        /// The tipo movimento.
        /// </param>
        public InfoAnaliticaCOMIntegrazioneSource(string causaleAnalitica, string contoAnalitico, string commessa, string sottocommessa, string lineaBusiness, string lineaProdotto, TipoMovimentoAnalitico tipoMovimento)
        {
            // Same assignments as the six-argument overload, plus TipoMovimento. A field added to
            // one constructor has to be added to the other as well.
            this.CausaleAnalitica = causaleAnalitica;
            this.ContoAnalitico = contoAnalitico;
            this.Commessa = commessa;
            this.Sottocommessa = sottocommessa;
            this.LineaBusiness = lineaBusiness;
            this.LineaProdotto = lineaProdotto;
            // Without this line the value would stay at the enum default, the same as with the
            // shorter overload.
            this.TipoMovimento = tipoMovimento;
        }

        /// <summary>
        /// Gets or sets the causale analitica.
        /// </summary>
        [DataMember]
        public string CausaleAnalitica { get; set; }

        /// <summary>
        /// Gets or sets the conto analitico.
        /// </summary>
        [DataMember]
        public string ContoAnalitico { get; set; }

        /// <summary>
        /// Gets or sets the commessa.
        /// </summary>
        [DataMember]
        public string Commessa { get; set; }

        /// <summary>
        /// Gets or sets the sottocommessa.
        /// </summary>
        [DataMember]
        public string Sottocommessa { get; set; }

        /// <summary>
        /// Gets or sets the linea business.
        /// </summary>
        [DataMember]
        public string LineaBusiness { get; set; }

        /// <summary>
        /// Gets or sets the linea prodotto.
        /// </summary>
        [DataMember]
        public string LineaProdotto { get; set; }

        /// <summary>
        /// Gets or sets TipoMovimento.
        /// </summary>
        [DataMember]
        public TipoMovimentoAnalitico TipoMovimento { get; set; }
    }
}
