/*
 * Holds a budget record for one Esercizio, with its type, its description and the row lists that
 * set budget figures against actual figures. Scalar and list properties raise changing and changed
 * notifications only when the assigned value differs. RigheBudgetEconomicoCompleta is the working
 * store of budget rows. SetIdRiga and SetNrRiga number new rows from it, and
 * AggiornaRigaBudgetCompleta and DeleteRigaBudgetCompleta add and remove rows by IdRiga.
 * SetRigheBudget copies matching rows into RigheBudgetEconomico, and
 * ImportaValoriBudgetInConsuntivo sums the store's monthly values into the Prev fields of an
 * actual row. A new row must get its IdRiga before it is added, because adding and deleting both
 * match on that id.
 */
namespace Pellarex.Contabilita
{
    #region Imports

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Common;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    #endregion
    /// <summary>
    /// This class was generated for the BDGEconomico table.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BudgetEconomicoEntity : AbstractActiveCardEntity
    {
        #region Members

        private int mIdBudget;

        private short mEsercizio;

        private string mDescrizione;

        private TipoBudgetEconomico mTipoBudget;

        private ObservableList<RigaBudgetEconomicoConsuntivo> mRigheBudgetConsuntivo;

        private ObservableList<RigaBudgetEconomicoBudget> mRigheBudgetEconomico;

        /// <summary>
        /// Full set of budget rows, against which row ids and numbers are computed and prev values
        /// are summed; RigheBudgetEconomico only receives rows copied from here.
        /// </summary>
        private List<RigaBudgetEconomicoBudget> mRigheBudgetEconomicoCompleta;
        
        /// <summary>
        /// Not created by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        private ObservableList<RigaBudgetEconomicoTree> mRigheConti;

        #endregion

        public BudgetEconomicoEntity()
        {
            // The three lists that the methods below read or append to are created here, so those
            // methods can use them on a new instance without a null check.
            this.RigheBudgetConsuntivo = new ObservableList<RigaBudgetEconomicoConsuntivo>();
            this.RigheBudgetEconomico = new ObservableList<RigaBudgetEconomicoBudget>();
            this.RigheBudgetEconomicoCompleta = new List<RigaBudgetEconomicoBudget>();
        }

        #region Properties

        /// <summary>
        /// Proprietà per la colonna IdBudget.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBudget")]
        public int IdBudget
        {
            get
            {
                return this.mIdBudget;
            }
            // Notifications fire only on a real change, with the changing event before the field
            // is written and the changed event after; the other setters follow the same pattern.
            set
            {
                if(this.mIdBudget != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBudget");
                    this.mIdBudget = value;
                    this.RaiseNotifyPropertyChanged("IdBudget");
                }
            }
        }

        /// <summary>
        /// Proprietà per la colonna Esercizio.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Required]
        [Column(Name = "CodEsercizio")]
        public short Esercizio
        {
            get
            {
                return this.mEsercizio;
            }
            set
            {
                if (this.mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    this.mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// Proprietà per la colonna Descrizione.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if(this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Proprietà per la colonna TipoBudget.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoBudget")]
        [Required()]
        public TipoBudgetEconomico TipoBudget
        {
            get
            {
                return this.mTipoBudget;
            }
            set
            {
                if(this.mTipoBudget != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoBudget");
                    this.mTipoBudget = value;
                    this.RaiseNotifyPropertyChanged("TipoBudget");
                }
            }
        }

        /// <summary>
        /// Proprietà per le righe.
        /// </summary>
        [DataMember]
        public ObservableList<RigaBudgetEconomicoConsuntivo> RigheBudgetConsuntivo
        {
            get
            {
                return this.mRigheBudgetConsuntivo;
            }
            set
            {
                if (this.mRigheBudgetConsuntivo != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheBudgetConsuntivo");
                    this.mRigheBudgetConsuntivo = value;
                    this.RaiseNotifyPropertyChanged("RigheBudgetConsuntivo");
                }
            }
        }

        /// <summary>
        /// Proprietà per le righe.
        /// </summary>
        [DataMember]
        public ObservableList<RigaBudgetEconomicoBudget> RigheBudgetEconomico
        {
            get
            {
                return this.mRigheBudgetEconomico;
            }
            set
            {
                if (this.mRigheBudgetEconomico != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheBudgetEconomico");
                    this.mRigheBudgetEconomico = value;
                    this.RaiseNotifyPropertyChanged("RigheBudgetEconomico");
                }
            }
        }

        /// <summary>
        /// Proprietà per le righe.
        /// </summary>
        [DataMember]
        public List<RigaBudgetEconomicoBudget> RigheBudgetEconomicoCompleta
        {
            get
            {
                return this.mRigheBudgetEconomicoCompleta;
            }
            set
            {
                if (this.mRigheBudgetEconomicoCompleta != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheBudgetEconomicoCompleta");
                    this.mRigheBudgetEconomicoCompleta = value;
                    this.RaiseNotifyPropertyChanged("RigheBudgetEconomicoCompleta");
                }
            }
        }

        /// <summary>
        /// Proprietà per le righe.
        /// </summary>
        [DataMember]
        public ObservableList<RigaBudgetEconomicoTree> RigheConti
        {
            get
            {
                return this.mRigheConti;
            }
            // Unlike the other setters, this one raises only the changed notification.
            set
            {
                if (this.mRigheConti != value)
                {
                    this.mRigheConti = value;
                    this.RaiseNotifyPropertyChanged("RigheConti");
                }
            }
        }

        #endregion
        /// <summary>
        /// Proprietà che indica se abilitare la gestione delle date di validità
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Proprietà che rappresenta il carattere separatore per piano dei conti, CDC e SottoCDC
        /// </summary>
        [DataMember]
        public string CarettereSeparatore { get; set; }

        /// <summary>
        /// Proprietà per l'elenco dei parametri del budget economico
        /// </summary>
        [DataMember]
        public ParametriBDGEconomico ParametriBDGEconomico { get; protected set; }

        /// <summary>
        /// Fills the Prev monthly and total fields of an actual row from the full budget rows. Rows
        /// with IdPrimaNota other than zero that are neither summaries nor aggregates are left
        /// unchanged. When nothing matches, the Prev fields also keep their previous values.
        /// </summary>
        public void ImportaValoriBudgetInConsuntivo(RigaBudgetEconomicoConsuntivo rigaBudgetEconomicoConsuntivo)
        {
            // Summary rows and non-Normale aggregate accounts take the budget of every account
            // below them, so they match by code prefix only and ignore the cost centre fields.
            if (rigaBudgetEconomicoConsuntivo.Riepilogo || rigaBudgetEconomicoConsuntivo.TipoConto != TipologiaContoAggregato.Normale)
            {
                // The grouping key is the actual row's own code, so all matches fall into a single
                // group. For example, actual code "60" with budget rows "6001" (Gennaio 100) and
                // "6002" (Gennaio 50) gives one group with Gennaio 150.
                var intestazione = (from p in RigheBudgetEconomicoCompleta
                                    where p.CodConto.StartsWith(rigaBudgetEconomicoConsuntivo.CodConto)
                                    group p by rigaBudgetEconomicoConsuntivo.CodConto into grp
                                    select new RigaBudgetEconomicoBudget
                                    {
                                        CodConto = grp.Key,
                                        Totale = grp.Sum(p => p.Totale),
                                        Gennaio = grp.Sum(p => p.Gennaio),
                                        Febbraio = grp.Sum(p => p.Febbraio),
                                        Marzo = grp.Sum(p => p.Marzo),
                                        Aprile = grp.Sum(p => p.Aprile),
                                        Maggio = grp.Sum(p => p.Maggio),
                                        Giugno = grp.Sum(p => p.Giugno),
                                        Luglio = grp.Sum(p => p.Luglio),
                                        Agosto = grp.Sum(p => p.Agosto),
                                        Settembre = grp.Sum(p => p.Settembre),
                                        Ottobre = grp.Sum(p => p.Ottobre),
                                        Novembre = grp.Sum(p => p.Novembre),
                                        Dicembre = grp.Sum(p => p.Dicembre)
                                    }).FirstOrDefault();
                // FirstOrDefault returns null when no budget row starts with the code, so the Prev
                // fields are only written when at least one match exists.
                if (intestazione != null)
                {
                    rigaBudgetEconomicoConsuntivo.TotalePrev = intestazione.Totale;
                    rigaBudgetEconomicoConsuntivo.GennaioPrev = intestazione.Gennaio;
                    rigaBudgetEconomicoConsuntivo.FebbraioPrev = intestazione.Febbraio;
                    rigaBudgetEconomicoConsuntivo.MarzoPrev = intestazione.Marzo;
                    rigaBudgetEconomicoConsuntivo.AprilePrev = intestazione.Aprile;
                    rigaBudgetEconomicoConsuntivo.MaggioPrev = intestazione.Maggio;
                    rigaBudgetEconomicoConsuntivo.GiugnoPrev = intestazione.Giugno;
                    rigaBudgetEconomicoConsuntivo.LuglioPrev = intestazione.Luglio;
                    rigaBudgetEconomicoConsuntivo.AgostoPrev = intestazione.Agosto;
                    rigaBudgetEconomicoConsuntivo.SettembrePrev = intestazione.Settembre;
                    rigaBudgetEconomicoConsuntivo.OttobrePrev = intestazione.Ottobre;
                    rigaBudgetEconomicoConsuntivo.NovembrePrev = intestazione.Novembre;
                    rigaBudgetEconomicoConsuntivo.DicembrePrev = intestazione.Dicembre;
                }
            }
            else if (rigaBudgetEconomicoConsuntivo.IdPrimaNota == 0)
            {
                // Detail rows also need equal CodCdc, CodSottoCdc and CodContoAnalitico, with null
                // and empty treated alike. Grouping is by each budget row's own CodConto, so a
                // prefix can produce several groups. In that case FirstOrDefault takes the group
                // whose code appears first in the list: actual "6001" matching both "6001" and
                // "60010" sums only whichever of the two comes first.
                var riga = (from p in RigheBudgetEconomicoCompleta
                            where p.CodConto.StartsWith(rigaBudgetEconomicoConsuntivo.CodConto) &&
                                 (p.CodCdc ?? string.Empty) == (rigaBudgetEconomicoConsuntivo.CodCdc ?? string.Empty) &&
                                 (p.CodSottoCdc ?? string.Empty) == (rigaBudgetEconomicoConsuntivo.CodSottoCdc ?? string.Empty) &&
                                 (p.CodContoAnalitico ?? string.Empty) == (rigaBudgetEconomicoConsuntivo.CodContoAnalitico ?? string.Empty)
                            group p by p.CodConto into grp
                            select new RigaBudgetEconomicoBudget
                            {
                                CodConto = grp.Key,
                                Totale = grp.Sum(p => p.Totale),
                                Gennaio = grp.Sum(p => p.Gennaio),
                                Febbraio = grp.Sum(p => p.Febbraio),
                                Marzo = grp.Sum(p => p.Marzo),
                                Aprile = grp.Sum(p => p.Aprile),
                                Maggio = grp.Sum(p => p.Maggio),
                                Giugno = grp.Sum(p => p.Giugno),
                                Luglio = grp.Sum(p => p.Luglio),
                                Agosto = grp.Sum(p => p.Agosto),
                                Settembre = grp.Sum(p => p.Settembre),
                                Ottobre = grp.Sum(p => p.Ottobre),
                                Novembre = grp.Sum(p => p.Novembre),
                                Dicembre = grp.Sum(p => p.Dicembre)
                            }).FirstOrDefault();
                // With no match the Prev fields keep their current values rather than being reset
                // to zero.
                if (riga != null)
                {
                    rigaBudgetEconomicoConsuntivo.TotalePrev = riga.Totale;
                    rigaBudgetEconomicoConsuntivo.GennaioPrev = riga.Gennaio;
                    rigaBudgetEconomicoConsuntivo.FebbraioPrev = riga.Febbraio;
                    rigaBudgetEconomicoConsuntivo.MarzoPrev = riga.Marzo;
                    rigaBudgetEconomicoConsuntivo.AprilePrev = riga.Aprile;
                    rigaBudgetEconomicoConsuntivo.MaggioPrev = riga.Maggio;
                    rigaBudgetEconomicoConsuntivo.GiugnoPrev = riga.Giugno;
                    rigaBudgetEconomicoConsuntivo.LuglioPrev = riga.Luglio;
                    rigaBudgetEconomicoConsuntivo.AgostoPrev = riga.Agosto;
                    rigaBudgetEconomicoConsuntivo.SettembrePrev = riga.Settembre;
                    rigaBudgetEconomicoConsuntivo.OttobrePrev = riga.Ottobre;
                    rigaBudgetEconomicoConsuntivo.NovembrePrev = riga.Novembre;
                    rigaBudgetEconomicoConsuntivo.DicembrePrev = riga.Dicembre;
                }
            }
        }

        /// <summary>
        /// Copies into RigheBudgetEconomico every full budget row whose CodConto exactly equals the
        /// tree node's ContoContabile.
        /// </summary>
        public void SetRigheBudget(RigaBudgetEconomicoTree rigaBudgetEconomicoTree)
        {
            var righeBDG = RigheBudgetEconomicoCompleta.Where(p => p.CodConto == rigaBudgetEconomicoTree.ContoContabile);
            foreach (var riga in righeBDG)
            {
                // Rows are appended without clearing the list first, so calling this twice for the
                // same node adds the same rows twice.
                RigheBudgetEconomico.Add(riga);
            }
        }
        /// <summary>
        /// Gives a new row an IdRiga one above the highest in the full list, or 1 when the list is
        /// empty. For example, ids 3 and 7 give 8, and gaps left by deletions are never reused.
        /// </summary>
        public void SetIdRiga(RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget)
        {
            if (RigheBudgetEconomicoCompleta.Count > 0)
            {
                // The new row is not added here, so two calls before AggiornaRigaBudgetCompleta
                // return the same id.
                rigaBudgetEconomicoBudget.IdRiga = RigheBudgetEconomicoCompleta.Max(p => p.IdRiga) + 1;
            }
            else
            {
                rigaBudgetEconomicoBudget.IdRiga = 1;
            }
        }

        /// <summary>
        /// Same rule as SetIdRiga but on NrRiga: for example, numbers 1, 2 and 5 give 6, and an
        /// empty list gives 1.
        /// </summary>
        public void SetNrRiga(RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget)
        {
            if (RigheBudgetEconomicoCompleta.Count > 0)
            {
                rigaBudgetEconomicoBudget.NrRiga = RigheBudgetEconomicoCompleta.Max(p => p.NrRiga) + 1;
            }
            else
            {
                rigaBudgetEconomicoBudget.NrRiga = 1;
            }
        }
        
        /// <summary>
        /// Adds the row to the full list only if no row there has the same IdRiga.
        /// </summary>
        public void AggiornaRigaBudgetCompleta(RigaBudgetEconomicoBudget  rigaBudgetEconomicoBudget)
        {
            // When a row with that id already exists, it is kept as it is; the passed row does not
            // replace it and none of its values are copied.
            var rigaBDG = RigheBudgetEconomicoCompleta.Find(p => p.IdRiga == rigaBudgetEconomicoBudget.IdRiga);
            if (rigaBDG == null)
            {
                RigheBudgetEconomicoCompleta.Add(rigaBudgetEconomicoBudget);
            }
        }

        /// <summary>
        /// Removes every row in the full list that has the given IdRiga; RigheBudgetEconomico is
        /// not changed.
        /// </summary>
        public void DeleteRigaBudgetCompleta(RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget)
        {
            RigheBudgetEconomicoCompleta.RemoveAll(p => p.IdRiga == rigaBudgetEconomicoBudget.IdRiga);
        }
        /// <summary>
        /// Metodo per impostare l'oggetto parametri BDG
        /// </summary>
        /// <param name="parametriBDGEconomico">l'oggetto da impostare</param>
        public void SetParametriBDGEconomico(ParametriBDGEconomico parametriBDGEconomico)
        {
            // The property setter is protected, so this method is how outside code assigns the
            // parameters; no change notification is raised.
            ParametriBDGEconomico = parametriBDGEconomico;
        }
        #region IMPLEMENTAZIONE ACTIVEENTITY

        /// <summary>
        /// Sovrascrittura del metodo che indica se l'oggetto è valido o meno.
        /// </summary>
        /// <param name="messageList">Reference del tipo "MessageList" che contiene gli eventuali messaggi di errore.</param>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
        }

        #endregion
    }
}
