namespace Pellarex.Common
{
  /// <summary>
  /// Every member is const, so the compiler copies each value into every assembly that reads it. A
  /// changed value reaches another assembly only after that assembly is rebuilt; until then it
  /// keeps the old number or text. The struct has no instance state, and members are read as
  /// Costanti.NAME. Several names share a value: LUNGHEZZA_CODICE and LUNGHEZZA_CODICE_PERSONALE
  /// are both 10, and some property codes repeat. A value alone therefore does not tell which
  /// constant produced it.
  /// </summary>
  public struct Costanti
  {
    /// <summary>
    /// Lunghezza di un codice gestionale.
    /// </summary>
    public const int LUNGHEZZA_CODICE = 10;

    /// <summary>
    /// Lunghezza del codice CPA.
    /// </summary>
    public const int LUNGHEZZA_CPA = 6;

#pragma warning disable CS0419 // Riferimento ambiguo in cref
    /// <summary>
    /// Lunghezza del codice CPA.
    /// <see cref="LUNGHEZZA_CPA"/>
    /// </summary>
    public const int LUNGHEZZA_CODICE_ATTIVITA = LUNGHEZZA_CPA;
#pragma warning restore CS0419 // Riferimento ambiguo in cref

    /// <summary>
    /// Lunghezza del codice di erogazione o incasso.
    /// </summary>
    public const int LUNGHEZZA_CODICE_EROGAZIONE_INCASSO = 1;

    /// <summary>
    /// Lunghezza del codice ISO 3166.
    /// </summary>
    public const int LUNGHEZZA_CODICE_ISO = 2;

    /// <summary>
    /// Lunghezza del codice conto completo sia di colonne strutturali sia di colonne aggiuntive.
    /// </summary>
    public const int LUNGHEZZA_CODICE_CONTO = 20;

    /// <summary>
    /// Lunghezza della descrizione di un conto del piano dei conti.
    /// </summary>
    public const int LUNGHEZZA_DESCRIZIONE_CONTO = 80;

    /// <summary>
    /// Lunghezza del codice prodotto.
    /// </summary>
    public const int LUNGHEZZA_CODICE_PRODOTTO = 50;

    /// <summary>
    /// Lunghezza del codice IVA Intracomunitaria.
    /// </summary>
    public const int LUNGHEZZA_CODICE_IVA_INTRA = 16;

    /// <summary>
    /// Lunghezza del codice IVA Intracomunitaria come da Ultimo Tracciato Cosap Intra 1 03/2011.
    /// </summary>
    public const int LUNGHEZZA_CODICE_IVA_INTRA_COS = 12;

    /// <summary>
    /// Lunghezza del codice della nomenclatura combinata.
    /// </summary>
    public const int LUNGHEZZA_CODICE_NOMENCLATURA_INTRA = 8;

    /// <summary>
    /// Lunghezza del codice cespite codice fiscale + NormProgressivo + '00'.
    /// </summary>
    public const int LUNGHEZZA_CODICE_CESPITE = 44;

    /// <summary>
    /// Lunghezza delle descrizioni di uso comune.
    /// </summary>
    public const int LUNGHEZZA_DESCRIZIONE = 50;

    /// <summary>
    /// Lunghezza della descrizione prodotto.
    /// </summary>
    public const int LUNGHEZZA_DESCRIZIONE_PRODOTTO = 1024;

    /// <summary>
    /// Lunghezza codice e descrizione variante.
    /// </summary>
    public const int LUNGHEZZA_DESCRIZIONE_VARIANTE = 40;

    /// <summary>
    /// Lunghezza massima delle descrizioni.
    /// </summary>
    public const int LUNGHEZZA_DESCRIZIONEMAX = int.MaxValue;

    /// <summary>
    /// Lunghezza dei commenti.
    /// </summary>
    public const int LUNGHEZZA_COMMENTO = 50;

    /// <summary>
    /// Lunghezza delle ragioni sociali.
    /// </summary>
    public const int LUNGHEZZA_RAGIONESOCIALE = 80;

    /// <summary>
    /// Lunghezza dei codici della divisa.
    /// </summary>
    public const int LUNGHEZZA_DIVISA = 4;

    /// <summary>
    /// Lunghezza massima del campo partita per prima nota
    /// </summary>
    public const int LUNGHEZZA_PARTITA = 26;

    /// <summary>
    /// Lunghezza della Città o dell'indirizzo.
    /// </summary>
    public const int LUNGHEZZA_CITTA_INDIRIZZO = 60;

    /// <summary>
    /// Lunghezza del Campo CAP
    /// </summary>
    public const int LUNGHEZZA_CAP = 10;

    /// <summary>
    /// Lunghezza del Campo CAP Per Italiani
    /// </summary>
    public const int LUNGHEZZA_CAP_ITALIANI = 5;

    /// <summary>
    /// Lunghezza del campo provincia.
    /// </summary>
    public const int LUNGHEZZA_PROVINCIA = 3;

    /// <summary>
    /// Lunghezza del campo telefono.
    /// </summary>
    public const int LUNGHEZZA_TELEFONO = 15;

    /// <summary>
    /// Lunghezza del percorso file.
    /// </summary>
    public const int LUNGHEZZA_PERCORSO_FILE = 255;

    /// <summary>
    /// Lunghezza del campo aspetto dei beni.
    /// </summary>
    public const int LUNGHEZZA_ASPETTO = 40;

    /// <summary>
    /// Lunghezza dell ora sportello ABI/Cab.
    /// </summary>
    public const int LUNGHEZZA_ORA_ABI_CAB = 5;

    /// <summary>
    /// Lunghezza del Check digit del Codice Paese della Banca.
    /// </summary>
    public const int LUNGHEZZA_CHECK_DIGIT_CODICE_PAESE = 2;

