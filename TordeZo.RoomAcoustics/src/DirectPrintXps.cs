using System;
using System.Runtime.InteropServices;
using System.Printing;
using System.Threading;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    ///  This class allows you to set it and forget it about DirectPrintXps.PrintExtern. 
    /// </summary>
    /// <example> 
    ///  <code> bool printed = DirectPrintXps.PrintExtern(xpsFilePath, "CutePDF Writer", m_PrintTicket, "Test of direct printing."); 
    /// </code>
    /// </example>
    public static class DirectPrintXps
    {
        /// <summary>
        /// DirectPrint Xps file to printer via Name of Printer.
        /// </summary>
        /// <param name="xpsFilePath">The Path of the Xps file.</param>
        /// <param name="printerName">The Name of printer.</param>
        /// <param name="printTicket">The PrintTicket to convert to XMLStream and then writes to Collection Queue.</param>
        /// <param name="description">Description of the print job.</param>
        /// <returns>bool telling if the print job is successful.</returns>
        public static bool PrintExtern(string xpsFilePath, string printerName, PrintTicket printTicket,
            string description)
        {
            // Initialize and greate new Xps Print job.
            IXpsOMObjectFactory xpsOMObjectFactory;
            // Creating the XPS object model factory fails with a COMException when the component
            // is not available; the method then reports false instead of throwing.
            try
            {
                xpsOMObjectFactory = (IXpsOMObjectFactory) (new XpsOMObjectFactory());
            }
            catch (COMException)
            {
                // XpsOMObject creation failed... the user most likely doesn't have the correct coomponents installed.
                return false;
            }

            // Stays false unless the whole job has been written and the wait has finished, so
            // every caught failure path returns false.
            bool returnValue = false;
            IXpsOMPackage packageRoot = null;

            try
            {
                // Keep the package so that it can be released explicitly afterwards.
                packageRoot = xpsOMObjectFactory.CreatePackageFromFile(xpsFilePath, false);

                // Dispose ManualResetEvent even if we return false.
                using (var waitHandle = new ManualResetEvent(false))
                {
                    // These three are filled by StartXpsPrintJob only when it returns a
                    // non-negative HRESULT, which is why they are used only inside that branch.
                    IXpsPrintJob job;
                    IXpsPrintJobStream jobStream;
                    IXpsPrintJobStream ticketStream;

                    // Passing null for the output file and 0 job parts sends the job straight to
                    // the named printer, and the wait handle is signalled when the job completes.
                    if (NativeMethods.StartXpsPrintJob(printerName, description, null, IntPtr.Zero,
                        waitHandle.SafeWaitHandle, null, 0, out job, out jobStream, out ticketStream) >= 0)
                    {
                        // create Print Ticket XML out of variable.
                        byte[] buffer = printTicket.GetXmlStream().ToArray();

                        // write Print Ticket to Collection Queue.
                        uint bytesWritten;
                        // The ticket is written before the document, and each stream is closed so
                        // the spooler knows that part is finished.
                        ticketStream.Write(buffer, (uint) buffer.Length, out bytesWritten);
                        ticketStream.Close();

                        // write Xps print job (xpsFile) to Collection Queue.
                        packageRoot.WriteToStream(jobStream, false);
                        // Closing the job stream is required before waiting; if it is left open
                        // the completion event never fires and WaitOne blocks forever.
                        jobStream.Close();

                        // Stop current thread until Xps print job (xpsFile) returns queued result.
                        waitHandle.WaitOne();

                        // This is true once the completion event fires; the job's final status is
                        // not checked here.
                        returnValue = true;
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
                // XPS print support is missing.
            }

            // The package is released even after a failure; if the file could not be opened,
            // packageRoot is null and nothing is released.
            if (packageRoot != null)
                Marshal.FinalReleaseComObject(packageRoot); // release xpsFile.

            return returnValue;
        }
    }
}
