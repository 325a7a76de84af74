using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infragistics.Controls.Maps;
using Infragistics;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A canvas that an alternate view draws into.
	/// </summary>
	public class RenderSurface : Canvas
	{
	}

	/// <summary>
	/// Where and what part of the world a series draws.
	/// </summary>
	public class SeriesView
	{
		/// <summary>
		/// Creates a view of the series.
		/// </summary>
		public SeriesView(Series model)
		{
			this.Model = model;
		}

		/// <summary>
		/// Gets the series drawn by this view.
		/// </summary>
		protected Series Model { get; private set; }

		/// <summary>
		/// Gets the view's pixel rectangle.
		/// </summary>
		public Rect Viewport { get; internal set; }

		/// <summary>
		/// Gets the part of the world on screen.
		/// </summary>
		public Rect WindowRect { get; internal set; }

		/// <summary>
		/// Gets the viewport, then the window.
		/// </summary>
		public void GetViewInfo(ref Rect viewportRect, ref Rect windowRect)
		{
			viewportRect = this.Viewport;
			windowRect = this.WindowRect;
		}

		/// <summary>
		/// Prepares an alternate surface to be drawn into.
		/// </summary>
		public virtual void PrepAltSurface(RenderSurface surface)
		{
		}
	}

	internal class ScatterAreaSeriesView : SeriesView
	{
		private Image _alternateImage;

		internal ScatterAreaSeriesView(ScatterAreaSeries model)
			: base(model)
		{
		}

		/// <summary>
		/// Triangle index plus one per pixel, row-major; 0 where no triangle is drawn.
		/// </summary>
		internal int[] ItemIndexes { get; set; }

		internal TriangleRasterizer GetRasterizer(Rect viewportRect, ColorScale colorScale, IFastItemColumn<double> colorColumn)
		{
			WriteableBitmap bitmap = new WriteableBitmap((int)Math.Round(viewportRect.Width), (int)Math.Round(viewportRect.Height), 96, 96, PixelFormats.Bgra32, null);
			double minimum = double.PositiveInfinity;
			double maximum = double.NegativeInfinity;
			foreach (double value in colorColumn)
			{
				if (!double.IsNaN(value))
				{
					minimum = Math.Min(minimum, value);
					maximum = Math.Max(maximum, value);
				}
			}
			return new TriangleRasterizer(bitmap, colorScale, minimum, maximum, colorColumn);
		}

		internal void CloseRasterizer(TriangleRasterizer rasterizer)
		{
			rasterizer.PostRasterize();
			this.SetBitmap(rasterizer.Bitmap);
		}

		internal void SetBitmap(WriteableBitmap bitmap)
		{
			Image image = this._alternateImage != null ? this._alternateImage : ((ScatterAreaSeries)this.Model).RootImage;
			if (image != null)
			{
				image.Source = bitmap;
			}
		}

		internal void ClearBitmap()
		{
			this.SetBitmap(null);
			this.ItemIndexes = null;
		}

		/// <summary>
		/// Puts this view's own image on the surface, once.
		/// </summary>
		public override void PrepAltSurface(RenderSurface surface)
		{
			if (this._alternateImage == null)
			{
				this._alternateImage = new Image();
				this._alternateImage.Stretch = Stretch.None;
				surface.Children.Add(this._alternateImage);
			}
		}
	}

	/// <summary>
	/// A grid that holds series and the part of the world they show.
	/// </summary>
	public class SeriesViewer : Grid
	{
		private Rect _windowRect = new Rect(0, 0, 1, 1);

		/// <summary>
		/// Gets or sets the part of the world on screen; setting it re-renders each series.
		/// </summary>
		public Rect WindowRect
		{
			get
			{
				return this._windowRect;
			}
			set
			{
				this._windowRect = value;
				foreach (UIElement child in this.Children)
				{
					Series series = child as Series;
					if (series != null)
					{
						series.RenderSeries(false);
					}
				}
			}
		}
	}
}