    /// <summary>
    /// Lunghezza del Codice Cin Interbancario.
    /// </summary>
    public const int LUNGHEZZA_CODICE_CIN = 1;

    /// <summary>
    /// Lunghezza del codice SWIFT.
    /// </summary>
    public const int LUNGHEZZA_CODICE_SWIFT = 11;

    /// <summary>
    /// Lunghezza del conto corrente bancario.
    /// </summary>
    public const int LUNGHEZZA_CONTO_CORRENTE = 15;

    /// <summary>
    /// Lunghezza dcampo mail.
    /// </summary>
    public const int LUNGHEZZA_MAIL = 60;

    /// <summary>
    /// Lunghezza del numero documento
    /// </summary>
    public const int LUNGHEZZA_NUMERO_DOCUMENTO = 20;

    /// <summary>
    /// Lunghezza numero di distinta.
    /// </summary>
    public const int LUNGHEZZA_NUMERO_DISTINTA = 15;

    /// <summary>
    /// Lunghezza iscrizione all'albo
    /// </summary>
    public const int LUNGHEZZA_ISCRIZIONE_ALBO = 4;

    /// <summary>
    /// Lunghezza del codice stato estero.
    /// </summary>
    public const int LUNGHEZZA_CODICE_STATO_ESTERO = 3;

    /// <summary>
    /// Lunghezza della Partita IVA
    /// </summary>
    public const short LUNGHEZZA_PARTITAIVA = 11;

    /// <summary>
    /// Lunghezza del Codice Fiscale.
    /// </summary>
    public const short LUNGHEZZA_CODFISC = 16;

    /// <summary>
    /// Lunghezza del Codice Fiscale per Societa e Enti.
    /// </summary>
    public const short LUNGHEZZA_CODFISC_SOCIETA_ENTE = LUNGHEZZA_PARTITAIVA;

    /// <summary>
    /// Lunghezza della Sezione doganale.
    /// </summary>
    public const int LUNGHEZZA_SEZIONE_DOGANALE = 6;

    /// <summary>
    /// Lunghezza del codice tipologia ai fini reddituali
    /// </summary>
    public const int LUNGHEZZA_CODICE_TIPOLOGIA_REDDITUALE = 3;

    /// <summary>
    /// Lunghezza del campo anno, valido per anagrafiche convenzioni Anci e Urega
    /// </summary>
    public const int LUNGHEZZA_ANNO = 4;

    /// <summary>
    /// Lunghezza max prefisso e suffisso.
    /// </summary>
    public const int MAX_LEN_PRE_SUF = 6;

    /// <summary>
    /// Lunghezza max numero protocollo IVA.
    /// </summary>
    public const int MAX_LEN_NR_PROT = 7;

    /// <summary>
    /// Lunghezza max del numero documento.
    /// </summary>
    public const int MAX_LEN_NR_DOC = 10;

    /// <summary>
    /// Lunghezza maggiore del campo costituito da Prefisso NumeroDocumento e Suffisso.
    /// </summary>
    public const int MAX_LEN_PRE_NRDOC_SUF = 20;

    /// <summary>
    /// Lunghezza massima del codice articolo: lunghezza del codice articolo fornitore, del codice articolo cliente e del codice prodotto.
    /// </summary>
    public const int MAX_LEN_CODICE_ARTICOLO = 50;

    /// <summary>
    /// Testo per i valori da assegnare.
    /// </summary>
    public const string STD_DA_ASSEGNARE = "Da Assegnare";

    /// <summary>
    /// Numero massimo di aliquote IVA gestite su dettaglio documento.
    /// </summary>
    public const short MAX_IVA = 5;

    /// <summary>
    /// Lunghezza massima dei campi di sconto.
    /// </summary>
    public const short MAX_NUMERO_SCONTI = 4;

    /// <summary>
    /// Lunghezza massima del campo matricola.
    /// </summary>
    public const short MAX_LUNGHEZZA_MATRICOLA = 50;

    /// <summary>
    /// Lunghezza massima del campo codice lotto.
    /// </summary>
    public const short MAX_LUNGHEZZA_LOTTI = 50;

    /// <summary>
    /// Proprietà sul contatore che segnala se effettuare il raggruppamento solo per conto di contropartita o per conto di contropartita e centro di costo/ricavo.
    /// </summary>
    public const string DEF_PROPRIETA_PRIMA_NOTA_CONT = "DFPN";

    /// <summary>
    /// Proprietà sul contatore che segnala se effettuare il raggruppamento solo per aliquota iva o per aliquota iva e Codice Iva Fiscale.
    /// </summary>
    public const string DEF_PROPRIETA_PRIMA_NOTA_IVA = "DFPI";

    /// <summary>
    /// Operazione di somma nel calcolo delle condizioni di prodotto.
    /// </summary>
    public const short OP_SOMMA = 1;

    /// <summary>
    /// Operazione di sottrazione nel calcolo delle condizioni di prodotto.
    /// </summary>
    public const short OP_SOTTRAE = -1;

    /// <summary>
    /// Non impostato nelle fatture EDI.
    /// </summary>
    public const int NON_IMPOSTATO = 0;

    /// <summary>
    /// Non impostato nelle fatture EDI alcuni valori devono essere impostati a -1.
    /// </summary>
    public const int NON_IMPOSTATO_NEGATIVO = -1;

    /// <summary>
    /// Numero massimo di punti che definiscono un poligono generico (figura geometrica del presidio di prelievo)
    /// </summary>
    public const short MAX_NUMERO_COORDINATE = 4;

    /// <summary>
    /// Numero massimo di varianti in figura di un prodotto.
    /// </summary>
    public const short MAX_NUMERO_VARIANTI = 5;

    /// <summary>
    /// Numero massimo di opzioni in figura di una variante.
    /// </summary>
    public const short MAX_NUMERO_OPZIONI = 20;

