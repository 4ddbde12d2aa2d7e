/*
 * Holds the parameters, amounts and result tables of a four-state wizard for extraordinary
 * maintenance expenses, built on AbstractWizardEntity. The three inputs of the first state,
 * Esercizio, WarningBloccanti and ClasseCespite, carry DataParameter Group "Filtri", and four
 * decimals carry Group "Simulazione". Two further decimals and the two tables carry no group.
 * OnIsValid adds the base class messages and then, only while the current state is Filtri,
 * requires a non-blank ClasseCespite. No amount is calculated here: every value arrives through
 * its setter, which skips unchanged values and wraps the store between a changing and a changed
 * notification.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entità SpeseManStraordEntity: Spese manutenzione straordinaria
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SpeseManStraordEntity : AbstractWizardEntity
    {
        #region Base

        //****************************************************
        // Base
        //****************************************************

        /// <summary>
        /// Controllo di validità per:
        /// 1) State "Filtri"
        /// 2) dati obbligatori
        /// 3) validazione dati 
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages come before the one added below in
            // messageList.
            base.OnIsValid(messageList);
            // == on strings is ordinal and case-sensitive, so the check runs only when
            // CurrentState is exactly "Filtri". In Simulazione, ListaControllo or Esito, a blank
            // ClasseCespite adds no error.
            if (this.CurrentState == "Filtri")
            {
                // IsNullOrWhiteSpace flags null, "" and text made only of white space. For
                // example, "   " adds the error while " A " does not.
                if (string.IsNullOrWhiteSpace(this.ClasseCespite))
                {
                    // The string "ClasseCespite" names the property the error belongs to and must
                    // match it exactly. The message is added without checking whether messageList
                    // already holds it.
                    messageList.Add(new MessageItem("Compilare la Classe Numerazione del Movimento Cespite", -1, "ClasseCespite", MessageType.Error));
                }
            }
        }
        /// <summary>
        /// Same four state names as GenerazioneMatricoleEntity, returned as a new list on each
        /// call. "Filtri" and "Simulazione" are written as the same literals used in the Group tags
        /// and in the CurrentState test above.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Simulazione", "ListaControllo", "Esito" };
        }

        #endregion Base


        #region Proprietà

        //*******************************************
        // Proprietà Textbox
        //*******************************************

        #region Esercizio

        private Int16 mEsercizio;

        /// <summary>
        /// Int16 limits the value to -32768..32767. Left unset it is 0, and the setter itself
        /// accepts any value, including 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        [Required(Title = "Esercizio")]
        public Int16 Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        #endregion

        #region WarningBloccanti

        private bool mWarningBloccanti;

        /// <summary>
        /// Here WarningBloccanti belongs to the Filtri group, unlike the same flag in
        /// GenerazioneMatricoleEntity, which has no group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }
        #endregion

        #region ClasseCespite

        private string mClasseCespite;

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string ClasseCespite
        {
            get { return mClasseCespite; }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }
        #endregion

        #region SpeseEsercizio

        private decimal mSpeseEsercizio;

        /// <summary>
        /// SpeseEsercizio, Plafond, QuotaDeducibile and QuotaIndeducibile are plain decimals. No
        /// relation between them is computed or checked in this class, so whoever sets them must
        /// keep them consistent.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Simulazione")]
        public decimal SpeseEsercizio
        {
            get { return mSpeseEsercizio; }
            set
            {
                if (mSpeseEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("SpeseEsercizio");
                    mSpeseEsercizio = value;
                    RaiseNotifyPropertyChanged("SpeseEsercizio");
                }
            }
        }
        #endregion

        #region Plafond

        private decimal mPlafond;

        [DataMember]
        [DataParameter(Group = "Simulazione")]
        public decimal Plafond
        {
            get { return mPlafond; }
            set
            {
                if (mPlafond != value)
                {
                    RaiseNotifyPropertyChanging("Plafond");
                    mPlafond = value;
                    RaiseNotifyPropertyChanged("Plafond");
                }
            }
        }
        #endregion

        #region QuotaDeducibile

        private decimal mQuotaDeducibile;

        [DataMember]
        [DataParameter(Group = "Simulazione")]
        public decimal QuotaDeducibile
        {
            get { return mQuotaDeducibile; }
            set
            {
                if (mQuotaDeducibile != value)
                {
                    RaiseNotifyPropertyChanging("QuotaDeducibile");
                    mQuotaDeducibile = value;
                    RaiseNotifyPropertyChanged("QuotaDeducibile");
                }
            }
        }
        #endregion

        #region QuotaIndeducibile

        private decimal mQuotaIndeducibile;

        [DataMember]
        [DataParameter(Group = "Simulazione")]
        public decimal QuotaIndeducibile
        {
            get { return mQuotaIndeducibile; }
            set
            {
                if (mQuotaIndeducibile != value)
                {
                    RaiseNotifyPropertyChanging("QuotaIndeducibile");
                    mQuotaIndeducibile = value;
                    RaiseNotifyPropertyChanged("QuotaIndeducibile");
                }
            }
        }
        #endregion

        #region LimitePercSpeseManutenzioneStraordinaria

        private decimal mLimitePercSpeseManutenzioneStraordinaria;

        /// <summary>
        /// LimitePercSpeseManutenzioneStraordinaria and ImportoMassimoDeducibile carry no
        /// DataParameter Group, so they sit outside the Filtri and Simulazione parameter sets.
        /// Nothing here derives ImportoMassimoDeducibile from the percentage.
        /// </summary>
        [DataMember]
        public decimal LimitePercSpeseManutenzioneStraordinaria
        {
            get { return mLimitePercSpeseManutenzioneStraordinaria; }
            set
            {
                if (mLimitePercSpeseManutenzioneStraordinaria != value)
                {
                    RaiseNotifyPropertyChanging("LimitePercSpeseManutenzioneStraordinaria");
                    mLimitePercSpeseManutenzioneStraordinaria = value;
                    RaiseNotifyPropertyChanged("LimitePercSpeseManutenzioneStraordinaria");
                }
            }
        }
        #endregion


        #region ImportoMassimoDeducibile

        private decimal mImportoMassimoDeducibile;

        [DataMember]
        public decimal ImportoMassimoDeducibile
        {
            get { return mImportoMassimoDeducibile; }
            set
            {
                if (mImportoMassimoDeducibile != value)
                {
                    RaiseNotifyPropertyChanging("ImportoMassimoDeducibile");
                    mImportoMassimoDeducibile = value;
                    RaiseNotifyPropertyChanged("ImportoMassimoDeducibile");
                }
            }
        }
        #endregion


        #region RigheDatiCreati

        private TempTable mRigheDatiCreati;

        /// <summary>
        /// RigheDatiCreati is held by reference: rows added to or removed from the table do not go
        /// through this setter and raise no notification here.
        /// </summary>
        [DataMember]
        public TempTable RigheDatiCreati
        {
            get { return mRigheDatiCreati; }
            set
            {
                if (mRigheDatiCreati != value)
                {
                    RaiseNotifyPropertyChanging("RigheDatiCreati");
                    mRigheDatiCreati = value;
                    RaiseNotifyPropertyChanged("RigheDatiCreati");
                }
            }
        }
        #endregion


        #region EsitoNegativo

        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// EsitoNegativo is a TempTable1N, a different type from RigheDatiCreati; it stays null
        /// until it is assigned from outside.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion

        #endregion Proprietà
    }
}
