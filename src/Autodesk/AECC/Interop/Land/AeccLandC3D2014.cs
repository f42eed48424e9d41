/*
 * Declares managed COM interop views of land and AutoCAD automation types, so .NET code can call
 * the native objects through interfaces and exchange enum values with them as plain integers. Each
 * enum and interface carries a fixed GUID. TypeIdentifier lets the runtime treat each declaration
 * as the same type as any other with the same scope GUID and name, so objects passed between
 * assemblies match. The interfaces chain by inheritance: IAeccDocument extends IAcadDocument,
 * which extends IAcadDatabase. A caller reaches a document first, then reads its collections and
 * model space through getters bound to fixed DispIds.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Autodesk.AECC.Interop.Land
{
    // =================================================================================================
    //  ENUMS
    // =================================================================================================

    [Guid("E9320221-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccAlignmentEntityType")]
    public enum AeccAlignmentEntityType
    {
        /// <summary>
        /// Values start at 1, so the zero that a default or unset field holds is not a named
        /// member, and a switch on this type needs a fallback for it.
        /// </summary>
        aeccTangent = 1,
        aeccArc = 2,
        aeccSpiral = 3,
        aeccSpiralCurveSpiralGroup = 4,
        aeccSpiralTangentSpiralGroup = 5,
        aeccSpiralTangentGroup = 6,
        aeccTangentSpiralGroup = 7,
        aeccSpiralCurveGroup = 8,
        aeccCurveSpiralGroup = 9,
        aeccSpiralSpiralCurveGroup = 10,
        aeccCurveSpiralSpiralGroup = 11,
        aeccSpiralCurveSpiralCurveSpiralGroup = 12,
        aeccSpiralCurveSpiralSpiralCurveSpiralGroup = 13,
        /// <summary>
        /// The values run 1 to 14 with no gaps, so a range check of 1 to 14 accepts exactly the
        /// named members.
        /// </summary>
        aeccSpiralSpiralGroup = 14
    }

    /// <summary>
    /// Every enum here shares the same scope GUID in its TypeIdentifier. The second argument is the
    /// full type name, and type equivalence matches on scope and name together, so renaming or
    /// moving the enum breaks the match.
    /// </summary>
    [Guid("E9320219-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccAnchorLocationType")]
    public enum AeccAnchorLocationType
    {
        /// <summary>
        /// The first nine values form a 3 by 3 grid in row order: value = row * 3 + column, with
        /// rows top, middle, bottom and columns left, center, right. For example MiddleRight is 1 *
        /// 3 + 2 = 5 and BottomLeft is 2 * 3 + 0 = 6.
        /// </summary>
        aeccAnchorTopLeft = 0,
        aeccAnchorTopCenter = 1,
        aeccAnchorTopRight = 2,
        aeccAnchorMiddleLeft = 3,
        aeccAnchorMiddleCenter = 4,
        aeccAnchorMiddleRight = 5,
        aeccAnchorBottomLeft = 6,
        aeccAnchorBottomCenter = 7,
        aeccAnchorBottomRight = 8,
        /// <summary>
        /// From here on the values no longer follow the grid and run on one by one. Each is a fixed
        /// number the native side reads, so inserting a member in the middle would shift every
        /// later value.
        /// </summary>
        aeccAnchorStart = 9,
        aeccAnchorMiddle = 10,
        aeccAnchorEnd = 11,
        aeccAnchorLabelLocation = 12,
        aeccAnchorInsertionPoint = 13,
        aeccAnchorStation = 14,
        aeccAnchorSegment = 15,
        aeccAnchorPI = 16,
        aeccAnchorPVI = 17,
        aeccAnchorCurveStart = 18,
        aeccAnchorCurveEnd = 19,
        aeccAnchorPVIExtension = 20,
        aeccAnchorCurveStartExtension = 21,
        aeccAnchorCurveMiddleExtension = 22,
        aeccAnchorCurveEndExtension = 23,
        aeccAnchorCurveHighPoint = 24,
        aeccAnchorCurveLowPoint = 25,
        aeccAnchorTangentStart = 26,
        aeccAnchorTangentMiddle = 27,
        aeccAnchorTangentEnd = 28,
        aeccAnchorTangentStartExtension = 29,
        aeccAnchorTangentMiddleExtension = 30,
        aeccAnchorTangentEndExtension = 31,
        aeccAnchorStationExtension = 32,
        aeccAnchorBandTop = 33,
        aeccAnchorBandMiddle = 34,
        aeccAnchorBandBottom = 35,
        aeccAnchorStartExtension = 36,
        aeccAnchorMiddleExtension = 37,
        aeccAnchorEndExtension = 38,
        aeccAnchorOffset = 39,
        aeccAnchorGradeBreak = 40,
        aeccAnchorGradeBreakExtension = 41,
        /// <summary>
        /// Values 42 to 50 pair three segment positions with three band positions, segment first.
        /// Start covers 42 to 44, middle 45 to 47 and end 48 to 50, each in top, middle, bottom
        /// order.
        /// </summary>
        aeccBandAnchorSegmentStartAndBandTopLoc = 42,
        aeccBandAnchorSegmentStartAndBandMiddleLoc = 43,
        aeccBandAnchorSegmentStartAndBandBotLoc = 44,
        aeccBandAnchorSegmentMiddleAndBandTopLoc = 45,
        aeccBandAnchorSegmentMiddleAndBandMiddleLoc = 46,
        aeccBandAnchorSegmentMiddleAndBandBotLoc = 47,
        aeccBandAnchorSegmentEndAndBandTopLoc = 48,
        aeccBandAnchorSegmentEndAndBandMiddleLoc = 49,
        aeccBandAnchorSegmentEndAndBandBotLoc = 50,
        /// <summary>
        /// Values 51 to 53 give the segment position alone, in the same start, middle, end order.
        /// </summary>
        aeccBandAnchorSegmentStartLoc = 51,
        aeccBandAnchorSegmentMidLoc = 52,
        aeccBandAnchorSegmentEndLoc = 53
    }

    [Guid("E932023A-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccMarkerDisplayType")]
    public enum AeccMarkerDisplayType
    {
        /// <summary>
        /// The values run 0 to 3, so an unset field of this type reads as aeccUsePointForMarker.
        /// </summary>
        aeccUsePointForMarker = 0,
        aeccUseCustomMarker = 1,
        aeccUseSymbolForMarker = 2,
        aeccUseVerticalLineForMarker = 3
    }

    [Guid("E9320239-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccMarkerSizeType")]
    public enum AeccMarkerSizeType
    {
        /// <summary>
        /// Zero is aeccDrawingScale, which is the value an unset field of this type holds.
        /// </summary>
        aeccDrawingScale = 0,
        aeccRelativeToScreen = 1,
        aeccAbsoluteUnits = 2,
        aeccFixedScale = 3
    }

    [Guid("E93203D1-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccProfileEntityType")]
    public enum AeccProfileEntityType
    {
        /// <summary>
        /// Like AeccAlignmentEntityType, this starts at 1, so 0 is not a named value.
        /// IAeccProfileEntity.Type returns one of these values.
        /// </summary>
        aeccProfileEntityTangent = 1,
        aeccProfileEntityCurveCircular = 2,
        aeccProfileEntityCurveSymmetricParabola = 3,
        aeccProfileEntityCurveAsymmetricParabola = 4
    }

    [Guid("E932021A-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier("E932008F-0067-4186-8DF9-3D5372B7DC57", "Autodesk.AECC.Interop.Land.AeccTextAttachmentType")]
    public enum AeccTextAttachmentType
    {
        /// <summary>
        /// This uses the same 3 by 3 row-order layout and the same numbers as the first nine anchor
        /// values, so TopCenter is 0 * 3 + 1 = 1 in both enums. The numeric match holds only for 0
        /// to 8, since the anchor values above 8 have no counterpart here.
        /// </summary>
        aeccAttachTextTopLeft = 0,
        aeccAttachTextTopCenter = 1,
        aeccAttachTextTopRight = 2,
        aeccAttachTextMiddleLeft = 3,
        aeccAttachTextMiddleCenter = 4,
        aeccAttachTextMiddleRight = 5,
        aeccAttachTextBottomLeft = 6,
        aeccAttachTextBottomCenter = 7,
        aeccAttachTextBottomRight = 8
    }

    // =================================================================================================
    //  INTERFACES
    // =================================================================================================

    [Guid("E932003A-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier]
    [ComImport]
    public interface IAeccDatabase : Autodesk.AEC.Interop.Base.IAecBaseDatabase, Autodesk.AEC.Interop.Base.IAecDatabase, Autodesk.AutoCAD.Interop.Common.IAcadDatabase
    {
        /// <summary>
        /// Dispatch member 19 resolves an object id to the native object and returns it as an
        /// IDispatch pointer held in an object. The caller must cast the result to the interface it
        /// expects, since nothing here fixes its type.
        /// </summary>
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ObjectIdToObject([In] long ObjectID);
    }

    /// <summary>
    /// Length, StartStation and EndStation use the same DispIds here as in IAeccProfileTangent, so
    /// a late-bound call by DispId reaches the same-numbered member on either kind of entity.
    /// </summary>
    [Guid("E93203CB-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier]
    [ComImport]
    public interface IAeccProfileCurveParabolic : IAeccProfileCurve, IAeccProfileEntity
    {
        /// <summary>
        /// Length is read and written through a single dispatch id, 10057600, which serves both the
        /// getter and the [In] setter.
        /// </summary>
        double Length
        {
            [DispId(10057600)]
            get;
            [DispId(10057600)]
            [param: In]
            set;
        }

        /// <summary>
        /// StartStation and EndStation have getters only, so neither station can be changed through
        /// this view.
        /// </summary>
        double StartStation { [DispId(10057601)] get; }

        double EndStation { [DispId(10057603)] get; }
    }

    [Guid("E93203CD-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier]
    [ComImport]
    public interface IAeccProfileEntity
    {
        /// <summary>
        /// This is the only member of the base view, so a caller can branch on the returned
        /// AeccProfileEntityType before casting to a derived interface.
        /// </summary>
        AeccProfileEntityType Type { [DispId(10057500)] get; }
    }

    [Guid("E93203CA-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier]
    [ComImport]
    public interface IAeccProfileTangent : IAeccProfileCurve, IAeccProfileEntity
    {
        double Length
        {
            [DispId(10057600)]
            get;
            [DispId(10057600)]
            [param: In]
            set;
        }

        double StartStation { [DispId(10057601)] get; }

        double EndStation { [DispId(10057603)] get; }
    }
}

namespace Autodesk.AECC.Interop.UiLand
{
    // =================================================================================================
    //  INTERFACES
    // =================================================================================================

    [Guid("E9330004-0067-4186-8DF9-3D5372B7DC57")]
    [TypeIdentifier]
    [ComImport]
    public interface IAeccDocument : Autodesk.AEC.Interop.UIBase.IAecBaseDocument, Autodesk.AEC.Interop.UIBase.IAecDocument, Autodesk.AutoCAD.Interop.IAcadDocument, Autodesk.AutoCAD.Interop.Common.IAcadDatabase
    {
        /// <summary>
        /// Each property returns a document-level collection, marshalled as an interface pointer
        /// and read through a fixed DispId.
        /// </summary>
        Autodesk.AECC.Interop.Land.AeccSurfaceStyles SurfaceStyles
        {
            [DispId(30000021)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccLabelStyles PointLabelStyles
        {
            [DispId(30000029)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccPointStyles PointStyles
        {
            [DispId(30000043)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccPoints Points
        {
            [DispId(30000049)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccPointGroups PointGroups
        {
            [DispId(30000051)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccSurfaces Surfaces
        {
            [DispId(30000053)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AECC.Interop.Land.AeccSettingsRoot Settings
        {
            [DispId(30000062)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}

namespace Autodesk.AutoCAD.Interop
{
    // =================================================================================================
    //  INTERFACES
    // =================================================================================================

    [Guid("849850B8-84BA-44A4-ADF5-C7FE74F111FC")]
    [TypeIdentifier]
    [ComImport]
    public interface IAcadDocument : Autodesk.AutoCAD.Interop.Common.IAcadDatabase
    {
        /// <summary>
        /// ModelSpace has DispId 1 here, as in the inherited IAcadDatabase, so late-bound calls
        /// through either view invoke the same dispatch member.
        /// </summary>
        Autodesk.AutoCAD.Interop.Common.AcadModelSpace ModelSpace
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AutoCAD.Interop.Common.AcadBlocks Blocks
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        Autodesk.AutoCAD.Interop.Common.AcadLayers Layers
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Name arrives as a BSTR and is marshalled to a managed string.
        /// </summary>
        string Name
        {
            [DispId(35)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        bool Active { [DispId(56)] get; }

        /// <summary>
        /// The command text is passed to the native document as a BSTR, and the method returns no
        /// value.
        /// </summary>
        [DispId(63)]
        void SendCommand([In][MarshalAs(UnmanagedType.BStr)] string Command);

        Autodesk.AutoCAD.Interop.Common.AcadDatabase Database
        {
            [DispId(67)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// IEnumerable lets foreach walk the open documents. DefaultMember names Item for languages and
    /// reflection that look up a default member.
    /// </summary>
    [Guid("F032C182-B579-446F-B85B-E6671BAAB42E")]
    [TypeIdentifier]
    [DefaultMember("Item")]
    [ComImport]
    public interface IAcadDocuments : IEnumerable
    {
        /// <summary>
        /// DispId 0 marks Item as the dispatch default member. Index is passed as a VARIANT, so its
        /// type is not fixed here and the native collection decides how to read it.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDocument Item([In][MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// DispId -4 is the standard new-enumerator id. The custom marshaler wraps the native
        /// IEnumVARIANT as a managed IEnumerator, and new hides IEnumerable.GetEnumerator so that
        /// foreach binds to this COM-backed version.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        int Count { [DispId(1610743810)] get; }

        /// <summary>
        /// TemplateName is optional and passed as a VARIANT, so callers may leave it out.
        /// </summary>
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDocument Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object TemplateName);
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    // =================================================================================================
    //  INTERFACES
    // =================================================================================================

    [Guid("CB9F73AA-4982-4EFE-9995-8D03A25C215C")]
    [TypeIdentifier]
    [ComImport]
    public interface IAcadDatabase
    {
        /// <summary>
        /// This minimal view holds only ModelSpace at DispId 1. IAeccDatabase and both document
        /// interfaces inherit it.
        /// </summary>
        AcadModelSpace ModelSpace
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
