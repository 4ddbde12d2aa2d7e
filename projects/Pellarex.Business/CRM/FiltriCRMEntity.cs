/*
 * Carries a set of CRM filter values as a serializable wizard entity. Each value is a
 * data-contract property whose setter raises a changing and a changed notification around the
 * assignment, and only when the new value differs. Most properties also carry a DataParameter
 * attribute in the group "Filtri, Impostazioni"; three do not. The wizard's ordered states come
 * from the GetEntityStates override. The IInvioMailEntity members are explicit implementations
 * that forward to the public properties, so code using that interface reads and writes through the
 * same notifying setters.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using System;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Questa è la classe generata automaticamente (non modificare manualmente!)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FiltriCRMEntity : AbstractWizardEntity, IFiltriCRM, IInvioMailEntity
    {
        #region FIELDS

        /// <summary>
        /// Backing fields start at their language defaults: null for the strings, 0 for the Int32
        /// values, false for the flag and the type's default for TipoAnagrafica. An unset filter
        /// reads as those values until a setter runs.
        /// </summary>
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        private String mCondizionePagamento;
        private Int32 mIdAnagrafica;
        private String mCodiceUnivoco;
        private String mNazione;
        private String mArea;
        private String mRegione;
        private String mCategoria;
        private String mProfilazione;
        private String mFamiglia;
        private String mTipologia;
        private Int32 mValutazione;
        private Int32 mValoreProfilazione;
        private Int32 mIdAgente;
        private bool mEsculdiAnagraficheNonValide;

        #endregion


        #region PROPERTIES

        /// <summary>
        /// Tipo di Anagrafica, valore del campo TipoAnagrafica in TAB_Anagrafiche
        /// </summary>
        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                // The comparison skips both notifications when nothing changes, so assigning the
                // current value again is silent.
                if (mTipoAnagrafica != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // handlers of the first still see the old value and handlers of the second see
                    // the new one.
                    RaiseNotifyPropertyChanging(nameof(this.TipoAnagrafica));
                    this.mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(this.TipoAnagrafica));
                }
            }
        }

        /// <summary>
        /// Condizione di pagamento presente nel cliente
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String CondizionePagamento
        {
            get { return mCondizionePagamento; }
            set
            {
                // For strings != compares content, not reference, so a new string with the same
                // characters as the current one counts as no change. Going from null to an empty
                // string does count as a change and raises both notifications.
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.CondizionePagamento));
                    this.mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged(nameof(this.CondizionePagamento));
                }
            }
        }

        /// <summary>
        /// IdAnagrafica has no summary; the explicit IInvioMailEntity.IdAnagrafica below reads and
        /// writes this property, so both names share one field and one set of notifications.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.IdAnagrafica));
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(this.IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Codice univoco (CodUnivoco) del cliente/fornitore
        /// </summary>
        [DataMember]
        public String CodiceUnivoco
        {
            // Like TipoAnagrafica and ValoreProfilazione, this property has DataMember but no
            // DataParameter, so it is serialized but is not placed in the "Filtri, Impostazioni"
            // parameter group.
            get { return mCodiceUnivoco; }
            set
            {
                if (mCodiceUnivoco != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.CodiceUnivoco));
                    this.mCodiceUnivoco = value;
                    RaiseNotifyPropertyChanged(nameof(this.CodiceUnivoco));
                }
            }
        }

        /// <summary>
        /// Codice iso, tabella TAB_CR_Nazioni (campo CodISO)
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Nazione
        {
            // The ISO code is stored as given, with no format, length or null check, so any string
            // is accepted.
            get { return mNazione; }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Nazione));
                    this.mNazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.Nazione));
                }
            }
        }

        /// <summary>
        /// Codice Area
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Area
        {
            get { return mArea; }
            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Area));
                    this.mArea = value;
                    RaiseNotifyPropertyChanged(nameof(this.Area));
                }
            }
        }

        /// <summary>
        /// Codice Regione
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Regione
        {
            get { return mRegione; }
            set
            {
                if (mRegione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Regione));
                    this.mRegione = value;
                    RaiseNotifyPropertyChanged(nameof(this.Regione));
                }
            }
        }

        /// <summary>
        /// Codice Categoria
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Categoria));
                    this.mCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(this.Categoria));
                }
            }
        }

        /// <summary>
        /// Codice Profilazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Profilazione
        {
            get { return mProfilazione; }
            set
            {
                if (mProfilazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Profilazione));
                    this.mProfilazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.Profilazione));
                }
            }
        }

        /// <summary>
        /// Codice Famiglia
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Famiglia));
                    this.mFamiglia = value;
                    RaiseNotifyPropertyChanged(nameof(this.Famiglia));
                }
            }
        }

        /// <summary>
        /// Codice Tipologia
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public String Tipologia
        {
            get { return mTipologia; }
            set
            {
                if (mTipologia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Tipologia));
                    this.mTipologia = value;
                    RaiseNotifyPropertyChanged(nameof(this.Tipologia));
                }
            }
        }

        /// <summary>
        /// Codice Valutazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public Int32 Valutazione
        {
            get { return mValutazione; }
            set
            {
                // 0 is both the default and a value a caller may mean. Setting 0 on a fresh
                // instance raises no notification because it equals the default, and the entity
                // cannot tell an unset rating from an explicit 0.
                if (mValutazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.Valutazione));
                    this.mValutazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.Valutazione));
                }
            }
        }

        /// <summary>
        /// Valore della Profilazione
        /// </summary>
        [DataMember]
        public Int32 ValoreProfilazione
        {
            get { return mValoreProfilazione; }
            set
            {
                if (mValoreProfilazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.ValoreProfilazione));
                    this.mValoreProfilazione = value;
                    RaiseNotifyPropertyChanged(nameof(this.ValoreProfilazione));
                }
            }
        }

        /// <summary>
        /// As with IdAnagrafica, an agent id that was never assigned reads as 0, and the code here
        /// does not tell it apart from an explicit 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public Int32 IdAgente
        {
            get { return mIdAgente; }
            set
            {
                if (mIdAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.IdAgente));
                    this.mIdAgente = value;
                    RaiseNotifyPropertyChanged(nameof(this.IdAgente));
                }
            }
        }

        
        /// <summary>
        /// Nel caso in cui la mail in anagrafica non è corretta allora chi la richiama dovrebbe fare una sottoselect per escludere le anagrafiche per cui non c'è una mail
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri, Impostazioni", Name = "")]
        public bool EsculdiAnagraficheNonValide
        {
            get { return mEsculdiAnagraficheNonValide; }
            set
            {
                // The flag only stores the choice. The summary above leaves the exclusion to the
                // caller, and nothing in this class filters records itself.
                if (mEsculdiAnagraficheNonValide != value)
                {
                    RaiseNotifyPropertyChanging(nameof(this.EsculdiAnagraficheNonValide));
                    this.mEsculdiAnagraficheNonValide = value;
                    RaiseNotifyPropertyChanged(nameof(this.EsculdiAnagraficheNonValide));
                }
            }
        }

        #endregion


        #region AbstractEntity Members

        /// <summary>
        /// Builds a new list on each call, holding six states in a fixed order from Filtri to
        /// Esito. The first two entries match the names in the DataParameter group string used by
        /// the properties above. Reordering or renaming entries changes what any caller of this
        /// override receives, so keep them in step with that group string.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<String>
            {
                "Filtri"
                , "Impostazioni"
                , "Selezione"
                , "Simulazione"
                , "ListaControllo"
                , "Esito"
            };
        }

        #endregion

        /// <summary>
        /// This is an explicit implementation, reachable only through an IInvioMailEntity
        /// reference. It forwards to the public IdAnagrafica, so writes through the interface still
        /// pass the equality check and raise the notifications.
        /// </summary>
        int IInvioMailEntity.IdAnagrafica
        {
            get { return IdAnagrafica; }
            set { IdAnagrafica = value; }
        }

        /// <summary>
        /// The interface member has a different name and type from the entity's TipoAnagrafica, and
        /// explicit casts bridge the two in both directions. Writes go through the public setter,
        /// so they keep its equality check and notifications.
        /// </summary>
        TipoAnagrafica IInvioMailEntity.TipologiaAnagrafica
        {
            get { return (TipoAnagrafica)TipoAnagrafica; }
            set { TipoAnagrafica = (TipoAnagraficaClienteFornitoreLeads)value; }
        }
    }
}
