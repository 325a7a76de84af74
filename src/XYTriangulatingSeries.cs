using System;
using System.Windows;
using Infragistics;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A series of (x, y) items joined into Delaunay triangles.
	/// </summary>
	public abstract class XYTriangulatingSeries : Series
	{
		/// <summary>
		/// Identifies the XMemberPath dependency property.
		/// </summary>
		public static readonly DependencyProperty XMemberPathProperty = RegisterProperty("XMemberPath", typeof(string));

		/// <summary>
		/// Identifies the YMemberPath dependency property.
		/// </summary>
		public static readonly DependencyProperty YMemberPathProperty = RegisterProperty("YMemberPath", typeof(string));

		/// <summary>
		/// Identifies the XAxis dependency property.
		/// </summary>
		public static readonly DependencyProperty XAxisProperty = RegisterProperty("XAxis", typeof(NumericXAxis));

		/// <summary>
		/// Identifies the YAxis dependency property.
		/// </summary>
		public static readonly DependencyProperty YAxisProperty = RegisterProperty("YAxis", typeof(NumericYAxis));

		private static DependencyProperty RegisterProperty(string name, Type type)
		{
			return DependencyProperty.Register(name, type, typeof(XYTriangulatingSeries),
				new PropertyMetadata(null, (sender, e) => { ((XYTriangulatingSeries)sender).RaisePropertyChanged(name, e.OldValue, e.NewValue); }));
		}

		/// <summary>
		/// Gets or sets the path of the items' x values.
		/// </summary>
		public string XMemberPath
		{
			get
			{
				return (string)GetValue(XMemberPathProperty);
			}
			set
			{
				SetValue(XMemberPathProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the path of the items' y values.
		/// </summary>
		public string YMemberPath
		{
			get
			{
				return (string)GetValue(YMemberPathProperty);
			}
			set
			{
				SetValue(YMemberPathProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the horizontal axis.
		/// </summary>
		public NumericXAxis XAxis
		{
			get
			{
				return (NumericXAxis)GetValue(XAxisProperty);
			}
			set
			{
				SetValue(XAxisProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the vertical axis.
		/// </summary>
		public NumericYAxis YAxis
		{
			get
			{
				return (NumericYAxis)GetValue(YAxisProperty);
			}
			set
			{
				SetValue(YAxisProperty, value);
			}
		}

		/// <summary>
		/// Gets the items' x values.
		/// </summary>
		protected IFastItemColumn<double> XColumn { get; private set; }

		/// <summary>
		/// Gets the items' y values.
		/// </summary>
		protected IFastItemColumn<double> YColumn { get; private set; }

		/// <summary>
		/// Gets the item index of each triangle's first corner.
		/// </summary>
		protected IFastItemColumn<int> TriangleVertexColumn1 { get; private set; }

		/// <summary>
		/// Gets the item index of each triangle's second corner.
		/// </summary>
		protected IFastItemColumn<int> TriangleVertexColumn2 { get; private set; }

		/// <summary>
		/// Gets the item index of each triangle's third corner.
		/// </summary>
		protected IFastItemColumn<int> TriangleVertexColumn3 { get; private set; }

		/// <summary>
		/// Re-registers and triangulates on a new source or path; renders on path and axis changes.
		/// </summary>
		protected override void PropertyUpdatedOverride(object sender, string propertyName, object oldValue, object newValue)
		{
			base.PropertyUpdatedOverride(sender, propertyName, oldValue, newValue);
			switch (propertyName)
			{
				case "FastItemsSource":
					// The series that registers more columns renders once they are in place.
					this.RegisterColumns(oldValue as IFastItemsSource);
					break;

				case "XMemberPath":
				case "YMemberPath":
					this.RegisterColumns(this.FastItemsSource);
					this.RenderSeries(false);
					break;

				case "XAxis":
				case "YAxis":
					this.RenderSeries(false);
					break;
			}
		}

		private void RegisterColumns(IFastItemsSource oldSource)
		{
			if (oldSource != null)
			{
				oldSource.DeregisterColumn(this.XColumn);
				oldSource.DeregisterColumn(this.YColumn);
			}
			IFastItemsSource source = this.FastItemsSource;
			this.XColumn = source == null ? null : source.RegisterColumn(this.XMemberPath);
			this.YColumn = source == null ? null : source.RegisterColumn(this.YMemberPath);
			this.TriangleVertexColumn1 = this.TriangleVertexColumn2 = this.TriangleVertexColumn3 = null;
			if (source != null)
			{
				FastItemColumn<int> vertex1 = new FastItemColumn<int>();
				FastItemColumn<int> vertex2 = new FastItemColumn<int>();
				FastItemColumn<int> vertex3 = new FastItemColumn<int>();
				DelaunayTriangulator.Triangulate(this.XColumn, this.YColumn, vertex1, vertex2, vertex3);
				this.TriangleVertexColumn1 = vertex1;
				this.TriangleVertexColumn2 = vertex2;
				this.TriangleVertexColumn3 = vertex3;
			}
		}

		/// <summary>
		/// Returns the base's validity, with both axes and the triangles.
		/// </summary>
		protected override bool ValidateSeries(SeriesView view)
		{
			return base.ValidateSeries(view) && this.XAxis != null && this.YAxis != null &&
				this.TriangleVertexColumn1 != null && this.TriangleVertexColumn2 != null && this.TriangleVertexColumn3 != null;
		}
	}
}
