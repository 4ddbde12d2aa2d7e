/*
 * Turns flat document-link records into laid-out graph nodes, and provides two WPF helpers.
 * ConvertToDocumentGraphNodes drops duplicate records, places nodes column by column in ascending
 * level order, and then fills each node's Next list from the original, unfiltered records.
 * GetContentSize measures content against a window and enforces a minimum body size. FindAncestor
 * climbs logical, templated and visual parents to find an element of a given type.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using System.Linq;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Graph
{
    public static class GraphHelper
    {
        public static List<DocumentGraphNode> ConvertToDocumentGraphNodes(
            List<RecordNavigazioneDocumenti> flatNodes)
        {
            // Layout constants are in device-independent units. Each column is one node width plus
            // one connector gap, so column n starts at 10 + n*(160+70); column 1 starts at 240.
            double minLeft = 10; double minTop = 10;
            double NodeItemWidth = 160; double NodeItemHeight = 80;
            double ConnectionLength = 70;

            List<DocumentGraphNode> docNodes = new List<DocumentGraphNode>();
            int minLevel = 0;
            int graphLevel = 0;

            List<RecordNavigazioneDocumenti> docTreeNodes = flatNodes.ToList();

            //FILTER OUT DUPLICATE
            docTreeNodes = docTreeNodes
                .GroupBy(a => $"{a.IdDocLink}x{a.TipoDocumentoLink}")
                .SelectMany(b =>
                {
                    // Records are grouped by linked document id and type. A group of one passes
                    // through; a larger group is cut to its first record, so each linked document
                    // becomes at most one node.
                    if (b.Count() == 1)
                        return b.ToList();

                    List<RecordNavigazioneDocumenti> result = b.ToList();
                    result.RemoveRange(1, result.Count - 1);
                    return result;
                })
                .ToList();

            // Each pass takes the lowest level still present, turns its records into one column,
            // then removes that level. Columns therefore follow ascending level even when levels
            // skip values, because graphLevel counts passes, not level numbers.
            while (docTreeNodes.Count > 0)
            {
                minLevel = docTreeNodes.Min(a => (int)a.LivelloLink);
                IEnumerable<DocumentGraphNode> toConvert = docTreeNodes
                    .Where(a => a.LivelloLink == minLevel)
                    .Select(b => new DocumentGraphNode()
                    {
                        DocId = b.IdDocLink,
                        RowId = 0,
                        DocType = b.TipoDocumentoLink,
                        Next = new List<DocumentGraphNode>(),
                        Level = b.LivelloLink,
                        DocTypeDescription = b.Descrizione,
                        DocNumber = b.NumeroDocumento,
                        DocDate = b.DataDocumento.ToFormattedString(UserContext.Current.FormatInfoList["Data"]),
                        ColorName = b.Colore,
                        ItemName = b.ItemName,
                        Source = b
                    });

                //TOGLIERE I DOPPIONI 
                List<DocumentGraphNode> toKeep = toConvert
                    .GroupBy(a => $"{a.DocId}x{a.DocType}")
                    .Select(b => b.First())
                    .ToList();

                // Nodes stack downward by their index in the column, 80 apart from a top of 10,
                // and odd columns shift down by half a height (40) to stagger rows. Example: idx 1
                // in column 1 gets X = 10 + 160 + 70 = 240 and Y = 10 + 80 + 40 = 130.
                toKeep.ForEach(a =>
                {
                    int idx = toKeep.IndexOf(a);
                    a.X = minLeft;
                    a.Y = minTop + (idx * NodeItemHeight);

                    if (graphLevel > 0)
                    {
                        a.X = minLeft + (graphLevel * NodeItemWidth) + (graphLevel * ConnectionLength);
                        if (graphLevel % 2 != 0)
                            a.Y += NodeItemHeight / 2;
                    }

                    a.ZIndex = 1;
                    docNodes.Add(a);
                });

                // The removal uses the same level comparison that selected the column, so every
                // pass shrinks the list and the loop ends.
                docTreeNodes.RemoveAll(a => a.LivelloLink == minLevel);
                graphLevel++;
            }

            // Edges come from every record in flatNodes, not the filtered list. Each record whose
            // source id and type match this node adds the node for its linked id and type. First
            // always finds that node, because every linked id and type in flatNodes produced one
            // above.
            docNodes.ForEach(a =>
            {
                List<RecordNavigazioneDocumenti> linkedNodes = flatNodes
                    .Where(b => b.IdDoc == a.DocId && b.TipoDocumento == a.DocType)
                    .ToList();
                linkedNodes.ForEach(c =>
                {
                    DocumentGraphNode linkNode = docNodes.First(d => d.DocId == c.IdDocLink && d.DocType == c.TipoDocumentoLink);
                    a.Next.Add(linkNode);
                });
            });

            return docNodes;
        }

        /// <summary>
        /// Returns two sizes. Element 0 is the content size: the window's actual size minus the
        /// margin, less 7% on each side. Element 1 is how much the window is short of a 750x500
        /// body; windowSize starts at zero, so it holds only that shortfall. Example: a 1000-wide
        /// window with zero margin gives content width 1000 - 70*2 = 860.
        /// </summary>
        public static Size[] GetContentSize(Window parentWindow,Thickness margin)
        {
            Size contentSize = default(Size);
            Size windowSize = default(Size);

            double totalMarginWidth = 0;
            double totalMarginHeight = 0;
            double maxWindowWidth = 0;
            double maxWindowHeight = 0;

            totalMarginWidth = margin.Left + margin.Right;
            totalMarginHeight = margin.Top + margin.Bottom;

            maxWindowWidth = parentWindow.ActualWidth - totalMarginWidth;
            maxWindowHeight = parentWindow.ActualHeight - totalMarginHeight;
            
            double borderHeight = SystemParameters.ResizeFrameHorizontalBorderHeight;
            double borderWidth = SystemParameters.ResizeFrameVerticalBorderWidth;
            double titleHeight = SystemParameters.CaptionHeight;

            double mainBodyWidth = maxWindowWidth - borderWidth;
            double mainBodyHeight = maxWindowHeight - borderHeight - titleHeight;
            double mainBodyMargin;

            double overMarginW = 0;
            double overMarginH = 0;

            mainBodyMargin = maxWindowWidth / 100 * 7;
            contentSize.Width = maxWindowWidth - mainBodyMargin * 2;
           
            mainBodyMargin = maxWindowHeight / 100 * 7;
            contentSize.Height = maxWindowHeight - mainBodyMargin * 2;

            //always size the window minimum to 750x500
            if (mainBodyWidth <= 750)
            {
                // At or below the minimum, automatic window sizing is turned off. Content width is
                // recomputed from the body width, which excludes the border. Example: a body 700
                // wide with a 4 border gives overMarginW = 750 - 700 + 4 = 54 and content width
                // 700 - 49*2 = 602.
                parentWindow.SizeToContent = SizeToContent.Manual;

                overMarginW = 750 - mainBodyWidth + borderWidth;
                mainBodyMargin = mainBodyWidth / 100 * 7;
                contentSize.Width = mainBodyWidth - mainBodyMargin * 2;
            }            
            if (mainBodyHeight <= 500)
            {
                parentWindow.SizeToContent = SizeToContent.Manual;

                // The height shortfall also adds back the border and caption height, because both
                // were taken out of mainBodyHeight.
                overMarginH = 500 - mainBodyHeight + borderHeight + titleHeight;
                mainBodyMargin = mainBodyHeight / 100 * 7;
                contentSize.Height = mainBodyHeight - mainBodyMargin * 2;
            }            

            windowSize.Width = windowSize.Width + overMarginW;
            windowSize.Height = windowSize.Height + overMarginH;
            
            return new Size[] { contentSize, windowSize };
        }

        public static Thickness DefaultGraphMargin => new Thickness(0);

        /// <summary>
        /// Searches upward in this order: logical Parent, then TemplatedParent, then visual parent.
        /// At each step a candidate that is a T is returned; otherwise the search recurses from it
        /// if it is a FrameworkElement, or falls through to the next kind of parent. The element
        /// itself is never tested, and null comes back when nothing matches.
        /// </summary>
        public static T FindAncestor<T>(FrameworkElement element) where T : class
        {
            if (element.Parent != null)
            {
                T result = element.Parent as T;
                if (result != null)
                    return result;

                FrameworkElement parent = element.Parent as FrameworkElement;
                if (parent != null)
                    return FindAncestor<T>(parent);
            }
            if (element.TemplatedParent != null)
            {
                T result = element.TemplatedParent as T;
                if (result != null)
                    return result;

                FrameworkElement parent = element.TemplatedParent as FrameworkElement;
                if (parent != null)
                    return FindAncestor<T>(parent);
            }

            DependencyObject dependencyObject = VisualTreeHelper.GetParent(element);
            if (dependencyObject != null)
            {
                T result = dependencyObject as T;
                if (result != null)
                    return result;

                FrameworkElement parent = dependencyObject as FrameworkElement;
                if (parent != null)
                    return FindAncestor<T>(parent);
            }

            return null;
        }
    }
}
