// Stand-in for the Windows API Code Pack (not served by the package registry): the folder picker
// hands on to the framework's folder dialog.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        internal ShellObject(string parsingName)
        {
            ParsingName = parsingName;
        }

        public string ParsingName { get; }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    using Microsoft.WindowsAPICodePack.Shell;

    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog : IDisposable
    {
        private readonly System.Windows.Forms.FolderBrowserDialog _dialog = new System.Windows.Forms.FolderBrowserDialog();

        /// <summary>
        /// Ignored: the stub always picks a folder, whereas the library's dialog picks files unless
        /// this is set.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        public ShellObject FileAsShellObject => new ShellObject(_dialog.SelectedPath);

        public CommonFileDialogResult ShowDialog(Window owner)
        {
            var handle = owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle;
            var result = _dialog.ShowDialog(handle == IntPtr.Zero ? null : new Win32Window(handle));
            return result == System.Windows.Forms.DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }

        private sealed class Win32Window : System.Windows.Forms.IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
