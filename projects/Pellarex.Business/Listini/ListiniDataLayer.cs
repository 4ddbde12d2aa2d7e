using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    /// <summary>
    /// Enumerazione per le stored procedure del layer ListiniDAO 
    /// </summary>
    public enum SqlCommand
    {
        /// <summary>
        /// Stored procedure dello Statement di lettura degli articoli
        /// </summary>
        ReadArticoli = 1,
        /// <summary>
        /// Stored procedure dello Statement di aggiornamento del listino
        /// </summary>
        AlterArticoli,
        /// <summary>
        /// Stored procedure di preselect della tabella degli articoli
        /// </summary>
        SelectForUpdateArticoli,
        /// <summary>
        /// Stored procedure di cancellazione delle righe del listino
        /// </summary>
        DeleteSlave,
        /// <summary>
        /// Stored procedure di inserimento del listino
        /// </summary>
        InsertArticoli,
        /// <summary>
        /// Stored procedure di controllo esistenza articoli 1
        /// </summary>
        CheckArticoli,
        /// <summary>
        /// Stored procedure di preselect dell'unita di misura
        /// </summary>
        SelectForUpdateCodUnMis,
        /// <summary>
        /// Stored procedure dello Statement di lettura di tutte le promozioni
        /// </summary>
        ReadPromozioni,
        /// <summary>
        /// Stored procedure dello Statement di aggiornamento del listino
        /// </summary>
        AlterPromozioni,
        /// <summary>
        /// Stored procedure dello Statement di cancellazione di una promozione
        /// </summary>
        DeletePromozioni,
        /// <summary>
        /// Stored procedure per verificare la presenza di una promozione salvata
        /// </summary>
        CheckPromozioni,
        /// <summary>
        /// Stored procedure per l'inserimento di una nuova promozione
        /// </summary>
        InsertPromozioni,
        /// <summary>
        /// Stored procedure di preselect della tabella delle promozioni
        /// </summary>
        SelectForUpdatePromozioni,
        /// <summary>
        /// Stored procedure di cancellazione scala sconti.
        /// </summary>
        DeleteScalaSconti,
        /// <summary>
        /// Stored procedure di update listini
        /// </summary>
        UpdateListino,
        /// <summary>
        /// Stored procedure per la lettura delle quantità
        /// </summary>
        ReadQuantita,
        /// <summary>
        /// Stored procedure di alter di un elenco di righe quantità
        /// </summary>
        AlterQuantita,
        /// <summary>
        /// Stored procedure per la cancellazione delle righe quantita
        /// </summary>
        DeleteQuantita,
        /// <summary>
        /// Stored procedure per l'inserimento delle righe quantita
        /// </summary>
        InsertQuantita,
        /// <summary>
        /// Stored procedure di controllo da effettuare per le quantita
        /// </summary>
        CheckQuantita1,
        /// <summary>
        /// CheckQuantita2 and CheckQuantita3 take 21 and 22, following CheckQuantita1 at 20.
        /// Inserting any member above them shifts these and every later implicit value.
        /// </summary>
        CheckQuantita2,
        CheckQuantita3,
        /// <summary>
        /// Stored procedure di aggiornamento delle righe del bundle quantita
        /// </summary>
        UpdateQuantita,
        /// <summary>
        /// Stored procedure di aggiornamento delle righe del bundle delle promozioni
        /// </summary>
        UpdatePromozioni,
        /// <summary>
        /// Update dell'id riga quantità
        /// </summary>
        UpdateIdRigaQtaModale,
        /// <summary>
        /// Check se esiste già un listino sostituto con la stessa tipologia e stessa data inzio validità
        /// </summary>
        CheckListinoDuplicato,
        /// <summary>
        /// Check se esistono righe di validità listino senza data fine validità
        /// </summary>
        CheckDataValiditaListino,
        /// <summary>
        /// Check se esistono listini anagrafici
        /// </summary>
        CheckEsistenzaListinoAnagrafico,
        /// <summary>
        /// Check se esistono listini aziendali
        /// </summary>
        CheckEsistenzaListinoAziendale,
        /// <summary>
        /// lettura delle righe di validità listino
        /// </summary>
        ReadValidita,
        /// <summary>
        /// Update delle righe di validità listino
        /// </summary>
        UpdateValidita,
        /// <summary>
        /// Update dell'id riga del listino
        /// </summary>
        UpdateIdRigaArticolo,
        /// <summary>
        /// ottiene il max di IDVALIDITA dalla tabella STDListinoTipologiaValidita
        /// </summary>
        ReadMaxIdValidita,
        /// <summary>
        /// ottiene il max di NRRIGA dalla tabella STDListinoTipologiaValidita
        /// </summary>
        ReadMaxNrRigaValidita,
        /// <summary>
        /// ottiene il min di IDVALIDITA dalla tabella STDListinoTipologiaValidita
        /// </summary>
        ReadFirstIdValidita = 43,
        /// <summary>
        /// legge le righe da visualizzare in Zoommer Listini
        /// </summary>
        ReadListiniAnagrafica,
        /// <summary>
        /// legge le righe di STDListinoRighe
        /// </summary>
        ReadArticoliListini,
        /// <summary>
        /// ottiene il massimo valore della colonna IdRiga
        /// </summary>
        MaxIdRigaSTDListinoRighe,
        /// <summary>
        /// percorso per quando nella tabella temporanea ci sono righe e non ho cancellato nulla
        /// </summary>
        RigheAggiunteArticoliListini = 48,
        /// <summary>
        /// percorso per quando nella tabella temporanea ci sono righe e non ho cancellato nulla
        /// </summary>
        RigheModificateArticoliListini,
        /// <summary>
        ///  percorso per quando nella tabella temporanea ci sono righe e non ho cancellato nulla
        /// </summary>
        RigheModificateArticoliQuantita,
        /// <summary>
        /// Values are implicit from ReadArticoli = 1, so DeleteRigheCancellateListino is 51,
        /// counting on from the explicit 48. The explicit 43 and 48 above leave 35 to 42 and 47
        /// unused. C# accepts duplicate values without error, so more than eight members inserted
        /// before ReadFirstIdValidita would give two names the value 43. Likewise, more than one
        /// inserted between 43 and 48 would repeat 48.
        /// </summary>
        DeleteRigheCancellateListino,
        /// <summary>
        /// UpdateIdRigaQuantita is 52 and InsertValidita 53. No member has 0, so a default
        /// SqlCommand has no name.
        /// </summary>
        UpdateIdRigaQuantita,
        InsertValidita,
        /// <summary>
        /// Stored procedure di preselect della tabella degli articoli
        /// </summary>
        CheckArticoli2,
        /// <summary>
        /// CheckUnitaMisura is 55, right after CheckArticoli2 at 54.
        /// </summary>
        CheckUnitaMisura,
        /// <summary>
        /// DeleteArticoli is 56. ReadPromozioni is 8 in this enum but 1 in SqlCommandPromozioni, so
        /// the two enums can't be converted into each other by number.
        /// </summary>
        DeleteArticoli,
        ReadArticoliImportazione,
        UpdateListinoImportazione,
        CheckArticoliImportazione,
        CheckArticoli2Importazione,
        SelectForUpdateCodUnMisImportazione,
        CheckPresenzaDataListino,
        CheckPresenzaRigheProdottiDataListino,
        InsertListinoInAnagrafica,
        GetMaxIdsAnagrafiche,
        CheckPresenzaProdotti,
        ReadListinoRiga,
        ReadListinoRigaDettaglioMaster,
        ReadListinoRigaDettaglioSlave,
        /// <summary>
        /// CheckArticoli3 is 70.
        /// </summary>
        CheckArticoli3,
        CheckDataFineValiditaListino,
        CheckListinoRighe,
        ReadListinoRigaDettaglioSelezioneMaster,
        ReadListinoRigaDettaglioSelezioneLeadsMaster,
        UpdateRigheProdotti,
        InsertRigheProdotti,
        DeleteRigheValidita,
        UpdateRigheValidita,
        InsertRigheValidita,
        InsertRigheQuantita,
        DeleteRigheQuantita,
        UpdateRigheQuantita,
        UpdateUltimaModifica,
        /// <summary>
        /// UpdateColumnStateImportAdded and UpdateColumnStateImportModified are 84 and 85, the
        /// highest values. Members appended after them leave every existing value unchanged.
        /// </summary>
        UpdateColumnStateImportAdded,
        UpdateColumnStateImportModified,
        /// <summary>
        /// Statement della scheda listini dell'articolo (ArticoloListiniEngine), che ne compone
        /// il testo SQL.
        /// </summary>
        GET_RIGHE_LISTINO,
        GET_RIGHE_QUANTITA_LISTINO,
        GET_LISTINI_DUPLICATI,
        CHECK_LISTINI_SENZA_VALIDITA,
        SET_MAX_ID_RIGA,
        GET_RIGHE_LISTINO_AGGIUNTE,
        GET_RIGHE_QUANTITA_LISTINO_CANCELLATE,
        INSERT_RIGHE_LISTINO,
        DELETE_RIGHE_LISTINO,
        DELETE_RIGHE_QUANTITA_LISTINO,
        IMPOSTA_STATO_IN_AGGIUNTA_MODIFICATE,
        IMPOSTA_IDLISTINO_IDVALIDITA_QUANTITA,
        GET_GRIGLIE_CON_LISTINO,
        UPDATE_RIGHE_QUANTITA_LISTINO,
        CHECK_VALORI_QUANTITA,
        CHECK_QUANTITA_INIZIALE_MAGGIORE_QUANTITA_FINALE,
        CHECK_QUANTITA_FINALE_MAGGIORE_QUANTITA_INIZIALE_PROSSIMA,
        GET_GRIGLIE_CON_LISTINO_DELETED,
        DominioListini_UpdateCodUnMis = 104,
        ListinoPermanenteGestioneCliente = 105,
        ListinoPermanenteGestioneFornitore = 106,
        AGGIORNAMENTO_DESCRIZIONE_ARTICOLO_SIMULAZIONE_IMPORTAZIONE_LISTINI = 107,
        AGGIORNA_FLAG_PRODOTTO_MODIFICATO_SIMULAZIONE_IMPORZAZIONE_LISTINI = 108,
    }
    /// <summary>
    /// Enumerazione per le stored procedure del layer PromozioneDataLayer 
    /// </summary>
    public enum SqlCommandPromozioni
    {
        /// <summary>
        /// Stored procedure dello Statement di lettura di tutte le promozioni
        /// </summary>
        ReadPromozioni = 1,
        /// <summary>
        /// Stored procedure di controllo da effettuare sulle righe presenti
        /// </summary>
        CheckRighePromozioni,
        /// <summary>
        /// Stored procedure di cancellazione delle righe promozione
        /// </summary>
        DeleteRighePromozioni,
        /// <summary>
        /// Stored procedure di inserimento righe promozioni
        /// </summary>
        InsertRighePromozioni,
        /// <summary>
        /// Stored procedure di update righe promozione
        /// </summary>
        UpdateRighePromozioni,
        /// <summary>
        /// Stored procedure di update id riga promozione
        /// </summary>
        UpdateIdRigaPromozione,
        /// <summary>
        /// Stored procedure per la verifica dei controlli per la promozione 3x2
        /// </summary>
        CheckRighePromozioni3x2,
        /// <summary>
        /// Stored procedure per controllare che non ci siano altre promozioni
        /// (anche se diverse le righe, ma con stessi prodotti ecc..
        /// </summary>
        CheckDateValiditaAltrePromozioni,
        /// <summary>
        /// Update dell'id listino a seconda della tipologia listino
        /// </summary>
        UpdateIdListinoRighePromozioni,
        /// <summary>
        /// Lettura della tabella delle promozioni
        /// </summary>
        ReadPromozioniRiga,
        /// <summary>
        /// Lettura della tabella delle promozioni
        /// </summary>
        ReadPromozioniRigaDettaglio,
    }
}
