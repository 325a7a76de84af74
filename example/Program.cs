using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Controls.Charts;
using Infragistics.Controls.Maps;

namespace Example
{
	/// <summary>
	/// One plotted item.
	/// </summary>
	public class DataPoint
	{
		/// <summary>
		/// Gets or sets the x value.
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// Gets or sets the y value.
		/// </summary>
		public double Y { get; set; }

		/// <summary>
		/// Gets or sets the value that colours the plot.
		/// </summary>
		public double Value { get; set; }
	}

	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Random random = new Random(7);
			List<DataPoint> points = new List<DataPoint>();
			for (int i = 0; i < 300; i++)
			{
				double x = random.NextDouble() * 10;
				double y = random.NextDouble() * 10;
				points.Add(new DataPoint { X = x, Y = y, Value = Math.Sin(x) * Math.Cos(y) });
			}

			ScatterAreaSeries series = new ScatterAreaSeries();
			series.XAxis = new NumericXAxis { MinimumValue = 0, MaximumValue = 10 };
			series.YAxis = new NumericYAxis { MinimumValue = 0, MaximumValue = 10 };
			series.XMemberPath = "X";
			series.YMemberPath = "Y";
			series.ColorMemberPath = "Value";
			series.ColorScale = new CustomPaletteColorScale { Palette = new ObservableCollection<Color> { Colors.Blue, Colors.White, Colors.Red } };
			series.ItemsSource = points;

			SeriesViewer viewer = new SeriesViewer();
			viewer.Children.Add(series);
			Window window = new Window { Title = "Scatter area", Width = 640, Height = 480, Content = viewer };
			window.MouseMove += (sender, e) =>
			{
				Point position = e.GetPosition(series);
				Rect windowRect = viewer.WindowRect;
				Point world = new Point(windowRect.Left + windowRect.Width * position.X / series.ActualWidth,
					windowRect.Top + windowRect.Height * position.Y / series.ActualHeight);
				DataPoint item = series.GetItem(world) as DataPoint;
				window.Title = item == null ? "No item" : string.Format("X = {0:F2}, Y = {1:F2}, Value = {2:F2}", item.X, item.Y, item.Value);
			};
			new Application().Run(window);
		}
	}
}
