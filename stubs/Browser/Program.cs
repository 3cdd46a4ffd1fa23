// Stand-in for the browser page that hosts the Silverlight plug-in: starts the application; Enter closes the page.
using System;
using System.Windows;

namespace TestSL4WithRIA.Browser
{
    public static class Program
    {
        // Argument: the address the application is loaded from, such as http://127.0.0.1:5080/ClientBin/TestSL4WithRIA.xap.
        public static void Main(string[] args)
        {
            Application.Start(new Uri(args[0]), delegate { return new App(); });
            Console.ReadLine();
            Application.Stop();
        }
    }
}
