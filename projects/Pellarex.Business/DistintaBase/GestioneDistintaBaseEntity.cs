/*
 * Validates and fills the rows of a distinta base, which holds component rows (legami) and phase
 * rows (fasi). It also keeps the CodicePadre of each phase row equal to CodiceDistinta. The
 * concrete subclass supplies the phase list through GetRigheFasi, and every method here that reads
 * phases goes through it or through its typed overload. The phase-filling methods copy values from
 * a cycle result into RigaFaseDistintaBase fields and store the times and costs a second time in
 * the Anagrafico fields. SetCostoManodopera and SetCostoLavorazione later read those Anagrafico
 * costs when they rebuild a cost after its time changes.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;


namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Abstract: a subclass supplies the phase list, and the component rows are read through
    /// GetRigheLegami.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class GestioneDistintaBaseEntity : GestioneDistintaBaseEntityBase
    {
        #region Methods  

        /// <summary>
        /// Returns the phase list untyped. The code here counts it, enumerates it or casts its
        /// elements, so each element must be a RigaFaseDistintaBase or those casts throw.
        /// </summary>
        public abstract IList GetRigheFasi();
        /// <summary>
        /// Casts lazily, so an element of the wrong type throws InvalidCastException only when the
        /// result is enumerated, not when this method is called.
        /// </summary>
        public IEnumerable<T> GetRigheFasi<T>() => GetRigheFasi().Cast<T>();

        #endregion Methods

        #region Properties      

        /// <summary>
        /// Always returns DistintaBase for this class, whatever the instance state.
        /// </summary>
        [EstroAF.Column(Name = "TipoDistinta")]
        [DataMember(Name = "T12")]
        public override TipoDistintaBase TipoDistintaBase => TipoDistintaBase.DistintaBase;

        #endregion Properties

        #region Override Methods      

        /// <summary>
        /// Adds only warnings, after the base checks. If there are no legami and no fasi it warns
        /// once and adds no row rule. If legami exist it adds a rule that flags any row whose
        /// non-blank CodiceFiglio equals CodiceDistinta. CheckValidationRules runs last in every
        /// case, including when no rule was added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            RowValidations righeLegamiValidations = new RowValidations();

            if ((GetRigheLegami().Count == 0) && (GetRigheFasi().Count == 0))
            {
                messageList.Add(new MessageItem("Impostare righe di legami o di fasi alla Distinta Base {0}", -1, MessageType.Warning, CodiceDistinta.ToString()));
            }
            else if (GetRigheLegami().Count > 0)
            {
                //Verifico che  la riga legame non sia identica alla distinta padre
                righeLegamiValidations.Add(new RowValidation<RigaLegameDistintaBase>
                {
                    Predicate = a =>
                        !string.IsNullOrWhiteSpace(a.CodiceFiglio) && (a.CodiceFiglio == CodiceDistinta),
                    Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un codice Articolo differente dal codice Distinta Base", -1, MessageType.Warning, pos)
                });
            }

            // The GeneraDettagli limit is checked only when the Produzione module is licensed, and
            // it ignores phase type. For example, three phases with two of them flagged give a
            // single warning.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione) && GetRigheFasi().Count > 0)
            {
                //se è gestita la modalità avanzamento nei cicli semplificati non è consentito mettere più di una fase interna con l'opzione Genera Dettagli attiva
                if (GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.GeneraDettagli).Count() > 1)
                {
                    messageList.Add(new MessageItem("E' stata inserita più di una fase interna con l'opzione Genera Dettagli di Movimentazione all'Avanzamento. Controllare la colonna Genera Dettagli", -1, MessageType.Warning));
                }
            }

            //Valida le righe dei legami
            RigheLegameExt.CheckValidationRules(GetRigheLegami<RigaLegameDistintaBase>(), righeLegamiValidations, messageList);
        }

        /// <summary>
        /// The base call sets the distinta code from the article first. The loop then copies the
        /// resulting CodiceDistinta into each phase's CodicePadre, so swapping the two steps would
        /// copy the old code.
        /// </summary>
        public override void SetCodiceDistintaBase(ProdottiArticoli articolo)
        {
            base.SetCodiceDistintaBase(articolo);

            foreach (RigaFaseDistintaBase riga in GetRigheFasi())
            {
                riga.CodicePadre = CodiceDistinta;
            }
        }

        /// <summary>
        /// TipoFiglio is copied only when result is non-null, while TipoQuantita always comes from
        /// ParametriDistintaBase. Both are set before the base call runs on the same row.
        /// </summary>
        public override void SetRigaLegamiDistintaBase(RigaLegameDistintaBase riga, RigaLegameDistintaBaseResult result)
        {
            if (result != null)
            {
                riga.TipoFiglio = result.TipoFiglio;
            }

            riga.TipoQuantita = ParametriDistintaBase.TipoQuantita;

            base.SetRigaLegamiDistintaBase(riga, result);
        }

        #endregion Override Methods      

        #region Virtual Methods
        /// <summary>
        /// Imposta la riga legame.
        /// Il metodo richiede la presenza di ParametriDistintaBase.TipoQuantita
        /// </summary>
        /// <param name="rigaLegame"></param>
        public virtual void SetRigaLegameTipoQuantita(RigaLegameDistintaBase rigaLegame)
        {
            // Percentage mode keeps QuantitaPercentuale and forces Quantita to 0 and Coefficiente
            // to 1. Any other mode clears the percentage and the coefficient and resets Quantita
            // to 1, discarding previous values.
            if (rigaLegame.TipoQuantita == TipoQuantitaDistinta.PercentualeSuAcquisto)
            {
                rigaLegame.Quantita = 0.0m;
                rigaLegame.Coefficiente = 1.0m;
            }
            else
            {
                rigaLegame.QuantitaPercentuale = 0.0m;
                rigaLegame.Coefficiente = 0.0m;
                rigaLegame.Quantita = 1.0m;
            }
        }

        public virtual void SetRigaLegameSequenzaFase(RigaLegameDistintaBase rigaLegame, RigaFaseDistintaBase rigaFaseCollegata)
        {
            // The component row is linked only when SequenzaFase is non-zero and a phase was
            // found, in which case the phase's IdDistinta, IdRiga and CodiceFase are copied. A
            // sequence with no matching phase clears the link and also resets SequenzaFase to 0. A
            // zero sequence clears the link fields.
            if (rigaLegame.SequenzaFase != 0)
            {
                if (rigaFaseCollegata != null)
                {
                    rigaLegame.IdDistintaFase = rigaFaseCollegata.IdDistinta;
                    rigaLegame.IdRigaFase = rigaFaseCollegata.IdRiga;
                    rigaLegame.CodiceFase = rigaFaseCollegata.CodiceFase;
                }
                else
                {
                    rigaLegame.IdDistintaFase = 0;
                    rigaLegame.IdRigaFase = 0;
                    rigaLegame.SequenzaFase = 0;
                    rigaLegame.CodiceFase = string.Empty;
                }
            }
            else
            {
                rigaLegame.IdDistintaFase = 0;
                rigaLegame.IdRigaFase = 0;
                rigaLegame.CodiceFase = string.Empty;
            }
        }

        /// <summary>
        /// Imposta la riga fase.
        /// Il metodo richiede la presenza della proprietà del parametro DataFineLegame
        /// </summary>
        /// <param name="riga">La riga DistintaFasi</param>
        /// <param name="result">La riga ciclo legacy</param>
        public virtual void SetRigaFasiDistintaBase(RigaFaseDistintaBase riga, RigaFaseDistintaBaseResult result)
        {
            // CodicePadre is set even when result is null.
            riga.CodicePadre = CodiceDistinta;

            // A Sequenza of 0 means unassigned, so the row gets the largest sequence in the phase
            // list plus one; for example, 10, 20, 30 give 31. The list must hold at least one row,
            // because Max over an empty sequence throws.
            if (riga.Sequenza == 0)
            {
                riga.Sequenza = GetRigheFasi<RigaFaseDistintaBase>().Max<RigaFaseDistintaBase>(b => b.Sequenza) + 1;
            }

            // Without a result, only CodicePadre and Sequenza change.
            if (result != null)
            {
                riga.TipoFase = result.TipoFaseProduzione;
                riga.CodiceFase = result.CodiceFase;
                riga.Descrizione = result.Descrizione;
                riga.DataInizioValidita = this.DataInizioLegame;
                riga.DataFineValidita = this.DataFineLegame;
                riga.DataFineValidita = result.DataFineValidita;
                // Quantita starts at 1 and is replaced by result.Quantita for Esterna, Interna and
                // Attrezzaggio. Other phase types keep 1.
                riga.Quantita = 1.0m;

                switch (riga.TipoFase)
                {
                    case TipoFaseProduzione.Esterna:
                        riga.UnitaMisura = result.UnitaMisuraBase;
                        riga.Quantita = result.Quantita;
                        riga.CostoUnitario = result.CostoUnitario;
                        break;
                    // Internal and setup phases copy resources, times and costs, and also store
                    // them in the Anagrafico fields that the cost helpers below read. The unit of
                    // measure and unit cost are cleared.
                    case TipoFaseProduzione.Interna:
                    case TipoFaseProduzione.Attrezzaggio:
                        riga.CentroLavoro = result.CentroLavoro;
                        riga.Macchina = result.Macchina;
                        riga.Personale = result.Operaio;
                        riga.CostiOrari = result.ConsideraCostiOrari;

                        riga.TempoManodopera = result.TempoManodopera;
                        riga.TempoLavorazione = result.TempoLavorazione;
                        riga.CostoManodopera = result.CostoManodopera;
                        riga.CostoLavorazione = result.CostoLavorazione;
                        riga.TempoManodoperaAnagrafico = result.TempoManodopera;
                        riga.TempoLavorazioneAnagrafico = result.TempoLavorazione;
                        riga.CostoManodoperaAnagrafico = result.CostoManodopera;
                        riga.CostoLavorazioneAnagrafico = result.CostoLavorazione;

                        riga.UnitaMisura = string.Empty;
                        riga.Quantita = result.Quantita;
                        riga.CostoUnitario = 0.0m;
                        break;
                }
            }
        }

        /// <summary>
        /// Imposta la riga fase.
        /// Il metodo richiede la presenza della proprietà del parametro DataFineLegame
        /// </summary>
        /// <param name="riga">La riga DistintaFasi</param>
        /// <param name="result">La riga ciclo legacy</param>
        /// <param name="valuta">Il tipo di valuta delle risorse interne</param>
        public virtual void SetRigaFasiDistintaBase(RigaFaseDistintaBase riga, RigaFaseDistintaBaseResult result, Valuta valuta)
        {
            // Follows the same steps as the overload without valuta, with four differences.
            // Quantita stays 1 for every phase type. The external unit cost is converted and
            // rounded through valuta. GeneraDettagli is copied for internal phases. The extension
            // fields are reset.
            riga.CodicePadre = CodiceDistinta;

            if (riga.Sequenza == 0)
            {
                riga.Sequenza = GetRigheFasi<RigaFaseDistintaBase>().Max<RigaFaseDistintaBase>(b => b.Sequenza) + 1;
            }

            if (result != null)
            {
                riga.TipoFase = result.TipoFaseProduzione;
                riga.CodiceFase = result.CodiceFase;
                riga.Descrizione = result.Descrizione;
                riga.DataInizioValidita = this.DataInizioLegame;
                riga.DataFineValidita = this.DataFineLegame;
                riga.DataFineValidita = result.DataFineValidita;
                riga.Quantita = 1.0m;

                switch (riga.TipoFase)
                {
                    case TipoFaseProduzione.Esterna:
                        riga.UnitaMisura = result.UnitaMisuraBase;

                        // When the two units differ, the cost is divided by FattoreConversione;
                        // for example, 10 / 4 = 2.5 before rounding. Equal units or a zero factor
                        // use the cost unchanged, which also avoids division by zero.
                        if (result.UnitaMisuraBase != result.UnitaMisuraAcquisto && result.FattoreConversione != 0)
                        {
                            riga.CostoUnitario = valuta.ArrotondaValoreProduzione(result.CostoUnitario / result.FattoreConversione);
                        }
                        else
                        {
                            riga.CostoUnitario = valuta.ArrotondaValoreProduzione(result.CostoUnitario);
                        }
                        break;
                    case TipoFaseProduzione.Interna:
                    case TipoFaseProduzione.Attrezzaggio:
                        riga.CentroLavoro = result.CentroLavoro;
                        riga.Macchina = result.Macchina;
                        riga.Personale = result.Operaio;
                        riga.CostiOrari = result.ConsideraCostiOrari;

                        riga.TempoManodopera = result.TempoManodopera;
                        riga.TempoLavorazione = result.TempoLavorazione;
                        riga.CostoManodopera = result.CostoManodopera;
                        riga.CostoLavorazione = result.CostoLavorazione;
                        riga.TempoManodoperaAnagrafico = result.TempoManodopera;
                        riga.TempoLavorazioneAnagrafico = result.TempoLavorazione;
                        riga.CostoManodoperaAnagrafico = result.CostoManodopera;
                        riga.CostoLavorazioneAnagrafico = result.CostoLavorazione;

                        riga.UnitaMisura = string.Empty;
                        riga.CostoUnitario = 0.0m;
                        // OnIsValid warns when, with Produzione licensed, more than one phase
                        // carries this flag.
                        riga.GeneraDettagli = result.GeneraDettagli;
                        break;
                }

                //Svuoto i campi delle estensioni, perchè nel caso di un cambio del centro lavoro vengono ereditate le vecchie da quello precedente, che non sono coerenti
                if (((AbstractBindableEntity)riga).Extensions != null)
                {
                    // Each defined extension column is reset to DBHelper's default for its column
                    // type. This happens on every call that has a result, whatever the phase type.
                    foreach (var item in ((AbstractBindableEntity)riga).Extensions.Definitions)
                    {
                        ((AbstractBindableEntity)riga).Extensions[item.Name] = DBHelper.GetDefaultValue(item.ColumnType);
                    }
                }

            }
        }

        /// <summary>
        /// Imposta i metodi dai centri di lavoro alla Fase corrente
        /// </summary>
        /// <param name="rigaFase">La fase della distinta base</param>
        /// <param name="centroLavoro">I valori del centro di lavoro</param>
        public void SetCentroLavoroFasiInterne(RigaFaseDistintaBase rigaFase, CentroLavoroResult centroLavoro)
        {
            // Copies the machine, the staff and their times and costs unconditionally, empty
            // values included. CentroLavoro and the Anagrafico copies are not touched, so a later
            // rebuild with oldValue 0 still uses the earlier Anagrafico costs.
            rigaFase.Macchina = centroLavoro.MacchinarioStandard;
            rigaFase.TempoLavorazione = centroLavoro.Macchinario_TempoLavorazione;
            rigaFase.CostoLavorazione = centroLavoro.Macchinario_CostoLavorazione;
            rigaFase.Personale = centroLavoro.PersonaleStandard;
            rigaFase.TempoManodopera = centroLavoro.Personale_TempoManodopera;
            rigaFase.CostoManodopera = centroLavoro.Personale_CostoManodopera;
        }

        /// <summary>
        /// Imposta i metodi dai macchinari alla Fase corrente
        /// </summary>
        /// <param name="rigaFase">La fase della distinta base</param>
        /// <param name="macchinario">I valori del macchinario</param>
        public void SetMacchinarioFasiInterne(RigaFaseDistintaBase rigaFase, Macchinario macchinario)
        {
            // A blank machine centre leaves the phase's current work centre in place.
            if (!string.IsNullOrWhiteSpace(macchinario.CentroLavoro))
            {
                rigaFase.CentroLavoro = macchinario.CentroLavoro;
            }
            // Setup phases take the machine's setup time and cost into the lavorazione fields, and
            // every other type takes its working time and cost.
            if (rigaFase.TipoFase == TipoFaseProduzione.Attrezzaggio)
            {
                rigaFase.TempoLavorazione = macchinario.TempoAttrezzaggio;
                rigaFase.CostoLavorazione = macchinario.CostoAttrezzaggio;
            }
            else
            {
                rigaFase.TempoLavorazione = macchinario.TempoLavorazione;
                rigaFase.CostoLavorazione = macchinario.CostoLavorazione;
            }
        }

        /// <summary>
        /// Imposta i metodi dal personale alla Fase corrente
        /// </summary>
        /// <param name="rigaFase">La fase della distinta base</param>
        /// <param name="personale">I valori del personale</param>
        public void SetPersonaleFasiInterne(RigaFaseDistintaBase rigaFase, Personale personale)
        {
            // A blank staff centre keeps the current work centre, but the time and cost are always
            // overwritten.
            if (!string.IsNullOrWhiteSpace(personale.CentroLavoro))
            {
                rigaFase.CentroLavoro = personale.CentroLavoro;
            }
            rigaFase.TempoManodopera = personale.TempoManodopera;
            rigaFase.CostoManodopera = personale.CostoManodopera;
        }

        /// <summary>
        /// Imposta il costo delle risorse in base al fatto che la distinta gestisce o meno i costi orari
        /// </summary>
        /// <param name="rigaFase"></param>
        /// <param name="oldValue"></param>
        public void SetCostoManodopera(RigaFaseDistintaBase rigaFase, int oldValue)
        {
            // Only phases with CostiOrari are recomputed; otherwise the cost stays as entered.
            // With oldValue > 0 the cost scales with the new time, so a time change from 60 to 120
            // on a cost of 5 gives 120 / 60 * 5 = 10. With oldValue 0 or below, the cost is
            // rebuilt from the Anagrafico cost, so time 1800 with CostoManodoperaAnagrafico 36
            // gives 1800 * 36 / 3600 = 18.
            if (rigaFase.CostiOrari)
            {
                if (oldValue > 0)
                {
                    rigaFase.CostoManodopera = ((decimal)rigaFase.TempoManodopera / (decimal)oldValue) * rigaFase.CostoManodopera;
                }
                else
                {
                    rigaFase.CostoManodopera = ((decimal)rigaFase.TempoManodopera) * (rigaFase.CostoManodoperaAnagrafico / 3600);
                }
            }
        }

        /// <summary>
        /// Imposta il costo delle risorse in base al fatto che la distinta gestisce o meno i costi orari
        /// </summary>
        /// <param name="rigaFase"></param>
        /// <param name="oldValue"></param>
        public void SetCostoLavorazione(RigaFaseDistintaBase rigaFase, int oldValue)
        {
            // Uses the same rule as SetCostoManodopera on the lavorazione fields. For example,
            // oldValue 0, TempoLavorazione 900 and CostoLavorazioneAnagrafico 72 give 900 * 72 /
            // 3600 = 18.
            if (rigaFase.CostiOrari)
            {
                if (oldValue > 0)
                {
                    rigaFase.CostoLavorazione = ((decimal)rigaFase.TempoLavorazione / (decimal)oldValue) * rigaFase.CostoLavorazione;
                }
                else
                {
                    rigaFase.CostoLavorazione = ((decimal)rigaFase.TempoLavorazione) * (rigaFase.CostoLavorazioneAnagrafico / 3600);
                }
            }
        }



        #endregion Virtual Methods
    }
}
