/*
 * Holds one document as a placed graph node: canvas position, stacking order, column level,
 * identifying document fields, display strings, the nodes it links to in Next, and the record it
 * was built from.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.WPF.Interfaces;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Graph
{
	public class DocumentGraphNode : IGraphValue
	{
        public double X { get; set; }
        public double Y { get; set; }
        public int ZIndex { get; set; }
        public int Level { get; set; }
        public int DocId { get; set; }
        public int RowId { get; set; }
        public int DocType { get; set; }
        public string DocTypeDescription { get; set; }
        public string DocNumber { get; set; }
        public string DocDate { get; set; }
        public List<DocumentGraphNode> Next { get; set; }
		public string ColorName { get; set; }
		public string ItemName { get; set; }
		public ObservableList<DMSDocInfo> DMSDocuments { get; set; }
		public RecordNavigazioneDocumenti Source { get; set; } 
    }
}
