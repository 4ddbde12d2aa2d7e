/*
 * Defines GestioneDistintaBaseNeutraEntity, whose legame and fase rows carry formula text next to
 * their numeric values, and the two row classes that hold that text. When the base class loads a
 * row, the overrides copy each numeric value into its formula string. The SetRigaLegami…Calcolo
 * and SetRigaFaseQuantitaCalcolo methods go the other way: they parse the string back into the
 * number and fall to zero when it is not a plain decimal. OnIsValid runs the formulas through
 * FormulaParser.CRLCheckParse and adds one error per failing field to the shared MessageList. The
 * variant and option category lists get numbered tags ({V01}, {O01}, …) while CodiceDistinta is
 * set, and are emptied when it is blank.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// GestioneDistintaBase
    /// </summary>
    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public class GestioneDistintaBaseNeutraEntity : GestioneDistintaBaseEntity
    {

        #region Fields
        /// <summary>
        /// Backing field for CategorieVarianti; SetCategorieVariantiArticolo fills it with one
        /// RigaVarianti per variant category, tagged {V01}, {V02} and so on.
        /// </summary>
        private ObservableList<RigaVarianti> mCategorieVarianti;
        /// <summary>
        /// Backing field for CategorieOpzioni; holds only the entries filtered as Opzione, tagged
        /// {O01}, {O02} and so on.
        /// </summary>
        private ObservableList<RigaVarianti> mCategorieOpzioni;
        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Both category lists are assigned through their setters, so they start as empty lists
        /// rather than null, and each assignment raises the change notifications because the fields
        /// were null.
        /// </summary>
        public GestioneDistintaBaseNeutraEntity()
            : base()
        {

            // Must run before any SetCategorie… call, since those methods add to these lists
            // without creating them.
            CategorieVarianti = new ObservableList<RigaVarianti>();
            CategorieOpzioni = new ObservableList<RigaVarianti>();
        }

        #endregion

        #region Methods

        #region Properties

        /// <summary>
        /// Tipo Distinta
        /// </summary>
        [DataMember(Name = "T12")]
        [Column(Name = "TipoDistinta")]
        public override TipoDistintaBase TipoDistintaBase { get { return TipoDistintaBase.DistintaBaseNeutra; } }

        /// <summary>
        /// Righe Legami
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLegameDistintaBaseNeutra> RigheLegami { get; set; }
               
        /// <summary>
        /// Righe Fasi
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaFaseDistintaBaseNeutra> RigheFasi { get; set; }

        /// <summary>
        /// Categorie Varianti
        /// </summary>
        [DataMember]
        [Column(Name = "CategorieVarianti")]
        public ObservableList<RigaVarianti> CategorieVarianti
        {
            
            get { return mCategorieVarianti; }

            set
            {
                // Reference comparison: assigning the same list instance raises nothing, while a
                // new instance raises Changing before the store and Changed after it.
                if (mCategorieVarianti != value)
                {
                    RaiseNotifyPropertyChanging("CategorieVarianti");
                    mCategorieVarianti = value;
                    RaiseNotifyPropertyChanged("CategorieVarianti");
                }
            }
        }

        /// <summary>
        /// Categorie Opzioni
        /// </summary>
        [DataMember]
        [Column(Name = "CategorieOpzioni")]
        public ObservableList<RigaVarianti> CategorieOpzioni
        {
            get { return mCategorieOpzioni; }

            set
            {
                // Same notify-on-change rule as CategorieVarianti.
                if (mCategorieOpzioni != value)
                {
                    RaiseNotifyPropertyChanging("CategorieOpzioni");
                    mCategorieOpzioni = value;
                    RaiseNotifyPropertyChanged("CategorieOpzioni");
                }
            }
        }
        #endregion

        #region AbstractBindableEntity

        /// <summary>
        /// Hands the typed legame collection to base-class code as a plain IList, returning the
        /// same instance rather than a copy.
        /// </summary>
        public override IList GetRigheLegami()
        {
            return this.RigheLegami;
        }

        /// <summary>
        /// Same as GetRigheLegami, for the fase collection.
        /// </summary>
        public override IList GetRigheFasi()
        {
            return this.RigheFasi;
        }

        /// <summary>
        /// Implementazione di logiche custom di validazione
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base rules run first, so their messages come before the formula errors. Nothing here
            // returns early, so every failing field on every row adds its own message.
            base.OnIsValid(messageList);
            
            // Filled by CRLCheckParse through ref and placed in the {1} slot of each formula
            // error.
            string resultString = string.Empty;
            //Controllo coerenza formule righe legami
            foreach (RigaLegameDistintaBaseNeutra riga in this.GetRigheLegami<RigaLegameDistintaBaseNeutra>().ToList())
            {
                // Cleared at the start of each legame row; the ToList above makes the loop walk a
                // snapshot of the rows.
                resultString = "";
                // The six numeric formula fields are checked with TipoCheck.Tutti, SoloSeCalcolo
                // with TipoCheck.SoloFormula. Each false return adds an error that names the row
                // by its Sequenza.
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.QuantitaCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La Quantità contiene una formula non valida: {1} ",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }

                // A quantity formula is rejected when it contains the literal tag {QtaLegame},
                // even if it parses. The match is case-sensitive, and the null check keeps
                // Contains from throwing.
                if (riga.QuantitaCalcolo != null && riga.QuantitaCalcolo.Contains("{QtaLegame}"))
                {
                    messageList.Add(new MessageItem("Riga: {0} - Il Tag {1} non è ammesso nella formula Quantità",
                        -1, MessageType.Error, riga.Sequenza.ToString(),"{QtaLegame}"));
                }
                
                // Percentage quantity, coefficient, scrap, sfrido and unit cost formulas follow,
                // each checked on its own, so one row can yield up to seven messages.
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.QuantitaPercentualeCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La Quantità Percentuale contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.CoefficienteCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - Il Coefficiente contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.PercentualeScartoCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La Percentuale Scarto contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.PercentualeSfridoCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La Percentuale Sfrido contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.CostoUnitarioCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - Il Costo Unitario contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                
                // SoloSe holds a condition, so it goes through SoloFormula instead of Tutti.
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloFormula, riga.SoloSeCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La campo Solo Se contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
               

            }
            // Fase rows get two formula checks, Quantita and SoloSe, plus the quantity-tag rule
            // below for some phase types.
            foreach (RigaFaseDistintaBaseNeutra riga in this.GetRigheFasi<RigaFaseDistintaBaseNeutra>().ToList())
            {
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, riga.QuantitaCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La Quantità contiene una formula non valida: {1}",
                    -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }
                
                
                if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloFormula, riga.SoloSeCalcolo, ref resultString))
                {
                    messageList.Add(new MessageItem("Riga: {0} - La campo Solo Se contiene una formula non valida: {1}",
                        -1, MessageType.Error, riga.Sequenza.ToString(), resultString));
                }

                // Only Avvio and Fine phases are barred from making their SoloSe condition depend
                // on the quantity.
                if (riga.TipoFase == TipoFaseProduzione.Avvio || riga.TipoFase == TipoFaseProduzione.Fine)
                {
                    // Both sides are upper-cased, so the match ignores case: '{qta} > 5' becomes
                    // '{QTA} > 5', contains '{QTA}' and is rejected. A blank condition skips the
                    // check.
                    if (!string.IsNullOrWhiteSpace(riga.SoloSeCalcolo) && riga.SoloSeCalcolo.ToUpper().Contains("{Qta}".ToUpper()))
                    {
                        messageList.Add(new MessageItem("Riga: {0} - Il campo Solo Se non può includere la dicitura Qta"
                        , -1, MessageType.Error, riga.Sequenza.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Carica la riga con formula
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="result"></param>
        public override void SetRigaLegamiDistintaBase(RigaLegameDistintaBase riga, RigaLegameDistintaBaseResult result)
        {
            // riga must be a RigaLegameDistintaBaseNeutra or the casts at the end throw
            // InvalidCastException. CodiceFiglio is captured before the base call because the base
            // may replace it while loading from result. After the base fills the numbers, the
            // casts copy Quantita, QuantitaPercentuale, Coefficiente, PercentualeScarto,
            // PercentualeSfrido and CostoUnitario into their formula strings via ToString.
            // SoloSeCalcolo is left untouched.
            string codiceFiglio = riga.CodiceFiglio;

            base.SetRigaLegamiDistintaBase(riga, result);

            if (!string.IsNullOrWhiteSpace(codiceFiglio))
            {
                // Only a code containing '{' or '(=' counts as formula text worth keeping. For
                // example, '{V01}-X' is written back over the base's value, while a plain code
                // such as 'ABC' keeps whatever the base set.
                if (codiceFiglio.Contains("{") || codiceFiglio.Contains("(="))
                {
                    // The original text is restored only when result carries a non-blank
                    // CodiceFiglio; otherwise the base's outcome stands.
                    if (result != null && !string.IsNullOrWhiteSpace(result.CodiceFiglio))
                    {
                        riga.CodiceFiglio = codiceFiglio;
                    }
                }
            }
            ((RigaLegameDistintaBaseNeutra)riga).QuantitaCalcolo = riga.Quantita.ToString();
            ((RigaLegameDistintaBaseNeutra)riga).QuantitaPercentualeCalcolo = riga.QuantitaPercentuale.ToString();
            ((RigaLegameDistintaBaseNeutra)riga).CoefficienteCalcolo = riga.Coefficiente.ToString();
            ((RigaLegameDistintaBaseNeutra)riga).PercentualeScartoCalcolo = riga.PercentualeScarto.ToString();
            ((RigaLegameDistintaBaseNeutra)riga).PercentualeSfridoCalcolo = riga.PercentualeSfrido.ToString();
            ((RigaLegameDistintaBaseNeutra)riga).CostoUnitarioCalcolo = riga.CostoUnitario.ToString();
        }


        /// <summary>
        /// Sse le cose sono correttamente settare per gesitre tipi calcolo nelle quantita
        /// </summary>
        /// <param name="riga"></param>
        public override void SetRigaLegameTipoQuantita(RigaLegameDistintaBase riga)
        {
            // The base runs first, so the numeric values are settled before they are copied. For
            // Pezzi only the quantity and coefficient strings are refreshed; any other
            // TipoQuantita also refreshes the percentage quantity string. riga must be a
            // RigaLegameDistintaBaseNeutra or the casts throw.
            base.SetRigaLegameTipoQuantita(riga);

            if (riga.TipoQuantita == TipoQuantitaDistinta.Pezzi)
            {
                ((RigaLegameDistintaBaseNeutra)riga).QuantitaCalcolo = riga.Quantita.ToString();
                ((RigaLegameDistintaBaseNeutra)riga).CoefficienteCalcolo = riga.Coefficiente.ToString();
            }
            else
            {
                ((RigaLegameDistintaBaseNeutra)riga).QuantitaCalcolo = riga.Quantita.ToString();
                ((RigaLegameDistintaBaseNeutra)riga).QuantitaPercentualeCalcolo = riga.QuantitaPercentuale.ToString();
                ((RigaLegameDistintaBaseNeutra)riga).CoefficienteCalcolo = riga.Coefficiente.ToString();
            }
        }

        /// <summary>
        /// Aggiorna la quantita in base alla formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiQuantitaCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // Inverse of the copy in SetRigaLegamiDistintaBase. decimal.TryParse uses the current
            // culture, as ToString does, so a copied value round-trips. Anything that is not a
            // plain number, such as null, an empty string or '{V01}*2', sets Quantita to zero
            // instead of throwing.
            decimal resultDecimal = new decimal();

            if (decimal.TryParse(rigaLegame.QuantitaCalcolo, out resultDecimal))
            {
                rigaLegame.Quantita = resultDecimal;
            }
            else
            {
                // Zero replaces the previous value; it is not kept.
                rigaLegame.Quantita = decimal.Zero;
            }
        }

        /// <summary>
        /// Aggiorna la quantita percentuale in base alla formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiQuantitaPercentualeCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // Same parse-or-zero rule. In a comma-decimal culture, '12,5' gives 12.5; a formula
            // such as '{V01}/2' gives 0.
            decimal resultDecimal = new decimal();
            if (decimal.TryParse(rigaLegame.QuantitaPercentualeCalcolo, out resultDecimal))
            {
                rigaLegame.QuantitaPercentuale = resultDecimal;
            }
            else
            {
                rigaLegame.QuantitaPercentuale = decimal.Zero;
            }
        }
        /// <summary>
        /// Aggiorna il coeficciente  in base alla formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiCoefficienteCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // The extra braces below only form a block; the rule is the same parse-or-zero as the
            // other Calcolo methods.
            decimal resultDecimal = new decimal();
            {
                if (decimal.TryParse(rigaLegame.CoefficienteCalcolo, out resultDecimal))
                {
                    rigaLegame.Coefficiente = resultDecimal;
                }
                else
                {
                    rigaLegame.Coefficiente = decimal.Zero;

                }
            }
        }
        /// <summary>
        /// aggiorna la percentuale di scarato in base alla formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiPercentualeScartoCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // Parse-or-zero: formula text here leaves PercentualeScarto at 0, not at its earlier
            // value.
            decimal resultDecimal = new decimal();
            if (decimal.TryParse(rigaLegame.PercentualeScartoCalcolo, out resultDecimal))
            {
                rigaLegame.PercentualeScarto = resultDecimal;
            }
            else
            {
                rigaLegame.PercentualeScarto = decimal.Zero;
            }
        }

        /// <summary>
        /// Aggiorna la percentuale di sfrido in rapporto alla formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiPercentualeSfridoCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // Parse-or-zero for PercentualeSfrido, as for the other legame fields.
            decimal resultDecimal = new decimal();
            if (decimal.TryParse(rigaLegame.PercentualeSfridoCalcolo, out resultDecimal))
            {
                rigaLegame.PercentualeSfrido = resultDecimal;
            }
            else
            {
                rigaLegame.PercentualeSfrido = decimal.Zero;
            }
        }

        /// <summary>
        /// Aggiorna il costo unitario in base alle formula
        /// </summary>
        /// <param name="rigaLegame"></param>
        public void SetRigaLegamiCostoUnitarioCalcolo(RigaLegameDistintaBaseNeutra rigaLegame)
        {
            // Parse-or-zero for CostoUnitario: '4.20' in an invariant-style culture gives 4.20,
            // and unparsable text gives 0.
            decimal resultDecimal = new decimal();
            if (decimal.TryParse(rigaLegame.CostoUnitarioCalcolo, out resultDecimal))
            {
                rigaLegame.CostoUnitario = resultDecimal;
            }
            else
            {
                rigaLegame.CostoUnitario = decimal.Zero;
            }
        }
      

        /// <summary>
        /// Carica la riga con formula
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="result"></param>
        public override void SetRigaFasiDistintaBase(RigaFaseDistintaBase riga, RigaFaseDistintaBaseResult result)
        {
            // The base runs first, so Quantita holds the loaded value before it is copied into
            // QuantitaCalcolo. riga must be a RigaFaseDistintaBaseNeutra or the cast throws.
            base.SetRigaFasiDistintaBase(riga, result);

            ((RigaFaseDistintaBaseNeutra)riga).QuantitaCalcolo = riga.Quantita.ToString();
        }

        /// <summary>
        /// Carica la riga con formula
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="result"></param>
        /// <param name="valuta"></param>
        public override void SetRigaFasiDistintaBase(RigaFaseDistintaBase riga, RigaFaseDistintaBaseResult result, Valuta valuta)
        {
            // Same as the two-argument overload, with valuta passed to the base unchanged.
            base.SetRigaFasiDistintaBase(riga, result, valuta);

            ((RigaFaseDistintaBaseNeutra)riga).QuantitaCalcolo = riga.Quantita.ToString();

        }
        /// <summary>
        /// Aggiorna la quantità in base alla formula
        /// </summary>
        /// <param name="rigaFase"></param>
        public void SetRigaFaseQuantitaCalcolo(RigaFaseDistintaBaseNeutra rigaFase)
        {
            // Parse-or-zero for fase rows: QuantitaCalcolo '3' sets Quantita to 3, while '{Qta}*2'
            // or null sets it to 0.
            decimal resultDecimal = new decimal();

            if (decimal.TryParse(rigaFase.QuantitaCalcolo, out resultDecimal))
            {
                rigaFase.Quantita = resultDecimal;
            }
            else
            {
                rigaFase.Quantita = decimal.Zero;
            }
           
        }
        /// <summary>
        /// Set con i dati delle categorie e varianti
        /// </summary>
        /// <param name="categorieVariantiArticolo"></param>
        public void SetCategorieVariantiArticolo(List<CategorieVariantiArticolo> categorieVariantiArticolo)
        {
            // With CodiceDistinta set, rows are appended to the existing list without clearing it
            // first. With a blank code the list is emptied and the argument is not read.
            if (!String.IsNullOrWhiteSpace(CodiceDistinta))
            {
                // Tags are numbered from 1 in input order: the first category gets {V01} and the
                // tenth {V10}. PadLeft only pads to two digits, so the hundredth becomes {V100}.
                short sequenza = 1;
                
                // categorieVariantiArticolo must not be null on this branch, or foreach throws
                // NullReferenceException.
                foreach (CategorieVariantiArticolo categoria in categorieVariantiArticolo )
                {
                    RigaVarianti rigaVarianti = new RigaVarianti();
                    rigaVarianti.Tag = "{V" + sequenza.ToString().PadLeft(2,'0') +"}";
                    rigaVarianti.CodiceCategoria = categoria.CodiceCategoria;
                    rigaVarianti.Descrizione = categoria.Descrizione;
                    // Adding relies on CategorieVarianti being non-null, as the constructor
                    // ensures unless a caller has replaced it with null.
                    CategorieVarianti.Add(rigaVarianti);
                    sequenza++;
                }
            }
            else 
            {
                if(CategorieVarianti != null)
                { 
                    // Rows are removed one by one while looping over a ToList snapshot, so Remove
                    // never runs against the list being enumerated.
                    foreach (RigaVarianti rigaDistinta in CategorieVarianti.ToList())
                    {
                        CategorieVarianti.Remove(rigaDistinta);
                    }
                }
            }
        }

        /// <summary>
        /// Set con i dati delle categorie e opzioni
        /// </summary>
        /// <param name="categorieOpzioniArticolo"></param>
        public void SetCategorieOpzioniArticolo(List<CategoriaVarianteOpzione> categorieOpzioniArticolo)
        {
            // Mirrors SetCategorieVariantiArticolo for options: it appends without clearing when
            // CodiceDistinta is set and empties the list otherwise.
            if (!String.IsNullOrWhiteSpace(CodiceDistinta))
            {
                short sequenza = 1;
                
                // Only entries whose TipoVarianteOpzione is Opzione get a row, and sequenza counts
                // only those. With input [Variante, Opzione, Opzione], the tags are {O01} and
                // {O02}.
                foreach (CategoriaVarianteOpzione categoria in categorieOpzioniArticolo.Where(a => a.TipoVarianteOpzione == TipoVarianteOpzione.Opzione))
                {
                    RigaVarianti rigaVarianti = new RigaVarianti();
                    rigaVarianti.Tag = "{O" + sequenza.ToString().PadLeft(2, '0') + "}";
                    // The code comes from Codice here, where the variant method reads
                    // CodiceCategoria.
                    rigaVarianti.CodiceCategoria = categoria.Codice;
                    rigaVarianti.Descrizione = categoria.Descrizione;
                    CategorieOpzioni.Add(rigaVarianti);
                    sequenza++;
                }
            }
            else
            {
                if (CategorieOpzioni != null)
                {
                    foreach (RigaVarianti rigaDistinta in CategorieOpzioni.ToList())
                    {
                        CategorieOpzioni.Remove(rigaDistinta);
                    }
                }
            }
        }
        #endregion
        #endregion
    }

        /// <summary>
        /// DistintaBase
        /// </summary>
        [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaLegameDistintaBaseNeutra : RigaLegameDistintaBase
    {

		#region Fields
		/// <summary>
		/// Formula text behind the row's numeric fields, stored in its own columns and serialized
		/// under the names L34 to L40, separate from the numbers that the parse-or-zero methods
		/// fill.
		/// </summary>
		private string mQuantitaCalcolo;
		private string mQuantitaPercentualeCalcolo;
		private string mCoefficienteCalcolo;
        private string mPercentualeScartoCalcolo;
        private string mPercentualeSfridoCalcolo;
        private string mCostoUnitarioCalcolo;
        private string mSoloSeCalcolo;
        #endregion

        #region Methods
	
		/// <summary>
        /// Quantita calcolo
		/// </summary>
        [Column(Name = "QtaCalc")]
        [DataMember(Name = "L34")]
        public string QuantitaCalcolo
		{
            get { return this.mQuantitaCalcolo; }

			set
			{
				// Ordinal string comparison: setting identical text raises nothing, while a change
				// raises Changing before the store and Changed after it. The other formula
				// properties follow the same pattern.
				if (this.mQuantitaCalcolo != value)
				{
                    RaiseNotifyPropertyChanging("QuantitaCalcolo");
                    this.mQuantitaCalcolo = value;
                    RaiseNotifyPropertyChanged("QuantitaCalcolo");
				}
			}
		}

        /// <summary>
        /// Quantità percentuale calcolo
        /// </summary>
        [Column(Name = "PercQtaCalc")]
        [DataMember(Name = "L35")]
        public string QuantitaPercentualeCalcolo
        {
            get { return this.mQuantitaPercentualeCalcolo; }

            set
            {
                if (this.mQuantitaPercentualeCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaPercentualeCalcolo");
                    this.mQuantitaPercentualeCalcolo = value;
                    RaiseNotifyPropertyChanged("QuantitaPercentualeCalcolo");
                }
            }
        }

        /// <summary>
        /// Coefficiente calcolo
        /// </summary>
        [Column(Name = "CoefficienteCalc")]
        [DataMember(Name = "L36")]
        public string CoefficienteCalcolo
        {
            get { return this.mCoefficienteCalcolo; }

            set
            {
                if (this.mCoefficienteCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("CoefficienteCalcolo");
                    this.mCoefficienteCalcolo = value;
                    RaiseNotifyPropertyChanged("CoefficienteCalcolo");
                }
            }
        }

        /// <summary>
        /// Percentuale scarto calcolo
        /// </summary>
        [Column(Name = "PercScartoCalc")]
        [DataMember(Name = "L37")]
        public string PercentualeScartoCalcolo
        {
            get { return this.mPercentualeScartoCalcolo; }

            set
            {
                if (this.mPercentualeScartoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScartoCalcolo");
                    this.mPercentualeScartoCalcolo = value;
                    RaiseNotifyPropertyChanged("PercentualeScartoCalcolo");
                }
            }
        }

        /// <summary>
        /// Percentuale sfrido calcolo
        /// </summary>
        [Column(Name = "PercSfridoCalc")]
        [DataMember(Name = "L38")]
        public string PercentualeSfridoCalcolo
        {
            get { return this.mPercentualeSfridoCalcolo; }

            set
            {
                if (this.mPercentualeSfridoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeSfridoCalcolo");
                    this.mPercentualeSfridoCalcolo = value;
                    RaiseNotifyPropertyChanged("PercentualeSfridoCalcolo");
                }
            }
        }

        /// <summary>
        /// Costo unitario calcolo
        /// </summary>
        [Column(Name = "CostoUnitCalc")]
        [DataMember(Name = "L39")]
        public string CostoUnitarioCalcolo
        {
            get { return this.mCostoUnitarioCalcolo; }

            set
            {
                if (this.mCostoUnitarioCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitarioCalcolo");
                    this.mCostoUnitarioCalcolo = value;
                    RaiseNotifyPropertyChanged("CostoUnitarioCalcolo");
                }
            }
        }

        /// <summary>
        /// Solo se calcolo
        /// </summary>
        [Column(Name = "SoloSeCalc")]
        [DataMember(Name = "L40")]
        public string SoloSeCalcolo
        {
            // OnIsValid only checks this condition; no method here fills it from, or parses it
            // into, a numeric field.
            get { return this.mSoloSeCalcolo; }

            set
            {
                if (this.mSoloSeCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("SoloSeCalcolo");
                    this.mSoloSeCalcolo = value;
                    RaiseNotifyPropertyChanged("SoloSeCalcolo");
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// DistintaBase
    /// </summary>
    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaFaseDistintaBaseNeutra : RigaFaseDistintaBase
    {
		#region Fields
        /// <summary>
        /// Formula text for the fase row's quantity and SoloSe condition, serialized as F30 and
        /// F31.
        /// </summary>
        private string mQuantitaCalcolo;
        private string mSoloSeCalcolo;
        #endregion

        #region Methods
	
		/// <summary>
        /// Quantita calcolo
		/// </summary>
        [Column(Name = "QtaCalc")]
        [DataMember(Name = "F30")]
		public string QuantitaCalcolo
		{
            get { return this.mQuantitaCalcolo; }

			set
			{
				// Notifications fire only when the text actually changes, Changing before the
				// store and Changed after it.
				if (this.mQuantitaCalcolo != value)
				{
                    RaiseNotifyPropertyChanging("QuantitaCalcolo");
                    this.mQuantitaCalcolo = value;
                    RaiseNotifyPropertyChanged("QuantitaCalcolo");
                }
			}
		}

        /// <summary>
        /// Solo se calcolo
        /// </summary>
        [Column(Name = "SoloSeCalc")]
        [DataMember(Name = "F31")]
        public string SoloSeCalcolo
        {
            get { return this.mSoloSeCalcolo; }

            set
            {
                if (this.mSoloSeCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("SoloSeCalcolo");
                    this.mSoloSeCalcolo = value;
                    RaiseNotifyPropertyChanged("SoloSeCalcolo");
                }
            }
        }

        #endregion
    }
}
