using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Infragistics
{
	/// <summary>
	/// A column of one value per item of a source.
	/// </summary>
	public interface IFastItemColumn<T> : IList<T>
	{
	}

	/// <summary>
	/// Items read once, with columns of their values registered by member path.
	/// </summary>
	public interface IFastItemsSource
	{
		/// <summary>
		/// Gets the item at the index.
		/// </summary>
		object this[int index] { get; }

		/// <summary>
		/// Registers a column of the items' values at the member path.
		/// </summary>
		IFastItemColumn<double> RegisterColumn(string memberPath);

		/// <summary>
		/// Releases one registration of the column.
		/// </summary>
		void DeregisterColumn(IFastItemColumn<double> column);
	}

	internal class FastItemColumn<T> : List<T>, IFastItemColumn<T>
	{
		internal int Registrations;
	}

	/// <summary>
	/// Reads the items of an enumerable once, and shares one counted column per member path.
	/// </summary>
	public class FastItemsSource : IFastItemsSource
	{
		private readonly List<object> _items = new List<object>();
		private readonly Dictionary<string, FastItemColumn<double>> _columns = new Dictionary<string, FastItemColumn<double>>();

		/// <summary>
		/// Creates a source over the items.
		/// </summary>
		public FastItemsSource(IEnumerable itemsSource)
		{
			foreach (object item in itemsSource)
			{
				this._items.Add(item);
			}
		}

		/// <summary>
		/// Gets the item at the index.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return this._items[index];
			}
		}

		/// <summary>
		/// Returns the column of the path, NaN where an item has no number there.
		/// </summary>
		public IFastItemColumn<double> RegisterColumn(string memberPath)
		{
			string path = memberPath == null ? string.Empty : memberPath;
			FastItemColumn<double> column;
			if (!this._columns.TryGetValue(path, out column))
			{
				column = new FastItemColumn<double>();
				foreach (object item in this._items)
				{
					column.Add(ReadValue(item, path));
				}
				this._columns.Add(path, column);
			}
			column.Registrations++;
			return column;
		}

		/// <summary>
		/// Releases one registration of the column, and drops the column with its last.
		/// </summary>
		public void DeregisterColumn(IFastItemColumn<double> column)
		{
			foreach (KeyValuePair<string, FastItemColumn<double>> pair in this._columns)
			{
				if (pair.Value == column)
				{
					if (--pair.Value.Registrations == 0)
					{
						this._columns.Remove(pair.Key);
					}
					return;
				}
			}
		}

		private static double ReadValue(object item, string path)
		{
			PropertyInfo property = item == null || path.Length == 0 ? null : item.GetType().GetProperty(path);
			object value = property == null ? null : property.GetValue(item, null);
			TypeCode code = Convert.GetTypeCode(value);
			return code >= TypeCode.SByte && code <= TypeCode.Decimal ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : double.NaN;
		}
	}
}