    /// <summary>
    /// Lunghezza massima del cognome.
    /// </summary>
    public const int MAX_LUNG_COGNOME = 24;

    /// <summary>
    /// Lunghezza massima del nome.
    /// </summary>
    public const int MAX_LUNG_NOME = 20;

    // Numero Max certificazioni 
    public const int MAX_N_CERTIFICAZIONI = 8;

    /// <summary>
    /// This is a plain int rather than an enum member. The compiler accepts it wherever any int is
    /// expected, including next to other constants equal to 1 such as LUNGHEZZA_CODICE_CIN or
    /// OP_SOMMA.
    /// </summary>
    public const int IMPEGNO = 1;

    // Lunghezza Campi
    public const int LUNGHEZZA_ART_CLIENTE_FORNITORE = 50;

    /// <summary>
    /// It has the same value as LUNGHEZZA_CODICE but is its own literal, so changing one of the two
    /// leaves the other as it is.
    /// </summary>
    public const int LUNGHEZZA_CODICE_PERSONALE = 10;

    /// <summary>
    /// Campo della tabella prodotti per indicare che il prodotto non fa parte di una promozione.
    /// </summary>
    public const string NESSUNA_PROMOZIONE = "Nessuna Promozione";

    /// <summary>
    /// Tipo documento Offerta di Vendita.
    /// </summary>
    public const string TIPO_DOCUMENTO_OFFERTA_VENDITA = "Offerta di Vendita";

    /// <summary>
    /// Tipo documento Ordine di Vendita.
    /// </summary>
    public const string TIPO_DOCUMENTO_ORDINE_CLIENTE = "Ordine da Cliente";

    /// <summary>
    /// Tipo documento Ddt Emesso.
    /// </summary>
    public const string TIPO_DOCUMENTO_DDT_EMESSO = "Ddt Emesso";

    /// <summary>
    /// Tipo documento Ddt Emesso a Fornitore.
    /// </summary>
    public const string TIPO_DOCUMENTO_DDT_EMESSO_FORNITORE = "Ddt Emesso a Fornitore";

    /// <summary>
    /// Tipo documento Fattura Emessa.
    /// </summary>
    public const string TIPO_DOCUMENTO_FATTURA_EMESSA = "Fattura Emessa";

    /// <summary>
    /// Tipo documento Nota di Accredito Emessa.
    /// </summary>
    public const string TIPO_DOCUMENTO_NOTA_ACCREDITO_EMESSA = "Nota di Credito Emessa";

    /// <summary>
    /// Tipo documento Ricevuta Fiscale.
    /// </summary>
    public const string TIPO_DOCUMENTO_RICEVUTA_FISCALE = "Ricevuta Fiscale";

    /// <summary>
    /// Each provisional type name is the matching final name plus " Provvisoria": "Fattura Emessa"
    /// becomes "Fattura Emessa Provvisoria". The two are separate literals, so renaming the final
    /// type does not rename this one. Because the final name is a prefix of this one, a StartsWith
    /// test on "Fattura Emessa" also matches the provisional type.
    /// </summary>
    public const string TIPO_DOCUMENTO_FATTURA_EMESSA_PROVV = "Fattura Emessa Provvisoria";

    /// <summary>
    /// This is built the same way from "Nota di Credito Emessa", and it shares that prefix.
    /// </summary>
    public const string TIPO_DOCUMENTO_NOTA_ACCREDITO_EMESSA_PROVV = "Nota di Credito Emessa Provvisoria";

    /// <summary>
    /// This is built the same way from "Ricevuta Fiscale", and it shares that prefix.
    /// </summary>
    public const string TIPO_DOCUMENTO_RICEVUTA_FISCALE_PROVV = "Ricevuta Fiscale Provvisoria";

    /// <summary>
    /// Tipo documento Ordine a Fornitore.
    /// </summary>
    public const string TIPO_DOCUMENTO_ORDINE_FORNITORE = "Ordine a Fornitore";

    /// <summary>
    /// Tipo documento Ddt Ricevuto.
    /// </summary>
    public const string TIPO_DOCUMENTO_DDT_RICEVUTO = "Ddt Ricevuto";

    /// <summary>
    /// Tipo documento Ddt Ricevuto da Cliente.
    /// </summary>
    public const string TIPO_DOCUMENTO_DDT_RICEVUTO_CLIENTE = "Ddt Ricevuto da Cliente";

    /// <summary>
    /// Tipo documento Fattura Ricevuta.
    /// </summary>
    public const string TIPO_DOCUMENTO_FATTURA_RICEVUTA = "Fattura Ricevuta";

    /// <summary>
    /// Tipo documento Nota di Accredito Ricevuta.
    /// </summary>
    public const string TIPO_DOCUMENTO_NOTA_ACCREDITO_RICEVUTA = "Nota di Credito Ricevuta";

    /// <summary>
    /// The received side follows the same pattern: "Fattura Ricevuta" plus " Provvisoria". A prefix
    /// test on the final name matches this one too.
    /// </summary>
    public const string TIPO_DOCUMENTO_FATTURA_RICEVUTA_PROVV = "Fattura Ricevuta Provvisoria";

    /// <summary>
    /// This is "Nota di Credito Ricevuta" plus " Provvisoria", following the same pattern.
    /// </summary>
    public const string TIPO_DOCUMENTO_NOTA_ACCREDITO_RICEVUTA_PROVV = "Nota di Credito Ricevuta Provvisoria";

    /// <summary>
    /// Unlike the string TIPO_DOCUMENTO_ names above, this constant and
    /// TIPO_DOCUMENTO_SALDO_INIZIALE are int codes. They cannot be compared with those strings and
    /// only match numeric type values.
    /// </summary>
    public const int TIPO_DOCUMENTO_ENTRATA_PROVVISORIA = 198;

