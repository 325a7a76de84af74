/*
 * Checks DelaunayTriangulator.Triangulate on small point sets by comparing the triangles it
 * returns with expected sets. The helper turns the result into sorted strings, so the tests do not
 * depend on the order of corners or triangles.
 */
using System.Collections.Generic;
using Infragistics.Controls.Charts;
using Xunit;

namespace Tests
{
	public class DelaunayTriangulatorTests
	{
		private static List<string> Triangulate(double[] x, double[] y)
		{
			// Triangulate fills these three parallel lists, and entry i of each list is one corner
			// of triangle i.
			List<int> vertex1 = new List<int>(), vertex2 = new List<int>(), vertex3 = new List<int>();
			DelaunayTriangulator.Triangulate(x, y, vertex1, vertex2, vertex3);
			List<string> triangles = new List<string>();
			for (int i = 0; i < vertex1.Count; i++)
			{
				List<int> corners = new List<int> { vertex1[i], vertex2[i], vertex3[i] };
				// Sorting the corners makes, for example, 4,0,1 and 0,1,4 read as the same
				// triangle.
				corners.Sort();
				triangles.Add(string.Join(",", corners));
			}
			triangles.Sort();
			return triangles;
		}

		[Fact]
		public void SquareAndCentreGiveFourTriangles()
		{
			Assert.Equal(new[] { "0,1,4", "0,3,4", "1,2,4", "2,3,4" }, Triangulate(new double[] { 0, 1, 1, 0, 0.5 }, new double[] { 0, 0, 1, 1, 0.5 }));
		}

		[Fact]
		public void UnitsOfYDontChooseTheDiagonal()
		{
			// Unscaled, the circle through points 0, 1 and 2 leaves 3 out; in the unit square it holds it.
			Assert.Equal(new[] { "0,1,3", "1,2,3" }, Triangulate(new double[] { 0, 0.5, 1, 0.5 }, new double[] { 400, 0, 400, 1000 }));
		}

		[Fact]
		public void NaNPointIsLeftOut()
		{
			// Point 1 has a NaN x, so only points 0, 2 and 3 remain, and they form one triangle.
			List<string> triangles = Triangulate(new double[] { 0, double.NaN, 1, 0 }, new double[] { 0, 5, 0, 1 });
			Assert.Equal(new[] { "0,2,3" }, triangles);
		}

		[Fact]
		public void FewerThanThreePointsGiveNone()
		{
			// Two points cannot form a triangle, so the result is empty.
			Assert.Empty(Triangulate(new double[] { 0, 1 }, new double[] { 0, 1 }));
		}
	}
}
