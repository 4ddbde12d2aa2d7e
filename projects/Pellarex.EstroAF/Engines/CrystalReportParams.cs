/*
 * Carries the settings for one Crystal Reports run, such as the header, record selections,
 * formulas, input and output files, output type, subreports, messages and an end-of-print action.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
    public class CrystalReportParams
    {
        /// <summary>
        /// 報表名稱
        /// </summary>
        public string Header { get; set; } = null;
        public string HeaderSelection { get; set; } = null;
        public DataParameters RecordSelections { get; set; }
        public DataParameters Formulas { get; set; }
        /// <summary>
        /// Locations and SubReports start as null, not empty lists, so readers must check for null.
        /// </summary>
        public List<Location> Locations { get; set; } = null;
        public string FileInput { get; set; } = null;
        public string FileOutput { get; set; } = null;
        public ReportOuputType FileType { get; set; }
        /// <summary>
        /// 尚未備妥資料，請勿使用DBSource。Crystal 系統會提示要連線到那一各資料庫。但經測試(2016/09/16)，是條件允許的話，結果會直接讀取DataSet的內容。
        /// </summary>
        public bool NoDBSource { get; set; } = false;
        public List<SubReportInfo> SubReports { get; set; } = null;
        /// <summary>
        /// This is the only collection that starts out created, so messages can be added straight
        /// away.
        /// </summary>
        public MessageList MessageList { get; set; } = new MessageList();
        public Action EndPrintAction { get; set; } = null;
        public VBReportItem VBReportItem { get; set; } = null;
        /// <summary>
        /// All defaults come from the property initializers.
        /// </summary>
        public CrystalReportParams() : base()
        {
        }
    }
}
