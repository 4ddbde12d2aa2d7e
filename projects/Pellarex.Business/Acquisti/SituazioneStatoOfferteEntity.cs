/*
 * Points the offer-status entity at the PASDoc tables and a supplier registry table by assigning
 * the table names in its constructor.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneStatoOfferteEntity : SituazioneStatoOfferteOperativiEntity
    {
        #region Costruttore

        /// <summary>
        /// Unlike entities that override read-only table-name properties, this one sets the
        /// inherited properties, so callers can change them later.
        /// </summary>
        public SituazioneStatoOfferteEntity()
        {
            TabellaTeste = "PASDocTeste";
            TabellaRighe = "PASDocRighe";
            TabellaCoda = "PASDocCoda";
            TabellaAnagrafiche = "STDAnagraficheFornitori";
        }

        #endregion

    }
}
