/*
 * Declares a managed, COM-imported view of a collection of Shape objects. There is no managed
 * implementation: every member call goes through the runtime-callable wrapper to the COM object
 * this Guid identifies. A caller gets an instance from other members of the same library
 * (Duplicate and Ungroup return one here). It then reads single shapes through Item or the default
 * indexer, walks the collection with foreach via GetEnumerator, and calls methods or reads and
 * sets properties on the range. DispIds, marshaling attributes and member order must match the
 * server's type library.
 */
namespace Microsoft.Office.Interop.MSProject
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using Microsoft.Office.Core;

    /// <summary>
    /// Without an InterfaceType attribute the interface defaults to dual. Early-bound calls then
    /// use vtable slots taken from declaration order, so inserting or reordering members here
    /// misroutes calls even when the DispIds stay correct.
    /// </summary>
    [ComImport, Guid("F7F947D7-DDA9-47CB-842E-7DE3927F1A68"), TypeLibType((short) 0x1040)]
    public interface ShapeRange : IEnumerable
    {
        [DispId(0xfff4)]
        Application Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Marshaled as IDispatch and typed object, so the caller must cast it or use dynamic to
        /// reach members of the parent.
        /// </summary>
        [DispId(0xfff3)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0xfff5)]
        int Count { get; }
        /// <summary>
        /// Index is marshaled as a VARIANT, so any value a VARIANT can hold is passed through
        /// unchanged. Which kinds are accepted, and what happens when an index is out of range, is
        /// decided by the COM server.
        /// </summary>
        [DispId(0xfff2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Shape Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
        /// <summary>
        /// DispId 0 makes this the default member of the COM interface. IndexerName gives the
        /// indexer the name Value for languages that use named indexed properties instead of C#
        /// indexer syntax.
        /// </summary>
        [IndexerName("Value"), DispId(0)]
        Shape this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispId -4 is the standard enumerator member. The custom marshaler wraps the returned COM
        /// enumerator as a .NET IEnumerator, which is what lets foreach work over the range. The
        /// new modifier hides IEnumerable.GetEnumerator so that this COM-backed version is the one
        /// called.
        /// </summary>
        [DispId(-4), TypeLibFunc((short) 0x400)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        [DispId(10)]
        void Align([In] MsoAlignCmd AlignCmd, [In] MsoTriState RelativeTo);
        [DispId(11)]
        void Apply();
        [DispId(12)]
        void Delete();
        [DispId(13)]
        void Distribute([In] MsoDistributeCmd DistributeCmd, [In] MsoTriState RelativeTo);
        /// <summary>
        /// Returns a new ShapeRange rather than modifying this one in place, so later calls on this
        /// reference still act on the shapes it held before.
        /// </summary>
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ShapeRange Duplicate();
        [DispId(15)]
        void Flip([In] MsoFlipCmd FlipCmd);
        [DispId(0x10)]
        void IncrementLeft([In] float Increment);
        [DispId(0x11)]
        void IncrementRotation([In] float Increment);
        [DispId(0x12)]
        void IncrementTop([In] float Increment);
        /// <summary>
        /// Returns a single Shape, unlike Ungroup, which returns a ShapeRange.
        /// </summary>
        [DispId(0x13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Shape Group();
        [DispId(20)]
        void PickUp();
        [DispId(0x15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Shape Regroup();
        [DispId(0x16)]
        void RerouteConnections();
        /// <summary>
        /// When fScale is omitted, 0 is passed as the MsoScaleFrom value. ScaleWidth below follows
        /// the same rule.
        /// </summary>
        [DispId(0x17)]
        void ScaleHeight([In] float Factor, [In] MsoTriState RelativeToOriginalSize, [In] MsoScaleFrom fScale = 0);
        [DispId(0x18)]
        void ScaleWidth([In] float Factor, [In] MsoTriState RelativeToOriginalSize, [In] MsoScaleFrom fScale = 0);
        /// <summary>
        /// Replace carries Optional with no default value. When it is omitted, C# passes
        /// Type.Missing, which COM receives as a missing argument.
        /// </summary>
        [DispId(0x19)]
        void Select([In, Optional, MarshalAs(UnmanagedType.Struct)] object Replace);
        [DispId(0x1a)]
        void SetShapesDefaultProperties();
        [DispId(0x1b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ShapeRange Ungroup();
        [DispId(0x1c)]
        void ZOrder([In] MsoZOrderCmd ZOrderCmd);
        [DispId(100)]
        Adjustments Adjustments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x65)]
        MsoAutoShapeType AutoShapeType { get; [param: In] set; }
        [DispId(0x66)]
        MsoBlackWhiteMode BlackWhiteMode { get; [param: In] set; }
        [DispId(0x67)]
        CalloutFormat Callout { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x68)]
        int ConnectionSiteCount { get; }
        [DispId(0x69)]
        MsoTriState Connector { get; }
        [DispId(0x6a)]
        ConnectorFormat ConnectorFormat { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x6b)]
        FillFormat Fill { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x6c)]
        GroupShapes GroupItems { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x6d)]
        float Height { get; [param: In] set; }
        [DispId(110)]
        MsoTriState HorizontalFlip { get; }
        [DispId(0x6f)]
        float Left { get; [param: In] set; }
        [DispId(0x70)]
        LineFormat Line { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x71)]
        MsoTriState LockAspectRatio { get; [param: In] set; }
        /// <summary>
        /// Strings are marshaled as BSTR in both directions. The same holds for AlternativeText,
        /// RTF and Title.
        /// </summary>
        [DispId(0x73)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x74)]
        ShapeNodes Nodes { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x75)]
        float Rotation { get; [param: In] set; }
        [DispId(0x76)]
        PictureFormat PictureFormat { [TypeLibFunc((short) 0x40)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x77)]
        ShadowFormat Shadow { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(120)]
        TextEffectFormat TextEffect { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x79)]
        TextFrame TextFrame { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x7a)]
        ThreeDFormat ThreeD { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x7b)]
        float Top { get; [param: In] set; }
        [DispId(0x7c)]
        MsoShapeType Type { get; }
        [DispId(0x7d)]
        MsoTriState VerticalFlip { get; }
        /// <summary>
        /// Returned as a VARIANT boxed in object. The caller must inspect the runtime type before
        /// casting.
        /// </summary>
        [DispId(0x7e)]
        object Vertices { [return: MarshalAs(UnmanagedType.Struct)] get; }
        [DispId(0x7f)]
        MsoTriState Visible { get; [param: In] set; }
        [DispId(0x80)]
        float Width { get; [param: In] set; }
        [DispId(0x81)]
        int ZOrderPosition { get; }
        [DispId(130)]
        Script Script { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x83)]
        string AlternativeText { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x88)]
        MsoTriState Child { get; }
        [DispId(0x89)]
        Shape ParentGroup { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x8a)]
        CanvasShapes CanvasItems { [TypeLibFunc((short) 0x40)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x8b)]
        int ID { get; }
        [DispId(0x8c), TypeLibFunc((short) 0x40)]
        void CanvasCropLeft([In] float Increment);
        [DispId(0x8d), TypeLibFunc((short) 0x40)]
        void CanvasCropTop([In] float Increment);
        [DispId(0x8e), TypeLibFunc((short) 0x40)]
        void CanvasCropRight([In] float Increment);
        [DispId(0x8f), TypeLibFunc((short) 0x40)]
        void CanvasCropBottom([In] float Increment);
        /// <summary>
        /// Declares only a setter, so RTF is write-only from managed code. Reading it will not
        /// compile.
        /// </summary>
        [DispId(0x90)]
        string RTF { [TypeLibFunc((short) 0x40)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(0x91)]
        TextFrame2 TextFrame2 { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x92)]
        void Cut();
        [DispId(0x93)]
        void Copy();
        [DispId(0x94)]
        MsoTriState HasChart { get; }
        [DispId(0x95)]
        Chart Chart { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(150)]
        MsoShapeStyleIndex ShapeStyle { get; [param: In] set; }
        [DispId(0x97)]
        MsoBackgroundStyleIndex BackgroundStyle { get; [param: In] set; }
        [DispId(0x98)]
        SoftEdgeFormat SoftEdge { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x99)]
        GlowFormat Glow { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x9a)]
        ReflectionFormat Reflection { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x9b)]
        string Title { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Omitting PrimaryShape passes a null interface pointer to the server.
        /// </summary>
        [DispId(0x9c)]
        void MergeShapes([In] MsoMergeCmd MergeCmd, [In, MarshalAs(UnmanagedType.Interface)] Shape PrimaryShape = null);
        /// <summary>
        /// DispIds for HasTable and Table lie far beyond the contiguous range used above. They must
        /// still equal the type library's values exactly, because late-bound callers dispatch on
        /// the number alone.
        /// </summary>
        [DispId(0x7e5)]
        MsoTriState HasTable { get; }
        [DispId(0x7e6)]
        ReportTable Table { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
