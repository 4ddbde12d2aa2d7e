/*
 * Groups the Operativi UI managers behind settable properties, so callers can reach a specific
 * manager through a single object. It holds no logic: nothing is created or checked here, and each
 * property stays null until something assigns it. Adding a manager means adding one property of
 * that manager's type.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Operativi;
/// <summary>
/// The property names are the manager type names without the Manager suffix, except
/// FincatoDocumentiOperativo, which keeps its name as written.
/// </summary>
public class ManagerLocator
{
    public CancellazioneDocumentiManager CancellazioneDocumenti { get; set; }
    public CastellettoIvaManager CastellettoIva { get; set; }
    public ConfermaDocumentoManager ConfermaDocumento { get; set; }
    public ConsegnatoRicevutoManager ConsegnatoRicevuto { get; set; }
    public DocumentoOperativoManager DocumentoOperativo { get; set; }
    public ElencoDocumentoOperativoReportManager ElencoDocumentoOperativoReport { get; set; }
    public FatturatoAcquistatoAziendaManager FatturatoAcquistatoAzienda { get; set; }
    public FatturatoAcquistatoManager FatturatoAcquistato { get; set; }
    public FincatoDocumentiOperativoManager FincatoDocumentiOperativo { get; set; }
    /// <summary>
    /// Importatore is the only manager written with a fully qualified type, because its type is in
    /// the Pellarex.Importatore namespace.
    /// </summary>
    public Pellarex.Importatore.ImportatoreManager Importatore  { get; set; }
    public InvioMailOperativiManager InvioMailOperativi { get; set; }
    public OperazioniDifferiteOperativiManager OperazioniDifferiteOperativi { get; set; }
    public ProdottoDateConsegnaRigaDettaglioManager ProdottoDateConsegnaRigaDettaglio { get; set; }
    public ProprietaOperativoManager ProprietaOperativo { get; set; }
    public SelezioneAnagraficaFattElettronicaManager SelezioneAnagraficaFattElettronica { get; set; }
    public SituazioneStatoOfferteOperativiManager SituazioneStatoOfferteOperativi { get; set; }
    public StampeOrdiniOperativiManager StampeOrdiniOperativi { get; set; }
    public TrasformaOffertaManager TrasformaOfferta { get; set; }
    public SelezioneProdottiManager SelezioneProdotti { get; set; }
    public CruscottoFatturazioneElettronicaManager CruscottoFatturazioneElettronica { get; set; }
    /// <summary>
    /// Exposes the dialog that returns line accounts, VAT natures, supplier and accounting reason
    /// in an AssegnaContropartiteResult.
    /// </summary>
    public AssegnaContropartiteFattElManager AssegnaContropartiteFattEl { get; set; }
    public VisualizzaXmlFatturazioneElettronicaManager VisualizzaXmlFatturazioneElettronica { get; set; }
    /// <summary>
    /// Exposes the dialog whose Ok returns only the association rows marked Selected.
    /// </summary>
    public AssociazioneNoteManager AssociazioneNote { get; set; }
    public StoricoPrezziManager StoricoPrezzi { get; set; }
    public TrasformazioneDocumentiManager TrasformazioneDocumenti { get; set; }
    public ModificaMassivaRigheDocumentoManager ModificaMassivaRigheDocumento { get; set; }
    public AutorizzazioneDocumentiManager AutorizzazioneDocumenti { get; set; }
    public NotaAutorizzazioneManager NotaAutorizzazione { get; set; }
    /// <summary>
    /// Exposes the dialog that returns its own entity, with the chosen target directory, as the
    /// result.
    /// </summary>
    public SalvaFileXMLCruscottoFattElManager SalvaFileXMLCruscottoFattEl { get; set; }
    public CalcolaSpeseTrasportoManager CalcolaSpeseTrasporto { get; set; }
}
