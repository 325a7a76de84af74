using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A series of items drawn through views.
	/// </summary>
	public abstract class Series : Control
	{
		private IFastItemsSource _fastItemsSource;

		/// <summary>
		/// Creates the series and its own view.
		/// </summary>
		protected Series()
		{
			this.AlternateViews = new Dictionary<string, SeriesView>();
			this.View = this.CreateView();
			this.OnViewCreated(this.View);
		}

		/// <summary>
		/// Identifies the ItemsSource dependency property.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Series),
				new PropertyMetadata(null, (sender, e) => { ((Series)sender).FastItemsSource = e.NewValue == null ? null : new FastItemsSource((IEnumerable)e.NewValue); }));

		/// <summary>
		/// Gets or sets the items to plot.
		/// </summary>
		public IEnumerable ItemsSource
		{
			get
			{
				return (IEnumerable)GetValue(ItemsSourceProperty);
			}
			set
			{
				SetValue(ItemsSourceProperty, value);
			}
		}

		/// <summary>
		/// Gets the items of ItemsSource with their columns.
		/// </summary>
		public IFastItemsSource FastItemsSource
		{
			get
			{
				return this._fastItemsSource;
			}
			private set
			{
				IFastItemsSource oldValue = this._fastItemsSource;
				this._fastItemsSource = value;
				this.RaisePropertyChanged("FastItemsSource", oldValue, value);
			}
		}

		/// <summary>
		/// Gets the viewer that holds the series.
		/// </summary>
		public SeriesViewer SeriesViewer
		{
			get
			{
				return this.Parent as SeriesViewer;
			}
		}

		/// <summary>
		/// Gets the own view's pixel rectangle.
		/// </summary>
		public Rect Viewport
		{
			get
			{
				return this.View.Viewport;
			}
		}

		internal SeriesView View { get; private set; }

		internal Dictionary<string, SeriesView> AlternateViews { get; private set; }

		/// <summary>
		/// Occurs when the series would look different in a thumbnail.
		/// </summary>
		public event EventHandler ThumbnailAppearanceChanged;

		/// <summary>
		/// Gets whether mouse enter and leave are deferred.
		/// </summary>
		protected virtual bool UseDeferredMouseEnterAndLeave
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Routes a property change to PropertyUpdatedOverride.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
		{
			this.PropertyUpdatedOverride(this, propertyName, oldValue, newValue);
		}

		/// <summary>
		/// Provides behavior that occurs whenever a property is set and has value updated.
		/// </summary>
		protected virtual void PropertyUpdatedOverride(object sender, string propertyName, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// Sizes the own view to the new size and renders.
		/// </summary>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
			this.View.Viewport = new Rect(0, 0, sizeInfo.NewSize.Width, sizeInfo.NewSize.Height);
			this.RenderSeries(false);
		}

		internal void RenderSeries(bool animate)
		{
			SeriesViewer viewer = this.SeriesViewer;
			this.View.WindowRect = viewer != null ? viewer.WindowRect : Rect.Empty;
			this.RenderSeriesOverride(animate);
		}

		/// <summary>
		/// Renders the own view.
		/// </summary>
		protected virtual void RenderSeriesOverride(bool animate)
		{
		}

		/// <summary>
		/// Sets up the named alternate view, created on first use, for a render.
		/// </summary>
		public virtual void RenderAlternateView(Rect viewportRect, Rect windowRect, RenderSurface surface, string viewIdentifier, double effectiveScalingRatio)
		{
			SeriesView view;
			if (!this.AlternateViews.TryGetValue(viewIdentifier, out view))
			{
				view = this.CreateView();
				this.AlternateViews.Add(viewIdentifier, view);
			}
			view.Viewport = viewportRect;
			view.WindowRect = windowRect;
		}

		/// <summary>
		/// Clears the view and returns true where the series can't render into it.
		/// </summary>
		protected bool ClearAndAbortIfInvalid(SeriesView view)
		{
			if (this.ValidateSeries(view))
			{
				return false;
			}
			this.ClearRendering(true, view);
			return true;
		}

		/// <summary>
		/// Returns whether the series has items, and the view a viewport and window to render into.
		/// </summary>
		protected virtual bool ValidateSeries(SeriesView view)
		{
			return this.FastItemsSource != null && view.Viewport.Width >= 1 && view.Viewport.Height >= 1 &&
				view.WindowRect.Width > 0 && view.WindowRect.Height > 0;
		}

		/// <summary>
		/// Used to clear the rendering associated with the series.
		/// </summary>
		protected virtual void ClearRendering(bool wipeClean, SeriesView view)
		{
		}

		/// <summary>
		/// Returns the pixel rectangle that the view scales into.
		/// </summary>
		protected Rect GetEffectiveViewport(SeriesView view)
		{
			return view.Viewport;
		}

		/// <summary>
		/// Returns the item at the world point, or null.
		/// </summary>
		public virtual object GetItem(Point world)
		{
			return null;
		}

		/// <summary>
		/// Creates a new instance of the view for this series.
		/// </summary>
		protected abstract SeriesView CreateView();

		/// <summary>
		/// Provides behavior after the own view has been created.
		/// </summary>
		protected virtual void OnViewCreated(SeriesView view)
		{
		}

		/// <summary>
		/// Registers a column of the items' values at the member path.
		/// </summary>
		protected IFastItemColumn<double> RegisterDoubleColumn(string memberPath)
		{
			return this.FastItemsSource.RegisterColumn(memberPath);
		}

		/// <summary>
		/// Raises ThumbnailAppearanceChanged.
		/// </summary>
		protected void NotifyThumbnailAppearanceChanged()
		{
			EventHandler handler = this.ThumbnailAppearanceChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
