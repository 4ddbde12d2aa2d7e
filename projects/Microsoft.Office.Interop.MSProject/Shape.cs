/*
 * Declares the managed view of a COM drawing-shape object, so .NET code can move, resize, rotate,
 * flip, restack, copy and delete a shape and reach its formatting objects such as fill, line,
 * shadow, text, 3-D effects, chart and report table. No code runs here: every member is an
 * InternalCall stub that the runtime forwards to the underlying COM object. Late-bound calls are
 * matched by each DispId, and early-bound calls by the member's position in the declaration.
 * Members that return interfaces such as Shape, ShapeRange or FillFormat hand back further COM
 * wrappers rather than managed copies, and the value types come from Microsoft.Office.Core
 * enumerations such as MsoTriState.
 */
namespace Microsoft.Office.Interop.MSProject
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Core;
    
    
    /// <summary>
    /// ComImport means the runtime never constructs this type itself; it obtains it by querying an
    /// existing COM pointer for the GUID below, so that GUID must match the interface's id or casts
    /// fail with InvalidCastException. The TypeLibType value 4160 is the TypeLibTypeFlags sum
    /// FDispatchable (4096) plus FDual (64), so the object answers both IDispatch calls and direct
    /// vtable calls. Because vtable slots follow declaration order, reordering, inserting or
    /// removing members, or swapping a get and set accessor, would send early-bound calls to the
    /// wrong slot.
    /// </summary>
    [ComImport]
    [GuidAttribute("7300BAD0-C853-475E-80A7-2FA3A286F91F")]
    [TypeLibTypeAttribute(((short)(4160)))]
    public interface Shape
    {
        
        /// <summary>
        /// Read-only; the pointer is marshaled as a plain interface and wrapped in a runtime
        /// callable wrapper typed as Application.
        /// </summary>
        [DispId(65524)]
        Application Application
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(65524)]
            get;
        }
        
        [DispId(65523)]
        object Parent
        {
            // Marshaled as IDispatch and typed object, so the container's concrete type is not
            // fixed here; callers cast it or use dynamic.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(65523)]
            get;
        }
        
        /// <summary>
        /// Takes no arguments, so whatever it applies cannot come from this call and must already
        /// be held by the COM object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void Apply();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Delete();
        
        /// <summary>
        /// Returns a second Shape wrapper, distinct from the one it was called on; code that
        /// releases COM objects must release both.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(12)]
        Shape Duplicate();
        
        /// <summary>
        /// The MsoFlipCmd value is passed in by value; the resulting state is read back through
        /// HorizontalFlip and VerticalFlip, which have no setters.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void Flip(
                    [In()]
                    MsoFlipCmd FlipCmd);
        
        /// <summary>
        /// Each Increment method takes a single-precision float marked In, so nothing is written
        /// back to the caller's variable.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void IncrementLeft(
                    [In()]
                    float Increment);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void IncrementRotation(
                    [In()]
                    float Increment);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void IncrementTop(
                    [In()]
                    float Increment);
        
        /// <summary>
        /// Like Apply it has no parameters and no return value, so any captured state stays on the
        /// COM side.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void PickUp();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void RerouteConnections();
        
        /// <summary>
        /// RelativeToOriginalSize is an MsoTriState, not a bool. The default for fScale is compiled
        /// into each call site, so changing it here only affects callers that are recompiled.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void ScaleHeight(
                    [In()]
                    float Factor, 
                    [In()]
                    MsoTriState RelativeToOriginalSize, 
                    [In()]
                    MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft);
        
        /// <summary>
        /// Same parameter shape and default as ScaleHeight, under its own DispId.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void ScaleWidth(
                    [In()]
                    float Factor, 
                    [In()]
                    MsoTriState RelativeToOriginalSize, 
                    [In()]
                    MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft);
        
        /// <summary>
        /// Replace is marshaled as a VARIANT (UnmanagedType.Struct) and marked Optional, so C#
        /// callers may leave it out.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void Select(
                    [In()]
                    [Optional()]
                    [MarshalAs(UnmanagedType.Struct)]
                    object Replace);
        
        /// <summary>
        /// Parameterless; it works only on state inside the COM object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void SetShapesDefaultProperties();
        
        /// <summary>
        /// Returns a ShapeRange wrapper rather than a Shape, since the result is a collection of
        /// shapes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(23)]
        ShapeRange Ungroup();
        
        /// <summary>
        /// Takes an MsoZOrderCmd that names a move, while the resulting stacking index is read from
        /// the read-only ZOrderPosition.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void ZOrder(
                    [In()]
                    MsoZOrderCmd ZOrderCmd);
        
        /// <summary>
        /// Read-only; it returns an Adjustments interface object, not a number.
        /// </summary>
        [DispId(100)]
        Adjustments Adjustments
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(100)]
            get;
        }
        
        /// <summary>
        /// Read-write pair: get and set share DispId 101, and the setter's value is marked In.
        /// </summary>
        [DispId(101)]
        MsoAutoShapeType AutoShapeType
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(101)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(101)]
            set;
        }
        
        /// <summary>
        /// Same read-write pattern as AutoShapeType, using an MsoBlackWhiteMode value.
        /// </summary>
        [DispId(102)]
        MsoBlackWhiteMode BlackWhiteMode
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(102)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(102)]
            set;
        }
        
        [DispId(103)]
        CalloutFormat Callout
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(103)]
            get;
        }
        
        /// <summary>
        /// Read-only integer count with no matching setter.
        /// </summary>
        [DispId(104)]
        int ConnectionSiteCount
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(104)]
            get;
        }
        
        /// <summary>
        /// Read-only MsoTriState flag; the connector details themselves come from ConnectorFormat.
        /// </summary>
        [DispId(105)]
        MsoTriState Connector
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(105)]
            get;
        }
        
        [DispId(106)]
        ConnectorFormat ConnectorFormat
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(106)]
            get;
        }
        
        [DispId(107)]
        FillFormat Fill
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(107)]
            get;
        }
        
        /// <summary>
        /// Returns a GroupShapes collection, the counterpart of the ShapeRange that Ungroup
        /// returns.
        /// </summary>
        [DispId(108)]
        GroupShapes GroupItems
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(108)]
            get;
        }
        
        /// <summary>
        /// Height, Left, Top and Width are all read-write floats with their own DispIds; they are
        /// set absolutely, unlike the Increment and Scale methods.
        /// </summary>
        [DispId(109)]
        float Height
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(109)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(109)]
            set;
        }
        
        /// <summary>
        /// Read-only; the flip state can only be changed through Flip.
        /// </summary>
        [DispId(110)]
        MsoTriState HorizontalFlip
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(110)]
            get;
        }
        
        [DispId(111)]
        float Left
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(111)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(111)]
            set;
        }
        
        [DispId(112)]
        LineFormat Line
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(112)]
            get;
        }
        
        /// <summary>
        /// Stored as MsoTriState rather than bool, so its values follow that Office enumeration.
        /// </summary>
        [DispId(113)]
        MsoTriState LockAspectRatio
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(113)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(113)]
            set;
        }
        
        /// <summary>
        /// Marshaled as a BSTR in both directions, so reads produce a new managed string and writes
        /// pass a BSTR built from the caller's string.
        /// </summary>
        [DispId(115)]
        string Name
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(115)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(115)]
            set;
        }
        
        [DispId(116)]
        ShapeNodes Nodes
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(116)]
            get;
        }
        
        /// <summary>
        /// Read-write float; IncrementRotation offers the same change through a float argument.
        /// </summary>
        [DispId(117)]
        float Rotation
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(117)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(117)]
            set;
        }
        
        [DispId(118)]
        PictureFormat PictureFormat
        {
            // TypeLibFunc 64 is the TypeLibFuncFlags value FHidden: the getter is hidden from
            // object browsers but can still be called normally.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [TypeLibFuncAttribute(((short)(64)))]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(118)]
            get;
        }
        
        [DispId(119)]
        ShadowFormat Shadow
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(119)]
            get;
        }
        
        [DispId(120)]
        TextEffectFormat TextEffect
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(120)]
            get;
        }
        
        [DispId(121)]
        TextFrame TextFrame
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(121)]
            get;
        }
        
        [DispId(122)]
        ThreeDFormat ThreeD
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(122)]
            get;
        }
        
        [DispId(123)]
        float Top
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(123)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(123)]
            set;
        }
        
        [DispId(124)]
        MsoShapeType Type
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(124)]
            get;
        }
        
        [DispId(125)]
        MsoTriState VerticalFlip
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(125)]
            get;
        }
        
        /// <summary>
        /// Returned as a VARIANT mapped to object, so callers must check its runtime type before
        /// using it.
        /// </summary>
        [DispId(126)]
        object Vertices
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(126)]
            get;
        }
        
        /// <summary>
        /// Visibility is an MsoTriState, set and read through the same DispId.
        /// </summary>
        [DispId(127)]
        MsoTriState Visible
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(127)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(127)]
            set;
        }
        
        [DispId(128)]
        float Width
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(128)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(128)]
            set;
        }
        
        /// <summary>
        /// Read-only index, to be read again after ZOrder moves the shape.
        /// </summary>
        [DispId(129)]
        int ZOrderPosition
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(129)]
            get;
        }
        
        [DispId(130)]
        Script Script
        {
            // Hidden with the same FHidden flag as PictureFormat.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [TypeLibFuncAttribute(((short)(64)))]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(130)]
            get;
        }
        
        /// <summary>
        /// Both accessors marshal BSTR, like Name and Title.
        /// </summary>
        [DispId(131)]
        string AlternativeText
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(131)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(131)]
            set;
        }
        
        /// <summary>
        /// Read-only flag; the enclosing group, when there is one, comes from ParentGroup as
        /// another Shape wrapper.
        /// </summary>
        [DispId(136)]
        MsoTriState Child
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(136)]
            get;
        }
        
        [DispId(137)]
        Shape ParentGroup
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(137)]
            get;
        }
        
        [DispId(138)]
        CanvasShapes CanvasItems
        {
            // Also flagged hidden; the order of attributes on the getter does not affect
            // marshaling.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [TypeLibFuncAttribute(((short)(64)))]
            [DispId(138)]
            get;
        }
        
        /// <summary>
        /// Read-only integer with no setter, unlike the writable Name.
        /// </summary>
        [DispId(139)]
        int ID
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(139)]
            get;
        }
        
        /// <summary>
        /// The four CanvasCrop methods are hidden members, each taking one In float and returning
        /// nothing.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(((short)(64)))]
        [DispId(140)]
        void CanvasCropLeft(
                    [In()]
                    float Increment);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(((short)(64)))]
        [DispId(141)]
        void CanvasCropTop(
                    [In()]
                    float Increment);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(((short)(64)))]
        [DispId(142)]
        void CanvasCropRight(
                    [In()]
                    float Increment);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(((short)(64)))]
        [DispId(143)]
        void CanvasCropBottom(
                    [In()]
                    float Increment);
        
        [DispId(144)]
        string RTF
        {
            // The property has only a setter, so reading RTF from C# does not compile; the value
            // is sent as a BSTR and the setter is hidden.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [TypeLibFuncAttribute(((short)(64)))]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(144)]
            set;
        }
        
        [DispId(145)]
        TextFrame2 TextFrame2
        {
            // A separate interface from TextFrame with its own DispId; both can be queried on the
            // same shape.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(145)]
            get;
        }
        
        /// <summary>
        /// Cut and Copy take no arguments and return nothing, so their results are not visible
        /// through this interface.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(146)]
        void Cut();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(147)]
        void Copy();
        
        /// <summary>
        /// HasChart and Chart form a read-only pair; the flag is MsoTriState and Chart returns the
        /// chart wrapper.
        /// </summary>
        [DispId(148)]
        MsoTriState HasChart
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(148)]
            get;
        }
        
        [DispId(149)]
        Chart Chart
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(149)]
            get;
        }
        
        [DispId(150)]
        MsoShapeStyleIndex ShapeStyle
        {
            // ShapeStyle and BackgroundStyle are read-write properties whose values are Office
            // Core style index enumerations.
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(150)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(150)]
            set;
        }
        
        [DispId(151)]
        MsoBackgroundStyleIndex BackgroundStyle
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(151)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(151)]
            set;
        }
        
        /// <summary>
        /// SoftEdge, Glow and Reflection are read-only getters that each return a formatting
        /// interface to change, not a value.
        /// </summary>
        [DispId(152)]
        SoftEdgeFormat SoftEdge
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(152)]
            get;
        }
        
        [DispId(153)]
        GlowFormat Glow
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(153)]
            get;
        }
        
        [DispId(154)]
        ReflectionFormat Reflection
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(154)]
            get;
        }
        
        /// <summary>
        /// Read-write string marshaled as BSTR, alongside AlternativeText.
        /// </summary>
        [DispId(158)]
        string Title
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(158)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(158)]
            set;
        }
        
        /// <summary>
        /// HasTable and Table use DispIds 2016 and 2017, not the low range used above, and must
        /// stay as declared for late-bound calls to resolve.
        /// </summary>
        [DispId(2016)]
        MsoTriState HasTable
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(2016)]
            get;
        }
        
        /// <summary>
        /// Returns a ReportTable wrapper and has no setter.
        /// </summary>
        [DispId(2017)]
        ReportTable Table
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(2017)]
            get;
        }
    }
}
