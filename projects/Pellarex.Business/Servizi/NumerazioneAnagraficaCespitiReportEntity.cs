/*
 * Holds a code range for printing the asset numbering list as two notifying string properties.
 * DalCodice and AlCodice are both bound by DataParameter to CodArt of MAGAnagraficaArticoli, the
 * first with >= and the second with <=, so together they select codes between the two bounds, both
 * ends included. Each bound has IgnoreIfDefault set, so a null bound is flagged to be left out and
 * the range then stays open on that side.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa report elenco numerazione anagrafica cespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneAnagraficaCespitiReportEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        private string mDalCodice;
        private string mAlCodice;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta il codice cespite di partenza nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = nameof(AnagraficaArticoli.CodArt), TableName = "MAGAnagraficaArticoli",
            Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                // String != compares content, so re-entering the same code raises no notification.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'codcie cespite di fine nella stampa report
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCespite")]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = nameof(AnagraficaArticoli.CodArt), TableName = "MAGAnagraficaArticoli",
            Operator = Operator.LessEqual, IgnoreIfDefault = true)]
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



        #endregion

        /// <summary>
        /// Nothing checks that DalCodice does not exceed AlCodice, so a reversed pair passes
        /// validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
