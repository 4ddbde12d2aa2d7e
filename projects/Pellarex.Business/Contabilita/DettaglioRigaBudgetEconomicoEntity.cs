/*
 * Holds a row of coded and described string entries, a flag and a parameters object as a
 * data-contract entity. The six string properties each carry an EstroAF Column attribute whose
 * name equals the property name. They share a setter that skips equal values and otherwise
 * brackets the assignment with RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged. The
 * parameters object is handled apart: it is set from outside only through SetParametriBDGEconomico
 * and raises no notification.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// No Namespace is given, so DataContractSerializer uses its default contract namespace derived
    /// from the CLR namespace. This differs from the explicit namespace on the other contracts
    /// here, and both ends of a serialized exchange must agree on it.
    /// </summary>
    [DataContract]
    public class DettaglioRigaBudgetEconomicoEntity : AbstractModalEntity
    {
        /// <summary>
        /// The flag defaults to false and, unlike the string members, its property has no Column
        /// attribute.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        private string mCodCdc;
        private string mDescrizioneCdc;
        private string mCodSottoCdc;
        private string mDescrizioneSottoCdc;
        private string mCodContoAnalitico;
        private string mDescrizioneContoAnalitico;
        /// <summary>
        /// Adds no checks of its own and defers to the base; any new check for these fields belongs
        /// here alongside the base call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (this.mAbilitaGestioneDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AbilitaGestioneDateValidita));
                    this.mAbilitaGestioneDateValidita = value;
                    this.RaiseNotifyPropertyChanged(nameof(AbilitaGestioneDateValidita));
                }
            }
        }

        /// <summary>
        /// The Column name repeats the property name as a literal string, so renaming the property
        /// leaves the column name unchanged; change both together.
        /// </summary>
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "CodCdc")]        
        public string CodCdc
        {
            get { return mCodCdc; }
            set
            {
                // Comparison is ordinal and case-sensitive: replacing "abc" with "ABC" counts as a
                // change and raises both calls.
                if (this.mCodCdc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodCdc));
                    this.mCodCdc = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodCdc));
                }
            }
        }
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "DescrizioneCdc")]
        public string DescrizioneCdc
        {
            get { return mDescrizioneCdc; }
            set
            {
                if (this.mDescrizioneCdc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneCdc));
                    this.mDescrizioneCdc = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneCdc));
                }
            }
        }
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (this.mCodSottoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodSottoCdc));
                    this.mCodSottoCdc = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodSottoCdc));
                }
            }
        }
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "DescrizioneSottoCdc")]
        public string DescrizioneSottoCdc
        {
            get { return mDescrizioneSottoCdc; }
            set
            {
                if (this.mDescrizioneSottoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneSottoCdc));
                    this.mDescrizioneSottoCdc = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneSottoCdc));
                }
            }
        }
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return mCodContoAnalitico; }
            set
            {
                if (this.mCodContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodContoAnalitico));
                    this.mCodContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodContoAnalitico));
                }
            }
        }
        [DataMember]
        [global::Pellarex.EstroAF.Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get { return mDescrizioneContoAnalitico; }
            set
            {
                if (this.mDescrizioneContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneContoAnalitico));
                    this.mDescrizioneContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneContoAnalitico));
                }
            }
        }

        /// <summary>
        /// The setter is protected, so outside the class hierarchy the only way to assign it is
        /// SetParametriBDGEconomico, and neither route raises change notifications.
        /// </summary>
        [DataMember]
        public ParametriBDGEconomico ParametriBDGEconomico { get; protected set;}

        /// <summary>
        /// Assigns the reference as given, with no null check and no comparison, so passing null
        /// clears it and passing the same object again still writes.
        /// </summary>
        public void SetParametriBDGEconomico(ParametriBDGEconomico parametriBDGEconomico)
        {
            this.ParametriBDGEconomico = parametriBDGEconomico;
        }
    }

}
