// Written by hand as the Silverlight XAML build would generate it: that build does not run here.
namespace TestSL4WithRIA
{
    public partial class App : System.Windows.Application
    {
        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("/TestSL4WithRIA;component/App.xaml", System.UriKind.Relative));
        }
    }
}
