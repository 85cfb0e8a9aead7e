// The decompiler writes the host's native functions as [DllImport("", EntryPoint = "")], which C#
// rejects. This attribute takes the declarations of host functions that nothing in this assembly
// calls, so that they compile and stay as they were; the functions that are called are bound to
// their libraries by System.Runtime.InteropServices.DllImport.
using System;
using System.Runtime.InteropServices;

internal sealed class DllImportAttribute : Attribute
{
    public string EntryPoint;
    public bool SetLastError;
    public bool ExactSpelling;
    public CallingConvention CallingConvention;

    /// <summary>
    /// The library argument is discarded and the fields are only stored; nothing here binds a
    /// native function.
    /// </summary>
    public DllImportAttribute(string library)
    {
    }
}
