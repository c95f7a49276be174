// Stand-in for OxyPlot.Wpf (not served by the package registry): the render context of a WPF
// canvas. It measures text with WPF and draws nothing, as it stands in for a renderer.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public class CanvasRenderContext : RenderContextBase
    {
        private readonly Canvas _canvas;
        private int _clipCount;

        public CanvasRenderContext(Canvas canvas)
        {
            _canvas = canvas;
        }

        public TextFormattingMode TextFormattingMode { get; set; }

        public override int ClipCount => _clipCount;

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
        }

        /// <summary>
        /// Ignores fontWeight, unlike the library, which measures text in the given weight; a null
        /// family falls back to Segoe UI and a non-positive size to 12.
        /// </summary>
        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily ?? "Segoe UI"), fontSize > 0 ? fontSize : 12, Brushes.Black, 1.0);
            return new OxySize(formatted.Width, formatted.Height);
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            _clipCount++;
        }

        public override void PopClip()
        {
            _clipCount--;
        }
    }
}
