/*
 * Holds the data for a production order, built on a common document entity and serialized as a
 * data contract under a shared namespace. The KnownType attributes let the serializer accept
 * ImpostazioniProduzione and RigaFaseDistintaBaseResult objects where a more general type is
 * declared. This part keeps backing fields for header dates, quantities, warehouse causes and
 * depots, cost and time totals, lot and serial-number flags and job references. Its constructor
 * gives the inherited settings, options and link collections fresh objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
    [KnownType(typeof(ImpostazioniProduzione))]
    [KnownType(typeof(RigaFaseDistintaBaseResult))]
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {

        #region Variabili membro

        /// <summary>
        /// Protected, so derived classes can reach it directly; the constructor does not set it, so
        /// it stays null until something assigns it.
        /// </summary>
        protected List<RigaDocumentoDettagliata> righeDettagliateTesta;

        /// <summary>
        /// None of these fields carries DataMember, so the data contract serializer does not write
        /// them by themselves; only members marked with DataMember are serialized.
        /// </summary>
        int mIdDocumento;
        /// <summary>
        /// Unassigned DateTime fields hold DateTime.MinValue, and numeric fields hold zero, until a
        /// value is set.
        /// </summary>
        DateTime mDataRegistrazione;
        string mNumeroDocumento;
        DateTime mDataDocumento;
        string mCausaleMagazzino;
        string mDeposito;
        string mCausale2;
        string mDeposito2;
        string mProdottoFinito;
        string mProdottoFinitoNeutra;
        decimal mQuantitaDaProdurre;
        decimal mQuantitaProdotta;
        string mCausaleCaricoMPWIP;
        string mDepositoWIP;
        string mCausaleScaricoVersamento;
        string mCausaleScaricoPrelievoWIP;
        string mCausaleCaricoSfrido;
        string mDepositoCaricoSfrido;
        DateTime mDataPresuntaConsegna;
        DateTime mDataInizioProduzione;
        DateTime mDataFineProduzione;
        DateTime mDataPresuntoInizioProduzione;
        /// <summary>
        /// Like the other enum fields, it starts at the enum value whose underlying number is zero.
        /// </summary>
        StatoChiusuraDocumento mStatoOrdine;
        bool mEmesso;
        bool mRegistrato;
        bool mPrelievoWIP;
        bool mForzaChiusura;
        bool mForzaInCorso;
        string mClasseOrdine;
        bool mValorizzaConsuntivoMP;
        bool mValorizzaConsuntivoFasi;
        TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        decimal mTotaleCostiPreventivo;
        int mTotaleTempoPreventivo;
        decimal mTotaleCostiConsuntivo;
        int mTotaleTempoConsuntivo;
        decimal mTotaleCostoMateriali;
        decimal mTotaleCostoMateriePrime;
        decimal mTotaleCostoSemiLavorati;
        decimal mTotaleCostoGenerici;
        decimal mTotaleCostoProduzione;
        decimal mTotaleCostoOrdine;
        string mCommessa;
        string mSottoCommessa;
        string mCausaleAnaliticaCommessa;

        int mIdRevisioneProdottoFinito;
        TipoArticoloProduzione mTipoArticoloProduzione;

        //Movimento causale di magazzino.
        bool mCausaleMagazzino_MovimentoDaDepositoADeposito;
        Segno mCausaleMagazzino_FlagQtaDisponibile;

        //Movimento deposito di magazzino.
        bool mDeposito_GestisceUbicazioni;
        short mDeposito_NumeroCoordinate;
        bool mDeposito_UbicazioniFacoltative;
        bool mGestitoLotti;
        bool mLottiAutomatici;
        bool mLottiCaricoAutomatico;
        bool mLottiScaricoAutomatico;
        bool mGeneraCodiceLottoPreSalvataggio;
        string mClasseNumerazioneLotti;
        bool mGestitoMatricole;
        bool mMatricoleAutomatiche;
        bool mMatricoleCaricoAutomatico;
        bool mMatricoleScaricoAutomatico;
        bool mGeneraCodiceMatricolaPreSalvataggio;
        string mClasseNumerazioneMatricole;
        bool mGestitoVarianti;
        short mNumeroVarianti;

        //imposatzioni causale analitica commessa - solo se si valorizza analitica per commessa.
        bool mGeneraAnaliticaComPrelVers;

        //DocumentiLink
        TipologiaDocumento mTipoDocumentoCollegato;
        TipoValorizzazioneAnalitica mTipoValorizzazioneAnalitica;
        private bool mMovimentoAnaliticoDettagliato;

        bool mBloccataDaChiusuraProduzioneOrigine;

        //lotti galvanica per l'utilizzo dello stesso numero lotto su piu ordini di produzione.
        bool mRigaImportata;
        string mUnitaMisuraBase;

        private string mDepositoDefault;

        //Appoggio
        bool mOldBloccataDaChiusuraProduzioneOrigine;
        /// <summary>
        /// Starts at zero, like mQuantitaDaProdurre, until a value is stored.
        /// </summary>
        decimal mOldQuantitaDaProdurre;

        #endregion
        #region Proprietà


        #endregion
        #region Costruttori

        /// <summary>
        /// The base constructor runs first, so the assignments below replace any values it gave
        /// these members.
        /// </summary>
        public OrdineProduzioneEntity()
            : base()
        {
            Impostazioni = new ImpostazioniProduzione();
            OpzioniDocumento = new OpzioniOrdineProduzione();
            // The detail lists start empty rather than null, so callers can add rows or iterate
            // without a null check.
            this.DettagliMovimentazioneTesta = new List<RigaDettaglioMovimentazioneBase>();
            this.DettaglioEvasioneTesta = new List<RigaDettaglioEvasioneCommon>();
            // Each new order gets its own list, so adding links to one order never touches
            // another.
            DocumentiLink = new List<OrdineProduzioneDocumentiLink>();
        }

        #endregion
    }
}
