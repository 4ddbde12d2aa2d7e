using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity per anagrafica ricavata da fatturazione elettronica (F835EDI)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaFatturazioneElettronicaEDI : EntityDataInfoBase
    {
        /// <summary>
        /// Parameterless constructor with no initialisation: IdAnagrafica stays 0 and both tax
        /// codes stay null until the Column-mapped values are assigned. Callers therefore see 0 and
        /// null for a party that was not filled.
        /// </summary>
        public AnagraficaFatturazioneElettronicaEDI() { }

        /// <summary>
        /// IdAnagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Partita iva
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva { get; set; }

        /// <summary>
        /// Codice Fiscale
        /// </summary>
        [DataMember] 
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }
    }

    /// <summary>
    /// Entity per prima nota calcolata da fatturazione elettronic (F835EDI)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrimaNotaFatturazioneElettronicaEDI : EntityDataInfoBase
    {
        /// <summary>
        /// Only the three collections below are created here. RigheContabiliIvaResult,
        /// ContropartiteList, NatureList, AliquoteIvaEDI and every other reference property stay
        /// null until assigned. DataContractSerializer does not run constructors, so after
        /// deserialization even these three are null if the payload omits them.
        /// </summary>
        public PrimaNotaFatturazioneElettronicaEDI()
        {
            // Callers can append rows straight after construction without a null check. The setter
            // is public, so the list can still be replaced or set to null later.
            RigaContabileResultList = new List<RigaContabileResult>();
            // Created empty so IVA rows can be added at once. Unlike ScadenzeApertura, its setter
            // is public, so any caller can swap the instance.
            RigaIvaResultList = new ObservableSlave1N<RigaIva>();
            // ScadenzeApertura has a protected setter, so outside code can change only its
            // contents. Only this constructor, a derived class or the serializer can assign the
            // list itself. It is serialized under the contract name T76, so renaming the property
            // leaves the wire format unchanged. Changing that Name breaks peers that expect T76.
            ScadenzeApertura = new List<Pellarex.Scadenziario.RigaScadenza>();
        }

        /// <summary>
        /// Causale contabile
        /// </summary>
        [DataMember]
        public string CausaleContabile { get; set; }

        /// <summary>
        /// Codice PDC
        /// </summary>
        [DataMember]
        public string CodProprieta { get; set; }

        /// <summary>
        /// Tipo documento
        /// </summary>
        [DataMember]
        public string TipoDocumento { get; set; }

        /// <summary>
        /// Dati Anagrafici
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Data registrazione
        /// </summary>
        [DataMember]
        public DateTime DataRegistrazione {get; set;}

        /// <summary>
        /// Data documento
        /// </summary>
        [DataMember]
        public DateTime DataDocumento {get; set;}

        /// <summary>
        /// Scadenze definite
        /// </summary>
        [DataMember]
        public bool ScadenzeDefinite {get; set;}

        /// <summary>
        /// Numero rate
        /// </summary>
        [DataMember]
        public int NrRate {get; set;}

        /// <summary>
        /// Codice pagamento (anomalia declinazione ditta)
        /// </summary>
        [DataMember]
        public string CodPagamento {get; set;}

        /// <summary>
        /// Nr rate calcolate dalla fattura elettronica
        /// </summary>
        [DataMember]
        public int NumeroRateXml {get; set;}

        /// <summary>
        /// Numero rate di default
        /// </summary>
        [DataMember]
        public int NumeroRateDefault {get; set;}

        /// <summary>
        /// Codive Iva
        /// </summary>
        [DataMember]
        public string CodIva { get; set; }

        /// <summary>
        /// Scadenze Manuali
        /// </summary>
        [DataMember]
        public bool ScadenzeManuali { get; set; }

        /// <summary>
        /// Allegato presente
        /// </summary>
        [DataMember]
        public bool AllegatoPresente {get; set;}

        /// <summary>
        /// Id File
        /// </summary>
        [DataMember]
        public int IdFile {get; set;}

        /// <summary>
        /// File xml
        /// </summary>
        [DataMember]
        public string NomeFileXml {get; set;}

        /// <summary>
        /// Nome file Allegato
        /// </summary>
        [DataMember]
        public string NomeFileAllegato {get; set;}

        /// <summary>
        /// Estensione
        /// </summary>
        [DataMember]
        public string Estensione {get; set;}

        /// <summary>
        /// Percipiente (forzo)
        /// </summary>
        [DataMember]
        public bool Percipiente { get; set; }

        /// <summary>
        /// Codice Causale Analitica
        /// </summary>
        [DataMember]
        public string CodCausaleAnalitica { get; set; }

        /// <summary>
        /// Messaggi di Avviso
        /// </summary>
        [DataMember]
        public MessageList MessaggiAvviso { get; set; }

        /// <summary>
        /// Contropartita ristretta
        /// </summary>
        [DataMember]
        public ContropartePrimaNotaResult ContropartePrimaNota { get; set; }

        /// <summary>
        /// Numerazione documento Contabile
        /// </summary>
        [DataMember]
        public NumerazioneDocumento NumerazioneDocumento { get; set; }

        /// <summary>
        /// Causale Contabile
        /// </summary>
        [DataMember]
        public CausaliContabili CausaleEDI { get; set; }

        /// <summary>
        /// Lista scadenza di Apertura
        /// </summary>
        [DataMember(Name = "T76")]
        public List<RigaScadenza> ScadenzeApertura { get; protected set; }

        /// <summary>
        /// Lista aliquote iva EDI
        /// </summary>
        [DataMember]
        public IEnumerable<AliquotaIva> AliquoteIvaEDI { get; protected set; }

        /// <summary>
        /// Proprieta Prima Nota
        /// </summary>
        [DataMember]
        public ProprietaDocumentoContabile ProprietaPrimaNotaEDI { get; set; }

        /// <summary>
        /// Causale Analitica
        /// </summary>
        [DataMember]
        public CausaleMovimentoAnalitico CausaleAnaliticaEDI { get; set; }



        /// <summary>
        /// Lista righe contabili della prima nota
        /// </summary>
        [DataMember]
        public List<RigaContabileResult> RigaContabileResultList { get; set; }

        /// <summary>
        /// Lta righe iva
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaIva> RigaIvaResultList { get; set; }

        /// <summary>
        /// Riga ContabileFornitore
        /// </summary>
        [DataMember]
        public RigaContabileResult RigaFornitoreResult { get; set; }

        /// <summary>
        /// Righe Contabili Per Iva
        /// </summary>
        [DataMember]
        public List<RigaContabileResult> RigheContabiliIvaResult { get; set; }

        /// <summary>
        /// Xml
        /// </summary>
        [DataMember]
        public XmlFatturazioneElettronica  XmlFatturazioneElettronica { get; set; }

        /// <summary>
        /// Lista contropartite
        /// </summary>
        [DataMember]
        public List<TELContropartitaEntity> ContropartiteList { get; set; }

        /// <summary>
        /// Lista Nature
        /// </summary>
        [DataMember]
        public List<AssegnaNaturaFattElRiga> NatureList { get; set; }

        /// <summary>
        /// sezionale Iva
        /// </summary>
        [DataMember]
        public SezionaliIVA SezionaleIva { get; set; }

        /// <summary>
        /// Tipo documento PA collegato
        /// </summary>
        [DataMember]
        public string TipoDocPACollegato { get; set; }

        /// <summary>
        /// Flag fattura registrata con Reverse charge
        /// </summary>
        [DataMember]
        public bool ReverseCharge { get; set; }
    }

    /// <summary>
    /// Riga iva
    /// </summary>
    public class RigaIva : AbstractUpdatableEntity
    {

        /// <summary>
        /// Codice Iva
        /// </summary>
        [DataMember]
        public string CodiceIva {get; set;}

        /// <summary>
        /// Imponibile
        /// </summary>
        [DataMember]
        public decimal Imponibile {get; set;}

        /// <summary>
        /// Imposta
        /// </summary>
        [DataMember]
        public decimal Imposta { get; set; }

        /// <summary>
        /// Percentuale Iva
        /// </summary>
        [DataMember]
        public decimal PercIva {get; set;}

        /// <summary>
        /// Indetraibile
        /// </summary>
        [DataMember]
        public decimal Indetraibile {get; set;}

        /// <summary>
        /// Iva a Costo
        /// </summary>
        [DataMember]
        public decimal IvaACosto {get; set;}

        /// <summary>
        /// Totale
        /// </summary>
        [DataMember]
        public decimal Totale {get; set;}

        /// <summary>
        /// Natura Iva
        /// </summary>
        [DataMember]
        public string Natura {get; set;}

        /// <summary>
        /// Aliquota Iva
        /// </summary>
        [DataMember]
        public AliquotaIva AliquotaIva {get; set;}

        /// <summary>
        /// Esigibilita Iva
        /// </summary>
        [DataMember]
        public string EsigibilitaIVA { get; set; }

        /// <summary>
        /// Flag applicazione reverse charge
        /// </summary>
        [DataMember]
        public bool ReverseCharge { get; set; }

        /// <summary>
        /// Flag Plafond su acquisti
        /// </summary>
        [DataMember]
        public bool PlafondSuAcquisti { get; set; }

        /// <summary>
        /// Flag Tipo non imponibile
        /// </summary>
        [DataMember]
        public bool TipoNonImponibile { get; set; }
    }

    /// <summary>
    /// Extension method per fatturazione elettronica
    /// </summary>
    [DataContract]
    public static class AlbeTorFatturazioneElettronica
    {
        /// <summary>
        /// Restituisce un oggetto prima Nota
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="idAnagrafica">Id Anagrafica</param>
        /// <param name="idFile">Id File</param>
        /// <param name="forzaScalataProprieta">Forza scalata proprieta</param>
        /// <param name="codProprieta">Codice proprieta</param>
        /// <param name="contropartiteResult">Contropartite Result</param>
        /// <returns>Prima nota da fatturazione elettronica</returns>
        public static PrimaNotaFatturazioneElettronicaEDI GetPrimaNotaFatturazioneElettronicaEDI(this EstroAF.Factories.EDIAbstractFactoryBase instance, int idAnagrafica, int idFile, bool forzaScalataProprieta, string codProprieta, AssegnaContropartiteResult contropartiteResult = null)
        {
            // When contropartiteResult is omitted, ContropartiteList, NatureList and
            // CausaleContabile are all sent as null. Otherwise the two lists are passed by
            // reference, not copied. DataRicezione, PartitaIva and CodiceFiscale stay at
            // DateTime.MinValue, null and null. This call identifies the document through
            // IdAnagrafica and IdFile instead. codProprieta travels as CodProprietaPND.
            PrimaNotaFatturazioneElettronicaParam param = new PrimaNotaFatturazioneElettronicaParam
            {
                IdAnagrafica = idAnagrafica,
                IdFile = idFile,
                ContropartiteList =  (contropartiteResult != null) ? contropartiteResult.listContropartite : null,
                NatureList = (contropartiteResult != null) ? contropartiteResult.listNature : null,
                ForzaScalataProprieta = forzaScalataProprieta,
                CausaleContabile = (contropartiteResult != null) ? contropartiteResult.CausaleContabile : null,
                CodProprietaPND = codProprieta
            };

            // The key literal and the generic result type are passed together to
            // GetEntityDataInfo. The key is a plain string, so a rename on either side is not
            // caught at compile time.
            return instance.GetEntityDataInfo<PrimaNotaFatturazioneElettronicaEDI>("PrimaNotaFatturazioneElettronica", param);
        }


        /// <summary>
        /// Looks up a party from the VAT number and tax code of a received invoice, at the given
        /// receipt date. Both codes are passed through unchecked, so null or empty values reach the
        /// factory as they are.
        /// </summary>
        public static AnagraficaFatturazioneElettronicaEDI GetAnagraficaFatturazioneElettronica(this EstroAF.Factories.EDIAbstractFactoryBase instance, DateTime dataRicezione, string partitaIva, string codiceFiscale)
        {
            // Reuses the prima nota parameter type, but only the three lookup fields are set.
            // IdAnagrafica and IdFile stay 0 and ForzaScalataProprieta stays false. The lists,
            // CausaleContabile and CodProprietaPND stay null, so those members carry no meaning
            // for this key.
            PrimaNotaFatturazioneElettronicaParam param = new PrimaNotaFatturazioneElettronicaParam
            {
                DataRicezione = dataRicezione,
                PartitaIva = partitaIva,
                CodiceFiscale = codiceFiscale
            };

            // Same factory call as the prima nota lookup, with a different key literal and result
            // type; the two must stay paired.
            return instance.GetEntityDataInfo<AnagraficaFatturazioneElettronicaEDI>("AnagraficaFatturazioneElettronica", param);
        }

    }

    /// <summary>
    /// Generic Param entity per calcolo della prima nota
    /// </summary>
    [DataContract]
    public class PrimaNotaFatturazioneElettronicaParam : GenericParamEntity
    {
        #region Proprietà

        /// <summary>
        /// Restituisce o imposta il valore della proprietà IdAnagrafica
        /// </summary>
        /// <value>IdAnagrafica</value>
        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà IdFile
        /// </summary>
        /// <value>IdFile</value>
        [DataMember]
        public int IdFile { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà ContropartiteList
        /// </summary>
        /// <value>ContropartiteList</value>
        [DataMember]
        public List<TELContropartitaEntity> ContropartiteList { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà NatureList
        /// </summary>
        /// <value>NatureList</value>
        [DataMember]
        public List<AssegnaNaturaFattElRiga> NatureList { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà ForzaScalataProprieta
        /// </summary>
        /// <value>ForzaScalataProprieta</value>
        [DataMember]
        public bool ForzaScalataProprieta { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà PDC
        /// </summary>
        /// <value>PDC</value>
        [DataMember]
        public string CodProprietaPND { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataRicezione
        /// </summary>
        /// <value>DataRicezione</value>
        [DataMember]
        public DateTime DataRicezione { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà PartitaIva
        /// </summary>
        /// <value>PartitaIva</value>
        [DataMember]
        public string PartitaIva { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà CodiceFiscale
        /// </summary>
        /// <value>CodiceFiscale</value>
        [DataMember]
        public string CodiceFiscale { get; set; }
        /// <summary>
        /// Restituisce o imposta il valore della proprietà CausaleContabile
        /// </summary>
        /// <value>CausaleContabile</value>
        [DataMember]
        public string CausaleContabile { get; set; }

        #endregion
    }
}