    /// <summary>
    /// It must stay different from TIPO_DOCUMENTO_ENTRATA_PROVVISORIA (198). If both held the same
    /// number, the two types could not be told apart.
    /// </summary>
    public const int TIPO_DOCUMENTO_SALDO_INIZIALE = 199;

    /// <summary>
    /// Codice per il collo padre di ogni packing list.
    /// </summary>
    public const string COLLO_PADRE_PACKING_LIST = "PACKING";

    //AF - Wizard Gestione Finanza - INIZIO

    /// <summary>
    /// Proprietà associata ad un documento emesso.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire il DDT o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_DDT_CLIENTE = "PDDT";

    /// <summary>
    /// Proprietà associata ad un documento ricevuto.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire il DDT o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_DDT_FORNITORE = "PDTF";

    /// <summary>
    /// Proprietà associata ad un documento emesso.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la fattura o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_FATTURA = "PFEM";

    /// <summary>
    /// Proprietà associata ad un documento emesso.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la nota di credito o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_NOTACREDITO = "PNCE";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire lo stato di conclusione di un ordine cliente.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_ORDINE = "PORD";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la ricevuta fiscale o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_RICEVUTAFISCALE = "PRCF";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire lo stato di conclusione di un offerta.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_OFFERTA = "POFV";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la fattura emessa provvisoria o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_FATTURA_PROVV = "PFEMPR";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la nota di credito emessa provvisoro o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_NOTACREDITO_PROVV = "PNCEPR";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire la ricevuta fiscale provvisoro o il generatore di scadenze.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_RICEVUTAFISCALE_PROVV = "PRCFPR";

    /// <summary>
    /// This is a four-letter code like most properties in this group. PFEMACC below instead extends
    /// the emitted-invoice code "PFEM".
    /// </summary>
    public const string DEF_ATT_PROPRIETA_INTERVENTO = "PINT";

    /// <summary>
    /// "PFEM" + "ACC" = "PFEMACC". At seven characters it is the longest property code here, so
    /// anything sized for these codes has to fit it.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_FATTURA_ACCOMPAGNATORIA = "PFEMACC";

    /// <summary>
    /// It has the same text "PORD" as DEF_ATT_PROPRIETA_ORDINE. By value alone, the active-side and
    /// passive-side order properties are identical.
    /// </summary>
    public const string DEF_PAS_PROPRIETA_ORDINE = "PORD";

    /// <summary>
    /// It has the same text "PDDT" as DEF_ATT_PROPRIETA_DDT_CLIENTE, so the value does not say
    /// which side it came from.
    /// </summary>
    public const string DEF_PAS_PROPRIETA_DDT = "PDDT";

    /// <summary>
    /// "PDTC" differs by one letter from DEF_ATT_PROPRIETA_DDT_FORNITORE ("PDTF"). A typo swaps the
    /// two DDT properties without any compile error.
    /// </summary>
    public const string DEF_PAS_PROPRIETA_DDT_DA_CLIENTE = "PDTC";

    /// <summary>
    /// The received invoice uses "PFRC", while the emitted one uses "PFEM".
    /// </summary>
    public const string DEF_PAS_PROPRIETA_FATTURA = "PFRC";

    /// <summary>
    /// "PNCR" differs from the emitted credit note code "PNCE" only in the last letter.
    /// </summary>
    public const string DEF_PAS_PROPRIETA_NOTACREDITO = "PNCR";

    /// <summary>
    /// "POFF" is one letter away from DEF_ATT_PROPRIETA_OFFERTA ("POFV").
    /// </summary>
    public const string DEF_PAS_PROPRIETA_RICHIESTA_OFF_FORNITORE = "POFF";

    public const string DEF_PAS_PROPRIETA_RICHIESTA_ACQUISTO = "PRAC";

    /// <summary>
    /// Propietà che consente di gestire gli ordini di lavorazioni da clienti e fornitori in magazzino.
    /// </summary>
    public const string DEF_PAS_PROPRIETA_ORDINE_LAVORAZIONE = "POLV";

    /// <summary>
    /// Provisional codes append "PR" to the final code: "PFRC" + "PR" = "PFRCPR", just as on the
    /// emitted side "PFEM" + "PR" = "PFEMPR".
    /// </summary>
    public const string DEF_PAS_PROPRIETA_FATTURA_PROVV = "PFRCPR";

    /// <summary>
    /// "PNCR" + "PR" = "PNCRPR".
    /// </summary>
    public const string DEF_PAS_PROPRIETA_NOTACREDITO_PROVV = "PNCRPR";

    /// <summary>
    /// This is the only property code in this block that does not begin with "P", so a match on a
    /// leading "P" would skip it.
    /// </summary>
    public const string DEF_PRD_PROPRIETA_ORDINE_PRODUZIONE = "ORDP";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire lo stato di conclusione di un contratto di assistenza.
    /// </summary>
    public const string DEF_CRM_PROPRIETA_CONTRATTO = "PCONTR";

    /// <summary>
    /// Proprietà associata ad un documento.
    /// Indica se all'interno del estroAF è stato creato del codice aggiuntivo
    /// per gestire il packing list.
    /// </summary>
    public const string DEF_ATT_PROPRIETA_PACKING_LIST = "PPKL";

    //AF - Wizard Gestione Finanza - FINE

    /// <summary>
    /// Causale per le scritture di giroconto tra incassi tramite cassa nel periodo e abbuoni.
    /// </summary>
    /// <returns>
    /// "Giroconto Cassa".
    /// </returns>
    public const string COMM_GIROCONTO_CASSA = "Giroconto Cassa";

