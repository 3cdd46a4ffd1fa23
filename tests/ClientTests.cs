/*
 * End-to-end tests of the client running on the stub runtime. Most of them start the query service
 * on a free loopback port with a two-object data file, then load through the started app or a
 * TestContext and check what arrives. Loads finish on the dispatcher's thread, so the helpers poll
 * there, up to 100 times at 100 ms, instead of reading state from the test thread. The error test
 * captures Console.Error to see the scripts the page would receive, and restores it before
 * asserting. The last test checks that a key can be set only before its entity joins a set, and
 * that an equal value raises no change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.DomainServices.Client;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TestSL4WithRIA.Web;
using Xunit;

namespace TestSL4WithRIA.Tests
{
    // One class: the tests share the plug-in's application and dispatcher, so they run one at a time.
    public class ClientTests
    {
        private static string FreeAddress()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "http://" + listener.LocalEndpoint + "/";
            listener.Stop();
            return address;
        }

        private static string StartService()
        {
            // Each call writes its own temp file and starts a separate listener, so no two tests
            // share service data; the objects sit in the data contract namespace, with their
            // members in alphabetical order.
            string dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, "<ArrayOfDataObject xmlns='http://schemas.datacontract.org/2004/07/TestSL4WithRIA.Web'>"
                + "<DataObject><Amount>1.5</Amount><Description>one</Description><Flag>true</Flag><ID>1</ID></DataObject>"
                + "<DataObject><Amount>2</Amount><Description>two</Description><Flag>false</Flag><ID>2</ID></DataObject></ArrayOfDataObject>");
            string address = FreeAddress();
            TestSL4WithRIA.TestService.Program.Listen(address, dataFile);
            return address;
        }

        private static LoadOperation<DataObject> Load(TestContext context, EntityQuery<DataObject> query)
        {
            // Load returns before the reply arrives, and IsComplete is set in the same dispatcher
            // action that fills Entities, so once the wait ends the entities are in place; on a
            // failure the throw happens after IsComplete is set, so the wait still ends.
            LoadOperation<DataObject> operation = context.Load(query);
            WaitFor(delegate { return operation.IsComplete; });
            return operation;
        }

        // Checks the condition on the dispatcher, where the application's state changes, until it holds.
        private static void WaitFor(Func<bool> condition)
        {
            // holds is written on the dispatcher's thread but read here only after done.WaitOne,
            // which orders the write before the read. The sleep comes first, so even a condition
            // that already holds waits 100 ms. A round fails if the dispatcher does not run the
            // check within 10 s, and about 10 s of false results fail the final assert.
            bool holds = false;
            for (int i = 0; i < 100 && !holds; i++)
            {
                Thread.Sleep(100);
                ManualResetEvent done = new ManualResetEvent(false);
                Deployment.Current.Dispatcher.BeginInvoke(delegate { holds = condition(); done.Set(); });
                Assert.True(done.WaitOne(10000));
            }
            Assert.True(holds);
        }

        [Fact]
        public void StartedAppShowsTheServiceDataObjectsInTheGrid()
        {
            // Host.Source carries the service's authority, so a relative service address in the
            // app resolves against this listener.
            Application.Start(new Uri(StartService() + "ClientBin/TestSL4WithRIA.xap"), delegate { return new App(); });
            IEnumerable<DataObject> rows = null;
            WaitFor(delegate
            {
                // Read afresh in each round, because the grid and its source change on the
                // dispatcher; 2 is the number of objects in the data file.
                rows = ((DataGrid)((FrameworkElement)Application.Current.RootVisual).FindName("dataGrid1")).ItemsSource.Cast<DataObject>();
                return rows.Count() == 2;
            });
            // Rows follow the data file's order, with its values printed, for example true as True
            // and 2 as 2.
            Assert.Equal("1 1.5 one True|2 2 two False", string.Join("|", rows.Select(o => o.ID + " " + o.Amount + " " + o.Description + " " + o.Flag)));
        }

        [Fact]
        public void UnhandledErrorsAreReportedToThePageAndTheAppRunsOn()
        {
            StringWriter errors = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(errors);
            // FreeAddress starts no service, so the app's first load fails, and its error reaches
            // the page as the first script; the closing "); shows that this line is complete.
            Application.Start(new Uri(FreeAddress() + "ClientBin/TestSL4WithRIA.xap"), delegate { return new App(); });
            WaitFor(delegate { return errors.ToString().Contains("\");"); });
            // A second failure, thrown straight on the dispatcher, shows how a message is escaped:
            // the backslash is doubled, double quotes become single quotes and CRLF becomes \n,
            // followed by the stack trace.
            Deployment.Current.Dispatcher.BeginInvoke(delegate { throw new Exception("C:\\data \"x\"\r\nnext"); });
            WaitFor(delegate { return errors.ToString().Contains("next"); });
            Console.SetError(standardError);
            string[] lines = errors.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Exactly two lines shows that each error gives one script line, with no raw line
            // break left in it, and that the app still handled the second error.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application Load operation failed for query 'GetDataObjects'. ", lines[0]);
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application C:\\\\data 'x'\\nnext   at ", lines[1]);
            Assert.EndsWith("\");", lines[1]);
            Assert.Same(WebContext.Current, Assert.Single(Application.Current.ApplicationLifetimeObjects));
        }

        [Fact]
        public void LoadByIdBringsOnlyThatObject()
        {
            // The service address is absolute, so WebDomainClient uses it as it stands; the
            // unknown id 99 then gives an empty list rather than an error.
            TestContext context = new TestContext(new Uri(StartService() + "TestSL4WithRIA-Web-TestService.svc"));
            Assert.Equal(2, Assert.Single(Load(context, context.GetDataObjectQuery(2)).Entities).ID);
            Assert.Empty(Load(context, context.GetDataObjectQuery(99)).Entities);
        }

        [Fact]
        public void ContextHoldsOneEntityPerKey()
        {
            TestContext context = new TestContext(new Uri(StartService() + "TestSL4WithRIA-Web-TestService.svc"));
            // Last() is the object with ID 2, the second in the data file, since the operation
            // keeps the reply's order.
            DataObject second = Load(context, context.GetDataObjectsQuery()).Entities.Last();
            // Loading ID 2 again returns the very instance already held, and the set still has one
            // object per key: 1 and 2.
            Assert.Same(second, Assert.Single(Load(context, context.GetDataObjectQuery(2)).Entities));
            Assert.Equal(new int[] { 1, 2 }, context.DataObjects.Select(o => o.ID));
        }

        [Fact]
        public void KeyIsSetOnlyWhileInNoSetAndUnchangedValuesRaiseNothing()
        {
            // A new entity is in no set, so its key can be set; assigning the same Description a
            // second time raises no second PropertyChanged.
            DataObject created = new DataObject();
            List<string> changed = new List<string>();
            created.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs e) { changed.Add(e.PropertyName); };
            created.ID = 5;
            created.Description = "new";
            created.Description = "new";
            Assert.Equal(new string[] { "ID", "Description" }, changed);

            TestContext context = new TestContext(new Uri(StartService() + "TestSL4WithRIA-Web-TestService.svc"));
            DataObject loaded = Assert.Single(Load(context, context.GetDataObjectQuery(2)).Entities);
            // The loaded entity is in a set, so setting its key throws and leaves it at 2, while a
            // non-key member such as Amount still changes.
            Assert.Throws<InvalidOperationException>(delegate { loaded.ID = 7; });
            Assert.Equal(2, loaded.ID);
            loaded.Amount = 3m;
            Assert.Equal(3m, loaded.Amount);
        }
    }
}
