/*
 * Carries the selection and print options for a report over the CSPCespitiInAmmortamento and
 * CSPMatricole tables, and checks that the print options form a usable combination. The range and
 * filter properties carry DataParameter attributes in the RecordSelections group, each naming a
 * table, a field and a comparison operator. The print-type and totals flags carry Formulas-group
 * attributes named StDettaglio, StRiepilogo and StGruppo1 to StGruppo4. Every setter raises a
 * changing notification, stores the value and raises a changed notification, and does nothing when
 * the new value equals the current one. OnIsValid reads only the print and totals flags, so the
 * selection filters never produce a validation message.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InventarioCespitiEntity : InvioMailBaseReportEntity
    {        

        /// <summary>
        /// This override adds at most one message per call: the first rule fires only when
        /// StampaRiepilogo is false and the second only when it is true, so both can never fire
        /// together. Examples: with both print flags false, only the tipo di stampa message is
        /// added. With StampaRiepilogo true and all four Totali flags false, only the totals
        /// message is added. With StampaDettaglio true and StampaRiepilogo false, nothing is added,
        /// whatever the Totali flags hold.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (!StampaDettaglio && !StampaRiepilogo)
                { messageList.Add(new MessageItem("Impostare il Tipo di Stampa", -1)); }

            // Totals are checked only for the summary print, so a detail-only print needs no
            // Totali flag. Setting any one of the four flags is enough to pass, because the
            // condition is true only when all four are false.
            if (StampaRiepilogo && (!TotaliCategoria && !TotaliCespite && !TotaliClasse && !TotaliSottoClasse))
            { messageList.Add(new MessageItem("Impostare il Tipo di Totali che si desidera nel riepilogo", -1)); }

        }

        /// <summary>
        /// Lower bound of the CodCespite range on CSPCespitiInAmmortamento. It is declared with
        /// Operator.Between, while the matching upper bound AlCodice uses Operator.LessEqual on the
        /// same field and table. Both are marked IgnoreIfDefault.
        /// </summary>
        private string mDalCodice;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Between, IgnoreIfDefault = true)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }
            set
            {
                // String != compares by content, so assigning an equal string raises no
                // notification. Null and the empty string count as different values, so switching
                // between them raises both notifications.
                if (mDalCodice != value)
                {
                    // The changing notification is raised before the field is written, so a
                    // handler reading DalCodice at this point still sees the old value. The
                    // changed notification follows the write. The name is a plain literal and must
                    // be kept equal to the property name by hand.
                    RaiseNotifyPropertyChanging("DalCodice");

                    mDalCodice = value;

                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        private string mAlCodice;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string AlCodice
        {
            get
            {
                return mAlCodice;
            }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");

                    mAlCodice = value;

                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }

        /// <summary>
        /// Uses the same Between/LessEqual pairing as the code range, but on the Matricola field of
        /// CSPMatricole rather than on CSPCespitiInAmmortamento.
        /// </summary>
        private string mDallaMatricola;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Matricola", TableName = "CSPMatricole", Operator = Operator.Between, IgnoreIfDefault = true)]
        public string DallaMatricola
        {
            get
            {
                return mDallaMatricola;
            }
            set
            {
                if (mDallaMatricola != value)
                {
                    RaiseNotifyPropertyChanging("DallaMatricola");

                    mDallaMatricola = value;

                    RaiseNotifyPropertyChanged("DallaMatricola");
                }
            }
        }

        private string mAllaMatricola;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Matricola", TableName = "CSPMatricole", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string AllaMatricola
        {
            get
            {
                return mAllaMatricola;
            }
            set
            {
                if (mAllaMatricola != value)
                {
                    RaiseNotifyPropertyChanging("AllaMatricola");

                    mAllaMatricola = value;

                    RaiseNotifyPropertyChanged("AllaMatricola");
                }
            }
        }

        /// <summary>
        /// Categoria, Classe and Sottoclasse each filter with Operator.Equal, each on its own code
        /// field of CSPCespitiInAmmortamento.
        /// </summary>
        private string mCategoria;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodCategoria", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");

                    mCategoria = value;

                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        private string mClasse;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodClasseCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");

                    mClasse = value;

                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mSottoclasse;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodSottoClasseCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Sottoclasse
        {
            get
            {
                return mSottoclasse;
            }
            set
            {
                if (mSottoclasse != value)
                {
                    RaiseNotifyPropertyChanging("Sottoclasse");

                    mSottoclasse = value;

                    RaiseNotifyPropertyChanged("Sottoclasse");
                }
            }
        }

        /// <summary>
        /// This is the only selection property declared with Operator.Like. It targets
        /// CSPMatricole, like the matricola range.
        /// </summary>
        private string mUbicazione;
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Ubicazione", TableName = "CSPMatricole", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Ubicazione
        {
            get
            {
                return mUbicazione;
            }
            set
            {
                if (mUbicazione != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione");

                    mUbicazione = value;

                    RaiseNotifyPropertyChanged("Ubicazione");
                }
            }
        }

        /// <summary>
        /// Serialized through DataMember but carries no DataParameter, so it is not among the
        /// RecordSelections or Formulas parameters declared in this class. Ordinamento follows the
        /// same pattern.
        /// </summary>
        private TipoMatricole mTipoMatricole;
        [DataMember]
        public TipoMatricole TipoMatricole
        {
            get
            {
                return mTipoMatricole;
            }
            set
            {
                if (mTipoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("TipoMatricole");

                    mTipoMatricole = value;

                    RaiseNotifyPropertyChanged("TipoMatricole");
                }
            }
        }

        private Ordinamento mOrdinamento;
        [DataMember]
        public Ordinamento Ordinamento
        {
            get
            {
                return mOrdinamento;
            }
            set
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("Ordinamento");

                    mOrdinamento = value;

                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// For OnIsValid to add no message, at least one of StampaDettaglio and StampaRiepilogo
        /// must be true. The two flags may also both be true.
        /// </summary>
        private bool mStampaDettaglio;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StDettaglio")]
        public bool StampaDettaglio
        {
            get
            {
                return mStampaDettaglio;
            }
            set
            {
                if (mStampaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("StampaDettaglio");

                    mStampaDettaglio = value;

                    RaiseNotifyPropertyChanged("StampaDettaglio");
                }
            }
        }

        /// <summary>
        /// When this is true, OnIsValid also requires at least one of the four Totali flags.
        /// </summary>
        private bool mStampaRiepilogo;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StRiepilogo" )]
        public bool StampaRiepilogo
        {
            get
            {
                return mStampaRiepilogo;
            }
            set
            {
                if (mStampaRiepilogo != value)
                {
                    RaiseNotifyPropertyChanging("StampaRiepilogo");

                    mStampaRiepilogo = value;

                    RaiseNotifyPropertyChanged("StampaRiepilogo");
                }
            }
        }

        /// <summary>
        /// The Totali flags map to StGruppo1 to StGruppo4 in the order Categoria, Classe,
        /// SottoClasse, Cespite. OnIsValid lists them in a different order, which has no effect
        /// because it only tests whether all four are false.
        /// </summary>
        private bool mTotaliCategoria;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StGruppo1")]
        public bool TotaliCategoria
        {
            get
            {
                return mTotaliCategoria;
            }
            set
            {
                if (mTotaliCategoria != value)
                {
                    RaiseNotifyPropertyChanging("TotaliCategoria");

                    mTotaliCategoria = value;

                    RaiseNotifyPropertyChanged("TotaliCategoria");
                }
            }
        }

        private bool mTotaliClasse;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StGruppo2")]
        public bool TotaliClasse
        {
            get
            {
                return mTotaliClasse;
            }
            set
            {
                if (mTotaliClasse != value)
                {
                    RaiseNotifyPropertyChanging("TotaliClasse");

                    mTotaliClasse = value;

                    RaiseNotifyPropertyChanged("TotaliClasse");
                }
            }
        }

        private bool mTotaliSottoClasse;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StGruppo3")]
        public bool TotaliSottoClasse
        {
            get
            {
                return mTotaliSottoClasse;
            }
            set
            {
                if (mTotaliSottoClasse != value)
                {
                    RaiseNotifyPropertyChanging("TotaliSottoClasse");

                    mTotaliSottoClasse = value;

                    RaiseNotifyPropertyChanged("TotaliSottoClasse");
                }
            }
        }

        /// <summary>
        /// Maps to the StGruppo4 formula. Set alone, it satisfies the totals rule when
        /// StampaRiepilogo is true.
        /// </summary>
        private bool mTotaliCespite;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StGruppo4")]
        public bool TotaliCespite
        {
            get
            {
                return mTotaliCespite;
            }
            set
            {
                if (mTotaliCespite != value)
                {
                    RaiseNotifyPropertyChanging("TotaliCespite");

                    mTotaliCespite = value;

                    RaiseNotifyPropertyChanged("TotaliCespite");
                }
            }
        }
    }
}
