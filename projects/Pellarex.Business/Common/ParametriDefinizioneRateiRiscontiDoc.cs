/*
 * Builds or completes a single RigaDefinizioneRateiRisconti from the defaults of one document row,
 * which are held in ParametriRigaDocumentoDefault. CompletaDati copies the day count and
 * description from a PianoDeiConti and recomputes DataFine. CalcolaDefinizioneRateoRisconto
 * derives a new row from those same defaults, so calling CompletaDati first makes the row use the
 * plan's day count. Both methods require ParametriRigaDocumentoDefault to be non-null.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common

{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDefinizioneRateiRiscontiDoc : GenericParamEntity
    {
        [DataMember(Name = "PDRRDoc01")]
        public ParametriDefinizioneRateiRiscontiRigaDoc ParametriRigaDocumentoDefault { get; set; }

        [DataMember(Name = "PDRRDoc02")]
        public RigaDefinizioneRateiRisconti RigaDefinizioneRateoRisconto { get; set; }

        [DataMember(Name = "PDRRDoc03")]
        public Boolean GeneraRiga { get; set; }


        #region Metodi

        /// <summary>
        /// The range is recomputed from DataCompetenza and NrGiorniRateiRisconti, ignoring the
        /// stored DataInizio and DataFine. For example, 10 days from competence day D gives D to D
        /// + 9. IdRigaContabile is left at its default.
        /// </summary>
        public RigaDefinizioneRateiRisconti CalcolaDefinizioneRateoRisconto()
        {
            return new RigaDefinizioneRateiRisconti
            {
                NrGiorniCompetenza = ParametriRigaDocumentoDefault.NrGiorniRateiRisconti
                ,
                DataInizio = ParametriRigaDocumentoDefault.DataCompetenza
                ,
                DataFine = ParametriRigaDocumentoDefault.DataCompetenza.AddDays
                        (ParametriRigaDocumentoDefault.NrGiorniRateiRisconti - 1)
                ,
                ImportoVB = ParametriRigaDocumentoDefault.ImportoVB
                ,
                CodContoContropartita = ParametriRigaDocumentoDefault.CodContoContropartita
                ,
                DescrizioneContropartita = ParametriRigaDocumentoDefault.DescrizioneContropartita
                ,
                NumeroRiga = ParametriRigaDocumentoDefault.NumeroRigaDoc
            };

        }

        /// <summary>
        /// pianoDeiConti must not be null. The existing row, if there is one, only gets its
        /// description updated; its days and dates stay unchanged.
        /// </summary>
        public void CompletaDati(PianoDeiConti pianoDeiConti)
        {
            if (RigaDefinizioneRateoRisconto != null)
            {
                RigaDefinizioneRateoRisconto.DescrizioneContropartita = pianoDeiConti.Descrizione;
            }

            ParametriRigaDocumentoDefault.NrGiorniRateiRisconti = pianoDeiConti.NumeroGiorniRateiRisconti;

            // Zero is handled separately so that DataFine stays on DataCompetenza, instead of
            // falling one day earlier as AddDays(0 - 1) would give.
            if (pianoDeiConti.NumeroGiorniRateiRisconti != 0)
            {
                ParametriRigaDocumentoDefault.DataFine = ParametriRigaDocumentoDefault.DataCompetenza.AddDays(pianoDeiConti.NumeroGiorniRateiRisconti - 1);
            }
            else
            {
                ParametriRigaDocumentoDefault.DataFine = ParametriRigaDocumentoDefault.DataCompetenza;
            }

            ParametriRigaDocumentoDefault.DescrizioneContropartita = pianoDeiConti.Descrizione;
        }
        #endregion
    }

    /// <summary>
    /// Carries both DataInizio and DataFine. In this file only CompletaDati writes DataFine, and
    /// DataInizio is neither read nor written.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDefinizioneRateiRiscontiRigaDoc : GenericParamEntity
    {
        [DataMember(Name = "PDRRDocRDO1")]
        public Int16 NrGiorniRateiRisconti { get; set; }

        [DataMember(Name = "PDRRDocRDO2")]
        public DateTime DataInizio { get; set; }

        [DataMember(Name = "PDRRDocRDO3")]
        public DateTime DataFine { get; set; }

        [DataMember(Name = "PDRRDocRDO4")]
        public String DescrizioneContropartita { get; set; }

        [DataMember(Name = "PDRRDocRDO5")]
        public String CodContoContropartita { get; set; }

        [DataMember(Name = "PDRRDocRDO6")]
        public Decimal ImportoVB { get; set; }

        [DataMember(Name = "PDRRDocRDO7")]
        public Int32 NumeroRigaDoc { get; set; }

        [DataMember(Name = "PDRRDocRDO8")]
        public DateTime DataCompetenza { get; set; }

    }
}
