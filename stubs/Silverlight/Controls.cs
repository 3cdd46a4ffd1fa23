// Stand-in for the Silverlight controls that src/ uses. Nothing is drawn: the DataGrid writes its rows to standard output.
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
    }

    public class Grid : FrameworkElement
    {
    }

    // Writes a header line with the item type's own public properties, then a line for each row as it arrives.
    public class DataGrid : FrameworkElement
    {
        private IEnumerable _itemsSource;
        private PropertyInfo[] _columns;

        public IEnumerable ItemsSource
        {
            get { return this._itemsSource; }
            set
            {
                this._itemsSource = value;
                Type itemType = value.GetType().GetInterface("IEnumerable`1").GetGenericArguments()[0];
                this._columns = itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                Console.WriteLine(string.Join("\t", this._columns.Select(c => c.Name)));
                foreach (object item in value)
                {
                    this.WriteRow(item);
                }
                INotifyCollectionChanged changes = value as INotifyCollectionChanged;
                if (changes != null)
                {
                    changes.CollectionChanged += this.ItemsChanged;
                }
            }
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    this.WriteRow(item);
                }
            }
        }

        private void WriteRow(object item)
        {
            Console.WriteLine(string.Join("\t", this._columns.Select(c => Convert.ToString(c.GetValue(item, null), CultureInfo.InvariantCulture))));
        }
    }
}
