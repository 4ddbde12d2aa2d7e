/*
 * Declares the managed face of a COM chart object so .NET code can read and change it. Every
 * member is an InternalCall stub with no managed body, and a runtime callable wrapper forwards
 * each call to the native object. Early-bound calls use the vtable slot fixed by declaration
 * order, and late-bound calls use each member's DispId, so both must match the native type. Typed
 * IMso* getters yield further wrappers for titles, legends, walls and data, while IDispatch
 * getters yield untyped objects to cast. Without PreserveSig, a failing native HRESULT becomes an
 * exception, and each C# return value is the native retval.
 */
namespace Microsoft.Office.Interop.MSProject {
    
    
    /// <summary>
    /// ComImport with no InterfaceType attribute makes the runtime treat the interface as dual.
    /// IUnknown and IDispatch fill vtable slots 0 to 6, and each declared accessor or method takes
    /// the next slot in declaration order. The GUID is the IID queried when a wrapped COM object is
    /// cast to Chart, so altering it makes that cast throw InvalidCastException. The TypeLibType
    /// value 4160 is 0x1000 plus 0x40, the dispatchable and dual flags recorded from the type
    /// library.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("CA6893A3-E8B7-46ED-89AB-0600354CBD7B")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((System.Int16)(4160)))]
    public interface Chart {
        
