using Microsoft.Win32;
using TordeZo.RoomAcoustics.Properties;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TordeZo.RoomAcoustics.UI
{
	public static class Utilities
	{
		/// <summary> 
		/// Clears the focus. 
		/// </summary> 
		/// <param name="obj">Any object in the Visual Tree.</param> 
		public static void ClearFocus(DependencyObject obj)
		{
			// Both the logical focus in the element's focus scope and the keyboard focus are
			// cleared; clearing only one could let the other return focus.
			FocusManager.SetFocusedElement(FocusManager.GetFocusScope(obj), null);
			Keyboard.ClearFocus();
		}

		/// <summary>
		/// Gets the default logo, that was placed in the 'images' subdirectory of the Reporters executable.
		/// </summary>
		/// <returns></returns>
		public static byte[] GetDefaultLogo()
		{
			// Missing file gives null, which callers have to handle.
			var file = new FileInfo(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), "placeholder_logo.png"));
			if (!file.Exists)
			{
				return null;
			}
			using (var ms = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
			{
				var buf = new byte[ms.Length];
				ms.Read(buf, 0, buf.Length);
				ms.Flush();
				return buf;
			}
		}

		/// <summary>
		/// Converts image data of a project to an image source
		/// </summary>
		/// <param name="image">Image as byte </param>
		/// <returns></returns>
		public static ImageSource ToImageSource(this byte[] image)
		{
			if (image == null)
				return null;
			// This stream is never read; CreateBitmapImage opens its own over the same bytes.
			using (var ms = new MemoryStream(image))
			{
				try
				{
					return CreateBitmapImage(image);
				}
				catch (NotSupportedException)
				{
					return null;
				}
			}
		}

		public static BitmapImage ToBitmapImage(this byte[] image, double availableWidth)
		{
			return image.CreateBitmapImage(availableWidth);
		}

		/// <summary>
		/// Creates a BitmapImage from it's binary data
		/// </summary>
		/// <param name="image">Binary data</param>
		/// <param name="availableWidth">The decode pixel width, if the image is huge compared to available space</param>
		/// <returns>BitmapImage</returns>
		private static BitmapImage CreateBitmapImage(this byte[] image, double availableWidth = 1200.0)
		{
			using (var ms = new MemoryStream(image))
			{
				var bi = new BitmapImage();
				bi.BeginInit();
				bi.StreamSource = ms;
				// OnLoad decodes the image during EndInit, so the memory stream can be disposed
				// when the method returns.
				bi.CacheOption = BitmapCacheOption.OnLoad;
				bi.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
				// Only data larger than 1,000,000 bytes is scaled down at decode to the given
				// width, 1200 pixels by default, to limit memory use.
				if (image.Length > 1000000)
				{
					bi.DecodePixelWidth = (int) Math.Round(availableWidth);
				}
				bi.EndInit();
				return bi;
			}
		}

		[DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hwnd, int index);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		public static void HideMinimizeAndMaximizeButtons(this Window window)
		{
			IntPtr hwnd = new WindowInteropHelper(window).Handle;
			// Reads the window style, clears the minimize box (0x20000) and maximize box (0x10000)
			// bits, and writes it back; the handle exists only once the window has been created.
			int currentStyle = GetWindowLong(hwnd, -16);

			SetWindowLong(hwnd, -16, currentStyle & ~0x10000 & ~0x20000);
		}

		public static byte[] GetImage()
		{
			var dlg = new OpenFileDialog {Filter = $"{Resources.Filter_AllImageTypes}|{Resources.Filter_AllFiles}", FilterIndex = 1};
			if (dlg.ShowDialog() != true)
				return null;
			using (var ms = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
			{
				var buf = new byte[ms.Length];
				ms.Read(buf, 0, buf.Length);
				ms.Flush();
				// The bytes are decoded once just to check they form an image; a file that cannot
				// be read as an image shows an error and returns null.
				if (buf.ToImageSource() == null)
				{
					TaskDialog.Show(Resources.Text_ErrorLoadingProject, Resources.Error_UnableToReadImage, dlg.FileName, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
					return null;
				}
				return buf;
			}
		}
	}
}
