/*
 * Holds one analytic-movement row as a serializable data-contract entity. It carries cost-centre
 * and sub-code, analytic account and description, cost and revenue amounts, quantity and resource
 * codes, two Id/row-number link pairs, a date, an analytic causal code and two sign values. Every
 * field-backed property uses the same setter: compare with the stored value, and only on a
 * difference raise the changing notification, write the field, then raise the changed
 * notification, through helpers inherited from AbstractUpdatableEntity. IdRelation and the two
 * Segno properties at the end are auto-properties, so writing them raises no notification. Most
 * properties carry a Column attribute whose name often differs from the property name, while
 * IdRelation carries only DataMember.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Riga Movimenti analitici, visualizzazione movimenti analitici contabilita industriale
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMovimentoAnaliticoCdcCollegatoEntity : AbstractUpdatableEntity
    {
        #region Backfield Variabili
        /// <summary>
        /// Backing fields start at the CLR defaults (0, null, false, DateTime.MinValue). In this
        /// class each one is written only by its own property's setter, which is what ties every
        /// stored change to a notification pair.
        /// </summary>
        private int mIdMovCDC;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCodiceCDC;
        private string mCodSottoCdc;
        private string mContoAnalitico;
        private string mDescrizioneContoAnalitico;
        /// <summary>
        /// Cost and revenue are two separate decimals rather than one signed amount, and the class
        /// never relates them to each other or to CostoUnitario and Quantita.
        /// </summary>
        private decimal mCostoVB;
        private decimal mRicavoVB;
        private string mCommento;
        private bool mRettifica;
        private string mCodUnitaBusiness;
        private string mCodLineaProdotto;
        private decimal mPercentuale;
        private string mCodUnitaMisura;
        private decimal mQuantita;
        private string mArticolo;
        private string mOperaio;
        private string mRuolo;
        private string mMacchina;
        private string mLavorazioneInterna;
        private string mLavorazioneEsterna;
        private decimal mCostoUnitario;
        /// <summary>
        /// Hours are an int, so a time such as 1.5 hours cannot be held. Whoever fills the row
        /// decides the conversion; an explicit cast of 1.5m gives 1.
        /// </summary>
        private int mOre;
        private string mCategoriaMerceologica;
        /// <summary>
        /// Each link is an Id plus a row number kept in two independent ints, so nothing here keeps
        /// a pair in step, and 0 is what an unset link holds.
        /// </summary>
        private int mLinkIdRigaPrimaNota;
        private int mLinkNrRigaPrimaNota;
        private int mLinkIdRiga;
        private int mLinkNrRiga;
        private string mDescrizioneLinkIdRiga;
        /// <summary>
        /// Starts at DateTime.MinValue. The Required attribute on the property does not change that
        /// default, so a row whose date is never assigned still carries MinValue.
        /// </summary>
        private DateTime mDataCompetenza;
        private string mCausaleAnalitica;
        #endregion

        /// <summary>
        /// Id della relazione per estrarre le distribuzioni 
        /// </summary>
        [DataMember]
        public int IdRelation
        { get; set; }

        /// <summary>
        /// Id Movimento analitico
        /// </summary>
        [DataMember, Column(Name = "IdMovCDC")]
        public int IdMovCDC
        {
            get => mIdMovCDC;
            set
            {
                // Equality guard: assigning the value already held, e.g. 5 over 5, exits with no
                // notification. Listeners therefore only hear about real changes, and repeated
                // writes while loading stay silent.
                if (mIdMovCDC != value)
                {
                    // Raised while the field still holds the old value, so anything reading
                    // IdMovCDC from inside this notification sees the previous number.
                    RaiseNotifyPropertyChanging(nameof(IdMovCDC));
                    // The write sits between the two notifications. Moving it above the changing
                    // call would expose the new value before the changing notification is raised.
                    mIdMovCDC = value;
                    // Raised after the write, so reading the property here returns the new value.
                    // Using nameof keeps the reported name correct if the property is renamed.
                    RaiseNotifyPropertyChanged(nameof(IdMovCDC));
                }
            }
        }

        /// <summary>
        /// ID Riga
        /// </summary>
        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get => mIdRiga;
            set
            {
                // IdRiga and NumeroRiga are separate fields, so changing one neither updates nor
                // validates the other.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        /// <summary>
        /// Numero riga 
        /// </summary>
        [DataMember, Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get => mNumeroRiga;
            set
            {
                // The Column name here is NrRiga, not NumeroRiga, so matching property to column
                // by name alone will miss it.
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }

        /// <summary>
        /// Codice Centro di costo
        /// </summary>
        [DataMember, Column(Name = "CodCDC")]
        public string CodiceCDC
        {
            get => mCodiceCDC;
            set
            {
                // String inequality in C# compares content ordinally and case-sensitively, so "A1"
                // over "a1" counts as a change and fires both notifications, and so does null over
                // an empty string.
                if (mCodiceCDC != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceCDC));
                    mCodiceCDC = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceCDC));
                }
            }
        }
        /// <summary>
        /// Codice tabella Cdc aggiuntivo.
        /// </summary>
        [DataMember, Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get => mCodSottoCdc;
            set
            {
                // Null is stored like any other value; the setter does no trimming, case folding
                // or validation of the sub-code.
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodSottoCdc));
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged(nameof(CodSottoCdc));
                }
            }
        }

        /// <summary>
        /// Codice conto analitico
        /// </summary>
        [DataMember, Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get => mContoAnalitico;
            set
            {
                // ContoAnalitico is bound to column CodContoAnalitico, and its description is a
                // separate property whose column is just Descrizione. Changing the code here
                // leaves the previous description in place until that property is written too.
                if (mContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnalitico));
                    mContoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnalitico));
                }
            }
        }

        /// <summary>
        /// Descrizione conto analitico
        /// </summary>
        [DataMember, Column(Name = "Descrizione")]
        public string DescrizioneContoAnalitico
        {
            get => mDescrizioneContoAnalitico;
            set
            {
                // The column name Descrizione is also used by the header entity, where it holds
                // the accounting account's description rather than this analytic one.
                if (mDescrizioneContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneContoAnalitico));
                    mDescrizioneContoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneContoAnalitico));
                }
            }
        }

        /// <summary>
        /// Costo in valuta
        /// </summary>
        [DataMember, Column(Name = "CostoVB")]
        public decimal CostoVB
        {
            get => mCostoVB;
            set
            {
                // Decimal inequality is numeric, so assigning 10.00m over 10.0m finds them equal
                // and skips the write. The field keeps its old scale (10.0), which matters to any
                // formatting that shows trailing zeros.
                if (mCostoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoVB));
                    mCostoVB = value;
                    RaiseNotifyPropertyChanged(nameof(CostoVB));
                }
            }
        }

        /// <summary>
        /// Ricavo in valuta di base
        /// </summary>
        [DataMember, Column(Name = "RicavoVB")]
        public decimal RicavoVB
        {
            get => mRicavoVB;
            set
            {
                // RicavoVB changes independently of CostoVB. A row can hold both as non-zero, and
                // nothing here enforces that only one is set.
                if (mRicavoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RicavoVB));
                    mRicavoVB = value;
                    RaiseNotifyPropertyChanged(nameof(RicavoVB));
                }
            }
        }

        /// <summary>
        /// Commenti
        /// </summary>
        [DataMember, Column(Name = "Commento"), StringLen(50)]
        public string Commento
        {
            get => mCommento;
            set
            {
                // StringLen(50) is only declared on the property. This setter stores a
                // 60-character text unchanged, so any length check depends on code that reads the
                // attribute.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        /// <summary>
        /// Indica se la riga e' di rettifica
        /// </summary>
        [DataMember, Column(Name = "Rettifica")]
        public bool Rettifica
        {
            get => mRettifica;
            set
            {
                // For a bool the guard means only a true/false flip raises notifications; setting
                // false on a new row, already false by default, is silent.
                if (mRettifica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Rettifica));
                    mRettifica = value;
                    RaiseNotifyPropertyChanged(nameof(Rettifica));
                }
            }
        }

        /// <summary>
        /// Codice Unita di Business
        /// </summary>
        [DataMember, Column(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness
        {
            get => mCodUnitaBusiness;
            set
            {
                if (mCodUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodUnitaBusiness));
                    mCodUnitaBusiness = value;
                    RaiseNotifyPropertyChanged(nameof(CodUnitaBusiness));
                }
            }
        }

        /// <summary>
        /// Codice Linea di prodotto
        /// </summary>
        [DataMember, Column(Name = "CodLineaProdotto")]
        public string CodLineaProdotto
        {
            get => mCodLineaProdotto;
            set
            {
                if (mCodLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodLineaProdotto));
                    mCodLineaProdotto = value;
                    RaiseNotifyPropertyChanged(nameof(CodLineaProdotto));
                }
            }
        }

        /// <summary>
        /// Percentuale
        /// </summary>
        [DataMember, Column(Name = "Percentuale")]
        public decimal Percentuale
        {
            get => mPercentuale;
            set
            {
                // No range check: 150 or -5 is stored as given, and this class does not fix
                // whether the value is on a 0–100 or 0–1 scale.
                if (mPercentuale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Percentuale));
                    mPercentuale = value;
                    RaiseNotifyPropertyChanged(nameof(Percentuale));
                }
            }
        }

        /// <summary>
        /// Unità di misura quantità
        /// </summary>
        [DataMember, Column(Name = "CodUnitaMisura")]
        public string CodUnitaMisura
        {
            get => mCodUnitaMisura;
            set
            {
                if (mCodUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodUnitaMisura));
                    mCodUnitaMisura = value;
                    RaiseNotifyPropertyChanged(nameof(CodUnitaMisura));
                }
            }
        }

        /// <summary>
        /// Quantita
        /// </summary>
        [DataMember, Column(Name = "Qta")]
        public decimal Quantita
        {
            get => mQuantita;
            set
            {
                // Quantita is bound to column Qta. Its unit is the separate CodUnitaMisura string,
                // and changing either leaves the other untouched.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Quantita));
                    mQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(Quantita));
                }
            }
        }

        /// <summary>
        /// Articolo
        /// </summary>
        [DataMember, Column(Name = "CodArt")]
        public string Articolo
        {
            get => mArticolo;
            set
            {
                // Bound to column CodArt; the value is a code string, not a reference to an
                // article object.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Articolo));
                    mArticolo = value;
                    RaiseNotifyPropertyChanged(nameof(Articolo));
                }
            }
        }

        /// <summary>
        /// Codice Operaio
        /// </summary>
        [DataMember, Column(Name = "CodOperaio")]
        public string Operaio
        {
            get => mOperaio;
            set
            {
                // Operaio, Ruolo and Macchina are independent code strings, so a row may carry
                // all, some or none of them.
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Operaio));
                    mOperaio = value;
                    RaiseNotifyPropertyChanged(nameof(Operaio));
                }
            }
        }

        /// <summary>
        /// Codice Ruolo
        /// </summary>
        [DataMember, Column(Name = "CodRuolo")]
        public string Ruolo
        {
            get => mRuolo;
            set
            {
                if (mRuolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Ruolo));
                    mRuolo = value;
                    RaiseNotifyPropertyChanged(nameof(Ruolo));
                }
            }
        }

        /// <summary>
        /// Codice macchina
        /// </summary>
        [DataMember, Column(Name = "CodMacchina")]
        public string Macchina
        {
            get => mMacchina;
            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Macchina));
                    mMacchina = value;
                    RaiseNotifyPropertyChanged(nameof(Macchina));
                }
            }
        }

        /// <summary>
        /// Codice Lavorazione Interna
        /// </summary>
        [DataMember, Column(Name = "CodLavInterna")]
        public string LavorazioneInterna
        {
            get => mLavorazioneInterna;
            set
            {
                if (mLavorazioneInterna != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LavorazioneInterna));
                    mLavorazioneInterna = value;
                    RaiseNotifyPropertyChanged(nameof(LavorazioneInterna));
                }
            }
        }

        /// <summary>
        /// Codice Lavorazione Esterna
        /// </summary>
        [DataMember, Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna
        {
            get => mLavorazioneEsterna;
            set
            {
                // Internal and external processing codes are separate fields, and the class does
                // not stop both from being set on the same row.
                if (mLavorazioneEsterna != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LavorazioneEsterna));
                    mLavorazioneEsterna = value;
                    RaiseNotifyPropertyChanged(nameof(LavorazioneEsterna));
                }
            }
        }

        /// <summary>
        /// Costo Unitario
        /// </summary>
        [DataMember, Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get => mCostoUnitario;
            set
            {
                // CostoUnitario is stored as given, not derived from CostoVB and Quantita, so a
                // Quantita of 0 causes no division here.
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoUnitario));
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged(nameof(CostoUnitario));
                }
            }
        }

        /// <summary>
        /// Tempo Espresso in Ore
        /// </summary>
        [DataMember, Column(Name = "Ore")]
        public int Ore
        {
            get => mOre;
            set
            {
                // Zero is both the default and a valid assignment, so an unset value cannot be
                // told apart from zero hours.
                if (mOre != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Ore));
                    mOre = value;
                    RaiseNotifyPropertyChanged(nameof(Ore));
                }
            }
        }

        /// <summary>
        /// Categoria Merceologica
        /// </summary>
        [DataMember, Column(Name = "CodMerc")]
        public string CategoriaMerceologica
        {
            get => mCategoriaMerceologica;
            set
            {
                // Bound to column CodMerc rather than a column named after the property.
                if (mCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaMerceologica));
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaMerceologica));
                }
            }
        }

        /// <summary>
        /// Link Id Riga Prima nota
        /// </summary>
        [DataMember, Column(Name = "LinkIdRigaPrimaNota")]
        public int LinkIdRigaPrimaNota
        {
            get => mLinkIdRigaPrimaNota;
            set
            {
                // A link Id of 0 is the default. The setter checks nothing against
                // LinkNrRigaPrimaNota, so the Id and row number can disagree.
                if (mLinkIdRigaPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LinkIdRigaPrimaNota));
                    mLinkIdRigaPrimaNota = value;
                    RaiseNotifyPropertyChanged(nameof(LinkIdRigaPrimaNota));
                }
            }
        }

        /// <summary>
        /// Link Numero Riga Prima nota
        /// </summary>
        [DataMember, Column(Name = "LinkNrRigaPrimaNota")]
        public int LinkNrRigaPrimaNota
        {
            get => mLinkNrRigaPrimaNota;
            set
            {
                // Written independently of LinkIdRigaPrimaNota, so updating one half of the link
                // leaves the other half as it was.
                if (mLinkNrRigaPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LinkNrRigaPrimaNota));
                    mLinkNrRigaPrimaNota = value;
                    RaiseNotifyPropertyChanged(nameof(LinkNrRigaPrimaNota));
                }
            }
        }

        /// <summary>
        /// Link Id Riga Analitica Personalizzata
        /// </summary>
        [DataMember, Column(Name = "LinkIdRiga")]
        public int LinkIdRiga
        {
            get => mLinkIdRiga;
            set
            {
                // LinkIdRiga and DescrizioneLinkIdRiga are independent, so a new link Id keeps the
                // old description until that property is written separately.
                if (mLinkIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LinkIdRiga));
                    mLinkIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(LinkIdRiga));
                }
            }
        }

        /// <summary>
        /// Link Numero Riga Analitica Personalizzata
        /// </summary>
        [DataMember, Column(Name = "LinkNrRiga")]
        public int LinkNrRiga
        {
            get => mLinkNrRiga;
            set
            {
                if (mLinkNrRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LinkNrRiga));
                    mLinkNrRiga = value;
                    RaiseNotifyPropertyChanged(nameof(LinkNrRiga));
                }
            }
        }

        /// <summary>
        /// Descrizione visualizzato con LinkIdRiga
        /// </summary>
        [DataMember, Column(Name = "DescrizioneLinkIdRiga")]
        public string DescrizioneLinkIdRiga
        {
            get => mDescrizioneLinkIdRiga;
            set
            {
                // Same string guard as the other codes: null over "" counts as a change, and the
                // text is stored untrimmed.
                if (mDescrizioneLinkIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneLinkIdRiga));
                    mDescrizioneLinkIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneLinkIdRiga));
                }
            }
        }

        /// <summary>
        /// Data competenza
        /// </summary>
        [DataMember, Required, Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get => mDataCompetenza;
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning the same
                // instant marked Utc over a Local value is treated as equal, so the stored Kind
                // stays the old one.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenza));
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged(nameof(DataCompetenza));
                }
            }
        }

        /// <summary>
        /// Codice causale analitica
        /// </summary>
        [DataMember, Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get => mCausaleAnalitica;
            set
            {
                // Bound to column CodCausaleAnalitica, while the header entity binds its property
                // of the same name to CodCausale.
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleAnalitica));
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleAnalitica));
                }
            }
        }

        /// <summary>
        /// Segno causale analitica riga di origine
        /// </summary>
        [DataMember, Column(Name = "SegnoCausaleAnaliticaRigaOriginale")]
        public Segno SegnoCausaleAnaliticaRigaOriginale { get; set; }

        /// <summary>
        /// Segno importo riga di origine
        /// </summary>
        [DataMember, Column(Name = "SegnoImportoRigaOriginale")]
        public Segno SegnoImportoRigaOriginale { get; set; }
    }
}