        /// <summary>
        /// Worked slot example: Parent's getter is the first declared member, so it sits in vtable
        /// slot 7, and HasTitle's getter and setter follow in slots 8 and 9. Adding, removing or
        /// reordering any member shifts every later slot and makes early-bound calls land on the
        /// wrong native function. Late-bound lookups use DispId 65523 instead, which does not
        /// depend on position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65523)]
        object Parent {
            // The IDispatch return marshaling names no managed interface, so the runtime hands
            // back a generic COM wrapper typed as object. Callers cast it to a known interface or
            // use dynamic to reach its members through IDispatch.
            [System.Runtime.InteropServices.DispIdAttribute(65523)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// A bool in a COM interop interface marshals as VARIANT_BOOL by default, so true crosses
        /// as -1 and false as 0. Getter and setter share DispId 1, and a late-bound caller picks
        /// between them by invoke kind (property get or property put), not by id.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        bool HasTitle {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter's value is marked In, so it is marshaled to the native object only and
            // nothing is copied back to the caller.
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Marshaled as a typed interface pointer, so the result is already an IMsoChartTitle
        /// wrapper and needs no cast, unlike the IDispatch members such as Parent. There is no
        /// setter, so this property cannot replace the title object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        Microsoft.Office.Core.IMsoChartTitle ChartTitle {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The int passes by value straight to the native setter with no managed range check. If
        /// the native side rejects the value, its failing HRESULT is thrown at the assignment as an
        /// exception (a COMException, or a mapped type such as ArgumentException for E_INVALIDARG)
        /// rather than being ignored.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        int DepthPercent {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Same plain-int shape as DepthPercent, under DispId 4. Counting from Parent at slot 7,
        /// its getter and setter take slots 13 and 14, directly after DepthPercent's pair at 11 and
        /// 12.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int Elevation {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Slots 15 and 16 by declaration order: Parent 7, HasTitle 8 and 9, ChartTitle 10,
        /// DepthPercent 11 and 12, Elevation 13 and 14.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int GapDepth {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Another int with no bounds on the managed side; the value written is exactly the int
        /// passed, with no scaling or clamping here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        int HeightPercent {
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// This is the last int property of the run that starts at DepthPercent. The next two
        /// properties are VARIANT-typed, so code that treats these members uniformly as ints must
        /// stop here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int Perspective {
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Typed as object with Struct marshaling, so both accessors pass a VARIANT. The getter
        /// returns a boxed value whose runtime type follows the VARIANT type, so a VT_BOOL arrives
        /// as a boxed bool. The setter accepts any object the marshaler can turn into a VARIANT,
        /// and the compiler catches no unsuitable type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        object RightAngleAxes {
            // Struct on the return tells the marshaler the native getter fills a VARIANT, which
            // the runtime converts to a managed object before returning.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Worked example: assigning chart.Rotation = 30 boxes an int, which the marshaler sends as
        /// VT_I4 with value 30. Reading it back yields object. A direct (int) unbox throws
        /// InvalidCastException if the VARIANT comes back as another numeric type, while
        /// Convert.ToInt32 tolerates that.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        object Rotation {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // Both In and Struct marshaling reach the setter's implicit value parameter through
            // the param: target, since that parameter has no declaration of its own to attribute.
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(9)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// An enum crosses as its underlying integer, so any int can be cast to XlDisplayBlanksAs
        /// and sent, including values with no named member; the compiler does not stop that.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        Microsoft.Office.Core.XlDisplayBlanksAs DisplayBlanksAs {
            [System.Runtime.InteropServices.DispIdAttribute(10)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(10)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Each accessor carries TypeLibFunc flag 1, the restricted flag, as do the other Protect*
        /// properties and the Protect and UnProtect methods. The flag is metadata from the type
        /// library. C# callers of this interface can still call these members, and the flag does
        /// not change marshaling.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        bool ProtectData {
            // The flag is placed on the getter and setter separately, because the property itself
            // has no method entry for a type-library flag to attach to.
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Restricted bool like ProtectData. The interface holds no state, so every read is a fresh
        /// native call through the wrapper, and nothing is cached on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        bool ProtectFormatting {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.InteropServices.DispIdAttribute(12)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(12)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Restricted bool whose slots follow ProtectFormatting's. The five Protect* properties
        /// occupy ten consecutive slots, 27 to 36, from ProtectData onward.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        bool ProtectGoalSeek {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Restricted bool under DispId 14, read and written as VARIANT_BOOL like the other
        /// Protect* members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        bool ProtectSelection {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.InteropServices.DispIdAttribute(14)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(14)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Last Protect* property; its slots 35 and 36 come right before UnProtect at 37 and
        /// Protect at 38.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        bool ProtectChartObjects {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.InteropServices.DispIdAttribute(15)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(15)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Password is an optional VARIANT with no default value. When a C# caller omits it, the
        /// compiler passes Type.Missing, which marshals as VT_ERROR with DISP_E_PARAMNOTFOUND, the
        /// COM signal for an omitted argument. Passing null instead sends an empty VARIANT, which
        /// the native side may treat differently from an omitted one.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UnProtect([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Password);
        
        /// <summary>
        /// All five parameters are optional VARIANTs, so named arguments let a caller send only
        /// what it needs. For example, chart.Protect(Password: pw, Contents: true) sends a VT_BSTR
        /// and a VT_BOOL and fills DrawingObjects, Scenarios and UserInterfaceOnly with
        /// Type.Missing. The order of arguments in the native call is fixed by this declaration,
        /// not by the order of named arguments in the call.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Protect([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Password, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object DrawingObjects, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Contents, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Scenarios, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object UserInterfaceOnly);

        /// <summary>
        /// IndexerName makes the indexer's metadata name ChartGroups, the name other languages and
        /// late binding see, while C# code still writes chart[index, gallery]. The getter's
        /// LCIDConversion(2) makes the runtime insert the calling thread's culture LCID as the
        /// third native argument. It goes after pvarIndex and varIgallery and before the return
        /// pointer, so callers never pass a locale themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.CompilerServices.IndexerNameAttribute("ChartGroups")]
        object this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object pvarIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varIgallery] {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(18)]
            [System.Runtime.InteropServices.LCIDConversionAttribute(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// A method rather than an indexer, so chart.SeriesCollection() with no argument sends
        /// Type.Missing as Index. With an argument, the VARIANT carries the value unchanged: an int
        /// travels as VT_I4 and a string as VT_BSTR. The result is an untyped dispatch object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object SeriesCollection([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// TypeLibFunc 1088 is 0x400 plus 0x40, the non-browsable and hidden flags. The method
        /// takes the first four parameters of ApplyDataLabels with the same types and the same
        /// xlDataLabelsShowValue default for Type. Because Type is an enum with a
        /// DefaultParameterValue, omitting it sends that enum value, not Type.Missing.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1088)))]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void _ApplyDataLabels([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(Microsoft.Office.Core.XlDataLabelsType.xlDataLabelsShowValue)] Microsoft.Office.Core.XlDataLabelsType Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object IMsoLegendKey, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object AutoText, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object HasLeaderLines);
        
        /// <summary>
        /// TypeLibFunc 64 on each accessor is the hidden flag, which only affects what type-library
        /// browsers list; the property stays fully callable. It is a bare int, so nothing here ties
        /// its values to the XlChartType enum used by ChartType.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        int SubType {
            // The hidden flag is repeated on each accessor for the same reason the restricted flag
            // is repeated on the Protect* accessors: it attaches to methods, not to the property.
            [System.Runtime.InteropServices.DispIdAttribute(21)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(21)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Hidden int property under DispId 22. Its name matches System.Type only by chance, and
        /// chart.Type still binds to this instance member in code that imports System.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        int Type {
            [System.Runtime.InteropServices.DispIdAttribute(22)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(22)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Hidden, read-only and typed as IMsoCorners, so the wrapper it returns needs no cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        Microsoft.Office.Core.IMsoCorners Corners {

            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.DispIdAttribute(23)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Ten parameters, and only Type is typed; the other nine are VARIANTs. For example,
        /// ShowValue: true travels as VT_BOOL and Separator: ", " as VT_BSTR, and each argument
        /// left out travels as Type.Missing. Because Type has a DefaultParameterValue, a call with
        /// no arguments still sends xlDataLabelsShowValue for it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplyDataLabels([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(Microsoft.Office.Core.XlDataLabelsType.xlDataLabelsShowValue)] Microsoft.Office.Core.XlDataLabelsType Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object IMsoLegendKey, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object AutoText, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object HasLeaderLines, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowSeriesName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowCategoryName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowValue, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowPercentage, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShowBubbleSize, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Separator);
        
        /// <summary>
        /// Enum-typed, unlike the hidden int Type and SubType. Writing it passes the enum's
        /// integer, and the compiler accepts any cast int, so values outside the enum reach the
        /// native setter unchecked.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        Microsoft.Office.Core.XlChartType ChartType {
            [System.Runtime.InteropServices.DispIdAttribute(25)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(25)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Getter and setter under DispId 26 take slots 50 and 51 by declaration order. Counting
        /// from the indexer getter at 39: SeriesCollection 40, _ApplyDataLabels 41, SubType 42 and
        /// 43, Type 44 and 45, Corners 46, ApplyDataLabels 47, ChartType 48 and 49.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        bool HasDataTable {
            [System.Runtime.InteropServices.DispIdAttribute(26)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(26)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// ChartType has no Optional attribute, so every call must supply it. TypeName is an
        /// optional VARIANT that becomes Type.Missing when left out.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplyCustomType([System.Runtime.InteropServices.InAttribute()] Microsoft.Office.Core.XlChartType ChartType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object TypeName);
        
        /// <summary>
        /// x and y go in by value. The three ref ints are both In and Out, so each value is copied
        /// to the native side and the native result is copied back after the call. C# requires the
        /// variables to be definitely assigned first, for example int id = 0, a = 0, b = 0;
        /// chart.GetChartElement(x, y, ref id, ref a, ref b); the caller then reads id, a and b.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetChartElement([System.Runtime.InteropServices.InAttribute()] int x, [System.Runtime.InteropServices.InAttribute()] int y, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int ElementID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int Arg1, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int Arg2);
        
        /// <summary>
        /// Source is marshaled as a BSTR, so the managed string is copied into a newly allocated
        /// BSTR for the call, and a null string goes as a null BSTR. PlotBy here is an optional
        /// VARIANT, unlike the enum-typed PlotBy property, so an XlRowCol value passed to it is
        /// boxed and sent as a VT_I4.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetSourceData([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Source, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object PlotBy);
        
        /// <summary>
        /// Typed XlRowCol property under DispId 30. It is a separate member from SetSourceData's
        /// PlotBy parameter and has its own getter and setter slots.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        Microsoft.Office.Core.XlRowCol PlotBy {
            [System.Runtime.InteropServices.DispIdAttribute(30)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(30)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read and written under DispId 31. As a plain bool it can only be true or false, unlike
        /// RightAngleAxes, whose VARIANT can carry other types.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        bool HasLegend {
            [System.Runtime.InteropServices.DispIdAttribute(31)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(31)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read-only getter returning an IMsoLegend wrapper. Like every getter here it makes a
        /// native call on each read, and nothing is held on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        Microsoft.Office.Core.IMsoLegend Legend {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(32)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Type is an optional VARIANT and AxisGroup an enum defaulting to xlPrimary. So
        /// chart.Axes() sends Type.Missing plus xlPrimary, and chart.Axes(t) still sends xlPrimary
        /// as the group. The result is an untyped dispatch object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Axes([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(Microsoft.Office.Core.XlAxisGroup.xlPrimary)] Microsoft.Office.Core.XlAxisGroup AxisGroup);
        
        /// <summary>
        /// The native HasAxis is a property that takes arguments, which C# cannot declare. It
        /// therefore appears as a SpecialName method pair under one DispId 34, which C# code calls
        /// directly, for example chart.set_HasAxis(type, group, true). The setter is declared
        /// before the getter, so it holds the earlier vtable slot, and swapping the two
        /// declarations swaps their slots.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        void set_HasAxis([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object axisType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object AxisGroup, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object pval);
        
        /// <summary>
        /// Returns a VARIANT, so the answer comes back boxed, with a VT_BOOL arriving as bool. Both
        /// selectors are optional, so get_HasAxis() sends two Type.Missing arguments.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        object get_HasAxis([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object axisType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object AxisGroup);
        
        /// <summary>
        /// Another argument-taking property, read-only, under DispId 35. fBackWall is a plain bool
        /// with DefaultParameterValue true, so get_Walls() sends true rather than an omitted
        /// marker; only get_Walls(false) sends false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName()]
        Microsoft.Office.Core.IMsoWalls get_Walls([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] bool fBackWall);
        
        /// <summary>
        /// Floor, PlotArea and ChartArea all return typed interface wrappers and have no setters,
        /// so none of them can be replaced through this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        Microsoft.Office.Core.IMsoFloor Floor {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(36)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only typed getter under DispId 37; the IMsoPlotArea wrapper it returns needs no
        /// cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        Microsoft.Office.Core.IMsoPlotArea PlotArea {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(37)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read and written as VARIANT_BOOL under DispId 38, with the getter and setter in adjacent
        /// slots.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        bool PlotVisibleOnly {
            [System.Runtime.InteropServices.DispIdAttribute(38)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(38)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Read-only typed getter under DispId 39, returning an IMsoChartArea wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        Microsoft.Office.Core.IMsoChartArea ChartArea {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(39)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// rGallery is a required int with no default, so it must always be given. varFormat is
        /// optional and goes as Type.Missing when left out. Unlike ChartWizard, this method carries
        /// no LCIDConversion, so no locale is inserted into the native call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AutoFormat([System.Runtime.InteropServices.InAttribute()] int rGallery, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varFormat);
        
        /// <summary>
        /// Bool read and written under DispId 41 with no managed logic between the caller and the
        /// native accessor.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        bool AutoScaling {
            [System.Runtime.InteropServices.DispIdAttribute(41)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(41)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Restricted method taking a single BSTR named bstr. The string is copied for the call,
        /// and a null string is sent as a null BSTR rather than being rejected on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetBackgroundPicture([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr);
        
        /// <summary>
        /// All eleven parameters are optional VARIANTs. LCIDConversion(11) puts the thread
        /// culture's LCID as the twelfth native argument, after varExtraTitle. So
        /// chart.ChartWizard(varTitle: t) with a string t sends ten Type.Missing values, the title
        /// as VT_BSTR and then the LCID.
        /// </summary>
        [System.Runtime.InteropServices.LCIDConversionAttribute(11)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ChartWizard([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSource, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varGallery, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varFormat, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varPlotBy, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varCategoryLabels, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varSeriesLabels, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varHasLegend, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varTitle, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varCategoryTitle, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varValueTitle, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varExtraTitle);
        
        /// <summary>
        /// The three arguments are plain ints with DefaultParameterValue, so the compiler fills
        /// omitted ones with 1, -4147 and 2 rather than sending omitted markers. LCIDConversion(3)
        /// places the locale after Size, which makes the native call four arguments long. For
        /// example, CopyPicture(Size: 1) sends 1, -4147, 1 and then the LCID.
        /// </summary>
        [System.Runtime.InteropServices.LCIDConversionAttribute(3)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CopyPicture([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(1)] int Appearance, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(-4147)] int Format, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(2)] int Size);
        
        /// <summary>
        /// Read-only getter returning an IMsoDataTable wrapper. It is a separate member from the
        /// HasDataTable bool, with its own DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        Microsoft.Office.Core.IMsoDataTable DataTable {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(45)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Restricted method that takes LocaleID as an explicit int rather than through an
        /// LCIDConversion slot, so the caller chooses the locale, for example
        /// CultureInfo.CurrentCulture.LCID. varName has no Optional attribute and must be supplied.
        /// ObjType is a pure out parameter. If the call fails, the exception stops the caller
        /// before ObjType can be read.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Evaluate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varName, [System.Runtime.InteropServices.InAttribute()] int LocaleID, out int ObjType);
        
        /// <summary>
        /// TypeLibFunc 1025 is 0x400 plus 0x1, the non-browsable and restricted flags. It takes the
        /// same two inputs as Evaluate but has no ObjType, so the returned VARIANT is its only
        /// result.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1025)))]
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object _Evaluate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varName, [System.Runtime.InteropServices.InAttribute()] int LocaleID);
        
        /// <summary>
        /// Restricted method. LCIDConversion(1) places the locale after varType, so the native call
        /// has two arguments, and an omitted varType goes as Type.Missing.
        /// </summary>
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Paste([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varType);
        
        /// <summary>
        /// Enum property under DispId 49. Reads come back as the enum type, and any integer cast to
        /// XlBarShape can be written.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        Microsoft.Office.Core.XlBarShape BarShape {
            [System.Runtime.InteropServices.DispIdAttribute(49)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(49)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// The only method here that returns bool, marshaled as VARIANT_BOOL. A native failure
        /// throws instead of returning false, so false means the native call completed and reported
        /// false. bstr is required, while varFilterName and varInteractive are optional VARIANTs
        /// sent as Type.Missing when left out.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Export([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varFilterName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varInteractive);
        
        /// <summary>
        /// varName is a required VARIANT, so the compiler demands an argument. Passing null sends
        /// VT_EMPTY rather than an omitted marker.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDefaultChart([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varName);
        
        /// <summary>
        /// The file name is passed as a BSTR with no path checks on the managed side, so any
        /// string, relative or absolute, reaches the native method as given.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplyChartTemplate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName);
        
        /// <summary>
        /// Has the same single-BSTR shape as ApplyChartTemplate, with its own DispId 53 and slot,
        /// so the two calls cannot be confused in late binding.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveChartTemplate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFileName);
        
        /// <summary>
        /// Read-only typed IMsoWalls getter. get_Walls also returns IMsoWalls, but it is a separate
        /// member with its own DispId and takes a flag argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(54)]
        Microsoft.Office.Core.IMsoWalls SideWall {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(54)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only typed IMsoWalls getter under DispId 55, declared right after SideWall.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        Microsoft.Office.Core.IMsoWalls BackWall {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(55)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// A VARIANT property, so assigning an int boxes it and sends VT_I4. Reading it returns
        /// object, which must be converted before numeric use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        object ChartStyle {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(56)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(56)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Takes no arguments and returns nothing, so the only sign of failure is the exception
        /// raised from a failing HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearToMatchStyle();
        
        /// <summary>
        /// Read-only and untyped. A null dispatch pointer from the native side arrives as null, so
        /// callers should check before casting.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        object PivotLayout {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(58)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden bool; its accessors carry TypeLibFunc 64 each, which affects listing only, not
        /// calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        bool HasPivotFields {
            [System.Runtime.InteropServices.DispIdAttribute(59)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(59)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Parameterless void method under DispId 60; like ClearToMatchStyle, it reports failure
        /// only by throwing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RefreshPivotTable();
        
        /// <summary>
        /// Bool read and written as VARIANT_BOOL under DispId 61.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        bool ShowDataLabelsOverMaximum {
            [System.Runtime.InteropServices.DispIdAttribute(61)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(61)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Layout is a required int and varChartType an optional VARIANT. An XlChartType passed
        /// there is boxed and sent as VT_I4, rather than taking the enum-typed path that ChartType
        /// uses.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ApplyLayout([System.Runtime.InteropServices.InAttribute()] int Layout, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object varChartType);
        
        /// <summary>
        /// Restricted read-only getter. The IDispatch result is untyped, so callers cast it to
        /// whatever interface they expect.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(63)]
        object Selection {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(63)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(1)))]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Parameterless void method under DispId 64, distinct from RefreshPivotTable at DispId 60.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Refresh();
        
        /// <summary>
        /// Takes a single enum argument named RHS. It is a method, not a property setter, so it is
        /// called as chart.SetElement(value) and has no matching getter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetElement([System.Runtime.InteropServices.InAttribute()] Microsoft.Office.Core.MsoChartElementType RHS);
        
        /// <summary>
        /// Read-only getter returning an IMsoChartData wrapper directly, with no cast needed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(66)]
        Microsoft.Office.Core.IMsoChartData ChartData {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(66)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only getter under DispId 67 returning an IMsoChartFormat wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(67)]
        Microsoft.Office.Core.IMsoChartFormat Format {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(67)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The only interface-returning member whose type comes from this namespace rather than the
        /// Office core types.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(68)]
        Microsoft.Office.Interop.MSProject.Shapes Shapes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(68)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// DispId 65524 is one above Parent's 65523, and these two are the only DispIds outside the
        /// run 1 to 94. Application is declared after Shapes (DispId 68) and before Creator (69),
        /// which shows that vtable slot and DispId are independent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65524)]
        object Application {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(65524)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Read-only int under DispId 69, with no setter slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(69)]
        int Creator {
            [System.Runtime.InteropServices.DispIdAttribute(69)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden getter with LCIDConversion(0). With no managed parameters, the LCID is the first
        /// and only native argument, ahead of the return pointer. The same shape repeats for
        /// Bar3DGroup, Column3DGroup, Line3DGroup, Pie3DGroup and SurfaceGroup.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        Microsoft.Office.Core.IMsoChartGroup Area3DGroup {
            // The LCID slot is declared on the getter, not the property, since it describes the
            // native accessor's argument list.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(70)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden method with LCIDConversion(1): Index comes first, then the LCID. AreaGroups()
        /// sends Type.Missing followed by the locale. The same layout repeats for the other *Groups
        /// methods.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object AreaGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden typed getter, laid out like Area3DGroup, with its LCID as the sole native
        /// argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        Microsoft.Office.Core.IMsoChartGroup Bar3DGroup {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(72)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden untyped method with the locale inserted after Index, like AreaGroups.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(73)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object BarGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden typed getter under DispId 74, again with LCIDConversion(0).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(74)]
        Microsoft.Office.Core.IMsoChartGroup Column3DGroup {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(74)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Its attributes are listed in a different order from its neighbours, which has no effect;
        /// only the member's declaration position and DispId matter.
        /// </summary>
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.DispIdAttribute(75)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object ColumnGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden typed getter under DispId 76 with the locale as its only native argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(76)]
        Microsoft.Office.Core.IMsoChartGroup Line3DGroup {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(76)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden untyped method; an omitted Index goes as Type.Missing before the inserted LCID.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(77)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object LineGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden typed getter under DispId 78, same layout as the other *3DGroup getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(78)]
        Microsoft.Office.Core.IMsoChartGroup Pie3DGroup {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(78)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Hidden untyped method under DispId 79, with the locale inserted after Index.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(79)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object PieGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Has the same layout as the other *Groups methods, but no typed single-group property is
        /// declared alongside it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(80)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object DoughnutGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden untyped method under DispId 81, with no typed single-group property of its own.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(81)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object RadarGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Hidden typed getter under DispId 82, with LCIDConversion(0) like the *3DGroup getters.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(82)]
        Microsoft.Office.Core.IMsoChartGroup SurfaceGroup {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
            [System.Runtime.InteropServices.LCIDConversionAttribute(0)]
            [System.Runtime.InteropServices.DispIdAttribute(82)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The last of the *Groups methods. Like DoughnutGroups and RadarGroups, it has no typed
        /// single-group property beside it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((System.Int16)(64)))]
        [System.Runtime.InteropServices.LCIDConversionAttribute(1)]
        [System.Runtime.InteropServices.DispIdAttribute(83)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object XYGroups([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index);
        
        /// <summary>
        /// Returns a VARIANT even though it takes no argument, so the native method has a retval
        /// that the caller receives boxed. Ignoring that value is legal C#.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(84)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Delete();
        
        /// <summary>
        /// Same shape as Delete: no arguments and a boxed VARIANT result.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(85)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Copy();
        
        /// <summary>
        /// Replace is an optional VARIANT, so Select() sends Type.Missing, and Select(true) sends
        /// VT_BOOL.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.InteropServices.DispIdAttribute(86)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object Select([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Replace);
        
        /// <summary>
        /// First of five bool properties with DispIds 87 to 91, each a separate get/set pair.
        /// Setting ShowAllFieldButtons is one native call, and nothing on the managed side updates
        /// the other four.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(87)]
        bool ShowReportFilterFieldButtons {
            [System.Runtime.InteropServices.DispIdAttribute(87)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(87)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get/set pair under DispId 88, declared directly after ShowReportFilterFieldButtons.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(88)]
        bool ShowLegendFieldButtons {
            [System.Runtime.InteropServices.DispIdAttribute(88)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(88)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get/set pair under DispId 89, read and written as VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(89)]
        bool ShowAxisFieldButtons {
            [System.Runtime.InteropServices.DispIdAttribute(89)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(89)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get/set pair under DispId 90.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(90)]
        bool ShowValueFieldButtons {
            [System.Runtime.InteropServices.DispIdAttribute(90)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(90)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Bool get/set pair under DispId 91, the last of the field-button properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(91)]
        bool ShowAllFieldButtons {
            [System.Runtime.InteropServices.DispIdAttribute(91)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.DispIdAttribute(91)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Task and Timephased are required bools, and every other parameter is optional. Worked
        /// example: chart.UpdateChartData(true, false) sends the empty-string defaults for
        /// GroupName and FilterName and (PjField)(-1) for LabelField. It also sends -1 for
        /// OutlineLevel, Type.Missing for both SafeArray VARIANTs, pjTimescaleDays and 1 for the
        /// timescale, and Type.Missing for StartDate and FinishDate. A DateTime passed as StartDate
        /// is boxed and sent as VT_DATE.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(92)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateChartData([System.Runtime.InteropServices.InAttribute()] bool Task, [System.Runtime.InteropServices.InAttribute()] bool Timephased, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string GroupName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute("")] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FilterName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute((Microsoft.Office.Interop.MSProject.PjField)(-1))] Microsoft.Office.Interop.MSProject.PjField LabelField, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(-1)] int OutlineLevel, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object SafeArrayOfPjField, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object SafeArrayOfPjTimescaledData, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(Microsoft.Office.Interop.MSProject.PjTimescaleUnit.pjTimescaleDays)] Microsoft.Office.Interop.MSProject.PjTimescaleUnit TimeScaleUnit, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(1)] int TimescaleUnitCount, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object StartDate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object FinishDate);
        
        /// <summary>
        /// A VARIANT property like ChartStyle. Written values are boxed, and read values must be
        /// converted before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(93)]
        object ChartColor {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(93)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.InteropServices.DispIdAttribute(93)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// As the last declared member it holds the final vtable slot, so it is the only member
        /// whose removal would shift no other slot.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(94)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearToMatchColorStyle();
    }
}
