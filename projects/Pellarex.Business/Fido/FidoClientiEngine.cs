/*
 * Loads the card holding a customer's credit limit and fills it with company-level credit
 * settings. A new card takes every default from the company parameters. An existing card keeps its
 * stored values and refreshes only the two presumed-delivery settings. Both paths apply the
 * settings only when the company parameters are valid.
 */
#region Usings

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using Pellarex.Magazzino;
using System;

#endregion

namespace Pellarex.Fido
{
    public class FidoClientiEngine : CardEngineBase
    {
        #region Constructors

        protected FidoClientiEngine(String item) : base(item) { }

        #endregion

        #region Public Properties

        protected FidoClientiEntity Entity
        {
            get
            {
                // This is a direct cast, so it throws if the business entity is of another type
                // instead of returning null.
                return (FidoClientiEntity)mBusinessEntity;
            }
        }
        /// <summary>
        /// The parameterless read is the new-card path, running after the base read has built the
        /// entity.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaNuovoFido();//Carico i parametri di default solo su Inserimento

            return Entity;
        }


        /// <summary>
        /// Reads an existing card by key, including browse-only mode; its stored limits are left
        /// untouched.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            ImpostaFidoModifica();

            return Entity;
        }


        #endregion

        #region Private Methods



        private void ImpostaNuovoFido()
        {
            ParametriAziendaFido paramAzfido = AlbeTorCommon.GetParametriAziendaFido(AlbeTor);

            // With invalid company parameters the new card keeps whatever values the base read
            // set.
            if (paramAzfido.IsValid)
            {
                Entity.FidoMassimo = paramAzfido.ImportoMassimoFido;
                Entity.ImportoOrdineMassimo = paramAzfido.ImportoMassimoOrdini;
                Entity.ImportoFatturaMassimo = paramAzfido.ImportoMassimoFatture;
                Entity.FidoBloccante = paramAzfido.Bloccante;

                Entity.IncludiScopertoRate = paramAzfido.IncludiScopertoRate;
                Entity.IncludiEffettiScaduti = paramAzfido.IncludiEffettiScaduti;
                Entity.IncludiEffettiEmessi = paramAzfido.IncludiEffettiEmessi;
                Entity.IncludiEffettiDaEmettere = paramAzfido.IncludiEffettiDaEmettere;
                Entity.IncludiFattureDaRegistrare = paramAzfido.IncludiFattureDaRegistrare;

                Entity.IncludiDdtDaFatturare = paramAzfido.IncludiDDTDaFatturare;
                Entity.IncludiDTTSoloSegueFattura = paramAzfido.IncludiDDTSoloSegueFattura;
                Entity.IncludiOrdiniDaEvadere = paramAzfido.IncludiOrdiniDaEvadere;
                Entity.IncludiOrdiniSoloSegueFattura = paramAzfido.IncludiOrdiniSoloSegueFattura;
                Entity.IncludiEffettiIncassatiARischio = paramAzfido.IncludiEffettiIncassatiARischio;
                Entity.GiorniDataPresuntaConsegnaFido = paramAzfido.GiorniDataPresuntaConsegnaFido;
                Entity.ConsideraDataPresuntaConsegnaFido = paramAzfido.ConsideraDataPresuntaConsegnaFido;
            }
        }

        private void ImpostaFidoModifica()
        {

            //se valorizzata carico sempre i parametri del fido
            ParametriAziendaFido paramAzfido = AlbeTorCommon.GetParametriAziendaFido(AlbeTor);

            if (paramAzfido.IsValid)
            {

                // These two fields are overwritten on every read of an existing card, so a change
                // to the company setting reaches all stored cards.
                Entity.GiorniDataPresuntaConsegnaFido = paramAzfido.GiorniDataPresuntaConsegnaFido;
                Entity.ConsideraDataPresuntaConsegnaFido = paramAzfido.ConsideraDataPresuntaConsegnaFido;
            }
        }


        #endregion

    }
}
