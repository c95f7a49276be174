/*
 * Builds a printable WPF FixedDocument from a MainViewModel. The first page holds header rows, the
 * description with an optional picture, room settings, the octave-band and single-value tables,
 * the results chart, the rating section, the footer and the signature. A second page, listing
 * people and materials, follows only when there is something to list. Every element is placed at
 * an absolute position on _currentPage: a shared cursor, _currentYPosition, moves down as
 * AddTextBlock, AddGridRow and AddPlot place items, and each of them starts a new page when the
 * cursor passes the usable height. GenerateDocument must run first because it creates _document
 * and stores the margin. GeneratePage then sets the available width and height that CreatePage,
 * and later GenerateMaterialsPage, reuse. Table rows are described as GridCell and GridRun lists,
 * which AddGridRow turns into WPF Grid elements.
 */
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Core.Properties;
using TordeZo.RoomAcoustics.UI;
using OxyPlot.Annotations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace TordeZo.RoomAcoustics.Reporting
{
    /// <summary>
    /// Holds layout state for one document being built. Every field below is overwritten by the
    /// next GenerateDocument call, so one instance builds one document at a time.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Vertical cursor measured from the top margin, because placed elements carry the page
        /// margin as their Margin. CreatePage resets it to 0. Rectangles have no margin, so callers
        /// add _marginPage.Top to this value themselves.
        /// </summary>
        private double _currentYPosition;
        /// <summary>
        /// Created by GenerateDocument. Pages reach it through AddCurrentPageToDocument, which
        /// skips a page that is already present.
        /// </summary>
        private FixedDocument _document;
        /// <summary>
        /// Applied as the Margin of every text block, grid, image and plot, so FixedPage.SetTop and
        /// SetLeft values are offsets inside the margins.
        /// </summary>
        private Thickness _marginPage;
        /// <summary>
        /// The page that receives new elements. AddGridRow and the chart step in GeneratePage
        /// temporarily point it back at earlier pages.
        /// </summary>
        private FixedPage _currentPage;
        /// <summary>
        /// Page width minus the left and right margins. GeneratePage sets it, and CreatePage and
        /// GenerateMaterialsPage read it afterwards.
        /// </summary>
        private double _availableWidth;
        /// <summary>
        /// Page height minus the top and bottom margins. It sizes the frame drawn by CreatePage and
        /// the space left for the description.
        /// </summary>
        private double _availableHeight;
        /// <summary>
        /// Shared converter. CreateGridRunList casts its output to a list of Inline elements,
        /// keeping each inline's baseline alignment and font size.
        /// </summary>
        private static readonly MathTextConverter MathTextConverter = new MathTextConverter();

        /// <summary>
        /// Shared converter that takes a value and a unit as a two-element array. FormatDouble
        /// wraps it.
        /// </summary>
        private static readonly DoubleWithFormatValueConverter DoubleWithFormatValueConverter =
            new DoubleWithFormatValueConverter();

        /// <summary>
        /// Background for the 15-wide status cell of a rating line whose Passed is true. It is
        /// parsed once from XAML when the type initializes.
        /// </summary>
        private static readonly Brush PassedDrawingBrush = (DrawingBrush)XamlReader.Parse(
            "<DrawingBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
            "  <DrawingBrush.Drawing>" +
            "    <DrawingGroup>" +
            "      <DrawingGroup.Children>" +
            "        <GeometryDrawing Geometry=\"M 0,0 0.7,0 0.5,0.2 0.2,0.2 z\" Brush=\"White\" />" +
            "        <GeometryDrawing Geometry=\"M 1,0 0.3,0 0.5,0.2 0.8,0.2 z\" Brush=\"LightGray\" />" +
            "        <GeometryDrawing Geometry=\"M 1,1 0.3,1 0.5,0.8 0.8,0.8 z\" Brush=\"White\" />" +
            "        <GeometryDrawing Geometry=\"M 0,1 0.7,1 0.5,0.8 0.2,0.8 z\" Brush=\"LightGray\" />" +
            "        <GeometryDrawing Geometry=\"F1 M 0.2,0.85 L 0.5605,0.3978 0.9192,0.7237 0.2,0.85\" Brush=\"#FF7DE33C\" />" +
            "        <GeometryDrawing Geometry=\"F1 M 0.2,0.85 L 0.5605,0.3978 0.9192,0.7237 0.2,0.85\" Pen=\"#FF009933\">" +
            "          <GeometryDrawing.Pen>" +
            "            <Pen StartLineCap=\"Square\" EndLineCap=\"Round\" LineJoin=\"Miter\" Thickness=\"0.07\"/>" +
            "          </GeometryDrawing.Pen>" +
            "        </GeometryDrawing>" +
            "      </DrawingGroup.Children>" +
            "    </DrawingGroup>" +
            "  </DrawingBrush.Drawing>" +
            "</DrawingBrush>");

        /// <summary>
        /// Background for a rating line whose Passed is false. The four white and gray corner
        /// shapes are the same as in the passed brush; only the last shape's geometry and colours
        /// differ.
        /// </summary>
        private static readonly Brush FailedDrawingBrush = (DrawingBrush)XamlReader.Parse(
            "<DrawingBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
            "  <DrawingBrush.Drawing>" +
            "    <DrawingGroup>" +
            "      <DrawingGroup.Children>" +
            "        <GeometryDrawing Geometry=\"M 0,0 0.7,0 0.5,0.2 0.2,0.2 z\" Brush=\"White\" />" +
            "        <GeometryDrawing Geometry=\"M 1,0 0.3,0 0.5,0.2 0.8,0.2 z\" Brush=\"LightGray\" />" +
            "        <GeometryDrawing Geometry=\"M 1,1 0.3,1 0.5,0.8 0.8,0.8 z\" Brush=\"White\" />" +
            "        <GeometryDrawing Geometry=\"M 0,1 0.7,1 0.5,0.8 0.2,0.8 z\" Brush=\"LightGray\" />" +
            "        <GeometryDrawing Geometry=\"F1 M 0.2,0.7 L 0.7361,0.1715 0.9192,0.7035 0.2,0.7\" Brush=\"#FFE9263D\"/>" +
            "        <GeometryDrawing Geometry=\"F1 M 0.2,0.7 L 0.7361,0.1715 0.9192,0.7035 0.2,0.7\" Pen=\"#FFCC0000\">" +
            "          <GeometryDrawing.Pen>" +
            "            <Pen StartLineCap=\"Square\" EndLineCap=\"Round\" LineJoin=\"Miter\" Thickness=\"0.07\"/>" +
            "          </GeometryDrawing.Pen>" +
            "        </GeometryDrawing>" +
            "      </DrawingGroup.Children>" +
            "    </DrawingGroup>" +
            "  </DrawingBrush.Drawing>" +
            "</DrawingBrush>");

        /// <summary>
        /// Passed to Measure so that a text block reports the height it wants, limited only by its
        /// own Width and Height.
        /// </summary>
        private static readonly Size InfiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// Builds the whole document: results page first, then the optional materials page. While
        /// the pages are built, the first ImageAnnotation on the results chart is taken off and is
        /// re-added afterwards, so the printed chart does not show it but the on-screen chart keeps
        /// it.
        /// </summary>
        public FixedDocument GenerateDocument(Size printableArea, Thickness marginPage,
            MainViewModel dataContext)
        {
            _document = new FixedDocument();
            // The paginator's PageSize is the single source of page dimensions for GeneratePage
            // and CreatePage.
            _document.DocumentPaginator.PageSize = printableArea;
            _marginPage = marginPage;

            // Only the first ImageAnnotation is removed; any others stay on the printed chart.
            var imageBackup = dataContext.ResultsChart.Annotations.FirstOrDefault(x => x is ImageAnnotation);
            if (imageBackup != null)
            {
                dataContext.ResultsChart.Annotations.Remove(imageBackup);
            }

            // Must run before GenerateMaterialsPage, because it sets _availableWidth and
            // _availableHeight, which the materials page uses without recomputing them.
            GeneratePage(dataContext);

            // When there are no people or materials to list, this adds nothing, since the results
            // page is already in the document.
            GenerateMaterialsPage(dataContext);

            if (imageBackup != null)
            {
                dataContext.ResultsChart.Annotations.Add(imageBackup);
                // Passing false redraws the plot without updating its data, which is enough to
                // show the restored annotation again.
                dataContext.ResultsChart.InvalidatePlot(false);
            }

            return _document;
        }

        /// <summary>
        /// Lays out the results page in two steps. It first estimates the height of every block
        /// below the description, so the description gets exactly the space left over. It then
        /// draws the blocks from top to bottom. The tables run down the left side; the chart is
        /// drawn afterwards, to their right, starting from the page and position saved before the
        /// tables. The cursor then continues from whichever of the two was estimated to end lower.
        /// </summary>
        public void GeneratePage(MainViewModel dataContext)
        {
            // Example: a page 800 wide with 50 on each side gives 700, so
            // availableWidthMinusPadding is 694.
            _availableWidth = _document.DocumentPaginator.PageSize.Width - _marginPage.Left - _marginPage.Right;
            _availableHeight = _document.DocumentPaginator.PageSize.Height - _marginPage.Top - _marginPage.Bottom;
            // The 6 is the 3-unit inset on each side that AddTextBlock and AddGridRow add to their
            // margins.
            var availableWidthMinusPadding = _availableWidth - 6;

            // Must follow the two lines above, because CreatePage sizes its frame from
            // _availableWidth and _availableHeight. It also resets the cursor to 0.
            _currentPage = CreatePage(_document.DocumentPaginator);
            var standardFamily = dataContext.StandardFamily;
            AddTitleAndLogo(dataContext, dataContext.GetReportTitle());

            // The client value takes the width left after the 80 label, the 150 used by the two
            // date cells and 20 spare. With 694 this is 694 - 80 - 150 - 20 = 444. Math.Max keeps
            // it from going negative on narrow pages.
            var firstRow = new List<GridCell>
            {
                CreateGridCellFromResource(Resources.Header_Client, 80),
                CreateGridCellFromValue(dataContext.Client, Math.Max(0, availableWidthMinusPadding - 80 - 150 - 20)),
                CreateGridCellFromResource(Resources.Header_DateOfTest, 75),
                CreateGridCellFromValue(dataContext.DateOfTest.ToShortDateString(), 75, TextAlignment.Right)
            };
            AddGridRow(firstRow);

            // Estimate of 18 for the object row, printed only when Object is set, plus the 5-unit
            // gap added before the description.
            var heightClient = (string.IsNullOrEmpty(dataContext.Object) ? 0 : 18) + 5;

            // A null value does two things: it sets the equipment row's estimated height to zero,
            // and it skips drawing that row further down.
            string equipment = dataContext.Settings.HideEquipment ? null : dataContext.GetEquipment();
            var heightEquipment = equipment != null ? 18 : 0;

            // Starts with a 15 allowance and adds 18 for each geometry row the settings section
            // will print. A DIN 18041 rectangular room gets 15 + 18 = 33; a DIN 18041 room of any
            // other geometry gets 15 + 36 = 51; ISO 354 and ASTM C423 get 15 + 54 = 69, for their
            // three rows. Families not listed keep 15.
            var heightGeometry = 15.0;
            if (standardFamily == StandardFamily.Rt60Din18041)
            {
                heightGeometry += 18 *
                                  (dataContext.Settings.RoomGeometry == RoomGeometry.RectangularShape
                                      ? 1
                                      : 2);
            }

            if (standardFamily == StandardFamily.Rt60Iso3382 || standardFamily == StandardFamily.Rt60Iso33821)
            {
                heightGeometry += 18 *
                                  (dataContext.Settings.RoomGeometry == RoomGeometry.OpenShape
                                      ? 2
                                      : 1);
            }

            if (standardFamily == StandardFamily.Rt60Asra37 || standardFamily == StandardFamily.Rt60OeNormB81153)
            {
                heightGeometry += 18 *
                                  (dataContext.Settings.RoomGeometry == RoomGeometry.OpenShape
                                      ? 2
                                      : 1);
            }

            if (standardFamily == StandardFamily.Rt60Iso354 || standardFamily == StandardFamily.Rt60AstmC423)
            {
                heightGeometry += 18 * 3;
            }

            // More than 24 bands switches every table cell to 9 points. This makes each row 15
            // high instead of 18, and the estimate below uses 13 per row instead of 16.
            const int minTableRows = 24;
            bool useSmallFont = dataContext.DataTable.Count > minTableRows;

            // Worked example: 10 bands in normal font give 15 + (45 + 160) + 8 = 228, or 299 with
            // single values. 30 bands in small font give 15 + (36 + 390) + 8 = 449, or 498 with
            // single values.
            var heightOctaveBandsTable = 15 +
                                         (useSmallFont
                                             ? 36 + 13 * dataContext.DataTable.Count
                                             : 45 + 16 * dataContext.DataTable.Count) + 8
                                         + (dataContext.SingleValues.Count == 0 ? 0 : (useSmallFont ? 49 : 71));

            // One frequency column plus one column per non-null result. With two results this is 3
            // columns, and the tables are 40 × 3 + 15 = 135 wide.
            var singleValuesColumns = 1 + dataContext.Results.Count(t => t != null);
            var widthSingleValuesTable = 40 * singleValuesColumns + 15;
            // The chart sits beside the tables and is limited by the smaller page dimension, so
            // the square chart that other families get fits either orientation.
            var chartWidth = GetChartWidth(standardFamily, dataContext.Settings.MinOctaveIndex,
                Math.Min(_availableWidth, _availableHeight) - widthSingleValuesTable);
            // For ISO 354 and ASTM C423 the height is a fixed value. For every other family it
            // equals chartWidth.
            var chartHeight = GetChartHeight(standardFamily, dataContext.Settings.MinOctaveIndex,
                dataContext.Settings.SpecimenType, chartWidth);
            // The chart is drawn 8 above the table header, so its bottom sits chartHeight - 8
            // below the table start. The block is as tall as whichever is taller, plus a 15 gap.
            var heightRightTables =
                Math.Max(heightOctaveBandsTable, chartHeight - 8) + 15;

            // GB 50371 always prints 4 rating rows. GB 50526 prints one per rating value once
            // there are at least 3. Everything else prints 2. This must match the rows written in
            // the rating section.
            var ratingRowsCount = standardFamily == StandardFamily.RtaGb50371
                ? 4
                : standardFamily == StandardFamily.RtaGb50526 &&
                  dataContext.RatingValues?.Count >= 3
                    ? dataContext.RatingValues.Count
                    : 2;
            // 18 per rating row plus 16, which covers the 8 gaps added before and after the rows
            // inside the frame. Four rows give 4 × 18 + 16 = 88.
            var heightRefCurvesTable = dataContext.RatingValues.Any() ? ratingRowsCount * 18 + 16 : 0;

            // The description gets whatever height is left after the header, the estimated rows,
            // the tables or chart, the 98 reserved for the footer block and the rating frame. The
            // result can be negative; the description is then skipped, and the picture below
            // clamps it to 0.
            var heightRatingTable = _availableHeight - _currentYPosition
                                    - heightClient - heightEquipment - heightGeometry - heightRightTables
                                    - (98) - heightRefCurvesTable;
            var widthRatingTable = availableWidthMinusPadding;

            if (dataContext.Image != null)
            {
                // The picture starts with half the width, less half the 6-unit gap. Once it is
                // scaled, the description takes back any width the picture does not use.
                widthRatingTable = availableWidthMinusPadding / 2 - 3;
                // The bitmap is produced at the width the picture may use at most.
                var image = dataContext.Image.ToBitmapImage(widthRatingTable);
                // For reverberation with floor-area geometry (not ISO 354), the geometry rows sit
                // beside the picture, so their height is added to the room the picture may use.
                var imageHeightOffset = (Standards.GetMeasurementFunction(standardFamily) ==
                                               MeasurementFunction.RT60 && standardFamily !=
                                               StandardFamily
                                                   .Rt60Iso354 &&
                                               dataContext.Settings.RoomGeometry ==
                                               RoomGeometry.Legacy)
                                              ? heightGeometry
                                              : 0;
                // The picture is placed at the current cursor before the object and equipment rows
                // are drawn. It spans those rows as well as the description, so their estimated
                // heights are added to its height.
                var imageHeightAvailable = Math.Max(heightRatingTable, 0) + heightClient + heightEquipment +
                                           imageHeightOffset;
                // Keeps the aspect ratio by height, then caps the width. Example: 200 high with a
                // 400 × 300 bitmap gives 266.7, which stays below 344, so the description keeps
                // 694 - 266.7 - 6 = 421.3 and the picture starts at 430.3.
                var imageWidthToSet = imageHeightAvailable * image.Width / image.Height;
                imageWidthToSet = Math.Min(imageWidthToSet, widthRatingTable);
                widthRatingTable = availableWidthMinusPadding - imageWidthToSet - 6;
                var tempImage = new Image();
                tempImage.BeginInit();
                tempImage.Source = image;
                // The page margin acts as the origin for the Left and Top set below, as it does
                // for the other placed elements.
                tempImage.Margin = _marginPage;
                tempImage.Width = imageWidthToSet;
                tempImage.Height = imageHeightAvailable;
                tempImage.HorizontalAlignment = HorizontalAlignment.Right;
                tempImage.VerticalAlignment = VerticalAlignment.Top;
                tempImage.EndInit();
                FixedPage.SetTop(tempImage, _currentYPosition);
                FixedPage.SetLeft(tempImage, widthRatingTable + 9);
                _currentPage.Children.Add(tempImage);
            }

            #region Client / Object

            if (!string.IsNullOrEmpty(dataContext.Object))
            {
                // The object value stops at widthRatingTable so it does not run under the picture.
                var secondRow = new List<GridCell>
                {
                    CreateGridCellFromResource(Resources.Header_Object, 80),
                    CreateGridCellFromValue(dataContext.Object, widthRatingTable - 80, TextAlignment.Left)
                };
                AddGridRow(secondRow);
            }

            #endregion

            #region Comments

            // This gap is the 5 included in heightClient.
            _currentYPosition += 5;
            if (heightRatingTable > 0)
            {
                // The fixed height, trimmed with an ellipsis, moves the cursor by the estimated
                // height, so a long description cannot push the blocks below it out of place.
                AddTextBlock(dataContext.Description, default(FontWeight), 12, false, TextAlignment.Left, TextWrapping.WrapWithOverflow, heightRatingTable, TextTrimming.CharacterEllipsis, widthRatingTable);
            }

            #endregion

            #region Equipment

            if (equipment != null)
            {
                // A single cell as wide as the description, so equipment text stays beside the
                // picture.
                var thirdRow = new List<GridCell>
                {
                    CreateGridCellFromValue(equipment, widthRatingTable, TextAlignment.Left)
                };
                AddGridRow(thirdRow);
            }

            #endregion

            #region Setting and Conditions

            // The sound absorption families always show two temperature rows, one per block name. They read
            // Results[0] and Results[1] directly, so both must be non-null for these standards.
            if (dataContext.StandardFamily == StandardFamily.Rt60Iso354 ||
                standardFamily == StandardFamily.Rt60AstmC423)
            {
                // The third label and value switch together on SpecimenType: single objects show a
                // count, other specimens show an area with its unit.
                var fourthRow = new List<GridCell>
                {
                    CreateGridCellFromResource(Resources.Header_RoomVolume, 130),
                    CreateGridCellFromValue(
                        $"{dataContext.RoomVolume} {dataContext.VolumeUnit}", 90, TextAlignment.Left),
                    CreateGridCellFromResource(
                        dataContext.Settings.SpecimenType == Core.SpecimenType.SingleObject
                            ? Resources.Header_ObjectsNumber
                            : Resources.Header_SpecimenArea, 90),
                    CreateGridCellFromValue(
                        dataContext.Settings.SpecimenType != Core.SpecimenType.SingleObject
                            ? $"{dataContext.SpecimenArea} {dataContext.AreaUnit}"
                            : $"{dataContext.ObjectsNumber}", 90, TextAlignment.Left)
                };

                AddGridRow(fourthRow);

                var fifthRow = new List<GridCell>
                {
                    CreateGridCellFromResource(
                        $"{((Measurement)dataContext.Results[0]).BlockName} {Resources.Header_Temperature}", 130),
                    CreateGridCellFromValue(
                        $"{dataContext.T1Temperature} {dataContext.TemperatureUnit}", 90, TextAlignment.Left),
                    CreateGridCellFromResource(Resources.Header_Humidity, 90),
                    CreateGridCellFromValue(
                        $"{dataContext.T1Humidity} {Resources.Unit_Humidity}", 90, TextAlignment.Left),
                    CreateGridCellFromResource(Resources.Header_Pressure, 90),
                    CreateGridCellFromValue(
                        $"{dataContext.T1Pressure} {Resources.Unit_Pressure}", 90, TextAlignment.Left)
                };
                AddGridRow(fifthRow);

                var sixthRow = new List<GridCell>
                {
                    CreateGridCellFromResource(
                        $"{((Measurement)dataContext.Results[1]).BlockName} {Resources.Header_Temperature}", 130),
                    CreateGridCellFromValue(
                        $"{dataContext.T2Temperature} {dataContext.TemperatureUnit}", 90, TextAlignment.Left),
                    CreateGridCellFromResource(Resources.Header_Humidity, 90),
                    CreateGridCellFromValue(
                        $"{dataContext.T2Humidity} {Resources.Unit_Humidity}", 90, TextAlignment.Left),
                    CreateGridCellFromResource(Resources.Header_Pressure, 90),
                    CreateGridCellFromValue(
                        $"{dataContext.T2Pressure} {Resources.Unit_Pressure}", 90, TextAlignment.Left)
                };
                AddGridRow(sixthRow);
            }
            else if (dataContext.MeasurementFunction == MeasurementFunction.RT60)
            {
                // Geometry rows for reverberation results other than sound absorption. Their
                // number matches what heightGeometry counted: Legacy prints one row, or two for
                // DIN 18041; rectangular prints one; open shape prints two.
                switch (dataContext.Settings.RoomGeometry)
                {
                    case RoomGeometry.Legacy:
                        var row1 = new List<GridCell>
                        {
                            CreateGridCellFromResource(Resources.Header_RoomVolume, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.RoomVolume} {dataContext.VolumeUnit}", 90, TextAlignment.Left),
                            CreateGridCellFromResource(Resources.Header_RoomArea, 100),
                            CreateGridCellFromValue(
                                $"{dataContext.RoomArea} {dataContext.AreaUnit}", 90, TextAlignment.Left)
                        };
                        AddGridRow(row1);

                        if (standardFamily == StandardFamily.Rt60Din18041)
                        {
                            var row2 = new List<GridCell>
                            {
                                CreateGridCellFromResource(Resources.Header_RoomHeight, 90),
                                CreateGridCellFromValue(
                                    $"{dataContext.RoomHeight} {dataContext.RoomUnit}", 90, TextAlignment.Left)
                            };
                            AddGridRow(row2);
                        }

                        break;

                    case RoomGeometry.RectangularShape:
                        // The row is drawn 5 lower, and the cursor is moved back afterwards, so
                        // the blocks after it start as if the shift had not happened.
                        _currentYPosition += 5;
                        var row3 = new List<GridCell>
                        {
                            CreateGridCellFromResource(Resources.Header_RoomLength, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.RoomLength} {dataContext.RoomUnit}", 90, TextAlignment.Left),
                            CreateGridCellFromResource(Resources.Header_RoomWidth, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.RoomWidth} {dataContext.RoomUnit}", 90, TextAlignment.Left),
                            CreateGridCellFromResource(Resources.Header_RoomHeight, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.RoomHeight} {dataContext.RoomUnit}", 90, TextAlignment.Left)
                        };
                        AddGridRow(row3);
                        _currentYPosition -= 5;
                        break;

                    case RoomGeometry.OpenShape:
                        // For DIN 18041 the first open-shape row also shows room height; the other
                        // families show only the volume.
                        if (standardFamily == StandardFamily.Rt60Din18041)
                        {
                            var row1X = new List<GridCell>
                            {
                                CreateGridCellFromResource(Resources.Header_RoomVolume, 90),
                                CreateGridCellFromValue(
                                    $"{dataContext.RoomVolume} {dataContext.VolumeUnit}", 90, TextAlignment.Left),
                                CreateGridCellFromResource(Resources.Header_RoomHeight, 90),
                                CreateGridCellFromValue(
                                    $"{dataContext.RoomHeight} {dataContext.RoomUnit}", 90, TextAlignment.Left)
                            };
                            AddGridRow(row1X);
                        }
                        else
                        {
                            var row1X = new List<GridCell>
                            {
                                CreateGridCellFromResource(Resources.Header_RoomVolume, 90),
                                CreateGridCellFromValue(
                                    $"{dataContext.RoomVolume} {dataContext.VolumeUnit}", 90, TextAlignment.Left)
                            };
                            AddGridRow(row1X);
                        }

                        // Floor, wall and ceiling areas share the area unit, in three 90-wide
                        // label and value pairs.
                        var row2X = new List<GridCell>
                        {
                            CreateGridCellFromResource(Resources.Header_FloorArea, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.FloorArea} {dataContext.AreaUnit}", 90, TextAlignment.Left),
                            CreateGridCellFromResource(Resources.Header_WallArea, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.WallArea} {dataContext.AreaUnit}", 90, TextAlignment.Left),
                            CreateGridCellFromResource(Resources.Header_CeilingArea, 90),
                            CreateGridCellFromValue(
                                $"{dataContext.CeilingArea} {dataContext.AreaUnit}", 90, TextAlignment.Left)
                        };
                        AddGridRow(row2X);

                        break;
                }
            }

            #endregion

            #region Octave Bands

            // The position after the first 15 gap, and the page it is on, are saved as the chart's
            // anchor. A second 15 gap then separates the table header from that anchor.
            _currentYPosition += 15;
            var temp_CurrentYPosition = _currentYPosition;
            var temp_CurrentPage = _currentPage;
            _currentYPosition += 15;

            var octaveBandsCells = new List<GridCell>();
            const double columnWidth = 40;
            // Headers are built from math-text runs so frequency and result names can carry
            // subscripts and superscripts.
            var headerF = CreateGridCellFromValues(CreateGridRunList(Resources.Report_FrequencyF + " (Hz)"),
                columnWidth);
            headerF.HorizontalAlignment = TextAlignment.Center;
            // Header cells keep a border on every side; value cells built with
            // CreateGridCellFromValue do not.
            headerF.HasBorder = true;
            octaveBandsCells.Add(headerF);

            // Results has four slots. Each non-null slot adds one column, and the rows below read
            // Value, SecondValue, ThirdValue and FourthValue for slots 0 to 3 in the same order.
            for (var i = 0; i <= 3; i++)
            {
                if (dataContext.Results[i] != null)
                {
                    var resultValues = CreateGridRunList(((Measurement)dataContext.Results[i]).BlockNameWithSubscript);
                    resultValues.Add(new GridRun {Value = " ("});
                    resultValues.AddRange(CreateGridRunList(((Measurement)dataContext.Results[i]).Name));
                    resultValues.Add(new GridRun {Value = @":" + ((Measurement)dataContext.Results[i]).Unit});

                    var header = CreateGridCellFromValues(resultValues, columnWidth);
                    header.HorizontalAlignment = TextAlignment.Center;
                    header.HasBorder = true;
                    octaveBandsCells.Add(header);
                }
            }

            if (useSmallFont)
            {
                ApplySmallFont(octaveBandsCells);
            }

            // Right padding for numeric cells: 8 with the small font and 4 otherwise.
            var valueThickness = new Thickness(0, 0, useSmallFont ? 8 : 4, 0);
            // Passing true gives every bordered header cell a full black border. The first cell of
            // the row also gets the left edge.
            AddGridRow(octaveBandsCells, true);

            foreach (var item in dataContext.DataTable)
            {
                // The string constructor leaves HasBorder true, so the frequency cell is framed
                // like the value cells.
                var octaveBandCells = new List<GridCell>
                {
                    new GridCell(string.Format(@"{0}", item.Frequency))
                        {Width = columnWidth, HorizontalAlignment = TextAlignment.Center}
                };

                if (dataContext.Results[0] != null)
                {
                    var formattedValue =
                        FormatDouble(item.Value, ((Measurement)dataContext.Results[0]).Unit);
                    octaveBandCells.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[1] != null)
                {
                    var formattedValue =
                        FormatDouble(item.SecondValue, ((Measurement)dataContext.Results[1]).Unit);
                    octaveBandCells.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[2] != null)
                {
                    var formattedValue =
                        FormatDouble(item.ThirdValue, ((Measurement)dataContext.Results[2]).Unit);
                    octaveBandCells.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[3] != null)
                {
                    var formattedValue =
                        FormatDouble(item.FourthValue, ((Measurement)dataContext.Results[3]).Unit);
                    octaveBandCells.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }


                if (useSmallFont)
                {
                    ApplySmallFont(octaveBandCells);
                }

                // A band with no bottom separator drops the bottom border, so it visually merges
                // with the next row.
                AddGridRow(octaveBandCells, false, !item.HasBottomSeparator);
            }

            // This gap is the 8 counted in heightOctaveBandsTable.
            _currentYPosition += 8;

            #endregion

            #region Extended Data

            if (dataContext.ExtendedDataTable.Count > 0)
            {
                // Header and value use the same template. The two-entry form has no {2}, so the
                // empty third argument is ignored; the three-entry form is used where the partition
                // gives three extended entries.
                var headerExtendedData = dataContext.ExtendedDataTable.Count >= 3
                    ? @"{0} {1} (Box f) = {2}"
                    : @"{0}/{1}";
                // The Type of every entry fills the header template. Value rows read entries 0 and
                // 1 directly, so a non-empty table needs at least two entries.
                var extendedDataTable =
                    dataContext.ExtendedDataTable.Select(x => x.Type).ToArray();
                var extendedDataRow = new List<GridCell>
                {
                    new GridCell(string.Format(headerExtendedData, extendedDataTable))
                        {Width = columnWidth, HorizontalAlignment = TextAlignment.Center}
                };

                if (dataContext.Results[0] != null)
                {
                    var formattedValue = string.Format(headerExtendedData,
                        dataContext.ExtendedDataTable[0].Value,
                        dataContext.ExtendedDataTable[1].Value,
                        dataContext.ExtendedDataTable.Count >= 3 ? dataContext.ExtendedDataTable[2].Value : string.Empty);
                    extendedDataRow.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[1] != null)
                {
                    var formattedValue = string.Format(headerExtendedData,
                        dataContext.ExtendedDataTable[0].SecondValue,
                        dataContext.ExtendedDataTable[1].SecondValue,
                        dataContext.ExtendedDataTable.Count >= 3 ? dataContext.ExtendedDataTable[2].SecondValue : string.Empty);
                    extendedDataRow.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[2] != null)
                {
                    var formattedValue = string.Format(headerExtendedData,
                        dataContext.ExtendedDataTable[0].ThirdValue,
                        dataContext.ExtendedDataTable[1].ThirdValue,
                        dataContext.ExtendedDataTable.Count >= 3 ? dataContext.ExtendedDataTable[2].ThirdValue : string.Empty);
                    extendedDataRow.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                if (dataContext.Results[3] != null)
                {
                    var formattedValue = string.Format(headerExtendedData,
                        dataContext.ExtendedDataTable[0].FourthValue,
                        dataContext.ExtendedDataTable[1].FourthValue,
                        dataContext.ExtendedDataTable.Count >= 3
                            ? dataContext.ExtendedDataTable[2].FourthValue
                            : string.Empty);
                    extendedDataRow.Add(new GridCell(formattedValue)
                    {
                        Width = columnWidth,
                        HorizontalAlignment = TextAlignment.Right,
                        Padding = valueThickness
                    });
                }

                // Drawn as a header row, so the extended values get full borders.
                AddGridRow(extendedDataRow, true);
            }

            #endregion

            #region Single Values

            // The single-values block is skipped entirely when there are none; its 49 or 71 in the
            // table estimate is skipped too.
            if (dataContext.SingleValues.Count != 0)
            {
                const int singleValuesColumnWidth = 40;
                // The title spans every column. With three columns it is 40 × 3 = 120 wide.
                var headerSingleValues =
                    new GridCell(
                        MeasurementFunctions.ToSingleValueHeader(dataContext.MeasurementFunction))
                    {
                        Width = singleValuesColumnWidth * singleValuesColumns,
                        HorizontalAlignment = TextAlignment.Center
                    };

                var headerSingleValuesRow = new List<GridCell> {headerSingleValues};
                if (useSmallFont)
                {
                    ApplySmallFont(headerSingleValuesRow);
                }

                AddGridRow(headerSingleValuesRow, true);

                foreach (var item in dataContext.SingleValues)
                {
                    // The first column shows the band range as "from - to".
                    var singleValuesRow = new List<GridCell>
                    {
                        new GridCell(string.Format(@"{0} - {1}", item.FromFrequency, item.ToFrequency))
                        {
                            Width = singleValuesColumnWidth,
                            HorizontalAlignment = TextAlignment.Center
                        }
                    };

                    if (dataContext.Results[0] != null)
                    {
                        var formattedValue =
                            FormatDouble(item.Value, ((Measurement)dataContext.Results[0]).Unit);
                        // Each value is printed with a leading space, inside the right-aligned
                        // cell.
                        singleValuesRow.Add(new GridCell(string.Format(@" {0}", formattedValue))
                        {
                            Width = singleValuesColumnWidth,
                            HorizontalAlignment = TextAlignment.Right,
                            Padding = valueThickness
                        });
                    }

                    if (dataContext.Results[1] != null)
                    {
                        var formattedValue =
                            FormatDouble(item.SecondValue, ((Measurement)dataContext.Results[1]).Unit);
                        singleValuesRow.Add(new GridCell(string.Format(@" {0}", formattedValue))
                        {
                            Width = singleValuesColumnWidth,
                            HorizontalAlignment = TextAlignment.Right,
                            Padding = valueThickness
                        });
                    }

                    if (dataContext.Results[2] != null)
                    {
                        var formattedValue =
                            FormatDouble(item.ThirdValue, ((Measurement)dataContext.Results[2]).Unit);
                        singleValuesRow.Add(new GridCell(string.Format(@" {0}", formattedValue))
                        {
                            Width = singleValuesColumnWidth,
                            HorizontalAlignment = TextAlignment.Right,
                            Padding = valueThickness
                        });
                    }

                    if (dataContext.Results[3] != null)
                    {
                        var formattedValue =
                            FormatDouble(item.FourthValue, ((Measurement)dataContext.Results[3]).Unit);
                        singleValuesRow.Add(new GridCell(string.Format(@" {0}", formattedValue))
                        {
                            Width = singleValuesColumnWidth,
                            HorizontalAlignment = TextAlignment.Right,
                            Padding = valueThickness
                        });
                    }

                    if (useSmallFont)
                    {
                        ApplySmallFont(singleValuesRow);
                    }

                    AddGridRow(singleValuesRow);
                }
            }

            #endregion

            // Remembers where the tables ended, because the cursor now jumps back up to draw the
            // chart.
            var tablesEndPageBackup = _currentPage;
            var tablesEndYPositionBackup = _currentYPosition;

            #region Chart

            _currentPage = temp_CurrentPage;
            // Back to the anchor saved before the table header, raised by the 8 that
            // heightRightTables accounts for.
            _currentYPosition = temp_CurrentYPosition - 8;
            // The chart is backed up before its x-axis labels are filtered and restored after
            // rendering, so the on-screen chart is left as it was.
            dataContext.BackupResultChart();
            dataContext.FilterXAxisLabelsResultChart(600);
            // Centres the chart in the space right of the tables. Example: 700 available, tables
            // 135 wide, chart 565 wide gives chartX = (700 - 135 + 20 - 565) / 2 = 10, so the
            // chart starts at 135 - 20 + 10 = 125.
            var chartX = Math.Max(0, (_availableWidth - widthSingleValuesTable + 20 - chartWidth) / 2);
            AddPlot(dataContext.ResultsChart, chartWidth, chartHeight, TextFormattingMode.Display,
                widthSingleValuesTable - 20 + chartX);
            dataContext.RestoreResultChart();
            // Redraws the on-screen view, with a data update, only when a view is attached.
            dataContext.ResultsChart.PlotView?.InvalidatePlot(true);

            // Compares estimates, not drawn positions. When the tables were estimated to end lower
            // than the chart, the cursor goes back to the saved table end; otherwise it stays
            // where AddPlot left it, below the chart.
            if (heightOctaveBandsTable > chartHeight - 8)
            {
                _currentPage = tablesEndPageBackup;
                _currentYPosition = tablesEndYPositionBackup;
            }

            #endregion

            #region RefValues and Evaluation

            #region Calculations

            _currentYPosition += 15;
            if (dataContext.RatingValues.Any())
            {
                // The frame height is the estimate from heightRefCurvesTable. The top is offset by
                // the margin because rectangles carry no Margin.
                _currentPage.Children.Add(CreateRectangle(
                    _marginPage.Top + _currentYPosition, _marginPage.Left, _availableWidth,
                    heightRefCurvesTable));
                _currentYPosition += 8;

                if (standardFamily == StandardFamily.RtaGb50371)
                {
                    // GB 50371 prints its four rows in a fixed layout: a title row, then three
                    // rows pairing labels or values with pass and fail cells.
                    AddGridRow(new List<GridCell>
                    {
                        CreateGridCellFromResource(Resources.Text_ReferenceLevel + ":", 255),
                        CreateGridCellFromResource(Resources.Text_SoundDistribution + ":", 255)
                    });
                    // GB 50371 reads RatingValues[0..2] and fixed line indices. The third line
                    // of the third value is optional and appended only when present.
                    var cellRow = new List<GridCell>
                    {
                        CreateGridCellFromResource(dataContext.RatingValues[0].Lines[0].Value, 255)
                    };
                    cellRow.AddRange(
                        CreateGridCellWithPassedFailedFromResource(dataContext.RatingValues[2].Lines[0], 255));
                    AddGridRow(cellRow);

                    cellRow = new List<GridCell>
                    {
                        CreateGridCellFromResource(Resources.Text_TransmissionGain + " NR ≥", 255)
                    };
                    cellRow.AddRange(
                        CreateGridCellWithPassedFailedFromResource(dataContext.RatingValues[2].Lines[1], 255));
                    AddGridRow(cellRow);

                    // The third row starts with the second rating value's first line. The third
                    // line of the third value, when present, is placed beside it.
                    cellRow = CreateGridCellWithPassedFailedFromResource(dataContext.RatingValues[1].Lines[0],
                        255);
                    if (dataContext.RatingValues[2].Lines.Count == 3)
                    {
                        cellRow.AddRange(
                            CreateGridCellWithPassedFailedFromResource(dataContext.RatingValues[2].Lines[2],
                                255));
                    }

                    AddGridRow(cellRow);
                }
                else if (standardFamily == StandardFamily.RtaGb50526)
                {
                    // Prints one row per rating value. The estimate counts them only when there
                    // are at least 3; with fewer it reserves 2 rows.
                    foreach (var resultRow in dataContext.RatingValues)
                    {
                        var resultRowCells = new List<GridCell> {CreateGridCellFromResource(resultRow.Title + ":", 255)};

                        // Each rating value prints one row, with the cells of all its lines.
                        foreach (var oneResultRow in resultRow.Lines)
                        {
                            resultRowCells.AddRange(CreateGridCellWithPassedFailedFromResource(oneResultRow, 255));
                        }

                        AddGridRow(resultRowCells);
                    }
                }
                else
                {
                    // ISO 354 and ASTM C423 fill the rating text with the standard number, where
                    // ISO 354 gets an "NF " prefix. Every other family uses the noise-curve result
                    // text.
                    var evaluationPrefix = standardFamily == StandardFamily.Rt60Iso354 ||
                                           standardFamily == StandardFamily.Rt60AstmC423
                        ? string.Format(Resources.Text_RatingInAccordance,
                            standardFamily == StandardFamily.Rt60AstmC423
                                ? Standards.ToNumber(standardFamily)
                                : standardFamily == StandardFamily.Rt60Iso354
                                    ? "NF " + Standards.ToNumber(standardFamily)
                                    : string.Empty)
                        : Resources.Text_NoiseCurvesResult;

                    var refCurveEvaluation = new List<GridCell> {CreateGridCellFromResource(evaluationPrefix + ":", 255)};

                    AddGridRow(refCurveEvaluation);

                    // Every line of the first rating value becomes a 255-wide math-text cell on
                    // one row. Cells that do not fit the width continue on the following page at
                    // the same height, as AddGridRow does for any row.
                    AddGridRow(dataContext.RatingValues[0].Lines.Select(line => CreateGridCellFromValues(CreateGridRunList(line.Value), 255)).ToList());
                }

                _currentYPosition += 8;
            }

            #endregion

            // Without rating values, an empty frame is drawn instead, at the same 98 that the
            // description estimate always reserves.
            if (!dataContext.RatingValues.Any())
            {
                _currentPage.Children.Add(CreateRectangle(
                    _marginPage.Top + _currentYPosition, _marginPage.Left, _availableWidth,
                    98));
            }

            _currentYPosition += 8;

            #endregion

            #region Test Report Footer

            // The labels and number take 100 + 155 + 75 = 330. The institute value gets the rest,
            // for example 694 - 330 = 364.
            var testReport = new List<GridCell>
            {
                CreateGridCellFromResource(Resources.Report_NoOfTestReport, 100),
                CreateGridCellFromValue(dataContext.NumberOfTest, 155),
                CreateGridCellFromResource(Resources.Report_NameOfInstitue, 75),
                CreateGridCellFromValue(dataContext.Settings.TestInstitute,
                    Math.Max(0, availableWidthMinusPadding - 255 - 75))
            };
            var testDate = new List<GridCell>
            {
                CreateGridCellFromResource(Resources.Report_Date, 100),
                CreateGridCellFromValue(dataContext.Date?.ToShortDateString() ?? string.Empty, 155),
                CreateGridCellFromResource(Resources.Report_Signature, 75),
                CreateGridCellFromValue(string.Empty, Math.Max(0, availableWidthMinusPadding - 255 - 75))
            };
            AddGridRow(testReport);
            AddGridRow(testDate);

            #endregion

            #region Signature

            if (dataContext.Settings.Signature != null)
            {
                // The signature fits right of the first 330 units of the footer, less 2.
                var signatureWidth = Math.Max(0,
                    _currentPage.Width - _marginPage.Left - _marginPage.Right - 2 - (255 + 75));
                var signature = dataContext.Settings.Signature.ToBitmapImage(signatureWidth);

                var tempImage = new Image();
                tempImage.BeginInit();
                tempImage.Source = signature;
                // The left margin is pushed by the same 330, so the image lines up with the
                // signature value cell.
                tempImage.Margin = new Thickness(_marginPage.Left + (255 + 75), _marginPage.Top, _marginPage.Right,
                    _marginPage.Bottom);
                tempImage.Width = Math.Max(0,
                    _currentPage.Width - _marginPage.Left - _marginPage.Right - 2 - 255 - 75);
                // Stretch None draws the bitmap at its own size inside this box, with the height
                // capped at 70.
                tempImage.Height = Math.Min(signature.Height, 70);
                tempImage.Stretch = Stretch.None;
                tempImage.HorizontalAlignment = HorizontalAlignment.Left;
                tempImage.VerticalAlignment = VerticalAlignment.Top;
                tempImage.EndInit();
                // Raised 18, the height of one 12-point footer row, so the image sits on the date
                // and signature row just added.
                FixedPage.SetTop(tempImage, _currentYPosition - 18);
                _currentPage.Children.Add(tempImage);
            }

            #endregion

            // Appends the page unless it is already in the document.
            AddCurrentPageToDocument();
        }

        /// <summary>
        /// Passes the value and the unit to the shared converter in the current culture. A null
        /// converter result yields null.
        /// </summary>
        private static string FormatDouble(object value, string unit)
        {
            return DoubleWithFormatValueConverter.Convert(new object[] {value, unit}, typeof(string), null,
                CultureInfo.CurrentCulture)?.ToString();
        }

        /// <summary>
        /// Adds a page listing people with a non-zero number, then materials with a non-zero
        /// surface, grouped by location. It uses the width and margin left over from GeneratePage.
        /// When nothing qualifies, no page is created, and the final AddCurrentPageToDocument finds
        /// the results page already in the document.
        /// </summary>
        public void GenerateMaterialsPage(MainViewModel dataContext)
        {
            var availableWidthMinusPadding = _availableWidth - 6;
            // True while the first block on the page has not yet been drawn. It suppresses the
            // 15-unit gap before the first location group.
            var pageCreated = true;

            if (dataContext.People.Any(x => x.Value.Number != 0) ||
                dataContext.Materials.Any(x => x.Surface != 0))
            {
                _currentPage = CreatePage(_document.DocumentPaginator);
                AddTitleAndLogo(dataContext, Resources.Report_Title_MaterialsObjects);
            }

            var people = dataContext.People == null
                ? null
                : dataContext.People.Where(x => x.Value.Number != 0).Select(x => x.Value).ToList();
            if (people?.Any() == true)
            {
                // People print as a heading, then one row each: a 60-wide right-aligned number, a
                // 2-wide spacer and the name in the rest.
                AddGridRow(new List<GridCell>
                {
                    CreateGridCellFromValue(Resources.Text_People, 255)
                });
                _currentYPosition += 2;
                pageCreated = false;
                foreach (var person in people)
                {
                    AddGridRow(new List<GridCell>
                    {
                        CreateGridCellFromValue(person.Number.ToString(CultureInfo.CurrentCulture), 60,
                            TextAlignment.Right),
                        CreateGridCellFromValue(string.Empty, 2),
                        CreateGridCellFromValue(person.Name, availableWidthMinusPadding - 62)
                    });
                    _currentYPosition += 2;
                }
            }

            // Locations with at least one used material, each once, ordered by their integer enum
            // value.
            var usedLocations = dataContext.Materials.Where(x => x.Surface != 0).Select(x => x.Location).Distinct().OrderBy(x => (int)x).ToList();
            if (usedLocations?.Any() == true)
            {
                var converter = new EnumToStringConverter();
                foreach (var location in usedLocations)
                {
                    if (!pageCreated)
                    {
                        _currentYPosition += 15;
                    }

                    pageCreated = false;

                    var locationText = (string)converter.Convert(location, typeof(string),
                        null, CultureInfo.CurrentCulture);
                    AddGridRow(new List<GridCell>
                    {
                        CreateGridCellFromValue(locationText + (locationText != Resources.Enum_Locations_SingleObject ? @" (" + dataContext.AreaUnit + @")" : string.Empty), 255)
                    });
                    _currentYPosition += 2;

                    // Materials within a location are printed in name order.
                    foreach (var material in dataContext.Materials.Where(x => x.Surface != 0 && x.Location == location).OrderBy(x => x.Name).ToList())
                    {
                        AddGridRow(new List<GridCell>
                        {
                            CreateGridCellFromValue(material.Surface.ToString(CultureInfo.CurrentCulture),
                                60, TextAlignment.Right),
                            CreateGridCellFromValue(string.Empty, 2),
                            CreateGridCellFromValue(material.Name, availableWidthMinusPadding - 62)
                        });

                        var thicknessText = !string.IsNullOrEmpty(material.Thickness)
                            ? Resources.Report_Material_Thickness + material.Thickness
                            : string.Empty;

                        var distanceText = !string.IsNullOrEmpty(material.Distance)
                            ? Resources.Report_Material_Distance + material.Distance
                            : string.Empty;

                        var descriptionText = !string.IsNullOrEmpty(material.Description)
                            ? Resources.Report_Material_Description + material.Description
                            : string.Empty;

                        var manufacturerText = !string.IsNullOrEmpty(material.Manufacturer)
                            ? Resources.Report_Material_Manufacturer + material.Manufacturer
                            : string.Empty;

                        // Up to three detail lines. Thickness and distance share the first line,
                        // joined by ", ", and empty parts are dropped. When both are empty the
                        // line is empty and skipped below.
                        var table = new[]
                        {
                            string.Join(", ", new[] {thicknessText, distanceText}.Where(x => x != string.Empty)),
                            descriptionText,
                            manufacturerText
                        };

                        foreach (var name in table.Where(x => x != string.Empty))
                        {
                            // Each detail line starts 4 above the cursor, packing the details
                            // closer under their material.
                            _currentYPosition -= 4;
                            AddGridRow(new List<GridCell>
                            {
                                CreateGridCellFromValue(string.Empty, 62),
                                CreateGridCellFromValue(name, availableWidthMinusPadding - 62)
                            });
                        }

                        // A 2-unit gap after each material and its details.
                        _currentYPosition += 2;
                    }
                }
            }

            AddCurrentPageToDocument();
        }

        /// <summary>
        /// Draws the logo and the title, then frames the top band. The settings logo is used first,
        /// otherwise the default; with neither, only the title is drawn. The logo is placed at
        /// offset 1,1 and does not move the cursor.
        /// </summary>
        private void AddTitleAndLogo(MainViewModel dataContext, string title)
        {
            var logo = dataContext.Settings.Logo ?? Utilities.GetDefaultLogo();
            if (logo != null)
            {
                var imageMaxWidth = _availableWidth - 2;
                var image = logo.ToBitmapImage(imageMaxWidth);

                // Height is capped at the usable page height less 2.
                var desiredHeight = Math.Min(_availableHeight - 2, image.Height);

                var tempImage = new Image();
                tempImage.Source = image;
                tempImage.Margin = _marginPage;
                tempImage.Width = imageMaxWidth;
                tempImage.Height = desiredHeight;
                tempImage.HorizontalAlignment = HorizontalAlignment.Right;
                tempImage.VerticalAlignment = VerticalAlignment.Top;
                FixedPage.SetTop(tempImage, 1);
                FixedPage.SetLeft(tempImage, 1);
                _currentPage.Children.Add(tempImage);
            }

            _currentYPosition += 2;

            var textAlignment = dataContext.Settings.AlignTitleToTheLeft
                ? TextAlignment.Left
                : TextAlignment.Right;
            // Bold 12-point title across the full width, aligned left or right by the setting.
            AddTextBlock(title, FontWeights.Bold, 12, true, textAlignment);

            _currentYPosition += 2;
            // The frame is as tall as the cursor after the title. Example: a 16-high title gives 2
            // + 16 + 2 = 20. The 5 added next separates the frame from the first row.
            _currentPage.Children.Add(CreateRectangle(_marginPage.Top, _marginPage.Left, _availableWidth,
                _currentYPosition));

            _currentYPosition += 5;
        }

        /// <summary>
        /// Without a pass or fail result, this returns one cell of the full width. With one, it
        /// returns a 15-wide status cell followed by a value cell of width - 15, so the pair still
        /// totals the given width.
        /// </summary>
        private static List<GridCell> CreateGridCellWithPassedFailedFromResource(RatingValue ratingValue,
            double width)
        {
            if (!ratingValue.Passed.HasValue)
            {
                return new List<GridCell> {CreateGridCellFromResource(ratingValue.Value, width)};
            }

            var statusCell = CreateGridCellFromResource(string.Empty, 15);
            // At 9 points the status cell's border is 6 + 9 = 15 high, matching its 15 width, so
            // the brush fills a square.
            statusCell.Values.ForEach(v => v.FontSize = 9);
            statusCell.Background = ratingValue.Passed.Value ? PassedDrawingBrush : FailedDrawingBrush;
            var valueCell = CreateGridCellFromResource(ratingValue.Value, width - 15);
            return new List<GridCell> {statusCell, valueCell};
        }

        /// <summary>
        /// Converts the value into text runs at 12 points. An inline that is not a Run gives a null
        /// text, and a null conversion result gives an empty list.
        /// </summary>
        private List<GridRun> CreateGridRunList(object value)
        {
            var inlines = (IList<Inline>) MathTextConverter.Convert(value, null, 12D, null);
            return inlines?.Select(x => new GridRun
            {
                Value = (x as Run)?.Text,
                BaselineAlignment = x.BaselineAlignment,
                FontSize = x.FontSize
            }).ToList() ?? new List<GridRun>();
        }

        /// <summary>
        /// One piece of formatted text inside a cell. AddGridRow turns it into a WPF Run.
        /// </summary>
        private class GridRun
        {
            public string Value { get; set; }
            public bool Bold { get; set; }
            public bool Italic { get; set; }
            /// <summary>
            /// 12 points unless changed. ApplySmallFont and the status cell set 9.
            /// </summary>
            public double FontSize { get; set; } = 12;
            /// <summary>
            /// Lets math text keep its subscript and superscript offsets.
            /// </summary>
            public BaselineAlignment BaselineAlignment { get; set; } = BaselineAlignment.Baseline;
        }

        /// <summary>
        /// Describes one cell of a row for AddGridRow: its runs, its width and how it is bordered,
        /// filled and aligned.
        /// </summary>
        private class GridCell
        {
            public List<GridRun> Values { get; set; }

            /// <summary>
            /// The largest run size drives both the cell height and the TextBlock font. Values must
            /// hold at least one run, since Max over an empty list throws.
            /// </summary>
            public double FontSize
            {
                get { return Values.Max(x => x.FontSize); }
            }
            /// <summary>
            /// AddGridRow caps it at the available row width.
            /// </summary>
            public double Width { get; set; }
            public Brush Background { get; set; }
            public Brush Foreground { get; set; }
            public bool HasBorder { get; set; }
            public TextAlignment HorizontalAlignment { get; set; }
            /// <summary>
            /// Left as None unless set. CreateGridCellFromValue sets CharacterEllipsis.
            /// </summary>
            public TextTrimming TextTrimming { get; set; }

            public Thickness Padding { get; set; }
            private static readonly Thickness ZeroThickness = new Thickness(0);

            /// <summary>
            /// Default cell: one empty 12-point run, 100 wide, bordered, left-aligned.
            /// </summary>
            public GridCell()
            {
                Values = new List<GridRun> {new GridRun {Value = string.Empty, Bold = false, FontSize = 12}};
                Width = 100;
                Background = null;
                Foreground = null;
                HasBorder = true;
                HorizontalAlignment = TextAlignment.Left;
                Padding = ZeroThickness;
            }

            /// <summary>
            /// Same defaults with the given text and a width of 75.
            /// </summary>
            public GridCell(string value)
            {
                Values = new List<GridRun> {new GridRun {Value = value, Bold = false, FontSize = 12}};
                Width = 75;
                Background = null;
                Foreground = null;
                HasBorder = true;
                HorizontalAlignment = TextAlignment.Left;
                Padding = ZeroThickness;
            }
        }

        /// <summary>
        /// The sound absorption families use fixed chart sizes picked by the lowest octave index, with 4 giving the
        /// narrower chart. The others take all the width allowed.
        /// </summary>
        public static double GetChartWidth(StandardFamily standardFamily, int minOctaveIndex, double maxWidth)
        {
            if (standardFamily != StandardFamily.Rt60Iso354 && standardFamily != StandardFamily.Rt60AstmC423)
            {
                return maxWidth;
            }

            // Example: ISO 354 with a lowest octave index of 4 gets 390; any other index gets 502.
            return minOctaveIndex == 4 ? 390 : 502;
        }

        /// <summary>
        /// For the other families the height equals the width, giving a square chart. Example: ISO
        /// 354 with index 4 and a single-object specimen gets 255.
        /// </summary>
        public static double GetChartHeight(StandardFamily standardFamily, int minOctaveIndex,
            SpecimenType specimenType, double chartWidth)
        {
            if (standardFamily != StandardFamily.Rt60Iso354 && standardFamily != StandardFamily.Rt60AstmC423)
            {
                return chartWidth;
            }

            // Fixed sound absorption heights also depend on whether the specimen is objects. Other families get
            // a square chart.
            return minOctaveIndex == 4
                ? specimenType == SpecimenType.SingleObject ? 255 : 295
                : specimenType == SpecimenType.SingleObject ? 260 : 297;
        }

        /// <summary>
        /// Each new page is sized from the paginator and receives a light gray frame around the
        /// usable area. The cursor is reset to the top.
        /// </summary>
        private FixedPage CreatePage(DocumentPaginator documentPaginator)
        {
            var result = new FixedPage {Width = documentPaginator.PageSize.Width, Height = documentPaginator.PageSize.Height};

            _currentYPosition = 0;
            result.Children.Add(CreateRectangle(_marginPage.Top, _marginPage.Left, _availableWidth, _availableHeight));

            return result;
        }

        /// <summary>
        /// Removes every colon from the text, so labels written with a trailing ':' print without
        /// it.
        /// </summary>
        private static GridCell CreateGridCellFromResource(string resource, double width)
        {
            return CreateGridCellFromValue(resource.Replace(@":", string.Empty), width);
        }

        /// <summary>
        /// Borderless cell that trims overflowing text with an ellipsis.
        /// </summary>
        private static GridCell CreateGridCellFromValue(string value, double width,
            TextAlignment textAlignment = TextAlignment.Left)
        {
            return new GridCell(value)
            {
                Width = width,
                HasBorder = false,
                TextTrimming = TextTrimming.CharacterEllipsis,
                HorizontalAlignment = textAlignment
            };
        }

        /// <summary>
        /// Uses the runs as given and keeps the default left alignment with no trimming; the
        /// callers set alignment and border afterwards.
        /// </summary>
        private static GridCell CreateGridCellFromValues(List<GridRun> values, double width)
        {
            return new GridCell
            {
                Values = values,
                Width = width,
                HasBorder = false,
            };
        }

        /// <summary>
        /// A 1-unit light gray outline, placed at absolute page coordinates. It has no margin, so
        /// callers add the page margin themselves.
        /// </summary>
        private static Rectangle CreateRectangle(double top, double left, double width, double height)
        {
            var line = new Rectangle {Stroke = Brushes.LightGray, StrokeThickness = 1};

            FixedPage.SetTop(line, top);
            FixedPage.SetLeft(line, left);

            line.Width = width;
            line.Height = height;

            return line;
        }

        /// <summary>
        /// Renders the OxyPlot model into a canvas of the given size and places it at the cursor
        /// and the given left offset. It then moves the cursor down by the canvas height, or moves
        /// the canvas to a new page when it would end past the usable height.
        /// </summary>
        private void AddPlot(OxyPlot.IPlotModel model, double width, double height, TextFormattingMode tfm, double left = 0)
        {
            var canvas = new Canvas {Width = width, Height = height};
            // The canvas is measured and arranged at its size before rendering, so the render
            // context draws into a laid-out canvas.
            canvas.Measure(new Size(width, height));
            canvas.Arrange(new Rect(0, 0, width, height));

            var rc = new OxyPlot.Wpf.CanvasRenderContext(canvas);
            rc.TextFormattingMode = tfm;
            // Passing true updates the model's data before it is drawn.
            model.Update(true);
            model.Render(rc, new OxyPlot.OxyRect(0, 0, width, height));
            canvas.Margin = _marginPage;
            FixedPage.SetLeft(canvas, left);
            FixedPage.SetTop(canvas, _currentYPosition);
            _currentPage.Children.Add(canvas);
            canvas.UpdateLayout();
            _currentYPosition += canvas.DesiredSize.Height;

            if (_currentYPosition >= _currentPage.Height - _marginPage.Top - _marginPage.Bottom)
            {
                _currentPage.Children.Remove(canvas);
                NewPage();
                _currentPage.Children.Add(canvas);
                FixedPage.SetTop(canvas, _currentYPosition);
                _currentYPosition += canvas.DesiredSize.Height;
            }
        }

        private void AddCurrentPageToDocument()
        {
            var pageContent = new PageContent();
            // The page is added only when no PageContent already holds it, so calling this
            // repeatedly for the same page adds it only once.
            if (_document.Pages.Select(x => x.Child).FirstOrDefault(x => x.Equals(_currentPage)) == null)
            {
                ((IAddChild)pageContent).AddChild(_currentPage);
                _document.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// Same check as AddCurrentPageToDocument, for a page given by the caller.
        /// </summary>
        private void AddSelectedPageToDocument(FixedPage selectedPage)
        {
            var pageContent = new PageContent();
            if (_document.Pages.Select(x => x.Child).FirstOrDefault(x => x.Equals(selectedPage)) == null)
            {
                ((IAddChild)pageContent).AddChild(selectedPage);
                _document.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// Renders the element at 96 dpi onto a white background, drawing it through a VisualBrush.
        /// Sizes are truncated to whole pixels, so 120.7 × 80.2 gives a 120 × 80 bitmap. It returns
        /// null when either dimension truncates to 0.
        /// </summary>
        private static RenderTargetBitmap GenerateBitmap(FrameworkElement frameworkElement)
        {
            if ((int) frameworkElement.ActualWidth > 0 && (int) frameworkElement.ActualHeight > 0)
            {
                var renderBitmap = new RenderTargetBitmap((int) frameworkElement.ActualWidth,
                    (int) frameworkElement.ActualHeight, 96,
                    96, PixelFormats.Pbgra32);
                var defaultRectangle = new Rectangle
                {
                    Width = frameworkElement.ActualWidth,
                    Height = frameworkElement.ActualHeight,
                    Fill = Brushes.White
                };
                defaultRectangle.Arrange(new Rect(0, 0, defaultRectangle.Width, defaultRectangle.Height));
                renderBitmap.Render(defaultRectangle);

                var drawingVisual = new DrawingVisual();
                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    var brush = new VisualBrush(frameworkElement);
                    drawingContext.DrawRectangle(brush, null,
                        new Rect(new Point(),
                            new Size(frameworkElement.ActualWidth, frameworkElement.ActualHeight)));
                }

                renderBitmap.Render(drawingVisual);

                return renderBitmap;
            }

            return null;
        }

        /// <summary>
        /// Stores the finished page in the document, then starts an empty one with the cursor at 0.
        /// </summary>
        private void NewPage()
        {
            AddCurrentPageToDocument();

            _currentPage = CreatePage(_document.DocumentPaginator);
        }

        /// <summary>
        /// Moves to the page after the current one when it exists in the document. Otherwise it
        /// creates a new page. AddGridRow uses this to continue a row that is too wide on the
        /// following page.
        /// </summary>
        private void NextPage()
        {
            var pages = _document.Pages.Select(x => x.Child).ToList();
            var indexCurrent = pages.IndexOf(_currentPage);
            if (indexCurrent != -1 && indexCurrent < (pages.Count - 1))
            {
                _currentPage = pages[indexCurrent + 1];
            }
            else
            {
                NewPage();
            }
        }

        /// <summary>
        /// Places a text block at the cursor and advances the cursor by its measured height. When
        /// the block would end past the usable height, it moves to a new page. Callers that pass
        /// fullWidth as false must pass a width; with the default of 0 the block has no width.
        /// </summary>
        private void AddTextBlock(string text, FontWeight fontWeights, double fontSize, bool fullWidth,
            TextAlignment textAlignment, TextWrapping textWrapping = TextWrapping.WrapWithOverflow,
            double height = double.NaN, TextTrimming textTrimming = TextTrimming.None, double width = 0)
        {
            var tempText = new TextBlock();
            tempText.Text = text;
            tempText.FontSize = fontSize;
            tempText.FontWeight = fontWeights;
            tempText.TextWrapping = textWrapping;
            tempText.TextTrimming = textTrimming;
            tempText.TextAlignment = textAlignment;
            // The extra 3 on each side lines the text up with the grid rows, which use the same
            // inset.
            tempText.Margin = new Thickness(
                _marginPage.Left + 3,
                _marginPage.Top,
                _marginPage.Right + 3,
                _marginPage.Bottom);
            tempText.Padding = new Thickness(2, 0, 2, 0);
            // Full width is the page width minus the margins and 6, the same width as a grid row.
            tempText.Width = fullWidth ? _currentPage.Width - _marginPage.Left - _marginPage.Right - 6 : width;
            if (!double.IsNaN(height))
            {
                tempText.Height = height;
            }

            FixedPage.SetTop(tempText, _currentYPosition);
            _currentPage.Children.Add(tempText);
            tempText.Measure(InfiniteSize);
            // DesiredSize includes the margin, so the margin is subtracted. Example: top and
            // bottom margins of 50 and 16 of text give a desired height of 116 and a cursor step
            // of 16.
            _currentYPosition += tempText.DesiredSize.Height - tempText.Margin.Top - tempText.Margin.Bottom;

            // The block is moved as a whole to the top of a fresh page; it is not split.
            if (_currentYPosition >= _currentPage.Height - _marginPage.Top - _marginPage.Bottom)
            {
                _currentPage.Children.Remove(tempText);
                NewPage();
                _currentPage.Children.Add(tempText);
                FixedPage.SetTop(tempText, _currentYPosition);
                _currentYPosition += tempText.DesiredSize.Height - tempText.Margin.Top - tempText.Margin.Bottom;
            }
        }

        /// <summary>
        /// Builds one table row. When the cells' total width exceeds the row width, the row
        /// continues in a new grid on the following page at the same height. The first pass makes
        /// sure those pages exist, and the second pass builds and places the grids. The cursor ends
        /// on the page where the row started.
        /// </summary>
        private void AddGridRow(List<GridCell> values, bool header = false, bool hideHorizontalBorder = false)
        {
            var availableWidth = _currentPage.Width - _marginPage.Left - _marginPage.Right - 6;

            var startPage = _currentPage;
            var temp = 0D;
            // Each page's cursor for this row, so every continuation lands at the height where the
            // row began.
            var yPositionIfNewPage = new Dictionary<FixedPage, double>();
            yPositionIfNewPage[_currentPage] = _currentYPosition;
            foreach (var value in values)
            {
                if ((temp + value.Width) > availableWidth)
                {
                    temp = 0;
                    // NextPage can create a page and reset the cursor to 0, so the row's height is
                    // carried over.
                    var tempYPosition = _currentYPosition;
                    NextPage();
                    _currentYPosition = tempYPosition;
                    yPositionIfNewPage[_currentPage] = _currentYPosition;
                }

                temp += value.Width;
            }

            AddCurrentPageToDocument();

            var rowsCount = 0;
            var j = 0;
            // Line count of the tallest cell, found by splitting each run on '\n'. Empty runs
            // count 0. Any value above 1 makes the cells taller.
            var heightMultiplier = values.Max(x => x.Values.Max(v => string.IsNullOrEmpty(v.Value) ? 0 : v.Value.Split('\n').Length));
            _currentPage = startPage;
            _currentYPosition = yPositionIfNewPage[_currentPage];
            temp = 0;

            var grid = new Grid();
            grid.Margin = new Thickness(
                _marginPage.Left + 3,
                _marginPage.Top,
                _marginPage.Right + 3,
                _marginPage.Bottom);
            grid.Width = availableWidth;

            // j is the index of the first cell in the current grid, so rowsCount - j gives each
            // cell's column inside that grid.
            for (var i = 0; i < values.Count; i++)
            {
                if ((temp + values[i].Width) > availableWidth)
                {
                    FixedPage.SetTop(grid, _currentYPosition);
                    _currentPage.Children.Add(grid);
                    grid.Measure(new Size(grid.Width, double.PositiveInfinity));
                    _currentYPosition += grid.DesiredSize.Height - grid.Margin.Top - grid.Margin.Bottom;

                    // A segment that would end past the usable height moves to a new page, which
                    // then becomes the row's start page.
                    if (_currentYPosition >= _currentPage.Height - _marginPage.Top - _marginPage.Bottom)
                    {
                        _currentPage.Children.Remove(grid);
                        NewPage();
                        _currentPage.Children.Add(grid);
                        startPage = _currentPage;
                        FixedPage.SetTop(grid, _currentYPosition);
                        _currentYPosition += grid.DesiredSize.Height - grid.Margin.Top - grid.Margin.Bottom;
                    }

                    yPositionIfNewPage[_currentPage] = _currentYPosition;

                    j = i;
                    temp = 0;
                    NextPage();
                    if (yPositionIfNewPage.ContainsKey(_currentPage))
                    {
                        _currentYPosition = yPositionIfNewPage[_currentPage];
                    }

                    grid = new Grid();
                    grid.Margin = new Thickness(
                        _marginPage.Left + 3,
                        _marginPage.Top,
                        _marginPage.Right + 3,
                        _marginPage.Bottom);
                    grid.Width = availableWidth;
                }

                // A cell wider than the whole row is capped at the row width.
                var width = Math.Min(values[i].Width, availableWidth);
                temp += width;

                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(width)});

                var border = new Border();
                if (header)
                {
                    if (values[i].HasBorder)
                    {
                        // Only the first cell of the row gets a left edge, so neighbouring cells
                        // share one line between them.
                        border.BorderThickness = new Thickness(rowsCount == 0 ? 1 : 0, 1, 1, 1);
                    }

                    border.BorderBrush = Brushes.Black;
                    // Height is 6 plus the font size, for example 18 at 12 points. Multi-line
                    // cells use (height - 3) per line, so 2 lines give 30.
                    border.Height = 6 + values[i].FontSize;
                    if (heightMultiplier > 1)
                    {
                        border.Height = (border.Height - 3) * heightMultiplier;
                    }
                }
                else
                {
                    border.Height = 6 + values[i].FontSize;
                    if (heightMultiplier > 1)
                    {
                        border.Height = (border.Height - 3) * heightMultiplier;
                    }

                    if (values[i].HasBorder)
                    {
                        border.BorderThickness = new Thickness(rowsCount == 0 ? 1 : 0, 0, 1,
                            hideHorizontalBorder ? 0 : 1);
                        border.BorderBrush = Brushes.Black;
                        // Bordered body cells are 2 shorter; 12-point cells become 16.
                        border.Height -= 2;
                    }

                    if (values[i].Background != null)
                    {
                        border.Background = values[i].Background;
                    }
                }

                // Each cell's border occupies its own column, and the text inside it is added as
                // the border's child below.
                Grid.SetColumn(border, rowsCount - j);
                grid.Children.Add(border);

                var tempText = new TextBlock();

                foreach (var value in values[i].Values)
                {
                    var run = new Run {Text = value.Value, FontSize = value.FontSize};
                    if (value.Bold)
                    {
                        run.FontWeight = FontWeights.Bold;
                    }

                    if (value.Italic)
                    {
                        run.FontStyle = FontStyles.Italic;
                    }

                    run.BaselineAlignment = value.BaselineAlignment;

                    tempText.Inlines.Add(run);
                }

                tempText.FontSize = values[i].FontSize;

                if (values[i].Foreground != null)
                {
                    tempText.Foreground = values[i].Foreground;
                }

                // Left is the TextBlock default, so alignment is set only for other values.
                if (values[i].HorizontalAlignment != TextAlignment.Left)
                {
                    tempText.TextAlignment = values[i].HorizontalAlignment;
                }

                if (values[i].TextTrimming != TextTrimming.None)
                {
                    tempText.TextTrimming = values[i].TextTrimming;
                }

                if (heightMultiplier > 1)
                {
                    // A fixed line height of the font size plus 2 keeps multi-line cells within
                    // the height computed above.
                    tempText.LineHeight = values[i].FontSize + 2;
                    tempText.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
                }

                tempText.Padding = values[i].Padding;

                tempText.Margin = header
                    ? new Thickness(2, 0, 2, 0)
                    : values[i].HasBorder
                        ? new Thickness(2, 0, 2, 1)
                        : new Thickness(2, 0, 2, 0);
                border.Child = tempText;
                rowsCount++;
            }

            FixedPage.SetTop(grid, _currentYPosition);
            _currentPage.Children.Add(grid);
            grid.Measure(new Size(grid.Width, double.PositiveInfinity));
            // As with text blocks, the margin included in DesiredSize is taken off the cursor
            // step.
            _currentYPosition += grid.DesiredSize.Height - grid.Margin.Top - grid.Margin.Bottom;
            yPositionIfNewPage[_currentPage] = _currentYPosition;
            AddCurrentPageToDocument();
            // Returns to the page where the row began, at that page's own cursor.
            _currentPage = startPage;
            _currentYPosition = yPositionIfNewPage[_currentPage];

            // When the row ended past the usable height, the grid moves to the top of a new page.
            if (_currentYPosition >= _currentPage.Height - _marginPage.Top - _marginPage.Bottom)
            {
                _currentPage.Children.Remove(grid);
                NewPage();
                _currentPage.Children.Add(grid);
                FixedPage.SetTop(grid, _currentYPosition);
                _currentYPosition += grid.DesiredSize.Height - grid.Margin.Top - grid.Margin.Bottom;
            }
        }

        /// <summary>
        /// Sets every run in every cell to 9 points, which makes the row 6 + 9 = 15 high instead of
        /// 18.
        /// </summary>
        private static void ApplySmallFont(List<GridCell> row)
        {
            row.ForEach(headerRow => headerRow.Values.ForEach(item => item.FontSize = 9));
        }
    }
}
