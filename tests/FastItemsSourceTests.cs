/*
 * Checks that FastItemsSource reads a named property of each item as a column of doubles, and that
 * registering a name again returns the same column until every registration is released.
 */
using System.Collections.Generic;
using Infragistics;
using Xunit;

namespace Tests
{
	public class FastItemsSourceTests
	{
		public class Item
		{
			public double X { get; set; }
			public int Count { get; set; }
			public string Name { get; set; }
		}

		private static FastItemsSource Source()
		{
			// Only the first entry is an Item, so rows 1 and 2 have no X to read.
			return new FastItemsSource(new List<object> { new Item { X = 1.5, Count = 2, Name = "a" }, null, "text" });
		}

		[Fact]
		public void ColumnReadsNumbersAndNaNElsewhere()
		{
			FastItemsSource source = Source();
			// The null row and the string row both read as NaN.
			Assert.Equal(new[] { 1.5, double.NaN, double.NaN }, source.RegisterColumn("X"));
			// The int property is read as the double 2.0.
			Assert.Equal(2.0, source.RegisterColumn("Count")[0]);
			Assert.True(double.IsNaN(source.RegisterColumn("Name")[0]));
			Assert.True(double.IsNaN(source.RegisterColumn("Missing")[0]));
			Assert.True(double.IsNaN(source.RegisterColumn(null)[0]));
			Assert.True(double.IsNaN(source.RegisterColumn("")[0]));
		}

		[Fact]
		public void ColumnIsSharedUntilItsLastRelease()
		{
			FastItemsSource source = Source();
			IFastItemColumn<double> first = source.RegisterColumn("X");
			Assert.Same(first, source.RegisterColumn("X"));
			// X was registered twice, so one release still leaves the shared column in place.
			source.DeregisterColumn(first);
			Assert.Same(first, source.RegisterColumn("X"));
			source.DeregisterColumn(first);
			// The second release ends both registrations, and the test expects the extra and null
			// releases not to throw.
			source.DeregisterColumn(first);
			source.DeregisterColumn(null);
			Assert.NotSame(first, source.RegisterColumn("X"));
		}
	}
}
