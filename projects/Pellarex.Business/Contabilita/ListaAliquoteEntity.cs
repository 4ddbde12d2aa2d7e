/*
 * Holds the selections for a list of IVA rates over a date range, built on
 * InvioMailBaseReportEntity. The two dates get year-start and year-end defaults through
 * DynamicDate attributes but carry no DataParameter. Register type, IVA code and sezionale are
 * "RecordSelections" equality parameters, the latter two marked IgnoreIfDefault. The constructor
 * presets the register to Acquisti. OnIsValid rejects a range where both ends are empty or the
 * start comes after the end.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
   [DataContract(Namespace = "http://www.pellarex.it/entity")]
   public class ListaAliquoteEntity : InvioMailBaseReportEntity
   {
      private DateTime mDataDa;
      private DateTime mDataA;
      private TipoRegistro mTipoRegistroIva;
      private string mCodiceIva;
      private string mSezionaleIva;
      private string mCodAttivita;
      private bool mGestioneAttivitaSeparate;

      public ListaAliquoteEntity() : base()
      {
         // This goes through the setter rather than the field. If Acquisti differs from the
         // field's default, the change notifications therefore fire during construction.
         TipoRegistroIva = TipoRegistro.Acquisti;
      }

      /// <summary>
      /// DataDa and DataA have no DataParameter. Their relation is enforced only by OnIsValid.
      /// </summary>
      [DataMember]
      [DynamicDate( DefaultValue = DynamicDateValues.FirstDayOfYear )]
      public DateTime DataDa
      {
         get { return mDataDa; }
         set { if (mDataDa != value) { RaiseNotifyPropertyChanging("DataDa"); mDataDa = value; RaiseNotifyPropertyChanged("DataDa"); } }
      }

      [DataMember]
      [DynamicDate( DefaultValue = DynamicDateValues.LastDayOfYear )]
      public DateTime DataA
      {
         get { return mDataA; }
         set { if (mDataA != value) { RaiseNotifyPropertyChanging("DataA"); mDataA = value; RaiseNotifyPropertyChanged("DataA"); } }
      }

      /// <summary>
      /// Same mapping as TipoRegistroIva in IvaFuoriPeriodoEntity, but without a validation rule
      /// here; the constructor default stands in for it.
      /// </summary>
      [DataMember]
      [DataParameter( Group = "RecordSelections", FieldName = "TipoRegIva", TableName = "COGPrimeNoteTeste", Operator = Operator.Equal )]
      public TipoRegistro TipoRegistroIva
      {
         get { return mTipoRegistroIva; }
         set { if (mTipoRegistroIva != value) { RaiseNotifyPropertyChanging("TipoRegistroIva"); mTipoRegistroIva = value; RaiseNotifyPropertyChanged("TipoRegistroIva"); } }
      }

      /// <summary>
      /// Codice IVA
      /// </summary>
      [DataMember]
      [DataParameter(Group = "RecordSelections", FieldName = "CodIva", TableName = "STDIva", Operator = Operator.Equal, IgnoreIfDefault=true )]
      public string CodiceIva
      {
         get { return mCodiceIva; }
         set { if (mCodiceIva != value) { RaiseNotifyPropertyChanging("CodiceIva"); mCodiceIva = value; RaiseNotifyPropertyChanged("CodiceIva"); } }
      }

      /// <summary>
      /// Besides the shared selection mapping, this is the only property in this class marked with
      /// MapInputProperty.
      /// </summary>
      [DataMember]
      [DataParameter(Group = "RecordSelections", FieldName="SezionaleIva", TableName = "COGPrimeNoteTeste", Operator=Operator.Equal, IgnoreIfDefault = true)]
      [MapInputProperty()]
      public string SezionaleIva
      {
         get { return mSezionaleIva; }
         set { if (mSezionaleIva != value) { RaiseNotifyPropertyChanging("SezionaleIva"); mSezionaleIva = value; RaiseNotifyPropertyChanged("SezionaleIva"); } }
      }

      /// <summary>
      /// CodAttivita and GestioneAttivitaSeparate carry only DataMember, with no selection mapping
      /// or validation in this class.
      /// </summary>
      [DataMember]
      public string CodAttivita
      {
         get { return mCodAttivita; }
         set { if (mCodAttivita != value) { RaiseNotifyPropertyChanging("CodAttivita"); mCodAttivita = value; RaiseNotifyPropertyChanged("CodAttivita"); } }
      }

      [DataMember]
      public bool GestioneAttivitaSeparate
      {
         get { return mGestioneAttivitaSeparate; }
         set { if (mGestioneAttivitaSeparate != value) { RaiseNotifyPropertyChanging("GestioneAttivitaSeparate"); mGestioneAttivitaSeparate = value; RaiseNotifyPropertyChanged("GestioneAttivitaSeparate"); } }
      }

           /// <summary>
           /// Checks are done with DBHelper.IsNullDate, not against default(DateTime). Only the
           /// case where both dates are empty is an error; a single empty end passes and skips the
           /// ordering test.
           /// </summary>
           protected override void OnIsValid(MessageList messageList)
          {
             base.OnIsValid(messageList);


             if (DBHelper.IsNullDate(DataDa) && DBHelper.IsNullDate(DataA))
                messageList.Add(new MessageItem("Impostare la data  elaborazione.", -1, "DataDa", MessageType.Error));

             // The ordering test runs only when both dates are set, so for example a start in
             // March with an end in January of the same year adds this message. It uses the
             // four-argument MessageItem constructor, unlike the message above, which passes
             // MessageType.Error.
             if (!DBHelper.IsNullDate(DataDa) && !DBHelper.IsNullDate(DataA) && DataDa > DataA)
                messageList.Add(new MessageItem("Impostare una data di inizio selezione, precedente alla data di fine selezione", -1, "DataDa"));
          }
    }
}
