/*
 * Carries the selection criteria for a report: a FaseDa/FaseA range plus optional filters on
 * description, phase type and the codes suffixed _FaseEsterna, _FaseInterna and _FaseAttrezzaggio.
 * Every property has a private field, a getter, and a setter that writes and notifies only when
 * the value really changes. Each filter property declares a DataParameter in the
 * "RecordSelections" group that names a table, a field and an operator, with IgnoreIfDefault set;
 * the two range bounds declare none. All members serialize under the short names F1 to F13.
 * OnIsValid is empty and does not call the base.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe AnagraficaFasiReportEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "AnagraficaFasiReportEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class AnagraficaFasiReportEntity : Pellarex.Common.InvioMailBaseReportEntity
{
    #region public fields
    #endregion
    #region private properties
    /// <summary>
    /// The two range bounds. Both declare "Fase" as their MapInputProperty source name and a
    /// StringLen of 50, but no DataParameter, unlike every other member here.
    /// </summary>
    private string mFaseDa;
    private string mFaseA;
    private string mDescrizione;
    /// <summary>
    /// Starts at the enum's zero value, default(TipoFaseProduzione). This is the default that the
    /// IgnoreIfDefault flag on TipoFase is declared against.
    /// </summary>
    private Pellarex.Enum.TipoFaseProduzione mTipoFase;
    /// <summary>
    /// Each suffix follows the table named in the member's DataParameter. _FaseEsterna goes with
    /// MAGAnagraficaArticoli (CodUnMisBase, CodIva, CodContoAcq). _FaseInterna goes with PRDFasi
    /// and _FaseAttrezzaggio with PRDFasiAttrezzaggio, both using CodCentro, CodMacchina and
    /// CodOperaio.
    /// </summary>
    private string mUnitaMisuraBase_FaseEsterna;
    private string mIva_FaseEsterna;
    private string mContropartita_FaseEsterna;
    private string mCentroLavoro_FaseInterna;
    private string mMacchina_FaseInterna;
    private string mPersonale_FaseInterna;
    private string mCentroLavoro_FaseAttrezzaggio;
    private string mMacchina_FaseAttrezzaggio;
    private string mPersonale_FaseAttrezzaggio;
    #endregion
    #region public properties

    /// <summary>
    /// Fase da
    /// </summary>
    [DataMember(Name = "F1")]
    [MapInputProperty(SourcePropertyName = "Fase")]
    [StringLen(50)]
    public string FaseDa
    {
        // DataMember Name "F1" fixes the serialized element name. Renaming the property leaves the
        // contract unchanged, but changing the Name changes what a peer must send and read.
        get { return mFaseDa; }
        set
        {
            // String != compares content. Setting an equal string does nothing and notifies no
            // one, while null and "" are different values and do notify.
            if (mFaseDa != value)
            {
                // The changing call sees the old field value and the changed call the new one. The
                // name is a string literal, so it must be edited together with the property name.
                RaiseNotifyPropertyChanging("FaseDa");
                mFaseDa = value;
                RaiseNotifyPropertyChanged("FaseDa");
            }
        }
    }

    /// <summary>
    /// Fase a
    /// </summary>
    [DataMember(Name = "F2")]
    [MapInputProperty(SourcePropertyName = "Fase")]
    [StringLen(50)]
    public string FaseA
    {
        get { return mFaseA; }
        set
        {
            // Same guard and notification order as FaseDa.
            if (mFaseA != value)
            {
                RaiseNotifyPropertyChanging("FaseA");
                mFaseA = value;
                RaiseNotifyPropertyChanged("FaseA");
            }
        }
    }

    /// <summary>
    /// Descrizione
    /// </summary>
    [DataMember(Name = "F3")]
    [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
    [StringLen(1024)]
    [MapInputProperty(SourcePropertyName = "Descrizione")]
    public string Descrizione
    {
        // Descrizione is the only member whose DataParameter uses Operator.Like; every other
        // filter uses Operator.Equal. Its StringLen is 1024, against 50 for the two range bounds.
        get { return mDescrizione; }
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
    /// Tipo di fase
    /// </summary>
    [DataMember(Name = "F4")]
    [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "TipoFaseProduzione", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public Pellarex.Enum.TipoFaseProduzione TipoFase
    {
        get { return mTipoFase; }
        set
        {
            // Enum != compares the underlying values, so reassigning the current phase type raises
            // nothing.
            if (mTipoFase != value)
            {
                RaiseNotifyPropertyChanging("TipoFase");
                mTipoFase = value;
                RaiseNotifyPropertyChanged("TipoFase");
            }
        }
    }

    /// <summary>
    /// Unita Misura Base
    /// </summary>
    [DataMember(Name = "F5")]
    [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodUnMisBase", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string UnitaMisuraBase_FaseEsterna
    {
        get { return mUnitaMisuraBase_FaseEsterna; }
        set
        {
            // The declared FieldName, CodUnMisBase, differs from the property name. The column
            // reference lives only in the attribute, so renaming the property does not change it.
            if (mUnitaMisuraBase_FaseEsterna != value)
            {
                RaiseNotifyPropertyChanging("UnitaMisuraBase_FaseEsterna");
                mUnitaMisuraBase_FaseEsterna = value;
                RaiseNotifyPropertyChanged("UnitaMisuraBase_FaseEsterna");
            }
        }
    }

    /// <summary>
    /// Iva
    /// </summary>
    [DataMember(Name = "F6")]
    [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodIva", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Iva_FaseEsterna
    {
        get { return mIva_FaseEsterna; }
        set
        {
            // Declares CodIva on MAGAnagraficaArticoli, the same table as
            // UnitaMisuraBase_FaseEsterna and Contropartita_FaseEsterna.
            if (mIva_FaseEsterna != value)
            {
                RaiseNotifyPropertyChanging("Iva_FaseEsterna");
                mIva_FaseEsterna = value;
                RaiseNotifyPropertyChanged("Iva_FaseEsterna");
            }
        }
    }

    /// <summary>
    /// Contropartita
    /// </summary>
    [DataMember(Name = "F7")]
    [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "CodContoAcq", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Contropartita_FaseEsterna
    {
        get { return mContropartita_FaseEsterna; }
        set
        {
            // Declares CodContoAcq. Like the other filters it sets IgnoreIfDefault, and the
            // default of a string is null, not an empty string.
            if (mContropartita_FaseEsterna != value)
            {
                RaiseNotifyPropertyChanging("Contropartita_FaseEsterna");
                mContropartita_FaseEsterna = value;
                RaiseNotifyPropertyChanged("Contropartita_FaseEsterna");
            }
        }
    }

    /// <summary>
    /// Centro di lavoro
    /// </summary>
    [DataMember(Name = "F8")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasi", FieldName = "CodCentro", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string CentroLavoro_FaseInterna
    {
        get { return mCentroLavoro_FaseInterna; }
        set
        {
            // Declares PRDFasi.CodCentro. CentroLavoro_FaseAttrezzaggio declares the same
            // FieldName on PRDFasiAttrezzaggio, so the two values are held and serialized
            // separately even when equal.
            if (mCentroLavoro_FaseInterna != value)
            {
                RaiseNotifyPropertyChanging("CentroLavoro_FaseInterna");
                mCentroLavoro_FaseInterna = value;
                RaiseNotifyPropertyChanged("CentroLavoro_FaseInterna");
            }
        }
    }

    /// <summary>
    /// Macchina
    /// </summary>
    [DataMember(Name = "F9")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasi", FieldName = "CodMacchina", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Macchina_FaseInterna
    {
        get { return mMacchina_FaseInterna; }
        set
        {
            // Declares PRDFasi.CodMacchina. It is paired with Macchina_FaseAttrezzaggio, which
            // names PRDFasiAttrezzaggio.
            if (mMacchina_FaseInterna != value)
            {
                RaiseNotifyPropertyChanging("Macchina_FaseInterna");
                mMacchina_FaseInterna = value;
                RaiseNotifyPropertyChanged("Macchina_FaseInterna");
            }
        }
    }

    /// <summary>
    /// Personale
    /// </summary>
    [DataMember(Name = "F10")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasi", FieldName = "CodOperaio", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Personale_FaseInterna
    {
        get { return mPersonale_FaseInterna; }
        set
        {
            // Declares PRDFasi.CodOperaio, with the same pairing with Personale_FaseAttrezzaggio.
            if (mPersonale_FaseInterna != value)
            {
                RaiseNotifyPropertyChanging("Personale_FaseInterna");
                mPersonale_FaseInterna = value;
                RaiseNotifyPropertyChanged("Personale_FaseInterna");
            }
        }
    }

    /// <summary>
    /// Centro di lavoro
    /// </summary>
    [DataMember(Name = "F11")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasiAttrezzaggio", FieldName = "CodCentro", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string CentroLavoro_FaseAttrezzaggio
    {
        get { return mCentroLavoro_FaseAttrezzaggio; }
        set
        {
            // First of three members whose DataParameter names PRDFasiAttrezzaggio. They reuse the
            // PRDFasi field names CodCentro, CodMacchina and CodOperaio.
            if (mCentroLavoro_FaseAttrezzaggio != value)
            {
                RaiseNotifyPropertyChanging("CentroLavoro_FaseAttrezzaggio");
                mCentroLavoro_FaseAttrezzaggio = value;
                RaiseNotifyPropertyChanged("CentroLavoro_FaseAttrezzaggio");
            }
        }
    }

    /// <summary>
    /// Macchina
    /// </summary>
    [DataMember(Name = "F12")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasiAttrezzaggio", FieldName = "CodMacchina", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Macchina_FaseAttrezzaggio
    {
        get { return mMacchina_FaseAttrezzaggio; }
        set
        {
            // Declares PRDFasiAttrezzaggio.CodMacchina, serialized as F12.
            if (mMacchina_FaseAttrezzaggio != value)
            {
                RaiseNotifyPropertyChanging("Macchina_FaseAttrezzaggio");
                mMacchina_FaseAttrezzaggio = value;
                RaiseNotifyPropertyChanged("Macchina_FaseAttrezzaggio");
            }
        }
    }

    /// <summary>
    /// Personale
    /// </summary>
    [DataMember(Name = "F13")]
    [DataParameter(Group = "RecordSelections", TableName = "PRDFasiAttrezzaggio", FieldName = "CodOperaio", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Personale_FaseAttrezzaggio
    {
        get { return mPersonale_FaseAttrezzaggio; }
        set
        {
            // Declares PRDFasiAttrezzaggio.CodOperaio, serialized as F13, the last short name in
            // use.
            if (mPersonale_FaseAttrezzaggio != value)
            {
                RaiseNotifyPropertyChanging("Personale_FaseAttrezzaggio");
                mPersonale_FaseAttrezzaggio = value;
                RaiseNotifyPropertyChanged("Personale_FaseAttrezzaggio");
            }
        }
    }

    #endregion
    /// <summary>
    /// Sets nothing: every string criterion starts null and TipoFase starts at its zero value.
    /// </summary>
    public AnagraficaFasiReportEntity(){}

    #region OnIsValid
    /// <summary>
    /// Valid entity function, manage check of rules for winform, wcf and external call
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
#endregion OnIsValid

#region OnCreate, OnLoad
#endregion OnCreate, OnLoad
#region BeforeRow, AfterRow

#endregion BeforeRow, AfterRow
#region OnCopyRow

#endregion OnCopyRow
#region GetDataObjectUpdate

#endregion GetDataObjectUpdate

#region OnCustomFunction

#endregion OnCustomFunction

#region OnNotifyPropertyChange

#endregion OnNotifyPropertyChange
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
