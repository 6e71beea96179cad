/*
 * Declares a small part of Excel's COM automation surface as local interop types, with the warning
 * for missing XML comments switched off. The usual path is: an Application exposes Workbooks,
 * whose Add or Open returns a Workbook. That workbook's ActiveSheet is cast to Worksheet, and
 * Cells or UsedRange give a Range whose indexer and Value2 read and write cells. SaveAs, Close and
 * Quit finish the session. The dispatch interfaces resolve every call by its DispId, so those
 * numbers, the GUIDs and the enum values must match what Excel expects.
 */
#pragma warning disable 1591

namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier lets the runtime treat this enum as equivalent to any other type declared
    /// with the same scope and name. The member values cross to Excel unchanged, so they must not
    /// be renumbered.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlPlatform")]
    public enum XlPlatform
    {
        xlMacintosh = 1,
        xlMSDOS = 3,
        xlWindows = 2,
    }


    /// <summary>
    /// Calls go through IDispatch and are resolved by DispId rather than by member position, so
    /// member order here is free but each DispId must stay as declared. DefaultMember names
    /// _Default as the collection's default member.
    /// </summary>
    [ComImport, DefaultMember("_Default"), Guid("000208DB-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// LCIDConversion(1) makes the marshaler pass the caller's locale identifier as an extra
        /// unmanaged argument at position 1, right after Template.
        /// </summary>
        [LCIDConversion(1)]
        [DispId(0xb5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In, Optional, MarshalAs(UnmanagedType.Struct)] object Template);

        /// <summary>
        /// Older form of Open with 13 managed parameters; LCIDConversion(13) therefore places the
        /// locale argument right after AddToMru.
        /// </summary>
        [LCIDConversion(13)]
        [DispId(0x2aa)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook _Open(
            [In, MarshalAs(UnmanagedType.BStr)] string Filename,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter,
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru);

        /// <summary>
        /// Same as _Open plus Local and CorruptLoad; with 15 parameters, the locale argument moves
        /// to position 15.
        /// </summary>
        [LCIDConversion(15)]
        [DispId(0x783)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }


    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface _Workbook
    {
        /// <summary>
        /// ActiveSheet comes back as a bare IDispatch object; callers cast it to Worksheet to reach
        /// Cells and UsedRange.
        /// </summary>
        [DispId(0x133)]
        object ActiveSheet { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x133)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(0x115)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [LCIDConversion(3)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);

        /// <summary>
        /// There are 12 parameters, so the locale argument follows Local. AccessMode is the only
        /// enum-typed parameter, and DefaultParameterValue makes omitting it send xlNoChange.
        /// </summary>
        [DispId(0x785)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [LCIDConversion(12)]
        void SaveAs(
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object FileFormat,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object CreateBackup,
          [In, Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object ConflictResolution,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextCodepage,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextVisualLayout,
          [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local);
    }


    /// <summary>
    /// Cells, Rows and Columns each return another Range, so calls can be chained. Count gives the
    /// number of items in the range.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020846-0000-0000-C000-000000000046"), TypeIdentifier()]
    public interface Range : IEnumerable
    {
        [DispId(0xee)]
        Range Cells { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xee)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0xf1)]
        Range Columns { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0xf1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x76)]
        int Count { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x76)] get; }

        /// <summary>
        /// DispId 0 is the IDispatch default member, so range[row, column] maps to Excel's default
        /// property; IndexerName keeps the managed name _Default. Both indices are optional
        /// VARIANTs.
        /// </summary>
        [IndexerName("_Default"), DispId(0)]
        object this[[In] [Optional] [MarshalAs(UnmanagedType.Struct)] object RowIndex,
                    [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0)]
            [param: In] [param: Optional] [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(0x102)]
        Range Rows { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x102)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Value2 reads or writes the cell contents as a VARIANT; for a range of several cells
        /// Excel exchanges a two-dimensional array.
        /// </summary>
        [DispId(0x56c)]
        object Value2
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x56c)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x56c)]
            [param: In] [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }

    /// <summary>
    /// Adds no members; it inherits everything from _Workbook and is the type that Workbooks.Add
    /// and Open return.
    /// </summary>
    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Workbook : _Workbook
    {
    }

    /// <summary>
    /// The Excel application object; creating it starts Excel, which must be installed.
    /// </summary>
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// Target of Application's CoClass attribute: writing new Application() creates the COM class
    /// registered under this identifier and hands it back typed as Application.
    /// </summary>
    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }

    /// <summary>
    /// Holds the members reached through Application. Workbooks is the way to add or open files,
    /// and Visible and DisplayAlerts are read-write flags on the running instance.
    /// </summary>
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        [DispId(0x23c)]
        Workbooks Workbooks { [DispId(0x23c)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x22e)]
        bool Visible { [DispId(0x22e)] get; [DispId(0x22e)] set; }

        [DispId(0x157)]
        bool DisplayAlerts { [DispId(0x157)] get; [DispId(0x157)] set; }

        /// <summary>
        /// Quit asks the running Excel instance to exit.
        /// </summary>
        [DispId(0x12e)]
        void Quit();
    }

    [ComImport, Guid("000208D8-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Worksheet
    {
        [DispId(0xee)]
        Range Cells { [DispId(0xee)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// UsedRange spans the cells in use, so its Rows.Count and Columns.Count bound a loop that
        /// reads the sheet.
        /// </summary>
        [DispId(0x19c)]
        Range UsedRange { [DispId(0x19c)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Only one member is declared, and its value is Excel's own number, which crosses to COM
    /// unchanged.
    /// </summary>
    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143,
    }

    /// <summary>
    /// These values are sent to SaveAs as AccessMode unchanged; xlNoChange is the default SaveAs
    /// uses when the argument is omitted.
    /// </summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3,
    }
}