    /// <summary>
    /// Causale per le scritture di giroconto tra incassi tramite abbuono e chiusura insolvenze.
    /// </summary>
    /// <returns>
    /// "Giroconto Abbuono".
    /// </returns>
    public const string COMM_GIROCONTO_ABBUONO = "Giroconto Abbuono";

    /// <summary>
    /// Causale per le scritture di giroconto per rilevazione abbuoni per la finanza.
    /// </summary>
    /// <returns>
    /// "Giroconto Abbuoni per Bonus in Fattura".
    /// </returns>
    public const string COMM_GIROCONTO_ABBUONOSUPERBONUS = "Giroconto Abbuoni per Bonus in Fattura";

    /// <summary>
    /// Causale per le scritture di giroconto per rilevazione omaggi sulle fatture.
    /// </summary>
    /// <returns>
    /// "Giroconto Omaggio".
    /// </returns>
    public const string COMM_GIROCONTO_OMAGGIO = "Giroconto Omaggio";

    /// <summary>
    /// Causale per le scritture di Giroconto inerenti le ritenute di acconto.
    /// </summary>
    /// <returns>
    /// "Giroconto Ritenuta d'Acconto da Accertare".
    /// </returns>
    public const string COMM_GIROCONTO_RITENUTA = "Giroconto Ritenuta d'Acconto da Accertare";

    /// <summary>
    /// Causale utilizzata all'interno delle causali predefinite degli incassi.
    /// </summary>
    public const string CAUSALE_INCASSO = "INC";

    /// <summary>
    /// Causale utilizzata all'interno delle causali predefinite dei pagamenti.
    /// </summary>
    public const string CAUSALE_PAGAMENTO = "PAG";

    /// <summary>
    /// Codice utilizzato per indicare una causale di tipo banca e incasso automatico
    /// </summary>
    public const string CAUSALE_GIROCONTO = "GC";

    /// <summary>
    /// Codice utilizzato nella causale AU_INC per le fatture di autofatturazione
    /// </summary>
    public const string CAUSALE_AUTOFATTURA_FATTURA = "AUFT";

    /// <summary>
    /// Codice utilizzato nella causale AU_INC per le note di credito di autofatturazione
    /// </summary>
    public const string CAUSALE_AUTOFATTURA_NOTACREDITO = "AUNC";

    /// <summary>
    /// Codice ISO di San Marino
    /// </summary>
    public const string CODICE_ISO_SAN_MARINO = "SM";

    /// <summary>
    /// Nazione Italiana
    /// </summary>
    public const string NAZIONE_ITALIA = "IT";

    /// <summary>
    /// Tipo effetto di Default
    /// </summary>
    public const short TIPO_EFFETTO_DEFAULT = 4;

    /// <summary>
    /// Tipo bonifico di default
    /// </summary>
    public const short TIPO_BONIFICO_DEFAULT = 8;

    /// <summary>
    /// Offset per determinare se un periodo IVA è mensile o trimestrale
    /// </summary>
    public const short TIPO_PERIODO_IVA_OFFSET = 20;

    /// <summary>
    /// Ultima liquidazione iva
    /// </summary>
    public const short PERIODO_ULTIMO = 12;

    /// <summary>
    /// Acconto liquidazione iva
    /// </summary>
    public const short PERIODO_ACCONTO = 13;

    /// <summary>
    /// Liquidazione iva annuale
    /// </summary>
    public const short PERIODO_ANNUALE = 14;

    /// <summary>
    /// Lunghezza massima del campo natura bene natante
    /// </summary>
    public const short MAX_LEN_NATURAB = 1;

    /// <summary>
    /// Lingua utilizzata quando l'utente non associa una lingua alle anagrafiche.
    /// </summary>
    public const string LINGUA_DEFAULT = "IT";

    //Lista Clienti e Fornitori

    /// <summary>
    /// Anno di entrata in vigore della lista clienti o fornitori.
    /// </summary>
    public const int ELENCHICLIFOR_ANNO_SEMPLIFICATO = 2010;

    /// <summary>
    /// Mese di inizio della lista clienti o fornitori con scontrini.
    /// </summary>
    public const int ELENCHICLIFOR_MESE_INIZIO_SCONTRINI = 7;

    /// <summary>
    /// Anno di inizio della lista clienti o fornitori con scontrini.
    /// </summary>
    public const int ELENCHICLIFOR_ANNO_INIZIO_SCONTRINI = 2011;

    /// <summary>
    /// Lunghezza del campo progressivo del cespite
    /// </summary>
    public const short LUNGH_PROGRESSIVO_CESPITE = 5;

    /// <summary>
    /// Lunghezza delle matricole all'interno della stampa del cespite
    /// </summary>
    public const short LUNGHEZZA_MATRICOLE_CESPITI = 57;

    /// <summary>
    /// Lunghezza delle matricole all'interno di etichette
    /// </summary>
    public const short LUNGHEZZA_ETICHETTE_MATRICOLE = 20;

    /// <summary>
    /// Spese straordinarie non immobilizzate
    /// </summary>
    public const string SPESE_MANUTENZIONE_STRAORDINARIA = "SPND";

    /// <summary>
    /// Quota di ammortamento
    /// </summary>
    public const string QUOTA_AMMORTAMENTO = "QAMM";

    /// <summary>
    /// Quota di ammortamento finanziaria
    /// </summary>
    public const string QUOTA_AMMORTAMENTO_FINANZIARIA = "QAMF";

    /// <summary>
    /// Causale di Ammortamento
    /// </summary>
    public const string CAUSALE_AMMORTAMENTO = "AMM";

    /// <summary>
    /// Dismissione del cespite
    /// </summary>
    public const string DISMISSIONE_CESPITE = "DISM";

    /// <summary>
    /// Quota annullata dalla dismissione
    /// </summary>
    public const string QUOTA_DISMESSA = "QDIS";

