/*
 * Fills five temporary tables for generating Enasarco contribution lists by running the stored
 * procedure ATTCalcolaContributiEnasarco with caller-supplied parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class DistinteEnasarcoDataLayer : DataLayerBase
    {
        protected DistinteEnasarcoDataLayer(string itemName) : base(itemName)
        {
        }

        public TempTable[] GetDistinteDaGenerare(DataParameters param)
        {
            // The names are paired by position with the five generic row types of
            // CreateTempTableSP, so the two lists must keep the same order and count.
            string[] tempTableName = new string[] { "SelezioneDistinteEnasarcoDocumenti", "SelezioneDistinteEnasarcoMaster", "SelezioneDistinteEnasarcoSlave",
                                                    "TempEnasarco", "TempEnasarcoQuote" };

            return CreateTempTableSP<RigaSelezioneDistintaEnasarco, RigaSelezioneDistintaEnasarcoRighe, RigaSelezioneDistintaEnasarcoRigheQuote,
                                        RigaTempEnasarco, RigaTempEnasarcoQuote>(
                                        tempTableName, "ATTCalcolaContributiEnasarco", param, (string[])null);
        }
    }
}
