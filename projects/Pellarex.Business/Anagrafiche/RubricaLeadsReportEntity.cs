/*
 * Holds the selection for a report on the CRMAnagrafiche table, as a serializable entity derived
 * from InvioMailBaseReportEntity: a record ID plus Citta, Cap and Provincia filters. Each property
 * declares a DataParameter in the "RecordSelections" group with Operator.Equal and
 * IgnoreIfDefault, plus a MapInputProperty source name equal to its own name. DmsReportAttachment
 * builds its reference from IdAnagrafica, so the ID should be set before that call. OnIsValid is
 * empty and does not call the base.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe RubricaLeadsReportEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "RubricaLeadsReportEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class RubricaLeadsReportEntity : Pellarex.Common.InvioMailBaseReportEntity
{
    #region public fields
    #endregion
    #region private properties
    /// <summary>
    /// Backs the overridden IdAnagrafica. It starts at 0, which is also the int default that the
    /// IgnoreIfDefault flag is declared against.
    /// </summary>
    private int mIdAnagrafica;
    private string mCitta;
    private string mCap;
    private string mProvincia;
    #endregion
    #region public properties

    /// <summary>
    /// ID anagrafica
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "CRMAnagrafiche", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
    public override int IdAnagrafica
    {
        // Overrides the base's IdAnagrafica, so reads and writes through any reference to this
        // entity go to mIdAnagrafica.
        get { return mIdAnagrafica; }
        set
        {
            // int != is a plain value comparison, so assigning the current ID raises nothing.
            if (mIdAnagrafica != value)
            {
                RaiseNotifyPropertyChanging("IdAnagrafica");
                mIdAnagrafica = value;
                RaiseNotifyPropertyChanged("IdAnagrafica");
            }
        }
    }

    /// <summary>
    /// Citta
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "Citta", TableName = "CRMAnagrafiche", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "Citta")]
    [StringLen(60)]
    public string Citta
    {
        get { return mCitta; }
        set
        {
            // The declared StringLen values are 60 for Citta, 10 for Cap and 3 for Provincia.
            if (mCitta != value)
            {
                RaiseNotifyPropertyChanging("Citta");
                mCitta = value;
                RaiseNotifyPropertyChanged("Citta");
            }
        }
    }

    /// <summary>
    /// Cap
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "Cap", TableName = "CRMAnagrafiche", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "Cap")]
    [StringLen(10)]
    public string Cap
    {
        get { return mCap; }
        set
        {
            if (mCap != value)
            {
                RaiseNotifyPropertyChanging("Cap");
                mCap = value;
                RaiseNotifyPropertyChanged("Cap");
            }
        }
    }

    /// <summary>
    /// Provincia
    /// </summary>
    [DataMember]
    [DataParameter(Group = "RecordSelections", FieldName = "Provincia", TableName = "CRMAnagrafiche", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "Provincia")]
    [StringLen(3)]
    public string Provincia
    {
        get { return mProvincia; }
        set
        {
            if (mProvincia != value)
            {
                RaiseNotifyPropertyChanging("Provincia");
                mProvincia = value;
                RaiseNotifyPropertyChanged("Provincia");
            }
        }
    }

    #endregion
    /// <summary>
    /// Sets nothing: the ID is 0 and all three strings are null.
    /// </summary>
    public RubricaLeadsReportEntity(){}

    #region OnIsValid
    /// <summary>
    /// Valid entity function, manage check of rules for winform, wcf and external call
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
#endregion OnIsValid

    #region DmsReportAttachment
    /// <summary>
    /// Builds a new DmsReportAttachment on each call from the current IdAnagrafica. Nothing is
    /// cached, so a later ID change shows up in the next call.
    /// </summary>
    public override Pellarex.EstroAF.DmsReportAttachment DmsReportAttachment()
    {
        var result = new Pellarex.EstroAF.DmsReportAttachment();
        
        // The item name is a fixed literal, the same for every instance.
        result.ItemName = "AnagraficaLeads";
        // ToString on the int gives its decimal digits. IdAnagrafica 42 yields PkLink "42", and an
        // entity whose ID was never set yields "0".
        result.PkLink = this.IdAnagrafica.ToString();
        return result;
    }
    #endregion DmsReportAttachment
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
