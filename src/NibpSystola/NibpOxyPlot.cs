/*
 * Builds and configures OxyPlot pieces for the plots: fixed axes, line and area series, point
 * markers, draggable line annotations, and a WinForms PlotView whose model is a NibpOxyPlotModel.
 * The line-annotation mouse handlers and AnnotaionRefresh report changes by casting the given
 * PlotModel to NibpOxyPlotModel and calling AnnotationChanged, which raises AnnotationEvent. These
 * helpers therefore expect a model created by NewPlotView. The AxisX helpers move the default
 * x-axis window by rewriting its Minimum and Maximum, keeping its current width when they shift
 * it.
 */
using System;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

namespace NibpSystola
{
    /// <summary>
    /// A PlotModel that lets subscribers to AnnotationEvent follow line annotations as they are
    /// clicked, dragged, released or refreshed.
    /// </summary>
    public class NibpOxyPlotModel : PlotModel
    {
        public event Action<Annotation> AnnotationEvent = null;
        /// <summary>
        /// Raises AnnotationEvent with the changed annotation; with no subscribers the call does
        /// nothing.
        /// </summary>
        public virtual void AnnotationChanged(Annotation obj)
        {
            if (AnnotationEvent != null)
                AnnotationEvent(obj);
        }
    }

    /// <summary>
    /// Static helpers that hold no state of their own; each one changes only the PlotModel it is
    /// given.
    /// </summary>
    public class NibpOxiPlotHelper
    {


        /// <summary>
        /// Creates an axis from min to max with panning and zoom turned off. A majorStep of zero or
        /// below keeps OxyPlot's automatic step. The title also becomes the axis Key, so series can
        /// attach to the axis by that name.
        /// </summary>
        public static LinearAxis newLinearAxis(string title, string unit, double min, double max,
            AxisPosition position, OxyColor color, double majorStep = 0.0)
        {
            LinearAxis axis = new LinearAxis {IsPanEnabled = false, IsZoomEnabled = false};
            if (majorStep > double.Epsilon)
            {
                axis.MajorStep = majorStep;
            }
            axis.Key = title;
            axis.Title = title;
            axis.Unit = unit;
            axis.Position = position;
            // The color only decides the gridlines: OxyColors.Undefined hides them, and any other
            // value gives dashed major lines and dotted minor lines.
            if (color.Equals(OxyColors.Undefined))
            {
                axis.MajorGridlineStyle = LineStyle.None;
                axis.MinorGridlineStyle = LineStyle.None;
            }
            else
            {
                axis.MajorGridlineStyle = LineStyle.Dash;
                axis.MinorGridlineStyle = LineStyle.Dot;
            }
            axis.Minimum = min;
            axis.Maximum = max;
            return axis;
        }

        /// <summary>
        /// Adds a 2-pixel line series without markers to pm and returns it so the caller can fill
        /// its Points.
        /// </summary>
        public static LineSeries AddLineSeries(PlotModel pm, string title, OxyColor color)
        {
            LineSeries series = new LineSeries();
            series.Color = color;
            series.StrokeThickness = 2.0;
            series.MarkerType = MarkerType.None;
            series.MarkerFill = color;
            series.Title = title;
            pm.Series.Add(series);

            return series;
        }

        public static AreaSeries AddAreaSeries(PlotModel pm)
        {
            // The DataField names bind the Time, Maximum and Minimum properties when the series is
            // given an ItemsSource; the band between the two Y values is filled light blue and has
            // no stroke.
            AreaSeries series = new AreaSeries
            {
                Fill = OxyColors.LightBlue,
                DataFieldX = "Time",
                DataFieldX2 = "Time",
                DataFieldY = "Maximum",
                DataFieldY2 = "Minimum",
                Color = OxyColors.Red,
                StrokeThickness = 0.0,
                MarkerFill = OxyColors.Transparent
            };
            pm.Series.Add(series);

            return series;
        }

        public static void ClearAnnotation(PlotModel pm)
        {
            pm.Annotations.Clear();
        }


