/*
 * Describes one chart-of-accounts entry as a data record with no behaviour. It carries the account
 * code and description, a validity end and a block date, flags for ordinary, cost-centre and job
 * analytic postings, the related analytic codes and descriptions, and classification enums. Some
 * properties can be assigned only by the class or a subclass, while others have public setters.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract and must match on both ends.
    /// The attribute below lists three card items: PianoDeiConti, PianoContiAnalitico and
    /// BancheDitta.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[]
        {
            "PianoDeiConti", "PianoContiAnalitico", "BancheDitta"
        })]
    public class PianoDeiConti : EntityDataInfoBase
    {
        #region GeneraRateiRisconti

        /// <summary>
        /// Determina se i conti supportano la generazione dei ratei e risconti
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraRateiRisconti")]
        public bool GeneraRateiRisconti { get; protected set; }

        #endregion

        #region NumeroGiorniRateiRisconti

        /// <summary>
        /// Numero Massimo di giorni tolleranza per la generazione
        /// del rateo o risconto, sulle scritture di assestamento.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGiorniRateiRisconti")]
        public Int16 NumeroGiorniRateiRisconti { get; protected set; }

        #endregion
        
        #region Conto

        [DataMember]
        [Column(Name = "CodConto")]
        public String Conto { get; protected set; }

        #endregion
        
        #region Descrizione

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione { get; protected set; }

        #endregion

        #region Fine validità
        // As a non-nullable DateTime it cannot express a missing end date, and an unassigned value
        // reads as DateTime.MinValue.
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; protected set; }
        #endregion

        #region Flag di movimentabilità contabilità ordinaria
        // Covers ordinary accounting only. The two analytic flags that follow are separate bools,
        // so any combination of the three is possible.
        [DataMember]
        [Column(Name = "MovCont")]
        public Boolean MovimentaContabilita { get; protected set; }
        #endregion

        #region Flag che indica se è attiva la registrazione analitica cdc, sul conto
        // Enables cost-centre analytic postings on this account, independently of the job flag
        // below.
        [DataMember]
        [Column(Name = "GeneraMovCdc")]
        public bool GeneraMovimentoAnaliticoCDC { get; protected set; }
        #endregion

        #region Flag che indica se è attiva la registrazione analitica commessa, sul conto
        [DataMember]
        [Column(Name = "GeneraMovCom")]
        public bool GeneraMovimentoAnaliticoCom { get; protected set; }
        #endregion

        #region Centro di costo
        // The cost centre code stands apart from the two sub-centre codes below, which come from
        // different columns (CodSottoCdcDefault and CodSottoCDC). This class does not keep them
        // consistent.
        [DataMember]
        [Column(Name = "CodCdc")]
        public String CodCdc { get; protected set; }
        #endregion

        #region Sottocentro di costo di default
        [DataMember]
        [Column(Name = "CodSottoCdcDefault")]
        public String CodSottoCdcDefault { get; protected set; }
        #endregion

        #region Sottocentro di costo
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public String CodSottoCdc { get; protected set; }
        #endregion

        #region Codice Conto Analitico CDC
        // The code and its description are stored as separate columns, so the description is a
        // loaded copy and is not looked up from the code.
        [DataMember]
        [Column(Name = "CodContoANACdc")]
        public String CodContoANACdc { get; protected set; }
        #endregion

        #region Descrizione Conto Analitico CDC
        [DataMember]
        [Column(Name = "DescrizioneContoANACdc")]
        public String DescrizioneContoANACdc { get; protected set; }
        #endregion

        #region Codice Conto Analitico Commessa
        // The property name does not match its column: the value comes from
        // CodContoAnaliticoDefault, not from a CodContoANACom column.
        [DataMember]
        [Column(Name = "CodContoAnaliticoDefault")]
        public String CodContoANACom { get; protected set; }
        #endregion

        #region Descrizione Conto Analitico Commessa
        [DataMember]
        [Column(Name = "DescrizioneContoANACom")]
        public String DescrizioneContoANACom { get; protected set; }
        #endregion

        #region Modello di riparto
        // Filled from column CodRipartoAna despite the property name.
        [DataMember]
        [Column(Name = "CodRipartoAna")]
        public String ModelloRiparto { get; protected set; }
        #endregion

        #region TipoAnagrafica
        // Filled from column TipoCliFor.
        [DataMember]
        [Column(Name = "TipoCliFor")]
        public TipoAnagraficaOperativa TipoAnagrafica { get; protected set; }
        #endregion

        #region Tipo Conto Contabile
        // From here on several setters are public (this one, Natura, SezioneBilancio,
        // CaratteristicheConto, CategoriaCespite, GeneraScadenze, Infragruppo, CodDivisa,
        // ContoAGO, DataBlocco). Unlike the protected ones above, any caller can change these
        // after loading.
        [DataMember]
        [Column(Name = "TipoConto")]
        public TipoConto TipoContoContabile { get; set; }
        #endregion

        #region Natura
        /// <summary>
        /// Determina il tipo di Conto
        /// </summary>
        [DataMember]
        [Column(Name = "Natura")]
        public NaturaConto Natura { get; set; }
        #endregion

        #region SezioneBilancio
        /// <summary>
        /// determina la sezione di bilancio di appartenenza del conto
        /// </summary>
        [DataMember]
        [Column(Name = "SezioneBilancio")]
        public SezioneBilancio SezioneBilancio { get; set; }
        #endregion

        #region CaratteristicheConto
        [DataMember]
        [Column(Name = "CaratteristicheConto")]
        public CaratteristicheConto CaratteristicheConto { get; set; }
        #endregion

        #region Categoria Cespite
        [DataMember]
        [Column(Name = "CategoriaCespite")]
        public string CategoriaCespite { get; set; }
        #endregion

        #region Flag di indicazione di conto analitico di commessa (CCO)
        // Marks the account itself as a job analytic account. This is distinct from
        // GeneraMovimentoAnaliticoCom, which enables job postings on it.
        [DataMember]
        [Column(Name = "IsContoAnaliticoCOM")]
        public bool IsContoAnaliticoCOM { get; protected set; }
        #endregion

        #region Flag di indicazione di conto analitico di Centro di Costo (CDC)
        // Marks the account itself as a cost-centre analytic account. This is distinct from
        // GeneraMovimentoAnaliticoCDC.
        [DataMember]
        [Column(Name = "IsContoAnaliticoCDC")]
        public bool IsContoAnaliticoCDC { get; protected set; }
        #endregion

        #region Flag di indicazione per la generazione delle scadenze su movimenti registrati sul conto
        [DataMember]
        [Column(Name = "GeneraScadenze")]
        public bool GeneraScadenze { get; set; }
        #endregion

        #region Flag di rapporti infragruppo

        /// <summary>
        /// Indica che viene trattato in modo infragruppo
        /// </summary>
        [DataMember]
        [Column(Name = "Infragruppo")]
        public bool Infragruppo { get; set; }

        #endregion

        #region CodDivisa
        /// <summary>
        /// Codice divisa che può essere assegnata alle registrazioni effettuate sul conto
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }
        #endregion

        #region Aggregazioni ministeriali
        [DataMember]
        [Column(Name = "ContoAGO")]
        public string ContoAGO { get; set; }
        #endregion

        #region DataBlocco
        // Non-nullable, so an unassigned block date reads as DateTime.MinValue rather than null.
        [DataMember]
        [Column(Name = "DataBlocco")]
        public DateTime DataBlocco { get; set; }
        #endregion
    }
}
