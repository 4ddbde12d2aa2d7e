/*
 * Carries an article's lot and serial-number settings as a serializable result. Each property is a
 * data member, and all but one are tied by a Column attribute to a source column whose name can
 * differ from the property's, as Articolo does from CodArt.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	[EDICachable(CardItemNames=new string[]{"AnagraficaArticoli"})]
	public class BarCodeArticoloResult : EntityDataInfoBase
	{
        #region Costruttori
        public BarCodeArticoloResult()
        {
        }
        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name="GestitoLotti")]
        public bool GestitoLotti { get; set; }

        [DataMember]
        [Column(Name="GestitoMatricole")]
        public bool GestitoMatricole { get; set; }

        [DataMember]
        [Column(Name="CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti { get; set; }

		[DataMember]
        [Column(Name="CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole { get; set; }

        // This is the only member without a Column attribute, so it is not bound to a named column
        // the way the others are.
        [DataMember]
        public bool NumerazionePerAnno { get; set; }

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico { get; set; }

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico { get; set; }

        #endregion

    }
}
