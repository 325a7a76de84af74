using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// The rectangles that a scaling maps between.
	/// </summary>
	public class ScalerParams
	{
		/// <summary>
		/// Creates parameters for the window and viewport.
		/// </summary>
		public ScalerParams(Rect windowRect, Rect viewportRect, bool isInverted)
		{
			this.WindowRect = windowRect;
			this.ViewportRect = viewportRect;
			this.EffectiveViewportRect = viewportRect;
			this.IsInverted = isInverted;
		}

		/// <summary>
		/// Gets the part of the world on screen.
		/// </summary>
		public Rect WindowRect { get; private set; }

		/// <summary>
		/// Gets the view's pixel rectangle.
		/// </summary>
		public Rect ViewportRect { get; private set; }

		/// <summary>
		/// Gets or sets the pixel rectangle that values are scaled into.
		/// </summary>
		public Rect EffectiveViewportRect { get; set; }

		/// <summary>
		/// Gets whether the axis runs from its maximum to its minimum.
		/// </summary>
		public bool IsInverted { get; private set; }
	}

	/// <summary>
	/// A numeric axis from MinimumValue to MaximumValue.
	/// </summary>
	public abstract class NumericAxisBase
	{
		/// <summary>
		/// Creates an axis over 0 to 1.
		/// </summary>
		protected NumericAxisBase()
		{
			this.MaximumValue = 1;
		}

		/// <summary>
		/// Gets or sets the value at the axis' start.
		/// </summary>
		public double MinimumValue { get; set; }

		/// <summary>
		/// Gets or sets the value at the axis' end.
		/// </summary>
		public double MaximumValue { get; set; }

		/// <summary>
		/// Gets or sets whether the axis runs from its maximum to its minimum.
		/// </summary>
		public bool IsInverted { get; set; }

		/// <summary>
		/// Scales count values from start, in place, to viewport pixels.
		/// </summary>
		public void GetScaledValueList(IList<double> values, int start, int count, ScalerParams p)
		{
			for (int i = start; i < start + count; i++)
			{
				double unit = (values[i] - this.MinimumValue) / (this.MaximumValue - this.MinimumValue);
				values[i] = this.ScaleUnit(p.IsInverted ? 1 - unit : unit, p.EffectiveViewportRect, p.WindowRect);
			}
		}

		/// <summary>
		/// Maps a place on the axis, 0 to 1, to a viewport pixel through the window.
		/// </summary>
		protected abstract double ScaleUnit(double unit, Rect viewport, Rect window);
	}

	/// <summary>
	/// A numeric axis running rightwards.
	/// </summary>
	public class NumericXAxis : NumericAxisBase
	{
		/// <summary>
		/// Maps a place on the axis to a pixel column.
		/// </summary>
		protected override double ScaleUnit(double unit, Rect viewport, Rect window)
		{
			return viewport.Left + viewport.Width * (unit - window.Left) / window.Width;
		}
	}

	/// <summary>
	/// A numeric axis running upwards.
	/// </summary>
	public class NumericYAxis : NumericAxisBase
	{
		/// <summary>
		/// Maps a place on the axis to a pixel row, the maximum at the top.
		/// </summary>
		protected override double ScaleUnit(double unit, Rect viewport, Rect window)
		{
			return viewport.Top + viewport.Height * ((1 - unit) - window.Top) / window.Height;
		}
	}
}
