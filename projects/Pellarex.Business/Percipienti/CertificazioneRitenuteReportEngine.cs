/*
 * Prints a report for either a whole year or a single month and then sends the generated file to
 * conservation. Read and ReadFromTemplate both set Anno to the year of the application date after
 * the base has loaded the entity, replacing any loaded year. Periodo drives two places in step:
 * GetFormulas writes the period caption and GetRecordSelections turns it into a DataScadenza range
 * on COGScadenzeCh. Zero means the whole year; any other value is used as a month number.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Servizi;

namespace Pellarex.Percipienti
{
  #region CertificazioneRitenuteReportEngine

  public class CertificazioneRitenuteReportEngine : InvioMailBaseReportEngine
  {
    #region Constructors

    protected CertificazioneRitenuteReportEngine(string itemName) : base(itemName)
    { }

    #endregion

    #region Esternale Properties

    protected CertificazioneRitenuteReportEntity Entity
    {
      get { return mEntity as CertificazioneRitenuteReportEntity; }
    }

    #endregion

    #region Protected Methods

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

      return this.Entity;
    }

    protected override AbstractReportEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);
      
      this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

      return this.Entity;
    }
    
    protected override DataParameters GetFormulas()
    {
      DataParameters result = base.GetFormulas();

      // Example: Periodo 0 gives " dell'anno " followed by Anno; Periodo 3 gives " del mese di ",
      // the long name of month 3 from DateUtility, then " anno " and Anno.
      if (Entity.Periodo == 0)
        result.Add(new DataParameter("Anno", DataType.String, " dell'anno " + Entity.Anno));
      else
      {
        string meseString = DateUtility.NomeMeseLong((int)Entity.Periodo);
        
        result.Add(new DataParameter("Anno", DataType.String, " del mese di " + meseString + " anno " + Entity.Anno));
      }

      return result;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters parameters = base.GetRecordSelections();

      List<DateTime> lstDate = new List<DateTime>();

      lstDate.Clear();
      // Periodo 0 spans from the first day of month 1 to the last day of month 12 of Anno; any
      // other value spans the first to the last day of that month, so the list always holds
      // exactly two dates for the Between operator.
      if (Entity.Periodo == 0)
      {
        lstDate.Add(DateUtility.PrimoGiornoMese(1, this.Entity.Anno));
        lstDate.Add(DateUtility.UltimoGiornoMese(12, this.Entity.Anno));
      }
      else
      {
        lstDate.Add(DateUtility.PrimoGiornoMese((int)Entity.Periodo, this.Entity.Anno));
        lstDate.Add(DateUtility.UltimoGiornoMese((int)Entity.Periodo, this.Entity.Anno));
      }

      parameters.Add(new DataParameter("DataScadenza", "DataScadenza", "COGScadenzeCh", DataType.Date, Operator.Between, lstDate));

      return parameters;
    }

    protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
    {
      // The base upload's return value is discarded; the result comes from
      // InviaReportContabileADMS, which receives Anno and Periodo as the identifying values.
      base.UploadConservation(itemName, file, entity);

      object[] conservationInfo = null;
      CertificazioneRitenuteReportEntity curEntity = (CertificazioneRitenuteReportEntity)entity;

      //Setta IdentificativoDocumento
      conservationInfo = new object[2];

      conservationInfo[0] = curEntity.Anno;
      conservationInfo[1] = curEntity.Periodo;

      return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, conservationInfo);
    }
    #endregion
  }

  #endregion
}
