// Stand-in for OxyPlot.Wpf (not served by the package registry): the exporters. The PNG and XAML
// exports give a blank picture of the requested size, as no renderer draws the plot; the SVG
// export hands on to OxyPlot.SvgExporter of OxyPlot.Core.
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public BitmapSource ExportToBitmap(IPlotModel model)
        {
            var bitmap = new RenderTargetBitmap(Width, Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(new Canvas { Width = Width, Height = Height });
            return bitmap;
        }
    }

    public static class XamlExporter
    {
        public static string ExportToString(IPlotModel model, double width, double height)
        {
            return XamlWriter.Save(new Canvas { Width = width, Height = height });
        }
    }

    public class SvgExporter : OxyPlot.SvgExporter
    {
    }
}
