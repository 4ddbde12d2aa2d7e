using System;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Struttura che disaccoppia la riga del documento da importare dalle informazioni necessarie e correlate per effettuarne la movimentazione
    /// </summary>
    public struct RigaDocumentoImportatore
    {
        /// <summary>
        /// Codice del documento di appartenenza dell'articolo
        /// </summary>
        public int IdDocumento { get; set; }
        /// <summary>
        /// Codice della riga cliente/fornitore sul documento di origine
        /// </summary>
        public int IdRiga { get; set; }

        /// <summary>
        /// Numero progressivo del dettaglio sul documento di origine
        /// </summary>
        public int NrDettaglio { get; set; }

        /// <summary>
        /// Numero progressivo del dettaglio sul documento di movimentazione
        /// </summary>
        public int NrDettaglioMovimentazione { get; set; }

        /// <summary>
        /// Numero progressivo del dettaglio sul documento di evasione
        /// </summary>
        public int NrDettaglioEvasione { get; set; }

        /// <summary>
        /// Tipo della riga enum derivato dal campo Righe_Tipo della Docrig table
        /// </summary>
        public Pellarex.Enum.TipoRigaDocumento TipoRiga { get; set; }

        /// <summary>
        /// Codice del documento cui il documento in esame può essere eventualmente collegato
        /// </summary>
        public int IdDocumentoCollegato { get; set; }
        /// <summary>
        /// Codice della riga cliente/fornitore sul documento di origine
        /// </summary>
        public int IdRigaDocumentoCollegato { get; set; }

        /// <summary>
        /// Tipo del documento cui il documento in esame può essere eventualmente collegato
        /// </summary>
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoCollegato { get; set; }
        /// <summary>
        /// Numero progressivo del dettaglio sul documento di origine cui essa può esser eventualmente associato
        /// </summary>
        public int NrDettaglioDocumentoCollegato { get; set; }

        /// <summary>
        /// Numero progressivo del dettaglio sul documento di movimentazione cui essa può esser eventualmente associato
        /// </summary>
        public int NrDettaglioMovimentazioneDocumentoCollegato { get; set; }

        /// <summary>
        /// Numero progressivo del dettaglio sul documento di evasione cui essa può esser eventualmente associato
        /// </summary>
        public int NrDettaglioEvasioneDocumentoCollegato { get; set; }

        /// <summary>
        /// Quantità movimentata sul dettaglio
        /// </summary>
        public decimal QtaDettaglio { get; set; }

        /// <summary>
        /// Unità di misura movimentata sul dettaglio
        /// </summary>
        public string UnitaMisura { get; set; }

        /// <summary>
        /// Quantità di parziale processata dal processo di evasione
        /// </summary>
        public decimal ValoreEvaso { get; set; }
    }
}
