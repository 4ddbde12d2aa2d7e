/*
 * Turns the ParametriDefinizioneRateiRiscontiDettagli entries in ParametriRigheContabiliDefault
 * into RigaDefinizioneRateiRisconti rows, one row per entry. When the day count is positive, each
 * row covers an inclusive day range that starts at the shared DataCompetenza. KnownType registers
 * the detail class with the serializer because the header holds a list of it.
 * CalcolaDefinizioneRateiRisconti only reads this object. It neither fills nor replaces
 * RigheDefinizioneRateiRisconti, so storing the result is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ParametriDefinizioneRateiRiscontiDettagli))]
    public class ParametriDefinizioneRateiRisconti : GenericParamEntity
    {

        #region Proprieta

        /// <summary>
        /// Wire names are the short Name codes, not the property names. Properties can be renamed
        /// without changing the serialized form, but changing a Name breaks payloads already in
        /// that shape.
        /// </summary>
        [DataMember(Name = "PDRRO1")]
        public Int32 IdPrimaNota { get; set; }

        [DataMember(Name = "PDRRO2")]
        public DateTime DataDocumento { get; set; }

        [DataMember(Name = "PDRRO3")]
        public Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember(Name = "PDRRO4")]
        public List<RigaDefinizioneRateiRisconti> RigheDefinizioneRateiRisconti { get; set; }

        [DataMember(Name = "PDRRO5")]
        public List<ParametriDefinizioneRateiRiscontiDettagli> ParametriRigheContabiliDefault { get; set; }

        [DataMember(Name = "PDRRO6")]
        public string NumeroDocumento { get; set; }

        [DataMember(Name = "PDRRO7")]
        public Enum.TipoAnagraficaOperativa TipoCliFor { get; set; }

        [DataMember(Name = "PDRRO8")]
        public Int32 IdAnagrafica { get; set; }

        [DataMember(Name = "PDRRO9")]
        public DateTime DataCompetenza { get; set; }

        #endregion

        #region Metodi

        /// <summary>
        /// Builds a fresh list in the same order as ParametriRigheContabiliDefault, copying amount,
        /// counter-account, day count, line number, id and description; TipoRiga is not copied.
        /// ParametriRigheContabiliDefault must not be null, or the foreach throws. An empty list
        /// yields an empty result.
        /// </summary>
        public List<RigaDefinizioneRateiRisconti> CalcolaDefinizioneRateiRisconti()
        {
            List<RigaDefinizioneRateiRisconti> righeDefinizioneRateoRisconto = new List<RigaDefinizioneRateiRisconti>();

            foreach (ParametriDefinizioneRateiRiscontiDettagli parametriGenerazioneContabilitaRighe in this.ParametriRigheContabiliDefault)
            {
                // Every row starts on DataCompetenza and ends NumeroGiorniRateiRisconti minus one
                // days later, so both ends count. For example, 30 days from day D gives D to D +
                // 29. A count of 0 puts DataFine one day before DataInizio.
                righeDefinizioneRateoRisconto.Add(
                    new RigaDefinizioneRateiRisconti
                    {
                        ImportoVB = parametriGenerazioneContabilitaRighe.ImportoVB
                        ,
                        CodContoContropartita = parametriGenerazioneContabilitaRighe.CodContoContropartita
                        ,
                        NrGiorniCompetenza = parametriGenerazioneContabilitaRighe.NumeroGiorniRateiRisconti
                        ,
                        DataInizio = DataCompetenza
                        ,
                        DataFine = DataCompetenza.AddDays
                                (parametriGenerazioneContabilitaRighe.NumeroGiorniRateiRisconti - 1)
                        ,
                        NumeroRiga = parametriGenerazioneContabilitaRighe.NumeroRigaContabile
                        ,
                        IdRigaContabile = parametriGenerazioneContabilitaRighe.IdRigaContabile
                        ,
                        DescrizioneContropartita = parametriGenerazioneContabilitaRighe.DescrizioneContropartita
                    }
                    );
            }

            return righeDefinizioneRateoRisconto;
        }
        #endregion

    }

    /// <summary>
    /// One line's defaults as read by CalcolaDefinizioneRateiRisconti. NumeroGiorniRateiRisconti
    /// maps to NrGiorniCompetenza and NumeroRigaContabile maps to NumeroRiga.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDefinizioneRateiRiscontiDettagli
    {
        #region Proprieta

        [DataMember(Name = "PDRRDO1")]
        public String DescrizioneContropartita { get; set; }

        [DataMember(Name = "PDRRDO2")]
        public String CodContoContropartita { get; set; }

        [DataMember(Name = "PDRRDO3")]
        public Int16 NumeroGiorniRateiRisconti { get; set; }

        [DataMember(Name = "PDRRDO4")]
        public Decimal ImportoVB { get; set; }

        [DataMember(Name = "PDRRDO5")]
        public Enum.TipoRigaRateoRisconto TipoRiga { get; set; }

        [DataMember(Name = "PDRRDO6")]
        public Int32 NumeroRigaContabile { get; set; }

        [DataMember(Name = "PDRRDO7")]
        public Int32 IdRigaContabile { get; set; }

        #endregion
    }
}
