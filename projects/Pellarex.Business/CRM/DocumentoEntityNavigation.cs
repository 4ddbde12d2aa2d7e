/*
 * Two navigation entities, one for opportunities and one for contracts, give
 * DocumentoCommonNavigazioneDocEntity its table names and document type through overrides. Both
 * return the same three tables, ATTDocTeste, ATTDocRighe and ATTDocDettaglioEvasione. They differ
 * only in TipoDocumento: genericaOpportunita for one, Contratto for the other.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity per navigazione documenti di opportunità e contratti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OpportunitaNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "ATTDocTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "ATTDocRighe";
            }
        }

        public override string TabellaDettaglioEvasione
        {
            get
            {
                return "ATTDocDettaglioEvasione";
            }
        }

        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                // This is the only value that separates this entity from
                // ContrattiNavigazioneDocEntity; changing it moves opportunity navigation to
                // another document type while the table names stay shared.
                return TipologiaDocumento.genericaOpportunita;
            }
        }
    }

    /// <summary>
    /// Uses the same table names as OpportunitaNavigazioneDocEntity, but each class holds its own
    /// literals, so editing the names in one class leaves the other unchanged.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContrattiNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "ATTDocTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "ATTDocRighe";
            }
        }

        public override string TabellaDettaglioEvasione
        {
            get
            {
                return "ATTDocDettaglioEvasione";
            }
        }

        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.Contratto;
            }
        }
    }        
}
