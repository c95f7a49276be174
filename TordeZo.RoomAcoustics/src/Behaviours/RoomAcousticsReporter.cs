/*
 * Persists window layout and provides a set of WPF attached behaviours. WindowPlacementSettings is
 * a single shared instance, loaded from an XML file under local application data when the type is
 * first used. It holds two dictionaries keyed by a window's runtime type name.
 * WindowPlacementBehavior and WindowSizeBehavior read an entry when the window's native handle
 * exists (SourceInitialized), and on Closing they write their entry and save the whole file.
 * SerializableDictionary gives those dictionaries an item/key/value XML form, and
 * WindowPlacementHelper calls the user32 placement functions. The other behaviours bind TextBlock
 * inlines, stretch a ListView column, set a DatePicker watermark, route file drops to a command,
 * and select TextBox text on focus.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;

namespace TordeZo.RoomAcoustics.Behaviours
{
	public sealed class WindowPlacementSettings
	{
		/// <summary>
		/// Static initializers run in textual order, so this serializer exists before the instance
		/// below deserializes with it. If the two lines were swapped, the load would hit a null
		/// serializer, fall into the catch and start with empty settings.
		/// </summary>
		private static readonly System.Xml.Serialization.XmlSerializer XmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(WindowPlacementSettings));
		private static readonly WindowPlacementSettings instance = new WindowPlacementSettings(true);
		/// <summary>
		/// An explicit static constructor stops the type from being marked beforefieldinit, so the
		/// file is read on first use of the type rather than at an earlier, unspecified time.
		/// </summary>
		static WindowPlacementSettings() { }

		private SerializableDictionary<string, WindowPlacement> placements;
		private SerializableDictionary<string, Size> sizes;

		public static WindowPlacementSettings Default
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor. It leaves both dictionaries
		/// null, and deserialization assigns them through the property setters.
		/// </summary>
		public WindowPlacementSettings()
		{
		}

		/// <summary>
		/// Only the shared instance passes true, and false leaves both fields null. An existing
		/// file has its two dictionaries copied into this instance. A missing file, or any
		/// exception (unreadable XML, a duplicate key, or FilePath throwing), gives two empty
		/// dictionaries instead, so startup never fails because of the settings file.
		/// </summary>
		private WindowPlacementSettings(bool init)
		{
			if (!init)
				return;
			try
			{
				if (System.IO.File.Exists(FilePath))
				{
					using (System.IO.FileStream fs = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
					{
						var deserializeXML = (WindowPlacementSettings)XmlSerializer.Deserialize(fs);
						Placements = deserializeXML.Placements;
						Sizes = deserializeXML.Sizes;
					}
				}
				else
					Init();
			}
			catch
			{
				Init();
			}
		}

		/// <summary>
		/// Replaces both dictionaries with new empty ones and drops every stored placement and
		/// size.
		/// </summary>
		public void Init()
		{
			Placements = new SerializableDictionary<string, WindowPlacement>();
			Sizes = new SerializableDictionary<string, Size>();
		}

		public SerializableDictionary<string, WindowPlacement> Placements
		{
			get
			{
				return placements;
			}

			set
			{
				placements = value;
			}
		}

		public SerializableDictionary<string, Size> Sizes
		{
			get
			{
				return sizes;
			}

			set
			{
				sizes = value;
			}
		}

		/// <summary>
		/// Throws when there is no entry assembly, and also when it has no company attribute,
		/// because company is then null. Both cases are absorbed by the catch blocks in the
		/// constructor and in Save.
		/// </summary>
		private static string FilePath
		{
			get
			{
				var a = System.Reflection.Assembly.GetEntryAssembly();
				if (a == null)
					throw new NullReferenceException();
				var company = (System.Reflection.AssemblyCompanyAttribute)System.Attribute.GetCustomAttribute(a, typeof(System.Reflection.AssemblyCompanyAttribute));

				// Spaces are removed from the company name only. For example, company "My Company"
				// and assembly "Viewer" give LocalApplicationData\MyCompany\Viewer.settings.xml.
				return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
					System.IO.Path.Combine(company.Company.Replace(" ", ""), a.GetName().Name + ".settings.xml"));
			}
		}

		public void Save()
		{
			// The lock means two windows closing at once cannot write the file at the same time.
			// StreamWriter overwrites the file, and both dictionaries are written on every save.
			lock (this)
			{
				try
				{
					// Failures to write are swallowed, so a failed save only loses the stored
					// layout. The folder does not exist yet on a first run.
					var filePath = FilePath;
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
					using (var streamWriter = new System.IO.StreamWriter(filePath))
						XmlSerializer.Serialize(streamWriter, this);
				}
				catch
				{
				}
			}
		}
	}

	/// <summary>
	/// Serializable Dictionary implementation.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue>	: System.Collections.Generic.Dictionary<TKey, TValue>, System.Xml.Serialization.IXmlSerializable
	{
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Expects the layout that WriteXml produces: a wrapper element holding item elements, each
		/// with a key element and a value element. The key and value are each read by a serializer
		/// for TKey or TValue. A self-closing wrapper is consumed and adds no entries.
		/// </summary>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
			var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			// The loop stops at the wrapper's end tag. Any element other than item, key or value
			// in that position makes ReadStartElement throw.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();

				// Add throws on a duplicate key, so a file with a repeated key fails to load as a
				// whole.
				Add(key, value);

				reader.ReadEndElement();
				// Skips whitespace between items, so the NodeType test sees either the next item
				// or the wrapper's end tag.
				reader.MoveToContent();
			}
			// Consumes the wrapper's end tag so the outer reader continues with the next sibling
			// element.
			reader.ReadEndElement();
		}

		/// <summary>
		/// The caller has already opened the wrapper element, so only item elements are written
		/// here, one per key in the dictionary's enumeration order. An empty dictionary writes an
		/// empty wrapper.
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
			var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

			foreach (TKey key in Keys)
			{
				writer.WriteStartElement("item");

				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
	}

   /// <summary>
   /// The RECT structure defines a rectangle by the coordinates of its upper-left and lower-right corners.
   /// </summary>
   [Serializable]
   public struct Rect
   {
      public Rect(int left, int top, int right, int bottom)
      {
         Left = left;
         Top = top;
         Right = right;
         Bottom = bottom;
      }
      /// <summary>
      /// In a struct with default sequential layout, field order is also the memory order, so
      /// reordering these fields changes that layout.
      /// </summary>
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
   }

   [Serializable]
   public struct Point
   {
      public int X;
      public int Y;
      public Point(int x, int y)
      {
         X = x;
         Y = y;
      }
   }

   public static class WindowPlacementHelper
   {
      [DllImport("user32.dll")]
      private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowPlacement lpwndpl);
      [DllImport("user32.dll")]
      private static extern bool GetWindowPlacement(IntPtr hWnd, out WindowPlacement lpwndpl);

      /// <summary>
      /// Any exception is swallowed, so a bad stored placement only means the window opens where
      /// WPF places it. The handle comes from WindowInteropHelper and is only non-zero once the
      /// native window exists, which is why WindowPlacementBehavior calls this from
      /// SourceInitialized.
      /// </summary>
      public static void SetWindowPlacement(Window w, WindowPlacement wp)
      {
         try
         {
            // Set on the local copy before anything else, because the native call reads the
            // structure size from this field.
            wp.length = Marshal.SizeOf(typeof(WindowPlacement));
            // A flags value of -1 stops the placement from being applied at all.
            if (wp.flags == -1) return; // Don't save
            wp.flags = 0;
            // A window saved while minimized reopens as Normal instead of appearing minimized.
            wp.showCmd = (wp.showCmd == ShowWindowCommands.ShowMinimized) ? ShowWindowCommands.Normal : wp.showCmd;
            var hwnd = new WindowInteropHelper(w).Handle;
            SetWindowPlacement(hwnd, ref wp);
         }
         catch
         {
         }
      }

      /// <summary>
      /// Has no exception handling, so an exception here propagates to the Closing handler that
      /// calls it.
      /// </summary>
      public static WindowPlacement GetWindowPlacement(Window w)
      {
         WindowPlacement placement;
         var hwnd = new WindowInteropHelper(w).Handle;
         GetWindowPlacement(hwnd, out placement);
         return placement;
      }
   }

   public class InlinesBehavior
   {
      public static readonly DependencyProperty InlinesProperty = DependencyProperty.RegisterAttached("Inlines", typeof(System.Collections.Generic.IEnumerable<Inline>), typeof(InlinesBehavior), new PropertyMetadata(null, OnBindableInlinesChanged));
      public static System.Collections.Generic.IEnumerable<Inline> GetInlines(DependencyObject obj)
      {
         return (System.Collections.Generic.IEnumerable<Inline>) obj.GetValue(InlinesProperty);
      }

      public static void SetInlines(DependencyObject obj, System.Collections.Generic.IEnumerable<Inline> value)
      {
         obj.SetValue(InlinesProperty, value);
      }

      /// <summary>
      /// Only TextBlock targets are handled. A null new value leaves the current inlines in place,
      /// while any other value replaces them all, in enumeration order.
      /// </summary>
      private static void OnBindableInlinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var textBlock = d as System.Windows.Controls.TextBlock;
         if (textBlock != null && e.NewValue != null)
         {
            textBlock.Inlines.Clear();
            textBlock.Inlines.AddRange((System.Collections.Generic.IEnumerable<Inline>)e.NewValue);
         }
      }
   }

   /// <summary>
   /// This class is a behaviour which allows to automatically fill a ListView column with and according to its ColumnIndex.
   /// </summary>
   public class ListViewColumnIndexFill : Microsoft.Xaml.Behaviors.Behavior<System.Windows.Controls.ListView>
   {
      public static readonly DependencyProperty ColumnIndexProperty = DependencyProperty.Register(
          "ColumnIndex",
          typeof(int),
          typeof(ListViewColumnIndexFill),
          new PropertyMetadata(0)
      );
      protected override void OnAttached()
      {
         base.OnAttached();

         this.AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
      }

      public int ColumnIndex
      {
         get => (int)GetValue(ColumnIndexProperty);
         set => SetValue(ColumnIndexProperty, value);
      }

      /// <summary>
      /// Recomputed on every size change of the ListView. The handler does nothing when the view is
      /// not a GridView or ColumnIndex is past the last column.
      /// </summary>
      private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         var lv = sender as System.Windows.Controls.ListView;

         if (lv == null)
         {
            return;
         }

         var gv = lv.View as GridView;

         if (gv == null)
         {
            return;
         }

         if (this.ColumnIndex < gv.Columns.Count)
         {
            // The vertical scrollbar width is subtracted whether or not a scrollbar is visible.
            var totalWidth = lv.ActualWidth - SystemParameters.VerticalScrollBarWidth;

            var widthFromOtherColumns = gv.Columns.Where((t, i) => i != this.ColumnIndex).Sum(t => t.ActualWidth);

            // Example: ActualWidth 800 with a 17-wide scrollbar gives 783. Other columns of 200
            // and 150 leave 433, 1+1 border leaves 431, and the fixed 12 leaves 419. Any result
            // below 100 is raised to 100.
            gv.Columns[this.ColumnIndex].Width = Math.Max(100, totalWidth - widthFromOtherColumns - lv.BorderThickness.Left - lv.BorderThickness.Right - 12);
         }
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         this.AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
      }
   }

   /// <summary>
   /// Behaviour used to set the correct placement of a window in the AssociatedObject.
   /// </summary>
   public class WindowPlacementBehavior : Microsoft.Xaml.Behaviors.Behavior<Window>
   {
      public static readonly DependencyProperty DefaultWindowStateProperty = DependencyProperty.Register("DefaultWindowState", typeof(WindowState), typeof(WindowPlacementBehavior), new PropertyMetadata(WindowState.Normal));
      protected override void OnAttached()
      {
         base.OnAttached();

         this.AssociatedObject.SourceInitialized += AssociatedObject_SourceInitialized;
         this.AssociatedObject.Closing += AssociatedObject_Closing;
      }

      private void AssociatedObject_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // Keyed by the runtime type name only, so every window of the same class, and same-named
         // classes in different namespaces, share one entry. The save writes the stored sizes too.
         WindowPlacementSettings.Default.Placements[this.AssociatedObject.GetType().Name] = WindowPlacementHelper.GetWindowPlacement(this.AssociatedObject);
         WindowPlacementSettings.Default.Save();
      }

      private void AssociatedObject_SourceInitialized(object sender, EventArgs e)
      {
         // A stored placement overrides DefaultWindowState entirely. The default state is used
         // only for a window type that has never been closed with this behaviour attached.
         if (WindowPlacementSettings.Default.Placements.ContainsKey(this.AssociatedObject.GetType().Name))
         {
            WindowPlacementHelper.SetWindowPlacement(this.AssociatedObject, WindowPlacementSettings.Default.Placements[this.AssociatedObject.GetType().Name]);
         }
         else
            this.AssociatedObject.WindowState = this.DefaultWindowState;

      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         this.AssociatedObject.SourceInitialized -= AssociatedObject_SourceInitialized;
         this.AssociatedObject.Closing -= AssociatedObject_Closing;
      }

      public WindowState DefaultWindowState
      {
         get { return (WindowState)GetValue(DefaultWindowStateProperty); }
         set { SetValue(DefaultWindowStateProperty, value); }
      }
   }

   /// <summary>
   /// Behaviour used to set the correct size of a window in the AssociatedObject.
   /// </summary>
   public class WindowSizeBehavior : Microsoft.Xaml.Behaviors.Behavior<Window>
   {
       protected override void OnAttached()
       {
           base.OnAttached();

           this.AssociatedObject.SourceInitialized += this.AssociatedObject_SourceInitialized;
           this.AssociatedObject.Closing += this.AssociatedObject_Closing;
       }

       private void AssociatedObject_Closing(object sender, System.ComponentModel.CancelEventArgs e)
       {
           // Saves ActualWidth and ActualHeight under the type name, the same key scheme as the
           // placement behaviour but in the separate Sizes dictionary.
           WindowPlacementSettings.Default.Sizes[this.AssociatedObject.GetType().Name] = new Size(this.AssociatedObject.ActualWidth, this.AssociatedObject.ActualHeight);
           WindowPlacementSettings.Default.Save();
       }

       private void AssociatedObject_SourceInitialized(object sender, EventArgs e)
       {
           if (WindowPlacementSettings.Default.Sizes.ContainsKey(this.AssociatedObject.GetType().Name))
           {
               // The differences are taken against the Width and Height the window had before the
               // stored size is applied.
               var widthDiff = WindowPlacementSettings.Default.Sizes[this.AssociatedObject.GetType().Name].Width - this.AssociatedObject.Width;
               var heightDiff = WindowPlacementSettings.Default.Sizes[this.AssociatedObject.GetType().Name].Height - this.AssociatedObject.Height;
               this.AssociatedObject.Width = WindowPlacementSettings.Default.Sizes[this.AssociatedObject.GetType().Name].Width;
               this.AssociatedObject.Height = WindowPlacementSettings.Default.Sizes[this.AssociatedObject.GetType().Name].Height;
               if (this.AssociatedObject.WindowStartupLocation != WindowStartupLocation.Manual)
               {
                   // Shifting by half the growth keeps the window's centre where WPF's startup
                   // location put it. For example, 800 growing to 1000 moves Left by -100. The
                   // window is then clamped so it does not start above or left of 0. Manual
                   // startup keeps the exact Top and Left.
                   this.AssociatedObject.Top -= heightDiff / 2;
                   this.AssociatedObject.Left -= widthDiff / 2;
                   if (this.AssociatedObject.Top < 0)
                       this.AssociatedObject.Top = 0;
                   if (this.AssociatedObject.Left < 0)
                       this.AssociatedObject.Left = 0;
               }
           }
       }

       protected override void OnDetaching()
       {
           base.OnDetaching();

           this.AssociatedObject.SourceInitialized -= this.AssociatedObject_SourceInitialized;
           this.AssociatedObject.Closing -= this.AssociatedObject_Closing;
       }
   }

   public class DatePickerWatermarkBehaviour : Microsoft.Xaml.Behaviors.Behavior<System.Windows.Controls.DatePicker>
   {
      public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(DatePickerWatermarkBehaviour), new PropertyMetadata((PropertyChangedCallback)null));

      public string Watermark
      {
         get { return (string)GetValue(WatermarkProperty); }
         set { SetValue(WatermarkProperty, value); }
      }

      protected override void OnAttached()
      {
         base.OnAttached();

         AssociatedObject.Loaded += new System.Windows.RoutedEventHandler(DatePickerLoaded);
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         AssociatedObject.Loaded -= new System.Windows.RoutedEventHandler(DatePickerLoaded);
      }

      /// <summary>
      /// Runs once per Loaded event, so a later change to Watermark does not reach the control
      /// until it loads again.
      /// </summary>
      private void DatePickerLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
         var picker = sender as System.Windows.Controls.DatePicker;
         if (picker == null)
            return;
         var dateTextBox = GetFirstChildOfType<System.Windows.Controls.Primitives.DatePickerTextBox>(picker);
         if (dateTextBox == null)
            return;
         // PART_Watermark is looked up in the text box's template. Any early return leaves the
         // default watermark unchanged.
         var watermarkContent = dateTextBox.Template.FindName("PART_Watermark", dateTextBox) as System.Windows.Controls.ContentControl;
         if (watermarkContent == null)
            return;
         watermarkContent.Content = Watermark;
      }

      /// <summary>
      /// Depth-first search that checks a child, then that child's whole subtree, before moving to
      /// the next sibling. It returns null when no element of type T is found.
      /// </summary>
      private static T GetFirstChildOfType<T>(System.Windows.DependencyObject dependencyObject) where T : System.Windows.DependencyObject
      {
         if (dependencyObject == null)
            return default(T);
         for (int index = 0; index < System.Windows.Media.VisualTreeHelper.GetChildrenCount(dependencyObject); ++index)
         {
            var child = System.Windows.Media.VisualTreeHelper.GetChild(dependencyObject, index);
            var obj = child as T ?? GetFirstChildOfType<T>(child);
            if (obj != null)
               return obj;
         }
         return default(T);
      }
   }

   /// <summary>
   /// This class is a behaviour which helps to create functionality for dropping files and folders from
   /// the Windows Explorer in any UIElement on drop.
   /// </summary>
   public class FileFolderDropBehavior: Microsoft.Xaml.Behaviors.Behavior<UIElement>
   {
      public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(FileFolderDropBehavior), new PropertyMetadata((PropertyChangedCallback)null));
      protected override void OnAttached()
      {
         base.OnAttached();

         this.AssociatedObject.DragEnter += AssociatedObject_DragEnter;
         this.AssociatedObject.Drop += AssociatedObject_Drop;
         this.AssociatedObject.AllowDrop = true;
      }

      /// <summary>
      /// Drops that carry no FileDrop data are ignored.
      /// </summary>
      private void AssociatedObject_Drop(object sender, DragEventArgs e)
      {
         if (e.Data.GetDataPresent(DataFormats.FileDrop))
         {
            this.OnCommand(e.Data);
         }
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         this.AssociatedObject.DragEnter -= AssociatedObject_DragEnter;
         this.AssociatedObject.Drop -= AssociatedObject_Drop;
         this.AssociatedObject.AllowDrop = false;
      }

      /// <summary>
      /// Non-file drags show the no-drop effect. File drags focus the host window instead.
      /// </summary>
      private void AssociatedObject_DragEnter(object sender, DragEventArgs e)
      {
         if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
         {
            e.Effects = DragDropEffects.None;
         }
         else
         {
            var win = Window.GetWindow(this.AssociatedObject);
            if (win != null)
            {
               win.Focus();
            }
         }
      }

      public System.Windows.Input.ICommand Command
      {
         get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
         set { SetValue(CommandProperty, value); }
      }

      private void OnCommand(System.Windows.IDataObject parameter)
      {
         var command = Command;
         if (command != null)
         {
            // WPF's FileDrop format yields a string array of the dropped paths. The command
            // receives that array, and the same array is passed to CanExecute first.
            var commandParameter = parameter.GetData(System.Windows.DataFormats.FileDrop);
            if (command.CanExecute(commandParameter))
               command.Execute(commandParameter);
         }
      }
   }

   public class SelectAllTextOnFocusBehavior : Microsoft.Xaml.Behaviors.Behavior<System.Windows.Controls.TextBox>
   {
      protected override void OnAttached()
      {
         base.OnAttached();
         this.AssociatedObject.GotFocus += this.AssociatedObject_GotFocus;
         this.AssociatedObject.PreviewMouseLeftButtonDown += this.AssociatedObjectPreviewMouseLeftButtonDown;
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();
         this.AssociatedObject.GotFocus -= this.AssociatedObject_GotFocus;
         this.AssociatedObject.PreviewMouseLeftButtonDown -= this.AssociatedObjectPreviewMouseLeftButtonDown;
      }

      void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
      {
         var tb = sender as System.Windows.Controls.TextBox;

         // Only focus that lands on the TextBox itself triggers the selection, not focus on an
         // element inside its template. An event already marked handled is left alone.
         if (e.Handled == false && e.OriginalSource == tb)
         {
            tb.SelectAll();
         }
      }

      /// <summary>
      /// The first click on an unfocused box focuses it and is marked handled, so the click does
      /// not place the caret and undo the select-all done in GotFocus. Later clicks behave
      /// normally.
      /// </summary>
      void AssociatedObjectPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         if (this.AssociatedObject.IsKeyboardFocusWithin == false)
         {
            this.AssociatedObject.Focus();
            e.Handled = true;
         }
      }
   }
}
