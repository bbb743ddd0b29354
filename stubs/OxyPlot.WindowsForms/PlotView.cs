// Stand-in for OxyPlot.WindowsForms.PlotView (the OxyPlot.WindowsForms package is not served
// here): a Control that shows a PlotModel drawn by OxyPlot.SkiaSharp and hands the left mouse
// button to OxyPlot's PlotController, so that annotations can be dragged.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OxyPlot.SkiaSharp;
using SkiaSharp;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel _model;
        private IController _controller;
        private bool _updateData = true;

        public PlotView()
        {
            DoubleBuffered = true;
        }

        public PlotModel Model
        {
            get { return _model; }
            set
            {
                if (_model == value) return;
                if (_model != null) ((IPlotModel)_model).AttachPlotView(null);
                _model = value;
                if (_model != null) ((IPlotModel)_model).AttachPlotView(this);
                InvalidatePlot(true);
            }
        }

        public PlotModel ActualModel
        {
            get { return _model; }
        }

        Model IView.ActualModel
        {
            get { return _model; }
        }

        public IController ActualController
        {
            get { return _controller ?? (_controller = new PlotController()); }
        }

        public OxyRect ClientArea
        {
            get { return new OxyRect(0, 0, ClientSize.Width, ClientSize.Height); }
        }

        /// <summary>
        /// The model is updated (with its data when asked) at the next paint.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            _updateData |= updateData;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            if (_model == null || width <= 0 || height <= 0) return;

            IPlotModel model = _model;
            using (var bitmap = new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Premul))
            {
                using (var canvas = new SKCanvas(bitmap))
                using (var context = new SkiaRenderContext { RenderTarget = RenderTarget.Screen, SkCanvas = canvas })
                {
                    model.Update(_updateData);
                    _updateData = false;
                    canvas.Clear(model.Background.IsVisible() ? model.Background.ToSKColor() : SKColors.White);
                    model.Render(context, new OxyRect(0, 0, width, height));
                }
                using (var image = new Bitmap(width, height, bitmap.RowBytes, PixelFormat.Format32bppPArgb, bitmap.GetPixels()))
                {
                    e.Graphics.DrawImageUnscaled(image, 0, 0);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Only the left button reaches the controller here, and there is no wheel or key handler,
        /// unlike OxyPlot's PlotView, which passes every mouse button, the wheel and keys to its
        /// controller.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            Capture = true;
            ActualController.HandleMouseDown(this, new OxyMouseDownEventArgs
            {
                ChangedButton = OxyMouseButton.Left,
                ClickCount = e.Clicks,
                Position = new ScreenPoint(e.X, e.Y)
            });
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ActualController.HandleMouseMove(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y) });
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left) return;
            Capture = false;
            ActualController.HandleMouseUp(this, new OxyMouseEventArgs { Position = new ScreenPoint(e.X, e.Y) });
        }

        /// <summary>
        /// The tracker, zoom rectangle, cursor and clipboard calls do nothing in this stub, whereas
        /// OxyPlot's PlotView shows the tracker and the zoom rectangle, changes the cursor and
        /// copies text to the clipboard.
        /// </summary>
        public void HideTracker()
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        public void SetCursorType(CursorType cursorType)
        {
        }

        public void SetClipboardText(string text)
        {
        }
    }
}