        /// <summary>
        /// Adds a small filled circle at (x, y) in axis units, with no text.
        /// </summary>
        public static void AddPointAnnotation(PlotModel pm, double x, double y, OxyColor color)
        {
            pm.Annotations.Add(new PointAnnotation
            {
                X = x,
                Y = y,
                Shape = MarkerType.Circle,
                Fill = color,
                Size = 2.0,
                Text = ""
            });
        }
        /// <summary>
        /// Adds a line at pos, on X for a vertical line or on Y for a horizontal one, and wires
        /// mouse handlers so the user can drag it. Other line types get neither position. Every
        /// handler reports the line through AnnotationChanged.
        /// </summary>
        public static LineAnnotation AddLineAnnotaion(PlotModel pm, string text, double pos, OxyColor color,
            LineAnnotationType latype = LineAnnotationType.Vertical)
        {
            LineAnnotation la = new LineAnnotation();
            la.Type = latype;
            if (latype == LineAnnotationType.Vertical)
            {
                la.X = pos;
                la.TextHorizontalAlignment = HorizontalAlignment.Left;
            }
            if (latype == LineAnnotationType.Horizontal)
            {
                la.Y = pos;
                la.TextHorizontalAlignment = HorizontalAlignment.Right;
            }
            la.Color = color;
            la.StrokeThickness = 2;
            la.Text = text;
            la.TextColor = color;
            la.TextOrientation = AnnotationTextOrientation.Horizontal;
            // Only a selectable line reacts, and only to the left button. The line thickens to 4
            // while held, and marking the event handled stops the plot from taking it.
            la.MouseDown += (s, e) =>
            {
                if (!la.Selectable)
                    return;
                if (e.ChangedButton != OxyMouseButton.Left)
                    return;

                la.StrokeThickness = 4;
                pm.InvalidatePlot(false);
                e.Handled = true;
                (pm as NibpOxyPlotModel).AnnotationChanged(la);
            };

            // Move and up events reach the line only after its MouseDown has marked the event
            // handled, so these handlers act during a drag.
            la.MouseMove += (s, e) =>
            {
                bool fire = false;
                switch (la.Type)
                {
                    case LineAnnotationType.Vertical:
                        // A vertical line follows the pointer's x in data units but is not moved
                        // to values below 4; in that case no change is reported.
                        double xval = la.InverseTransform(e.Position).X;
                        if (xval >= 4)
                        {
                            fire = true;
                            la.X = xval;
                        }
                        break;
                    case LineAnnotationType.Horizontal:
                        fire = true;
                        la.Y = la.InverseTransform(e.Position).Y;
                        break;
                }

                if (fire)
                {
                    // InvalidatePlot(false) redraws the plot without re-reading series data.
                    pm.InvalidatePlot(false);
                    (pm as NibpOxyPlotModel).AnnotationChanged(la);
                }
                e.Handled = true;

            };

            // Releasing the mouse restores the normal 2-pixel width.
            la.MouseUp += (s, e) =>
            {
                la.StrokeThickness = 2;
                pm.InvalidatePlot(false);
                e.Handled = true;
                (pm as NibpOxyPlotModel).AnnotationChanged(la);
            };

            pm.Annotations.Add(la);
            return la;
        }


        /// <summary>
        /// Reports every line annotation once through AnnotationChanged so subscribers can resync
        /// with the current positions; other annotation kinds are skipped.
        /// </summary>
        public static void AnnotaionRefresh(PlotModel pm)
        {
            foreach (var annotation in pm.Annotations)
            {
                if (annotation is LineAnnotation)
                {
                    (pm as NibpOxyPlotModel).AnnotationChanged(annotation);
                }
            }
        }

        /// <summary>
        /// Creates a PlotView that fills its parent and uses a NibpOxyPlotModel, the model type the
        /// annotation helpers expect.
        /// </summary>
        public static PlotView NewPlotView(string Title)
        {
            PlotView plotView = new PlotView
            {
                Name = Title,
                Dock = System.Windows.Forms.DockStyle.Fill,
                Location = new System.Drawing.Point(0, 0),
                Margin = new System.Windows.Forms.Padding(0),
                TabIndex = 0,
                
            };
           
            plotView.Model = new NibpOxyPlotModel();
            return plotView;
        }


        /// <summary>
        /// Empties the points of each line series but keeps the series in the model, and leaves
        /// other series kinds as they are.
        /// </summary>
        public static void ClearLineSeries(PlotModel pm)
        {
            foreach (var series in pm.Series)
            {
                if (series is LineSeries)
                {
                    ((LineSeries)series).Points.Clear();
                }
            }
        }
        /// <summary>
        /// Moves the default x-axis window so it starts at x and keeps its width. For example, an
        /// axis of 10..40 with x = 25 becomes 25..55, while a negative x resets it to 0..30.
        /// </summary>
        public static void AxisXmin(PlotModel pm, double x)
        {
            var axis = pm.DefaultXAxis;
            double lenx = axis.Maximum - axis.Minimum;
            if (x >= 0)
            {
                axis.Minimum = x;
                axis.Maximum = x + lenx;
            }
            else
            {
                axis.Minimum = 0;
                axis.Maximum = lenx;
            }
        }

        /// <summary>
        /// Moves the window so it ends at x and keeps the same width. With a width of 30, x = 100
        /// gives 70..100, and any x not above 30 resets the window to 0..30.
        /// </summary>
        public static void AxisXmax(PlotModel pm, double x)
        {
            var axis = pm.DefaultXAxis;
            double lenx = axis.Maximum - axis.Minimum;
            if (x > lenx)
            {
                axis.Maximum = x;
                axis.Minimum = axis.Maximum - lenx;
            }
            else
            {
                axis.Maximum = lenx;
                axis.Minimum = 0;
            }
        }

        /// <summary>
        /// Shows 0..viewX on the x axis, using the first axis when DefaultXAxis is not yet set. A
        /// viewX of zero leaves the axis unchanged.
        /// </summary>
        public static void AxisXview(PlotModel pm, double viewX)
        {
            if (viewX == 0)
                return;
            var axis = pm.DefaultXAxis;
            if (axis == null)
            {
                axis = pm.Axes[0];
            }
            axis.Minimum = 0;
            axis.Maximum = viewX; 
        }

    }
}