    /// <summary>
    /// Ricavo da Vendita del Cespite
    /// </summary>
    public const string RICAVO_VENDITA = "RICV";

    /// <summary>
    /// Causale di Plueavlenza di Cespiti
    /// </summary>
    public const string CAUSALE_PLUSVALENZA = "PLUS";

    /// <summary>
    /// Causale di Minusvalenza di Cespiti
    /// </summary>
    public const string CAUSALE_MINUSVALENZA = "MNUS";

    /// <summary>
    /// Causale di Prelievo Patrimoniale
    /// </summary>
    public const string CAUSALE_INSUSSISTENZA = "INSP";

    /// <summary>
    /// Causale di Scarico per Storno per quota sospesa
    /// </summary>
    public const string CAUSALE_QUOTA_PERSA = "QPERSA";

    /// <summary>
    /// Anno relativo all'esercizio pregresso
    /// </summary>
    public const short ESERCIZIO_PREGRESSO = 0;

    /// <summary>
    /// Visualizzazione del codice del dettaglio all'interno delle distinte base.
    /// </summary>
    public const string CODICE_DETTAGLIO_DA_ASSEGNARE = "<Da Assegnare>";

    /// <summary>
    /// This negative marker has the same value as NON_IMPOSTATO_NEGATIVO. A real detail id of -1
    /// would be read as this marker, and a -1 alone does not say which of the two constants set it.
    /// </summary>
    public const int ID_DETTAGLIO_DA_ESTERNO = -1;

    /// <summary>
    /// Placeholer per il numero di documento.
    /// </summary>
    public const string NUMERO_DOCUMENTO = "{NumeroDocumento}";

    /// <summary>
    /// Placeholder per la rappresentazione testuale della data del documento (dd/MM/yyyy HH:mm)
    /// </summary>
    public const string DATA_DOCUMENTO = "{DataDocumento}";

    /// <summary>
    /// Placeholder per la ragione sociale del soggetto
    /// </summary>
    public const string RAGIONE_SOCIALE = "{RagioneSociale}";

    /// <summary>
    /// Placeholder per il nome del soggetto
    /// </summary>
    public const string NOME = "{Nome}";

    /// <summary>
    /// Placeholder per il cognome del soggetto
    /// </summary>
    public const string COGNOME = "{Cognome}";
    /// <summary>
    /// Placeholder per l'email di invio all'utente.
    /// </summary>
    public const string EMAIL_UTENTE = "{EmailUtente}";

    /// <summary>
    /// Placeholder per l'id del ticket di estro assistenza.
    /// </summary>
    public const string ID_TICKET = "{IdTicket}";


    /// <summary>
    /// Chiave del parametro beni personalizzati SCHEMA_IMP_DB
    /// </summary>
    public const string SCHEMA_IMPORTAZIONE_DISTINTA_BASE = "SCHEMA_IMP_DB";
    /// <summary>
    /// Because the string is verbatim, each "\:" reaches the formatter as a backslash and a colon,
    /// which .NET custom format strings read as a literal colon. As a numeric format, 13045 gives
    /// "01:30:45" and 930 gives "00:09:30". The digits are only split, not converted, so 90 gives
    /// "00:00:90".
    /// </summary>
    public const string MaskTempoProduzione = @"00\:00\:00";
    /// <summary>
    /// Lunghezza del campo causale analitica.
    /// </summary>
    public const int LUNGHEZZA_CAUSALE_ANALITICA = 20;

    /// <summary>
    /// Lunghezza del Codice Commessa.
    /// </summary>
    public const int LUNGHEZZA_CODICECOMMESSA = 20;

    /// <summary>
    /// Lunghezza del Codice Cdc.
    /// </summary>
    public const int LUNGHEZZA_CODICECDC = 20;

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese di spedizione.
    /// </summary>
    public const string SPESE_SPEDIZIONE = "Spese Spedizione";

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese varie.
    /// </summary>
    public const string SPESE_VARIE = "Spese Varie";

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese di incasso.
    /// </summary>
    public const string SPESE_INCASSO = "Spese Incasso";

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese di imballo.
    /// </summary>
    public const string SPESE_IMBALLO = "Spese Imballo";

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese accessorie.
    /// </summary>
    public const string SPESE_ACCESSORIE = "Spese Accessorie";

    /// <summary>
    /// Campo della tabella delle spese accessorie per le spese bolli.
    /// </summary>
    public const string SPESE_BOLLI = "Spese Bolli";

    //Campo delle tabelle degli articoli IVA
    public const string TESTO_ARTICOLOIVA =
        "Operazione non imponibile ai sensi degli art. 8, 8-bis e 9 DPR 633 del 26/10/72 e successive modifiche";

    /// <summary>
    /// Ultimo trimestre iva.
    /// </summary>
    public const short TRIMESTRE_ULTIMO = 32;

    /// <summary>
    /// Testo nota per ritenuta d'acconto da versare.
    /// </summary>
    public const string NOTA_RC_RIT_ACCONTO_DA_VERSARE = "Ritenuta di acconto da versare";

    /// <summary>
    /// Testo nota per enasarco carico patronale.
    /// </summary>
    public const string NOTA_RC_ENASARCO_AGENTE = "Contributo Enasarco carico agente";

    /// <summary>
    /// Testo nota per enasarco carico sociale.
    /// </summary>
    public const string NOTA_RC_ENASARCO = "Contributo Enasarco";

    /// <summary>
    /// Testo nota per Inps da versare.
    /// </summary>
    public const string NOTA_RC_INPS_DA_VERSARE = "Contributo Inps da versare";

    /// <summary>
    /// Testo nota per Inps carico azienda.
    /// </summary>
    public const string NOTA_RC_INPS_NS_CARICO = "Contributo Inps a nostro carico";

