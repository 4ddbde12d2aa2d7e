/*
 * Holds the selections for an IVA report by year and period, on top of the behaviour inherited
 * from InvioMailBaseReportEntity. Sezionale, year and register type carry DataParameter attributes
 * in the "RecordSelections" group, each compared with Operator.Equal against a named table field.
 * Period, activity code and the separate-activities flag carry only DataMember. Every setter
 * raises the changing and changed notifications around the write. OnIsValid adds the checks that
 * year, period and register are set.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
   [DataContract(Namespace = "http://www.pellarex.it/entity")]
   public class IvaFuoriPeriodoEntity : InvioMailBaseReportEntity
   {
      private string mSezionaleIva;
      private Int16 mAnno;
      private Int16 mPeriodo;
      private TipoRegistro mTipoRegistroIva;
      private string mCodAttivita;
      private bool mGestioneAttivitaSeparate;

      public IvaFuoriPeriodoEntity() : base()
      {}

      /// <summary>
      /// Only this selection carries IgnoreIfDefault. Anno and TipoRegistroIva lack it and are
      /// instead required by OnIsValid.
      /// </summary>
      [DataMember]
      [DataParameter(Group = "RecordSelections", FieldName = "SezionaleIva", TableName = "COGPrimeNoteTeste", Operator = Operator.Equal, IgnoreIfDefault = true)]
      public string SezionaleIva
      {
         get { return mSezionaleIva; }
         // The comparison comes first, so assigning the value already held raises neither
         // notification. On a real change, Changing fires before the field is written and Changed
         // after it.
         set { if (mSezionaleIva != value) { RaiseNotifyPropertyChanging("SezionaleIva"); mSezionaleIva = value; RaiseNotifyPropertyChanged("SezionaleIva"); } }
      }

      /// <summary>
      /// This is the one selection that targets COGNumerazioniIva rather than COGPrimeNoteTeste.
      /// </summary>
      [DataMember]
      [DataParameter(Group = "RecordSelections", FieldName = "Anno", TableName = "COGNumerazioniIva", Operator = Operator.Equal)]
      public Int16 Anno
      {
         get { return mAnno; }
         set { if (mAnno != value) { RaiseNotifyPropertyChanging("Anno"); mAnno = value; RaiseNotifyPropertyChanged("Anno"); } }
      }

      /// <summary>
      /// Periodo has no DataParameter, so in this class it only takes part in validation, where
      /// zero is rejected.
      /// </summary>
      [DataMember]
      public Int16 Periodo
      {
         get { return mPeriodo; }
         set { if (mPeriodo != value) { RaiseNotifyPropertyChanging("Periodo"); mPeriodo = value; RaiseNotifyPropertyChanged("Periodo"); } }
      }

      [DataMember]
      [DataParameter(Group = "RecordSelections", FieldName = "TipoRegIva", TableName = "COGPrimeNoteTeste", Operator = Operator.Equal)]
      public TipoRegistro TipoRegistroIva
      {
         get { return mTipoRegistroIva; }
         set { if (mTipoRegistroIva != value) { RaiseNotifyPropertyChanging("TipoRegistroIva"); mTipoRegistroIva = value; RaiseNotifyPropertyChanged("TipoRegistroIva"); } }
      }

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
      /// Base validation runs first, so its messages come before these. The three checks are
      /// independent, so they can all fail at once. For example, Anno 0, Periodo 3 and register
      /// Nessuno add two errors, one for Anno and one for the register.
      /// </summary>
      protected override void OnIsValid(MessageList messageList)
      {
         base.OnIsValid(messageList);

         // Int16 fields start at 0, so a new instance fails this check until a year is assigned.
         if (Anno == 0)
            messageList.Add(new MessageItem("Impostare l'anno di elaborazione.", -1, "Anno", MessageType.Error));
         if (Periodo == 0)
            messageList.Add(new MessageItem("Impostare il periodo di elaborazione.", -1, "Periodo", MessageType.Error));
         if (TipoRegistroIva == TipoRegistro.Nessuno)
            messageList.Add(new MessageItem("Impostare il Registro Iva.", -1, "TipoREgistroIva", MessageType.Error));
      }
   }
}
