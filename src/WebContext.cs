using System.ServiceModel.DomainServices.Client;
using System.ServiceModel.DomainServices.Client.ApplicationServices;

namespace TestSL4WithRIA
{

    /// <summary>
    /// The System.ServiceModel.DomainServices client infrastructure includes support for working with application
    /// services such as authentication, profile properties and user roles.
    /// </summary>
    public sealed class WebContext : WebContextBase
    {
        public WebContext()
        {
        }

        /// <summary>
        /// Gets the <see cref="WebContext"/> singleton instance.
        /// </summary>
        public new static WebContext Current
        {
            // This cast only succeeds when the base singleton was created as a WebContext.
            get { return (WebContext)WebContextBase.Current; }
        }
    }
}