    /// <summary>
    /// Testo nota per Inail da versare.
    /// </summary>
    public const string NOTA_RC_INAIL_DA_VERSARE = "Contributo Inail da versare";

    /// <summary>
    /// Testo nota per Inail carico azienda.
    /// </summary>
    public const string NOTA_RC_INAIL_NS_CARICO = "Contributo Inail a nostro carico";

    /// <summary>
    /// Testo nota per girconto ritenuta d'acconto da accertare.
    /// </summary>
    public const string NOTA_RC_GC_RITENUTA_ACC_DA_ACCERTARE = "Giroconto Ritenuta d'Acconto da Accertare";

    /// <summary>
    /// Testo nota per Giroconto Ritenuta d'acconto accertata.
    /// </summary>
    public const string NOTA_RC_GC_RITENUTA_ACC_ACCERTATA = "Giroconto Ritenuta d'Acconto Accertata";

    /// <summary>
    /// Testo nota per Giroconto auto per split payment.
    /// </summary>
    public const string NOTA_RC_GC_AUTO_SP = "Giroconto automatico per Split Payment";

    /// <summary>
    /// Codice iva per corrispettivi da ventilare
    /// </summary>
    public const string CODICE_IVA_CORR_VENT = "VENT";

    /// <summary>
    /// Codice iva 22%
    /// </summary>
    public const string CODICE_IVA_22 = "22";

    /// <summary>
    /// Codice iva 10%
    /// </summary>
    public const string CODICE_IVA_10 = "10";

    /// <summary>
    /// Codice iva 4%
    /// </summary>
    public const string CODICE_IVA_4 = "4";

    //--- Costanti per la maschera Ore lavorate ---
    /// <summary>
    /// Ore ordinarie.
    /// </summary>
    public const string ORE_ORDINARIE = "ORDINARIO";

    /// <summary>
    /// Ore di ferie.
    /// </summary>
    public const string ORE_FERIE = "FERIE";

    /// <summary>
    /// Ore di permesso.
    /// </summary>
    public const string ORE_PERMESSI = "PERMESSO";

    /// <summary>
    /// Ore di malattia.
    /// </summary>
    public const string ORE_MALATTIA = "MALATTIA";

    //--- Valori default per Filtri Report (costante con testo) ---
    /// <summary>
    /// Avanzamenti di fase.
    /// </summary>
    public const string FILTRO_AVANZAMENTO_FASE = "Avanzamenti Fase";

    /// <summary>
    /// Movimenti di magazzino.
    /// </summary>
    public const string FILTRO_MOVIMENTI_MAGAZZINO = "Movimenti Magazzino";

    /// <summary>
    /// Movimenti Analitici.
    /// </summary>
    public const string FILTRO_MOVIMENTI_ANALITICI = "Movimentazione Analitica";

    /// <summary>
    /// Ordini verso cli/for.
    /// </summary>
    public const string FILTRO_ORDINI_CLIENTE = "Ordini Cliente";
    /// <summary>
    /// It is covered by the summary on FILTRO_ORDINI_CLIENTE. The label text is the value itself,
    /// so a change in spelling, case or plural form yields a different filter value.
    /// </summary>
    public const string FILTRO_ORDINI_FORNITORE = "Ordini Fornitore";

    /// <summary>
    /// Piani MPS
    /// </summary>
    public const string FILTRO_PIANI_MPS = "Piani MPS";

    /// <summary>
    /// Offerte cliente
    /// </summary>
    public const string FILTRO_OFFERTE_VENDITA = "Offerta Vendita";

    /// <summary>
    /// Ordini Produzione
    /// </summary>
    public const string FILTRO_ORDINI_PRODUZIONE = "Ordini Produzione";

    /// <summary>
    /// Ordini Conto lavorazione
    /// </summary>
    public const string FILTRO_ORDINI_LAVORAZIONE = "Ordini Lavorazione";

    /// <summary>
    /// Ordini Cliente con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_ORDINI_CLIENTE_CICLO_CROSS = "Ordini Cliente Ciclo Incrociato";

    /// <summary>
    /// Offerte Vendita con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_OFFERTE_VENDITA_CICLO_CROSS = "Offerta Vendita Ciclo Incrociato";

    /// <summary>
    /// Ordini Conto Lavorazione con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_ORDINI_LAVORAZIONE_CICLO_CROSS = "Ordini Lavor. Ciclo Incrociato";

    /// <summary>
    /// DDT Ricevuto de Clienti con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_DDT_RICEVUTI_CICLO_CROSS = "DDT Ric. Cliente Ciclo Incrociato";

    /// <summary>
    /// Prime Note
    /// </summary>
    public const string FILTRO_PRIME_NOTE = "Prime Note";

    /// <summary>
    /// Scadenze
    /// </summary>
    public const string FILTRO_SCADENZE = "Scadenze";

    /// <summary>
    /// Fatture e Prime Note (con analitica)
    /// </summary>
    public const string FILTRO_FATTURE_PRIME_NOTE = "Fatture e Prime Note";

    /// <summary>
    /// Contratti
    /// </summary>
    public const string FILTRO_CONTRATTI = "Contratti";

    /// <summary>
    /// Opportunità
    /// </summary>
    public const string FILTRO_OPPORTUNITA = "Opportunità";

    /// <summary>
    /// Interventi
    /// </summary>
    public const string FILTRO_INTERVENTI = "Interventi";

    /// <summary>
    /// Preventivi per commessa
    /// </summary>
    public const string FILTRO_PREVENTIVI_PER_COMMESSA = "Preventivi per Commessa";

    /// <summary>
    /// Movimentazione analitica extra.
    /// </summary>
    public const string FILTRO_MOVIMENTI_ANALITICA_EXTRA = "Movimentazione Analitica Extr";

