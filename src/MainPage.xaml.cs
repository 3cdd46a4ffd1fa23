/*
 * Loads every DataObject asynchronously on construction and binds the grid to the load's entity
 * collection, which fills once results arrive.
 */
using System.Windows;
using System.Windows.Controls;
using TestSL4WithRIA.Web;
using System.ServiceModel.DomainServices.Client;

namespace TestSL4WithRIA
{
    public partial class MainPage : UserControl
    {
        private TestContext _context = new TestContext();

        public MainPage()
        {
            InitializeComponent();
            LoadOperation<DataObject> lo = _context.Load<DataObject>(_context.GetDataObjectsQuery());
            this.dataGrid1.ItemsSource = lo.Entities;
        }
    }
}
