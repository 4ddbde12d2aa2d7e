/*
 * Describes a base unit of measure and its default secondary units: the header carries the base
 * code and description, and the RigheUnitaMisuraDefault collection holds one row per secondary
 * unit, with a conversion factor and paired quantities. OnIsValid checks the whole collection
 * before saving: a secondary code repeated across rows is rejected, and so is any row with a
 * non-positive factor or a blank secondary code. The rows store their values as they are assigned
 * and do no calculation between the factor and the quantities.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Definizione della relazione tra unità di misura di base e quelle secondarie
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UnitaMisuraDefaultEntity : AbstractCardEntity
    {
        private string mUnitaMisuraBase;
        private string mDescrizione;
        /// <summary>
        /// EsempioConversione has no DataMember attribute, so it is left out of the data contract
        /// and not serialised with the entity.
        /// </summary>
        private TextItem mEsempioConversione;

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Esempio di conversione delle quantità
        /// </summary>
        public TextItem EsempioConversione
        {
            get
            {
                return mEsempioConversione;
            }
            set
            {
                if (mEsempioConversione != value)
                {
                    RaiseNotifyPropertyChanging("EsempioConversione");
                    mEsempioConversione = value;
                    RaiseNotifyPropertyChanged("EsempioConversione");
                }
            }
        }

        #region IsValid
        /// <summary>
        /// Convalida delle righe di conversione da salvare.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Builds the per-row rules: a row whose Predicate returns true is reported with the
            // Message built for it, and the row position pos is passed in for the "{0}" in the
            // text.
            RowValidations customRule = new RowValidations();
            customRule.Add(new RowValidation<RigaUnitaMisuraDefault>()
            {
                Predicate = a => a.FattoreConversione <= 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un fattore di conversione positivo", -1, "RigheUnitaMisuraDefault", MessageType.Error, pos)
            });
            customRule.Add(new RowValidation<RigaUnitaMisuraDefault>()
            {
                Predicate = a => String.IsNullOrWhiteSpace(a.UnitaMisuraSecondaria),
                Message = (row, pos) => new MessageItem("Riga: {0} - Manca il codice dell'unità di misura", -1, "RigheUnitaMisuraDefault", MessageType.Error, pos)
            });
            // The duplicate check runs before the row rules, so its messages come first in the
            // list.
            RigheUnitaMisuraDefault.CheckDuplicatedValueRule("UnitaMisuraSecondaria", new MessageItem("Unità di misura duplicata", -1), messageList);
            // RigheUnitaMisuraDefault is a plain auto-property, so if it was never assigned these
            // calls throw NullReferenceException.
            RigheUnitaMisuraDefault.CheckValidationRules(customRule, messageList);
        }
        #endregion

        /// <summary>
        /// Righe di relazione tra unità di misura di base e secondarie
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaUnitaMisuraDefault> RigheUnitaMisuraDefault { get; set; }
    }

    /// <summary>
    /// Entità di tipo riga per la relazione tra unità di misura di base e secondaria
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaUnitaMisuraDefault : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields for the row's notifying properties; the two codes form the key and the
        /// decimals are stored as given.
        /// </summary>
        private string mUnitaMisuraBase;
        private string mUnitaMisuraSecondaria;
        private decimal mFattoreConversione;
        private decimal mQtaUnitaMisuraBase;
        private decimal mQuantitaUnitaMisuraSecondaria;

        /// <summary>
        /// A public parameterless constructor, so rows can be created empty and filled in through
        /// the setters.
        /// </summary>
        public RigaUnitaMisuraDefault() { }
        #region Chiave

        /// <summary>
        /// Mapped to the same "CodUnMisBase" column as the header's UnitaMisuraBase; together with
        /// the secondary code it identifies the row.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// The secondary unit code, which the header's validation requires to be non-blank and
        /// unique among the rows.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMisSec")]
        public string UnitaMisuraSecondaria
        {
            get
            {
                return mUnitaMisuraSecondaria;
            }
            set
            {
                if (mUnitaMisuraSecondaria != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraSecondaria");
                    mUnitaMisuraSecondaria = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraSecondaria");
                }
            }
        }

        #endregion

        #region Campi calcolati

        /// <summary>
        /// Any decimal is stored here; the rule that the factor must be above zero is enforced only
        /// by the header's OnIsValid.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get
            {
                return mFattoreConversione;
            }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        /// <summary>
        /// The column is named "QuantitaUnitaMisuraBase" even though the backing field uses the
        /// shorter mQta prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaUnitaMisuraBase")]
        public decimal QuantitaUnitaMisuraBase
        {
            get
            {
                return mQtaUnitaMisuraBase;
            }
            set
            {
                if (mQtaUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaUnitaMisuraBase");
                    mQtaUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("QuantitaUnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Set independently of the factor and the base quantity, which are not kept in step here.
        /// </summary>
        [DataMember]
        [Column(Name = "QuantitaUnitaMisuraSecondaria")]
        public decimal QuantitaUnitaMisuraSecondaria
        {
            get
            {
                return mQuantitaUnitaMisuraSecondaria;
            }
            set
            {
                if (mQuantitaUnitaMisuraSecondaria != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaUnitaMisuraSecondaria");
                    mQuantitaUnitaMisuraSecondaria = value;
                    RaiseNotifyPropertyChanged("QuantitaUnitaMisuraSecondaria");
                }
            }
        }
        #endregion
    }
}
