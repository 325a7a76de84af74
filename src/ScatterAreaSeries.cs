using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Infragistics.Controls.Maps;
using Infragistics;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Represents an Triangle (Alpha Shape) Series.
	/// </summary>
	[TemplatePart(Name = RootImageElementName, Type = typeof(Image))]
	public class ScatterAreaSeries : XYTriangulatingSeries
	{
		private const string RootImageElementName = "RootImage";
		private const string ColorScalePropertyName = "ColorScale";
		private const string ColorMemberPathPropertyName = "ColorMemberPath";
		private const string ColorColumnPropertyName = "ColorColumn";
		private ColorScale _ColorScale;
		private IFastItemColumn<double> _ColorColumn;

		/// <summary>
		/// Creates an instance of ScatterAreaSeries
		/// </summary>
		public ScatterAreaSeries()
			: base()
		{
			this.DefaultStyleKey = typeof(ScatterAreaSeries);
		}

		internal Image RootImage { get; private set; }

		/// <summary>
		/// Occurs when apply template.
		/// </summary>
		public override void OnApplyTemplate()
		{
			this.RootImage = this.GetTemplateChild(RootImageElementName) as Image;


			base.OnApplyTemplate();
		}

		/// <summary>
		/// Gets or sets a color scale to map values with colors represented on the plot.
		/// </summary>
		/// <value>An instance of ColorScale</value>
		/// <remarks>
		/// If no color scale is set, a simple 2-Color grayscale color scale will be used.
		/// </remarks>
		public ColorScale ColorScale
		{
			get
			{
				return _ColorScale;
			}
			set
			{
				if (_ColorScale != value)
				{
					ColorScale oldValue = _ColorScale;
					// Unsubscribing from the old scale stops its later changes from re-rendering
					// this series.
					if (_ColorScale != null)
					{
						_ColorScale.PropertyChanged -= ColorScale_PropertyChanged;
					}
					_ColorScale = value;
					if (_ColorScale != null)
					{
						_ColorScale.PropertyChanged += ColorScale_PropertyChanged;
					}
					RaisePropertyChanged(ColorScalePropertyName, oldValue, _ColorScale);
				}
			}
		}

		/// <summary>
		/// Any change inside the colour scale, such as its palette, requires a redraw.
		/// </summary>
		void ColorScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.RenderSeries(false);
		}

		/// <summary>
		/// Identifies the ColorMemberPath dependency property.
		/// </summary>
		/// <value>The ColorMemberPath dependency property identifies MemberPath of a property whose value will be used to color the plot.</value>
		public static readonly DependencyProperty ColorMemberPathProperty =
			DependencyProperty.Register(ColorMemberPathPropertyName, typeof(string), typeof(ScatterAreaSeries),
				new PropertyMetadata(null, (sender, e) => { ((ScatterAreaSeries)sender).RaisePropertyChanged(ColorMemberPathPropertyName, e.OldValue, e.NewValue); }));


		/// <summary>
		/// Gets or sets MemberPath of a property whose value will be used to color the plot.
		/// </summary>
		/// <value>In order for this value to be used, it should correspond to a double valued property of any object
		/// in ItemsSource.</value>
		public string ColorMemberPath
		{
			get
			{
				return (string)GetValue(ColorMemberPathProperty);
			}
			set
			{
				SetValue(ColorMemberPathProperty, value);
			}
		}

		private IFastItemColumn<double> ColorColumn
		{
			get
			{
				return _ColorColumn;
			}
			set
			{
				if (this.ColorColumn != value)
				{
					IFastItemColumn<double> oldValue = this.ColorColumn;
					_ColorColumn = value;
					this.RaisePropertyChanged(ColorColumnPropertyName, oldValue, this.ColorColumn);
				}
			}
		}

		#region XamDataPlot Integration

		protected override bool UseDeferredMouseEnterAndLeave
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Provides behavior that occurs whenever a property is set and has value updated.
		/// </summary>
		/// <param name="propertyName">Name of the property to notify has been udpated.</param>
		protected override void PropertyUpdatedOverride(object sender, string propertyName, object oldValue, object newValue)
		{
			base.PropertyUpdatedOverride(sender, propertyName, oldValue, newValue);
			switch (propertyName)
			{
				case "FastItemsSource":

					IFastItemsSource oldSource = oldValue as IFastItemsSource;
					// The colour column was registered on the old source, so it is released there
					// before a new one is registered on the new source.
					if (oldSource != null)
					{
						oldSource.DeregisterColumn(this.ColorColumn);
						this.ColorColumn = null;
					}

					IFastItemsSource newSource = newValue as IFastItemsSource;
					if (newSource != null)
					{
						this.ColorColumn = this.RegisterDoubleColumn(this.ColorMemberPath);
					}

					this.RenderSeries(false);

					break;

				case ColorMemberPathPropertyName:
					// A column can only be registered while a source exists. Without one, the path
					// is picked up when FastItemsSource is next set.
					if (this.FastItemsSource != null)
					{
						this.FastItemsSource.DeregisterColumn(this.ColorColumn);
						this.ColorColumn = this.RegisterDoubleColumn(this.ColorMemberPath);
					}
					this.RenderSeries(false);
					this.NotifyThumbnailAppearanceChanged();

					break;

				case ColorScalePropertyName:
					this.RenderSeries(false);
					this.NotifyThumbnailAppearanceChanged();

					break;
			}
		}

		#endregion XamDataPlot Integration


		#region Plot

		/// <summary>
		/// Override of RenderSeriesOverride.
		/// </summary>
		/// <param name="animate"></param>
		protected override void RenderSeriesOverride(bool animate)
		{
			base.RenderSeriesOverride(animate);

			RenderWithView(this.View);
		}

		/// <summary>
		/// Rendering call for an OOXY alternate view.
		/// </summary>
		/// <param name="viewportRect">The viewport rectangle.</param>
		/// <param name="windowRect">The window rectangle.</param>
		/// <param name="surface">Surface.</param>
		/// <param name="viewIdentifier">The name of the view to render.</param>
		public override void RenderAlternateView(Rect viewportRect, Rect windowRect, RenderSurface surface, string viewIdentifier, double effectiveScalingRatio)
		{
			base.RenderAlternateView(viewportRect, windowRect, surface, viewIdentifier, effectiveScalingRatio);
			SeriesView view = this.AlternateViews[viewIdentifier];
			// The alternate surface is prepared before the validity check, so that clearing acts
			// on that surface.
			view.PrepAltSurface(surface);
			if (ClearAndAbortIfInvalid(view))
				return;
			RenderWithView(view);
		}

		/// <summary>
		/// Internal function used to compute rendering regardless of whether the view is the primary or an alternate.
		/// </summary>
		/// <param name="view">The view to draw with.</param>
		protected virtual void RenderWithView(SeriesView view)
		{
			if (ClearAndAbortIfInvalid(view))
				return;

			Rect windowRect = new Rect(), viewportRect = new Rect();
			view.GetViewInfo(ref viewportRect, ref windowRect);

			ScatterAreaSeriesView areaView = (ScatterAreaSeriesView)view;


			NumericXAxis xAxis = this.XAxis;
			NumericYAxis yAxis = this.YAxis;
			Rect effectiveViewport = GetEffectiveViewport(view);
			ScalerParams xParams = new ScalerParams(windowRect, viewportRect, xAxis.IsInverted);
			xParams.EffectiveViewportRect = effectiveViewport;
			ScalerParams yParams = new ScalerParams(windowRect, viewportRect, yAxis.IsInverted);
			yParams.EffectiveViewportRect = effectiveViewport;


			TriangleRasterizer rasterizer = this.CreateBitmap(view, xParams, yParams);
			// A null rasterizer leaves the view with a null bitmap.
			if (rasterizer != null)
			{
				areaView.CloseRasterizer(rasterizer);
			}
			else
			{
				areaView.SetBitmap(null);
			}

		}

		private void AssertMouseOver(ScatterAreaSeriesView view)
		{
			Rect viewportRect = new Rect();
			Rect windowRect = new Rect();
			view.GetViewInfo(ref viewportRect, ref windowRect);
			int len = (int)Math.Round(viewportRect.Width) * (int)Math.Round(viewportRect.Height);
			int[] itemIndexes = view.ItemIndexes;

			if (itemIndexes == null || itemIndexes.Length != len)
			{
				// The buffer is reallocated only when the pixel count changed. Otherwise it is
				// reused and cleared to 0, which means "no triangle".
				itemIndexes = new int[len];
			}
			else
			{
				Array.Clear(itemIndexes, 0, itemIndexes.Length);
			}
			view.ItemIndexes = itemIndexes;
		}

		/// <summary>
		/// Returns an item in the underlying data source that corresponds to the world point.
		/// </summary>
		/// <param name="world">A point to that will be tested for item hit.</param>
		/// <returns>A data item corresponding to the world point, or null if the world point does not hit any items.</returns>
		public override object GetItem(Point world)
		{
			int viewW = (int)Math.Round(this.Viewport.Width);
			int viewH = (int)Math.Round(this.Viewport.Height);
			int[] indexBuffer = ((ScatterAreaSeriesView)this.View).ItemIndexes;

			if (indexBuffer == null || indexBuffer.Length != viewW * viewH || this.TriangleVertexColumn1 == null || this.TriangleVertexColumn1.Count < 1 ||
				this.TriangleVertexColumn2 == null || this.TriangleVertexColumn2.Count < 1 ||
				this.TriangleVertexColumn3 == null || this.TriangleVertexColumn3.Count < 1)
			{
				return null;
			}

			Rect r = this.SeriesViewer.WindowRect;

			// This turns the world point into a 0..1 fraction of the visible window, then into a
			// pixel position. For example, a window of Left = 0 and Width = 0.5 with world X 0.25
			// gives x = 0.5, which is pixel column 200 of a 400-pixel view.
			double x = (world.X - r.Left) / r.Width;
			double y = (world.Y - r.Top) / r.Height;

			int i = (int)Math.Round(viewW * x);
			int j = (int)Math.Round(viewH * y);

			// The buffer is row-major with viewW entries per row, matching how RasterizeLine
			// writes it.
			int pos = viewW * j + i;

			// A column outside the view would wrap onto another row.
			if (i < 0 || i >= viewW || pos < 0 || pos > indexBuffer.Length - 1)
			{
				return null;
			}

			// The buffer holds triangle index + 1, so an entry of 0 becomes -1 here and is
			// rejected as "no hit".
			int index = indexBuffer[pos] - 1;

			if (index < 0 || index >= this.TriangleVertexColumn1.Count)
			{
				return null;
			}

			int xSrcSize = this.XSource.Length;
			int s = this.TriangleVertexColumn1[index];
			int t = this.TriangleVertexColumn2[index];
			int u = this.TriangleVertexColumn3[index];

			// The triangle's vertex indexes must fall inside the point arrays from the last
			// render; otherwise there is no item to return.
			if (s >= xSrcSize || t >= xSrcSize || u >= xSrcSize)
			{
				return null;
			}

			// XSource and YSource hold the values scaled by the last CreateBitmap. They are
			// normalised by the viewport here so they are comparable with x and y.
			double sx = (this.XSource[s] - this.Viewport.Left) / this.Viewport.Width;
			double sy = (this.YSource[s] - this.Viewport.Top) / this.Viewport.Height;
			double tx = (this.XSource[t] - this.Viewport.Left) / this.Viewport.Width;
			double ty = (this.YSource[t] - this.Viewport.Top) / this.Viewport.Height;
			double ux = (this.XSource[u] - this.Viewport.Left) / this.Viewport.Width;
			double uy = (this.YSource[u] - this.Viewport.Top) / this.Viewport.Height;

			double sDist = Math.Pow((sx - x), 2) + Math.Pow((sy - y), 2);
			double tDist = Math.Pow((tx - x), 2) + Math.Pow((ty - y), 2);
			double uDist = Math.Pow((ux - x), 2) + Math.Pow((uy - y), 2);

			// The result is the vertex of the hit triangle nearest to the point. Ties fall through
			// to the final branch and return vertex s.
			if (sDist < tDist && sDist < uDist)
			{
				return this.FastItemsSource[s];
			}
			else if (tDist < sDist && tDist < uDist)
			{
				return this.FastItemsSource[t];
			}
			else if (uDist < sDist && uDist < tDist)
			{
				return this.FastItemsSource[u];
			}
			else
			{
				return this.FastItemsSource[s];
			}

		}

		/// <summary>
		/// Gets an array of all XSource values.
		/// </summary>
		/// <value>The XSource values.</value>
		protected double[] XSource { get; set; }

		/// <summary>
		/// Gets an array of all YSource values.
		/// </summary>
		/// <value>The YSource values</value>
		protected double[] YSource { get; set; }

		internal TriangleRasterizer CreateBitmap(	SeriesView view,
													ScalerParams xParams,
													ScalerParams yParams
											  )
		{
			Rect windowRect = new Rect(), viewportRect = new Rect();
			view.GetViewInfo(ref viewportRect, ref windowRect);
			ScatterAreaSeriesView areaView = (ScatterAreaSeriesView)view;


			NumericXAxis xAxis = this.XAxis;
			NumericYAxis yAxis = this.YAxis;
			int triCount = this.TriangleVertexColumn1.Count;

			// The columns are copied because GetScaledValueList converts these arrays to screen
			// coordinates in place. The copies are also kept in XSource and YSource for GetItem.
			double[] areaXSource = new double[XColumn.Count];
			double[] areaYSource = new double[YColumn.Count];

			XColumn.CopyTo(areaXSource, 0);
			YColumn.CopyTo(areaYSource, 0);

			IList<double> areaColor = this.ColorColumn;
			IList<int> vertexColumn1 = this.TriangleVertexColumn1;
			IList<int> vertexColumn2 = this.TriangleVertexColumn2;
			IList<int> vertexColumn3 = this.TriangleVertexColumn3;
			this.XSource = areaXSource;
			this.YSource = areaYSource;

			xAxis.GetScaledValueList(areaXSource, 0, areaXSource.Length, xParams);
			yAxis.GetScaledValueList(areaYSource, 0, areaYSource.Length, yParams);

			ColorScale scale = this.ColorScale;
			// Without a user scale, the fallback is a two-entry palette from transparent to opaque
			// black.
			if (scale == null)
			{
				scale = new CustomPaletteColorScale()
				{
					Palette = new System.Collections.ObjectModel.ObservableCollection<Color> {
					Color.FromArgb(0, 0, 0, 0),
					Color.FromArgb(255, 0, 0, 0) },
					InterpolationMode = ColorScaleInterpolationMode.InterpolateHSV
				};
			}
			TriangleRasterizer rasterizer = areaView.GetRasterizer(xParams.ViewportRect, scale, this.ColorColumn);
			double minY = viewportRect.Top;
			double minX = viewportRect.Left;
			double maxX = viewportRect.Right;
			double maxY = viewportRect.Bottom;

			// The hit-test buffer is sized to the view and zeroed before any triangle is drawn, so
			// stale indexes from a previous render cannot remain.
			AssertMouseOver(areaView);
			int[] indexBuffer = areaView.ItemIndexes;

			for (int triIndex = 0; triIndex < triCount; triIndex++)
			{
				int v0 = vertexColumn1[triIndex];
				int v1 = vertexColumn2[triIndex];
				int v2 = vertexColumn3[triIndex];
				int srcLen = areaXSource.Length;
				// Protect against possibly bad triangles
				if (v0 >= srcLen || v1 >= srcLen || v2 >= srcLen || v0 < 0 || v1 < 0 || v2 < 0)
				{
					continue;
				}
				// We need to know the bounding box of the triangle
				// so we can test it and prevent the rasterizer
				// from doing the triangle.


				Point p0 = new Point(areaXSource[v0], areaYSource[v0]);
				Point p1 = new Point(areaXSource[v1], areaYSource[v1]);
				Point p2 = new Point(areaXSource[v2], areaYSource[v2]);
				// Only triangles whose box overlaps the viewport are rasterized.
				double triangleMinY = p1.Y < p2.Y ? p1.Y : p2.Y;
				triangleMinY = p0.Y < triangleMinY ? p0.Y : triangleMinY;
				double triangleMaxY = p1.Y > p2.Y ? p1.Y : p2.Y;
				triangleMaxY = p0.Y > triangleMaxY ? p0.Y : triangleMaxY;
				double triangleMinX = p1.X < p2.X ? p1.X : p2.X;
				triangleMinX = p0.X < triangleMinX ? p0.X : triangleMinX;
				double triangleMaxX = p1.X > p2.X ? p1.X : p2.X;
				triangleMaxX = p0.X > triangleMaxX ? p0.X : triangleMaxX;

				// Note that viewportRect is inverted.
				if ((triangleMinY < maxY && triangleMaxY > minY && triangleMinX < maxX && triangleMaxX > minX))
				{
					double val0 = areaColor[v0];
					double val1 = areaColor[v1];
					double val2 = areaColor[v2];

					rasterizer.RasterizeTriangle(	triIndex,
													indexBuffer,
													p0,
													p1,
													p2,
													val0,
													val1,
													val2);
				}
			}

			return rasterizer;
		}

		#endregion // Plot

		#region SeriesView

		/// <summary>
		/// Used to clear the rendering associated with the series if a problem occurrs.
		/// </summary>
		/// <param name="wipeClean">Whether or not to clean up all rendering or just the breakdown.</param>
		/// <param name="view">The view to clear.</param>
		protected override void ClearRendering(bool wipeClean, SeriesView view)
		{
			base.ClearRendering(wipeClean, view);
			ScatterAreaSeriesView areaView = (ScatterAreaSeriesView)view;
			areaView.ClearBitmap();
		}

		#endregion  // SeriesView

		#region VIEWS

		/// <summary>
		/// Creates a new instance of the view for this series.
		/// </summary>
		/// <returns>The created view for the series.</returns>
		protected override SeriesView CreateView()
		{
			return new ScatterAreaSeriesView(this);
		}

		/// <summary>
		/// Provides behavior after the view has been created.
		/// </summary>
		/// <param name="view"></param>
		protected override void OnViewCreated(SeriesView view)
		{
			base.OnViewCreated(view);

			this.ScatterAreaSeriesView = view as ScatterAreaSeriesView;
		}

		internal ScatterAreaSeriesView ScatterAreaSeriesView { get; private set; }


		#endregion  // Views
	}

	internal class TriangleRasterizer
	{
		internal int[] PixelData;

		private double _defaultMinimum;
		private double _defaultMaximum;
		private ColorScale _colorScale;
		private IList<double> _colorColumn;

		internal TriangleRasterizer(WriteableBitmap bitmap, ColorScale colorScale, double defaultMinimum, double defaultMaximum, IFastItemColumn<double> colorColumn)
		{
			// All three are dereferenced during rasterization, so they are rejected here rather
			// than failing per pixel.
			if (bitmap == null || colorScale == null || colorColumn == null)
			{
				throw new System.ArgumentNullException();
			}
			this.Bitmap = bitmap;
			this.ColorScale = colorScale;
			this.ColorColumn = colorColumn;
			_defaultMinimum = defaultMinimum;
			_defaultMaximum = defaultMaximum;

			// There is one int per pixel, row-major, and this buffer is copied to the bitmap in
			// PostRasterize.
			this.PixelData = new int[bitmap.PixelHeight * bitmap.PixelWidth];
		}

		internal WriteableBitmap Bitmap { get; set; }

		private double DefaultMinimum
		{
			get
			{
				return _defaultMinimum;
			}
			set
			{
				_defaultMinimum = value;
			}
		}

		private double DefaultMaximum
		{
			get
			{
				return _defaultMaximum;
			}
			set
			{
				_defaultMaximum = value;
			}
		}

		private ColorScale ColorScale
		{
			get
			{
				return _colorScale;
			}
			set
			{
				_colorScale = value;
			}
		}

		private IList<double> ColorColumn
		{
			get
			{
				return _colorColumn;
			}
			set
			{
				_colorColumn = value;
			}
		}

		/// <summary>
		/// Used to commit the rasterization of a triangle.
		/// </summary>
		/// <param name="index">The index of the triangle.</param>
		/// <param name="indexBuffer">The index buffer for the triangles.</param>
		/// <param name="p0">The first triangle point.</param>
		/// <param name="p1">The second triangle point.</param>
		/// <param name="p2">The third triangle point.</param>
		/// <param name="value0">The first triangle value.</param>
		/// <param name="value1">The second triangle value.</param>
		/// <param name="value2">The third triangle value.</param>
		internal void RasterizeTriangle(int index, int[] indexBuffer, Point p0, Point p1, Point p2, double value0, double value1, double value2)
		{
			/*
			 * value0, value1, and value2 are the interpolated color values for each triangle vertex.
			 */

			int height = this.Bitmap.PixelHeight;
			if (p1.Y > p2.Y)
			{
				Point tempPoint = p1;
				p1 = p2;
				// Bubble sort of the three vertices by Y, carrying each vertex's value along with
				// it, so that afterwards p0 is topmost and p2 bottommost. Both scan loops below
				// rely on this order.
				p2 = tempPoint;
				double tempValue = value1;
				value1 = value2;
				value2 = tempValue;
			}
			if (p0.Y > p2.Y)
			{
				Point tempPoint = p0;
				p0 = p2;
				p2 = tempPoint;
				double tempValue = value0;
				value0 = value2;
				value2 = tempValue;
			}
			if (p0.Y > p1.Y)
			{
				Point tempPoint = p0;
				p0 = p1;
				p1 = tempPoint;
				double tempValue = value0;
				value0 = value1;
				value1 = tempValue;
			}

			int y0 = (int)Math.Round(p0.Y);
			int y1 = (int)Math.Round(p1.Y);
			int y2 = (int)Math.Round(p2.Y);

			// A triangle whose top and bottom round to the same row has no height. Skipping it
			// also keeps the later division by (y2 - y0) away from zero.
			if (y2 == y0)
			{
				return;
			}

			// Given the amount of instability, we need to not write triangles with this issue at all.
			if (double.IsNaN(value0) || double.IsNaN(value1) || double.IsNaN(value2))
			{
				return;
			}

			// This is the sign of the cross product of p0->p1 and p0->p2. It tells whether the
			// long edge p0-p2 lies left or right of the short edges, and so which edge supplies
			// the start and which the end of each scanline.
			bool longSide = (p1.X - p0.X) * (p2.Y - p0.Y) -
				(p2.X - p0.X) * (p1.Y - p0.Y) >= 0;


			// Upper half of the triangle, between edges p0-p1 and p0-p2. The row y1 is excluded
			// here and drawn by the lower-half loop. Rows above the bitmap are skipped by starting
			// at 0, and rows below it by clamping to height - 1.
			for (int u = Math.Max(0, y0), end = Math.Min(height - 1, y1); u < end; u++)
			{
				// This is the fraction of the way down edge p0-p1. For example, y0 = 10, y1 = 20
				// and u = 15 give 0.5, so both the X position and the value are halfway between p0
				// and p1.
				double p01Fraction = (u - y0) / (y1 - (double)y0);
				double p01Edge = p0.X + p01Fraction * (p1.X - p0.X);
				double p01Value = value0 + p01Fraction * (value1 - value0);

				double p02Fraction = (u - y0) / (y2 - (double)y0);
				double p02Edge = p0.X + p02Fraction * (p2.X - p0.X);
				double p02Value = value0 + p02Fraction * (value2 - value0);

				if (longSide)
				{
					RasterizeLine(	index,
									indexBuffer,
									u,
									(int)Math.Floor(p02Edge),
									(int)Math.Ceiling(p01Edge),
									p02Value,
									p01Value);
				}
				else
				{
					RasterizeLine(	index,
									indexBuffer,
									u,
									(int)Math.Floor(p01Edge),
									(int)Math.Ceiling(p02Edge),
									p01Value,
									p02Value);
				}
			}
			// Lower half, between edges p1-p2 and p0-p2, starting at row y1 clamped into the
			// bitmap. The do-while always draws at least the row `first`, even when y1 equals y2.
			int first = Math.Min(height - 1, Math.Max(0, y1));
			int second = Math.Min(height - 1, y2);
			// Where y1 lies above the bitmap, the first row is already part way from p1 to p2.
			double p2p1Fraction = first > y1 ? (first - y1) / (y2 - (double)y1) : 0;
			double p2p0Fraction;
			double p2p1Edge = p1.X + p2p1Fraction * (p2.X - p1.X);
			double p2p1Value = value1 + p2p1Fraction * (value2 - value1);

			// The starting position on the long edge is measured from y0, not y1, because that
			// edge spans the whole triangle.
			p2p0Fraction = (first - y0) / (y2 - (double)y0);
			double p2p0Edge = p0.X + p2p0Fraction * (p2.X - p0.X);
			double p2p0Value = value0 + p2p0Fraction * (value2 - value0);

			int i = first;
			do
			{
				if (longSide)
				{
					RasterizeLine(	index,
									indexBuffer,
									i,
									(int)Math.Floor(p2p0Edge),
									(int)Math.Ceiling(p2p1Edge),
									p2p0Value,
									p2p1Value);
				}
				else
				{
					RasterizeLine(	index,
									indexBuffer,
									i,
									(int)Math.Floor(p2p1Edge),
									(int)Math.Ceiling(p2p0Edge),
									p2p1Value,
									p2p0Value);
				}
				i++;
				// Past the first row, the short-edge position is interpolated from p1 toward p2 by
				// the row's fraction of (y2 - y1).
				p2p1Fraction = (i - y1) / (y2 - (double)y1);
				p2p1Edge = p1.X + p2p1Fraction * (p2.X - p1.X);
				p2p1Value = value1 + p2p1Fraction * (value2 - value1);

				p2p0Fraction = (i - y0) / (y2 - (double)y0);
				p2p0Edge = p0.X + p2p0Fraction * (p2.X - p0.X);
				p2p0Value = value0 + p2p0Fraction * (value2 - value0);
			}
			while (i < second);
		}


		private void RasterizeLine(int index, int[] indexBuffer, int y, int x0, int x1, double value0, double value1)
		{
			int width = this.Bitmap.PixelWidth;
			int start = x0 > 0 ? x0 : 0;
			int end = x1 < width - 1 ? x1 : width - 1;

			double dist = value1 - value0;
			// This is the per-pixel step as a fraction of the span. Pixels outside the bitmap are
			// clamped away, but the interpolation is still measured from the unclamped x0, so
			// colours stay aligned with the true edge.
			double xDif = 1 / (double)(x1 - x0);

			IList<double> colorCol = _colorColumn;
			double defaultMin = _defaultMinimum;
			double defaultMax = _defaultMaximum;
			int pindex =  y * width;
			for (int i = start; i <= end; i++)
			{
				// This does linear interpolation of the data value across the scanline. For
				// example, x0 = 0, x1 = 4, value0 = 10 and value1 = 30 give 20 at i = 2.
				double val = value0 + (dist * ((double)i - x0) * xDif);
				Color tempColor = _colorScale.GetColor(val, defaultMin, defaultMax, colorCol);
				// Fully transparent colours leave both the pixel and the hit-test buffer
				// untouched, so those areas report no item.
				if (tempColor.A != 0)
				{
					this.PixelData[y * width + i] = ColorUtil.ColorToInt(tempColor);
					// The stored value is the triangle index plus one, so that 0 can mean "no
					// triangle here". GetItem subtracts the one again.
					indexBuffer[pindex + i] = index + 1;
				}
			}
		}

		/// <summary>
		/// Used to complete the rasterization process by doing a finalized writing of pixels.
		/// </summary>
		public void PostRasterize()
		{
			WriteableBitmap bitmap = this.Bitmap;
			bitmap.Lock();
			// The stride is 4 bytes per pixel because each pixel is one 32-bit int in PixelData.
			bitmap.WritePixels(new System.Windows.Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), PixelData, 4 * bitmap.PixelWidth, 0);
			bitmap.Unlock();
		}

		private void SetPixel(int position, Color color)
		{
		}

		private void SetPixel(int x, int y, Color color)
		{
		}

		private class PointAndValue
		{
			internal Point Point { get; set; }
			internal double Value { get; set; }
		}
	}
}
