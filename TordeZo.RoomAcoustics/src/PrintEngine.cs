/*
 * Turns the main view model into a fixed-page report and either prints it, writes it to an XPS
 * file, or both. Every path builds the document through Report using the print dialog's printable
 * area and one shared page margin, so the page size follows whichever printer the dialog currently
 * holds. Printing takes one of two routes: a direct paginated print through the dialog, or an XPS
 * file written to a temp path and handed to an external print routine. That external route is used
 * when a setting asks for it or the operating system is not Windows NT at version 6.2.9200 or
 * later.
 */
using System;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Reporting;

namespace TordeZo.RoomAcoustics
{
    public static class PrintEngine
    {
        /// <summary>
        /// Bottom margin is 48 + 24 = 72, leaving 24 more units below the content than at the top.
        /// </summary>
        private static readonly Thickness MarginPage = new Thickness(55, 48, 55, 48 + 24); // left, top, right, bottom
        /// <summary>
        /// Any OS version below this takes the external XPS print route; for example 6.1.7601
        /// compares lower and goes external.
        /// </summary>
        private static readonly Version Win8Version = new Version("6.2.9200.0");

        /// <summary>
        /// Returns null when either actual dimension truncates to zero, for example a width of 0.6,
        /// since a bitmap cannot have zero pixels on a side.
        /// </summary>
        private static RenderTargetBitmap GenerateBitmap(FrameworkElement frameworkElement)
        {
            if ((int)frameworkElement.ActualWidth > 0 && (int)frameworkElement.ActualHeight > 0)
            {
                var renderTargetBitmap = new RenderTargetBitmap(
                    (int)frameworkElement.ActualWidth,
                    (int)frameworkElement.ActualHeight,
                    96,
                    96,
                    PixelFormats.Pbgra32);

                // Paints a white background first, so transparent parts of the element come out
                // white instead of transparent in the bitmap.
                var rectangle = new Rectangle();
                rectangle.Width = frameworkElement.ActualWidth;
                rectangle.Height = frameworkElement.ActualHeight;
                rectangle.Fill = Brushes.White;
                rectangle.Arrange(new Rect(0, 0, rectangle.Width, rectangle.Height));
                renderTargetBitmap.Render(rectangle);

                // Draws the element through a VisualBrush at origin (0,0), which captures its
                // appearance regardless of where it sits inside its parent.
                var drawingVisual = new DrawingVisual();
                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    var visualBrush = new VisualBrush(frameworkElement);
                    drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(), new Size(frameworkElement.ActualWidth, frameworkElement.ActualHeight)));
                }

                renderTargetBitmap.Render(drawingVisual);

                return renderTargetBitmap;
            }

            return null;
        }

        public static FixedDocument GenerateDocument(PrintDialog printDialog, MainViewModel dataContext)
        {
            var engine = new Report();
            return engine.GenerateDocument(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight), MarginPage, dataContext);
        }

        /// <summary>
        /// Adds a 10 by 10 black-outlined square to the page at the given vertical offset, shifted
        /// further by the supplied margin.
        /// </summary>
        private static void AddRectangle(FixedPage page1, Thickness margin, double currentYPosition)
        {
            var rectangle = new Rectangle();
            rectangle.Stroke = Brushes.Black;
            rectangle.StrokeThickness = 1;
            rectangle.Width = 10;
            rectangle.Height = 10;
            rectangle.Margin = margin;
            FixedPage.SetTop(rectangle, currentYPosition);
            page1.Children.Add(rectangle);
        }

        public static void Print(MainViewModel dataContext, PrintDialog printDialog)
        {
            var fixedDocument = GenerateDocument(printDialog, dataContext);
            // Does nothing when no document was produced.
            if (fixedDocument == null) return;

            Print(dataContext, fixedDocument, printDialog);
        }

        private static void Print(MainViewModel dataContext, FixedDocument fixedDocument, PrintDialog printDialog)
        {
            // On the external route the XPS export builds its own document rather than reusing
            // fixedDocument, and any failure there is shown in a dialog instead of being thrown.
            if (Properties.Settings.Default.PrintExtern || (Environment.OSVersion.Platform != PlatformID.Win32NT) || (Environment.OSVersion.Version < Win8Version))
            {
                try
                {
                    // GetTempFileName creates an empty file, which ExportXps then overwrites with
                    // FileMode.Create.
                    var tempFileName = System.IO.Path.GetTempFileName();
                    ExportXps(dataContext, tempFileName, printDialog);

                    DirectPrintXps.PrintExtern(tempFileName, printDialog.PrintQueue.FullName, printDialog.PrintTicket, "Paper-Plane XPS Printing");
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(ex.Message, string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                }
            }
            else
            {
                printDialog.PrintDocument(fixedDocument.DocumentPaginator, @"Paper-Plane /3.0.0 FixedDocument Printing");
            }
        }

        /// <summary>
        /// The stream is disposed only after the serializer has finished writing, so the XPS file
        /// is complete once this method returns; an existing file at that path is truncated.
        /// </summary>
        public static void ExportXps(MainViewModel dataContext, string fileName, PrintDialog printDialog)
        {
            using (var package = new FileStream(fileName, FileMode.Create))
            {
                var engine = new Report();
                var fixedDocument = engine.GenerateDocument(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight), MarginPage, dataContext);

                var serializerFactory = new XpsSerializerFactory();
                var writer = serializerFactory.CreateSerializerWriter(package);
                writer.Write(fixedDocument);
            }
        }
    }
}
