/*
 * Collects the inputs for generating an order as plain auto-properties on a GenericParamEntity.
 * These include the source document and row ids, the product with its revision, configuration and
 * base quantity, several dates, commessa codes and two lists of detail rows. Unlike the
 * DataContract classes beside it, it has no serialization attributes and no logic, so nothing here
 * validates or links the values.
 */
using System;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    public class GeneraOrdineProduzioneParamEntity : GenericParamEntity
    {
        public GeneraOrdineProduzioneParamEntity() { }
        public TipoFamigliaDocumento TipoFamigliaDocumento
        {
            get;
            set;
        }
        public TipologiaDocumento TipoDocumento
        {
            get;
            set;
        }
        public DateTime DataRegistrazione
        {
            get;
            set;
        }
        /// <summary>
        /// DataDocuemnto is stored separately from DataRegistrazione; neither is derived from the
        /// other here, and both start at DateTime.MinValue.
        /// </summary>
        public DateTime DataDocuemnto
        {
            get;
            set;
        }
        public Int32 IdDocumento
        {
            get;
            set;
        }
        public Int32 IdRiga
        {
            get;
            set;
        }
        public TipoDistintaBase TipoDistintaBase
        {
            get;
            set;
        }
        public String ProdottoFinito
        {
            get; 
            set;
        }
        public Int32 IdRevisione
        {
            get;
            set;
        }
        public Int32 IdConfigurazione
        {
            get;
            set;
        }
        public String UnitaMisuraBase
        {
            get;
            set;
        }
        public Decimal QuantitaBase
        {
            get;
            set;
        }
        public DateTime DataPresuntaConsegna
        {
            get;
            set;
        }
        public String Commessa
        {
            get;
            set;
        }
        public String SottoCommessa
        {
            get;
            set;
        }

        /// <summary>
        /// Both lists start null because the constructor does not create them, so a caller must
        /// assign them before anything iterates them.
        /// </summary>
        public List<Common.RigaDettaglioMovimentazioneBase> RigheDettaglioMovimentazione
        {
            get;
            set;
        }

        public List<Common.RigaDettaglioEvasioneCommon> RigheDettaglioEvasione
        {
            get;
            set;
        }

    }
}