    /// <summary>
    /// Richieste di Offerte a Fornitori (Commerciale)
    /// </summary>
    public const string FILTRO_RICHIESTA_OFFERTA_FORNITORE = "Richiesta di Offerta a Fornitore";

    /// <summary>
    /// DDT Emesso a fornitore con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_DDT_EMESSI_CICLO_CROSS = "DDT Eme. Forn. Ciclo Incrociato";

    /// <summary>
    /// Note Accredito Emesse con Ciclo Incrociato
    /// </summary>
    public const string FILTRO_NOTE_CREDITO_CICLO_CROSS = "Note Accr. Eme. Ciclo Incrociato";

    /// <summary>
    /// Ordini Cliente, Offerte Vendita, DDT Emessi e DDT Ricevuti Ciclo Attivo/Passivo
    /// </summary>
    public const string FILTRO_NOTE_CREDITO_CICLO_ATT_PAS = "Ciclo Attivo/Passivo";

    /// <summary>
    /// Avanzamenti di fase, ore lavorate
    /// </summary>
    public const string FILTRO_AVANZAMENTO_FASE_ORD_PRODUZIONE = "Avanzamento Fasi/Ord. Prod.";

    /// <summary>
    /// Scontrini
    /// </summary>
    public const string FILTRO_SCONTRINI = "Scontrini";

    /// <summary>
    /// Offerte e Ordini Cliente
    /// </summary>
    public const string FILTRO_OFFERTE_ORDINI = "Offerte e Ordini Cliente";

    /// <summary>
    /// DDT Emessi
    /// </summary>
    public const string FILTRO_DDTEmessi = "DDT Emessi";

    /// <summary>
    /// DDT Ricevuti
    /// </summary>
    public const string FILTRO_DDTRicevuti = "DDT Ricevuti";

    /// <summary>
    /// Packing List
    /// </summary>
    public const string FILTRO_PACKING_LIST = "Packing List";

    /// <summary>
    /// Rapporti di Collaudo
    /// </summary>
    public const string FILTRO_RAPPORTI_COLLAUDO = "Rapporti di Collaudo";

    /// <summary>
    /// Fatture Emesse
    /// </summary>
    public const string FILTRO_FattureEmesse = "Fatture Emesse";

    /// <summary>
    /// Because of the braces, "{AA}" is not a substring of "{AAAA}". Replacing either tag cannot
    /// alter the other, and the order of replacement does not matter. For example, replacing "{AA}"
    /// in "X{AAAA}" leaves the text unchanged.
    /// </summary>
    public const string TAG_AAAA = "{AAAA}";
    /// <summary>
    /// A four-character tag; it does not occur inside TAG_AAAA, as noted above.
    /// </summary>
    public const string TAG_AA = "{AA}";

    //Costanti per i TipoDocumento in corrispondenza del tipo documento xml fattura elettronica
    //TDXX

    /// <summary>
    /// Documento Fattura.
    /// </summary>
    public const string TD_FATTURA = "TD01";

    /// <summary>
    /// Documento acconto/anticipo Fattura.
    /// </summary>
    public const string TD_ACCONTO_ANTICIPO_FATTURA = "TD02";

    /// <summary>
    /// Documento acconto/anticipo Parcella.
    /// </summary>
    public const string TD_ACCONTO_ANTICIPO_PARCELLA = "TD03";

    /// <summary>
    /// Documento Nota Credito.
    /// </summary>
    public const string TD_NOTA_CREDITO = "TD04";

    /// <summary>
    /// Documento Nota Debito.
    /// </summary>
    public const string TD_NOTA_DEBITO = "TD05";

    /// <summary>
    /// Documento Parcella.
    /// </summary>
    public const string TD_PARCELLA = "TD06";

    /// <summary>
    /// Documento Fattura Semplificata.
    /// </summary>
    public const string TD_FATTURA_SEMPLIFICATA = "TD07";

    /// <summary>
    /// Documento Nota Credito Semplificata.
    /// </summary>
    public const string TD_NOTA_CREDITO_SEMPLIFICATA = "TD08";

    /// <summary>
    /// Documento Nota Debito Semplificata.
    /// </summary>
    public const string TD_NOTA_DEBITO_SEMPLIFICATA = "TD09";

    /// <summary>
    /// Documento Fattura Semplificata San Marino.
    /// </summary>
    public const string TD_FATTURA_SM = "TD28";

    //Costanti per i TipoRitenuta in corrispondenza del tipo documento xml fattura elettronica
    //RTXX

    /// <summary>
    /// Tipo Ritenuta Compenso Enasarco.
    /// </summary>
    public const string RT_COMPENSOENASARCO = "RT04";

    /// <summary>
    /// Stringa con la quale ripulire l'url delle chiamate.
    /// </summary>
    public const string REST_CALCOLA_TOTALI = "calcolatotali";

    /// <summary>
    /// Stringa con la quale ripulire l'url delle chiamate.
    /// </summary>
    public const string REST_SALVA_DOCUMENTO = "REST_SALVA_DOCUMENTO";

    /// <summary>
    /// Soglia delle fatture con l'applicazione degli scontrini.
    /// </summary>
    public const decimal ELENCHICLIFOR_SOGLIA_FATTURE_SEMPLIFICATA = 25000;

    /// <summary>
    /// Soglia delle fatture senza l'applicazione degli scontrini.
    /// </summary>
    public const decimal ELENCHICLIFOR_SOGLIA_FATTURE = 3000;

    /// <summary>
    /// Soglia delle ricevute fiscali senza l'applicazione degli scontrini.
    /// </summary>
    public const decimal ELENCHICLIFOR_SOGLIA_RICEVUTE = 3600;

    /// <summary>
    /// Valore massimo consentito per l'importo sulla prima nota.
    /// </summary>
    public const decimal SOGLIA_AUTORIZZ_SCADENZE_MAX = 999999999;
  }
}
