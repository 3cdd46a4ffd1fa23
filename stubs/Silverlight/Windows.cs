// Stand-in for the Silverlight runtime and its browser plug-in: only the members that src/ uses. Nothing is drawn.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        private static readonly SilverlightHost _host = new SilverlightHost();

        public Application()
        {
            Application.Current = this;
        }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static Application Current { get; private set; }

        public SilverlightHost Host
        {
            get { return Application._host; }
        }

        public UIElement RootVisual { get; set; }

        /// <summary>
        /// A plain list: Silverlight starts each IApplicationService in it before Startup, but here
        /// nothing in it is started or stopped.
        /// </summary>
        public readonly IList ApplicationLifetimeObjects = new List<object>();

        // Creates an element for each element of the component's XAML, property elements aside, and records each x:Name.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path.Substring(path.IndexOf(";component/") + 11)))
            {
                Application.Load(XElement.Load(stream), component, component as FrameworkElement);
            }
        }

        private static void Load(XElement element, object instance, FrameworkElement root)
        {
            XAttribute name = element.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml"));
            if (name != null)
            {
                root._names[name.Value] = instance;
            }
            foreach (XElement child in element.Elements())
            {
                if (!child.Name.LocalName.Contains("."))
                {
                    // Types are matched by local name alone, within this assembly; Silverlight's
                    // XAML parser maps them by XML namespace and also sets the attributes as
                    // properties.
                    Type type = typeof(UIElement).Assembly.GetTypes().First(t => t.Name == child.Name.LocalName);
                    Application.Load(child, Activator.CreateInstance(type), root);
                }
            }
        }

        // The plug-in's start: on the dispatcher's thread, sets Host.Source, creates the application and raises Startup.
        public static void Start(Uri source, Func<Application> create)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                Application._host.Source = source;
                Application application = create();
                if (application.Startup != null)
                {
                    application.Startup(application, new StartupEventArgs());
                }
            });
        }

        // The plug-in's part when the page closes: raises Exit on the dispatcher's thread and waits for it.
        public static void Stop()
        {
            ManualResetEvent exited = new ManualResetEvent(false);
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                if (Application.Current.Exit != null)
                {
                    Application.Current.Exit(Application.Current, EventArgs.Empty);
                }
                exited.Set();
            });
            exited.WaitOne();
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            if (this.UnhandledException != null)
            {
                this.UnhandledException(this, e);
            }
            return e.Handled;
        }
    }

    public sealed class SilverlightHost
    {
        public Uri Source { get; internal set; }
    }

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public sealed class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }

        public bool Handled { get; set; }
    }

    public sealed class Deployment
    {
        public static readonly Deployment Current = new Deployment();
        public readonly Dispatcher Dispatcher = new Dispatcher();
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public object FindName(string name)
        {
            object element;
            this._names.TryGetValue(name, out element);
            return element;
        }
    }
}

namespace System.Windows.Threading
{
    // The application's UI thread: runs the queued actions in order.
    public sealed class Dispatcher
    {
        private readonly BlockingCollection<Action> _actions = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            Thread thread = new Thread(this.Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Unlike Silverlight's Dispatcher.BeginInvoke, this takes only an Action and returns no
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action action)
        {
            this._actions.Add(action);
        }

        private void Run()
        {
            foreach (Action action in this._actions.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    // An exception that the application's handler leaves unhandled stops the application.
                    if (!Application.Current.RaiseUnhandledException(exception))
                    {
                        throw;
                    }
                }
            }
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static readonly HtmlWindow Window = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        // Writes the script to standard error, as the page's error console would show it.
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            // Returns null, rather than the script's result as the browser's eval would give.
            return null;
        }
    }
}
