/*
 * Declares the COM interface for Windows Script Host shortcut objects: managed code sets a
 * shortcut's description, icon, target and working directory as BSTR strings, then calls Save to
 * write them out.
 */
namespace IWshRuntimeLibrary
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed Guid with TypeIdentifier lets the runtime treat this embedded declaration as the
    /// same type as the interface declared elsewhere.
    /// </summary>
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), ComImport, DefaultMember("FullName"), TypeIdentifier]
    public interface IWshShortcut
    {
        [DispId(1001)]
        string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1001)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(1001)] set; }

        [DispId(1003)]
        string IconLocation { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1003)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(1003)] set; }

        [DispId(1005)]
        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1005)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(1005)] set; }

        [DispId(1007)]
        string WorkingDirectory { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1007)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(1007)] set; }

        /// <summary>
        /// Writes the shortcut file; call it after setting the properties above.
        /// </summary>
        [DispId(0x7d1)]
        void Save();
    }
}
