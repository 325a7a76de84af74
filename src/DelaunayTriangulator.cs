using System;
using System.Collections.Generic;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Bowyer-Watson Delaunay triangulation of points.
	/// </summary>
	internal static class DelaunayTriangulator
	{
		/// <summary>
		/// Adds each triangle's three point indexes to vertex1..3; points with a NaN coordinate are left out.
		/// </summary>
		internal static void Triangulate(IList<double> x, IList<double> y, IList<int> vertex1, IList<int> vertex2, IList<int> vertex3)
		{
			List<int> indexes = new List<int>();
			double minX = double.PositiveInfinity, minY = double.PositiveInfinity;
			double maxX = double.NegativeInfinity, maxY = double.NegativeInfinity;
			for (int i = 0; i < x.Count; i++)
			{
				if (!double.IsNaN(x[i]) && !double.IsNaN(y[i]))
				{
					indexes.Add(i);
					minX = Math.Min(minX, x[i]);
					maxX = Math.Max(maxX, x[i]);
					minY = Math.Min(minY, y[i]);
					maxY = Math.Max(maxY, y[i]);
				}
			}
			int n = indexes.Count;
			if (n < 3)
			{
				return;
			}

			// The points are scaled into the unit square, so the triangles don't depend on the
			// units of x and y; the last three are a triangle around it all.
			double width = maxX > minX ? maxX - minX : 1;
			double height = maxY > minY ? maxY - minY : 1;
			double[] px = new double[n + 3];
			double[] py = new double[n + 3];
			for (int i = 0; i < n; i++)
			{
				px[i] = (x[indexes[i]] - minX) / width;
				py[i] = (y[indexes[i]] - minY) / height;
			}
			px[n] = -1000;
			py[n] = -1000;
			px[n + 1] = 3000;
			py[n + 1] = -1000;
			px[n + 2] = -1000;
			py[n + 2] = 3000;

			List<int[]> triangles = new List<int[]>();
			triangles.Add(new int[] { n, n + 1, n + 2 });
			for (int p = 0; p < n; p++)
			{
				// The triangles whose circumcircle holds the point leave a hole, whose outline
				// (the edges that only one of them has) is joined to the point.
				List<int[]> edges = new List<int[]>();
				for (int t = triangles.Count - 1; t >= 0; t--)
				{
					int[] tri = triangles[t];
					if (InCircumcircle(px, py, tri, p))
					{
						triangles.RemoveAt(t);
						for (int e = 0; e < 3; e++)
						{
							int a = tri[e];
							int b = tri[(e + 1) % 3];
							int shared = edges.FindIndex(delegate(int[] edge) { return edge[0] == b && edge[1] == a; });
							if (shared >= 0)
							{
								edges.RemoveAt(shared);
							}
							else
							{
								edges.Add(new int[] { a, b });
							}
						}
					}
				}
				foreach (int[] edge in edges)
				{
					triangles.Add(new int[] { edge[0], edge[1], p });
				}
			}

			foreach (int[] tri in triangles)
			{
				if (tri[0] < n && tri[1] < n && tri[2] < n)
				{
					vertex1.Add(indexes[tri[0]]);
					vertex2.Add(indexes[tri[1]]);
					vertex3.Add(indexes[tri[2]]);
				}
			}
		}

		private static bool InCircumcircle(double[] px, double[] py, int[] tri, int p)
		{
			double ax = px[tri[0]] - px[p], ay = py[tri[0]] - py[p];
			double bx = px[tri[1]] - px[p], by = py[tri[1]] - py[p];
			double cx = px[tri[2]] - px[p], cy = py[tri[2]] - py[p];
			double det = (ax * ax + ay * ay) * (bx * cy - cx * by) -
				(bx * bx + by * by) * (ax * cy - cx * ay) +
				(cx * cx + cy * cy) * (ax * by - bx * ay);
			// Every triangle winds as the outer one does, for which a positive determinant is inside.
			return det > 0;
		}
	}
}
