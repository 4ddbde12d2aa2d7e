using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Cost-centre analytic entry that is not linked to other entries or documents. Its rows come
    /// from an allocation model through GeneraRigheMovimento.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiCentriDiCostoScollegatiEntity : MovimentoAnaliticoCentroDiCostoEntity
    {
        #region Costruttore
        public MovimentiCentriDiCostoScollegatiEntity()
            : base() { }
        #endregion

        #region Public
        /// <summary>
        /// Genera le righe del movimento spalmando l'importo sulle singole righe del modello
        /// </summary>      
        /// <param name="righeModello">Righe del modello</param>
        /// <remarks>
        /// Presuppone che le sono state valorizzate le righe del quantita e la causale documento.
        /// Comportamento diverso rispetto a GeneraRigheMovimento usato in MovimentoAnaliticoCentroDiCostoEntity
        /// perchè viene CAMBIATO il movimento manuale da false a true perchè è uh movimento scollegato non agganciat
        /// ad altri documenti quindi sarà scollegato anche dal CDC di Input
        /// </remarks>
        public void GeneraRigheMovimento(List<RigaModelloDiRiparto> righeModello)
        {
            // A null list throws here. An empty list adds no rows and leaves MovimentoManuale as
            // it was, because the flag is set only inside the loop.
            foreach (RigaModelloDiRiparto rigaModelloDiRiparto in righeModello)
            {                
                // If CreateRow returns a row of another type, the cast yields null and the next
                // assignment throws.
                RigaMovimentoAnaliticoCentroDiCosto riga = (RigheMovimentoAnalitico.CreateRow() as RigaMovimentoAnaliticoCentroDiCosto);               
                riga.CodContoAnalitico = rigaModelloDiRiparto.CodContoAnalitico;
                riga.DescrizioneContoAnalitico = rigaModelloDiRiparto.DescrizioneContoAnalitico;
                riga.CodiceCDC = rigaModelloDiRiparto.CodCDC;
                riga.SottoCDC = rigaModelloDiRiparto.CodSottoCdc;
                riga.Commento = rigaModelloDiRiparto.Annotazioni;
                // Only the model percentage is copied; this method sets no amount on the row.
                riga.Percentuale = rigaModelloDiRiparto.PercRiparto;          
                // Impostato a true perchè è un movimento scollegato
                // da altri movimenti o documenti
                MovimentoManuale = true; 
                riga.DataCompetenza = DataCompetenza;
                // Rows are appended to the ones already present, so calling twice with the same
                // model adds a second set.
                RigheMovimentoAnalitico.Add(riga);
            }
        }
        #endregion
    }
}
