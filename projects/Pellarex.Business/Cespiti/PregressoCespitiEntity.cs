/*
 * Holds a set of selection values and the result data that go with them. The selection values are
 * a DalCodice/AlCodice pair, a pair of acquisition dates, Categoria, Classe, Sottoclasse,
 * TipoCespite, LimiteCostoStorico and CespitiInferiori, and all of them are tagged in the Refresh
 * parameter group. The result data are the RigheCespiti TempTable, ImportoAmmtoIntegrale and
 * EsisteAmmortamentoDefinitivo, which are serialized but untagged. Every property keeps its value
 * in a private field and raises a changing and a changed notification around the store, only when
 * the value really differs. SetCategoria stands apart from that state: it copies one category's
 * depreciation settings onto a single row passed in, and it reads or writes no field of this
 * entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members marked DataMember are written by the data contract serializer under this
    /// namespace, so a new property that must travel needs that attribute as well.
    /// </summary>
    [DataContract(Namespace= "http://www.pellarex.it/entity")]
    public class PregressoCespitiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Nomi delle proprietà, per i confronti sulla proprietà modificata e sulle colonne.
        /// </summary>
        public const string PropertyCespitiInferiori = nameof(CespitiInferiori);
        /// <summary>
        /// Both constants evaluate to the same strings that the CespitiInferiori and Classe setters
        /// pass to the change notifications, so a handler can compare the raised name against them.
        /// </summary>
        public const string PropertyClasse = nameof(Classe);

        private const int LUNGHEZZA_CAMPO = 10;
        #region Variabili private
        /// <summary>
        /// Backing fields, written in the shown code only by the property setters; assigning a
        /// field directly stores the value without any change notification.
        /// </summary>
        string mDalCodice;
        string mAlCodice;
        bool mCespitiInferiori;
        decimal mLimiteCostoStorico;
        TipologiaCespite mTipoCespite;
        string mCategoria;
        string mClasse;
        string mSottoclasse;
        DateTime mDallaDataAcquisizione;
        DateTime mAllaDataAcquisizione;

        TempTable mRigheCespiti;
        decimal mImportoAmmtoIntegrale;
        bool mEsisteAmmortamentoDefinitivo;
        #endregion

        #region Proprietà pubbliche
        /// <summary>
        /// Every setter in both files follows this pattern: an equal value returns without doing
        /// anything, otherwise Changing is raised while the old value is still stored, then the
        /// field is written, then Changed is raised. The name is a string literal and must be
        /// edited by hand if the property is renamed.
        /// </summary>
        [DataParameter(Group = "Refresh")]
        [DataMember]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // String inequality compares contents, so assigning an equal string held in
                // another instance raises nothing, while null and the empty string count as
                // different values.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public string AlCodice
        {
            get { return mAlCodice; }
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

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public bool CespitiInferiori
        {
            get { return mCespitiInferiori; }
            set
            {
                if (mCespitiInferiori != value)
                {
                    RaiseNotifyPropertyChanging("CespitiInferiori");
                    mCespitiInferiori = value;
                    RaiseNotifyPropertyChanged("CespitiInferiori");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: replacing 100m with 100.00m compares equal, raises no
        /// notification and keeps the old representation.
        /// </summary>
        [DataParameter(Group = "Refresh")]
        [DataMember]
        public decimal LimiteCostoStorico
        {
            get { return mLimiteCostoStorico; }
            set
            {
                if (mLimiteCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("LimiteCostoStorico");
                    mLimiteCostoStorico = value;
                    RaiseNotifyPropertyChanged("LimiteCostoStorico");
                }
            }
        }

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public string Categoria
        {
            get { return mCategoria; }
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

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public string Classe
        {
            get { return mClasse; }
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

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public string Sottoclasse
        {
            get { return mSottoclasse; }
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
        /// DateTime equality compares ticks only, so a value that differs just in Kind is treated
        /// as unchanged; an unset date holds DateTime.MinValue.
        /// </summary>
        [DataParameter(Group = "Refresh")]
        [DataMember]
        public DateTime DallaDataAcquisizione
        {
            get { return mDallaDataAcquisizione; }
            set
            {
                if (mDallaDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("DallaDataAcquisizione");
                    mDallaDataAcquisizione = value;
                    RaiseNotifyPropertyChanged("DallaDataAcquisizione");
                }
            }
        }

        [DataParameter(Group = "Refresh")]
        [DataMember]
        public DateTime AllaDataAcquisizione
        {
            get { return mAllaDataAcquisizione; }
            set
            {
                if (mAllaDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("AllaDataAcquisizione");
                    mAllaDataAcquisizione = value;
                    RaiseNotifyPropertyChanged("AllaDataAcquisizione");
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, this one and the two after it have no Refresh DataParameter
        /// attribute, though they are still serialized through DataMember.
        /// </summary>
        [DataMember]
        public TempTable RigheCespiti
        {
            get { return mRigheCespiti; }
            set
            {
                // Assigning the instance already stored raises nothing, and rows changed inside
                // the table never pass through this setter, so no notification is raised for them.
                if (mRigheCespiti != value)
                {
                    RaiseNotifyPropertyChanging("RigheCespiti");
                    mRigheCespiti = value;
                    RaiseNotifyPropertyChanged("RigheCespiti");
                }
            }
        }

        [DataMember]
        public decimal ImportoAmmtoIntegrale
        {
            get { return mImportoAmmtoIntegrale; }
            set
            {
                if (mImportoAmmtoIntegrale != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAmmtoIntegrale");
                    mImportoAmmtoIntegrale = value;
                    RaiseNotifyPropertyChanged("ImportoAmmtoIntegrale");
                }
            }
        }

        [DataMember]
        public bool EsisteAmmortamentoDefinitivo
        {
            get { return mEsisteAmmortamentoDefinitivo; }
            set
            {
                if (mEsisteAmmortamentoDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("EsisteAmmortamentoDefinitivo");
                    mEsisteAmmortamentoDefinitivo = value;
                    RaiseNotifyPropertyChanged("EsisteAmmortamentoDefinitivo");
                }
            }
        }
        #endregion


        /// <summary>
        /// Adds nothing to messageList, so this entity contributes no validation messages of its
        /// own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Copies a category's settings onto one row; the row's own AmmCivilisticoDiversoDaFiscale
        /// flag and TipoAmmortamento decide what happens to the civil percentage and quota. A null
        /// categoriaEDI throws as soon as IsValid is read.
        /// </summary>
        public void SetCategoria(CategorieCespiti categoriaEDI, RigaPregressoCespiti riga)
        {
            // For an invalid category the method returns without changing the row in any way.
            if (categoriaEDI.IsValid)
            {
                // Must run before the else branch, which copies this freshly set value when the
                // two percentages are not kept apart.
                riga.PercentualeFiscale = categoriaEDI.PercentualeFiscale;
                // Category managed by useful life and a Finanziario row: the flag is set to true,
                // and PercentualeCivilistica keeps whatever value the row already had. Nothing in
                // this method ever sets the flag back to false.
                if (categoriaEDI.GestitoAVitaUtile && riga.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
                {
                    riga.AmmCivilisticoDiversoDaFiscale = true;
                }
                else
                {
                    // Example with category fiscal 20 and civil 15: if the flag is already true
                    // the row gets civil 15, and if it is false the row gets civil 20, the same as
                    // its fiscal percentage.
                    if (riga.AmmCivilisticoDiversoDaFiscale)
                    {
                        riga.PercentualeCivilistica = categoriaEDI.PercentualeCivilistica;
                    }
                    else
                    {
                        riga.PercentualeCivilistica = riga.PercentualeFiscale;
                    }
                }
                // These three are copied whatever branch ran above.
                riga.DurataVitaUtile = categoriaEDI.DurataVitaUtile;
                riga.GestitoAVitaUtile = categoriaEDI.GestitoAVitaUtile;
                riga.TipoCespite = categoriaEDI.TipoCespite;
                // Runs after the flag may have been set at 256, so a Finanziario row on a
                // useful-life category keeps its own civil quota; otherwise, with the flag false,
                // the civil quota follows the ordinary one.
                if (!riga.AmmCivilisticoDiversoDaFiscale)
                {
                    riga.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoOrdinaria;
                }
            }
        }
    }
}
