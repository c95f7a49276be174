/*
 * Declares what is needed to send an XPS file to a printer: the XpsOMObjectFactory coclass, used
 * through IXpsOMObjectFactory, loads the file as an IXpsOMPackage, and StartXpsPrintJob opens a
 * job and returns its document stream. The package then writes itself into that stream with
 * WriteToStream, and Close ends the document.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace TordeZo.RoomAcoustics
{
    // The parts of the Windows XPS print API (XpsPrint.dll and the XPS Object Model) that
    // DirectPrintXps calls. COM calls go by vtable slot, so the methods before a called one are
    // declared too, without parameters: they only reserve their slots and are never called.

    [ComImport, Guid("F9B2A685-A50D-4FC2-B764-B56E093EA0CA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IXpsOMObjectFactory
    {
        void CreatePackage();

        [return: MarshalAs(UnmanagedType.Interface)]
        IXpsOMPackage CreatePackageFromFile([MarshalAs(UnmanagedType.LPWStr)] string filename, [MarshalAs(UnmanagedType.Bool)] bool reuseObjects);
    }

    /// <summary>
    /// Because of ComImport and this class ID, new XpsOMObjectFactory() creates the COM object,
    /// which is then used through a cast to IXpsOMObjectFactory.
    /// </summary>
    [ComImport, Guid("E974D26D-3D9B-4D47-88CC-3872F2DC3585")]
    internal class XpsOMObjectFactory
    {
    }

    [ComImport, Guid("18C3DF65-81E1-4674-91DC-FC452F5A416F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IXpsOMPackage
    {
        void GetDocumentSequence();
        void SetDocumentSequence();
        void GetCoreProperties();
        void SetCoreProperties();
        void GetDiscardControlPartName();
        void SetDiscardControlPartName();
        void GetThumbnailResource();
        void SetThumbnailResource();
        void WriteToFile();

        /// <summary>
        /// Tenth slot after IUnknown, behind the nine placeholders; as in every method here, a
        /// failing HRESULT is thrown as a COMException.
        /// </summary>
        void WriteToStream(IXpsPrintJobStream stream, [MarshalAs(UnmanagedType.Bool)] bool optimizeMarkupSize);
    }

    [ComImport, Guid("5AB89B06-8194-425F-AB3B-D7A96E350161"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IXpsPrintJob
    {
    }

    [ComImport, Guid("7A77DC5F-45D6-4DFF-9307-D8CB846347CA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IXpsPrintJobStream
    {
        // From ISequentialStream, which IXpsPrintJobStream derives from.
        void Read();

        /// <summary>
        /// SizeParamIndex = 1 makes the marshaller pass cb bytes of pv.
        /// </summary>
        void Write([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pv, uint cb, out uint pcbWritten);

        void Close();
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Returns the HRESULT as an int instead of throwing, so the caller has to check it; the
        /// job and stream out parameters are only usable when it signals success.
        /// </summary>
        [DllImport("XpsPrint.dll", EntryPoint = "StartXpsPrintJob")]
        internal static extern int StartXpsPrintJob(
            [MarshalAs(UnmanagedType.LPWStr)] string printerName,
            [MarshalAs(UnmanagedType.LPWStr)] string jobName,
            [MarshalAs(UnmanagedType.LPWStr)] string outputFileName,
            IntPtr progressEvent,
            SafeWaitHandle completionEvent,
            [MarshalAs(UnmanagedType.LPArray)] byte[] printablePagesOn,
            uint printablePagesOnCount,
            out IXpsPrintJob xpsPrintJob,
            out IXpsPrintJobStream documentStream,
            out IXpsPrintJobStream printTicketStream);
    }
}
