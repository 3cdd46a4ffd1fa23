namespace TestSL4WithRIA.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;
    using TestSL4WithRIA.Web;
    
    /// <summary>
    /// Client context for the TestService domain service. Entities that it loads are tracked in its
    /// entity container.
    /// </summary>
    public sealed class TestContext : DomainContext
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TestContext"/> class.
        /// </summary>
        public TestContext() : 
                this(new WebDomainClient<ITestServiceContract>(new Uri("TestSL4WithRIA-Web-TestService.svc", UriKind.Relative)))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TestContext"/> class with
        /// the specified service URI.
        /// </summary>
        /// <param name="serviceUri">URI of the domain service.</param>
        public TestContext(Uri serviceUri) : 
                this(new WebDomainClient<ITestServiceContract>(serviceUri))
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TestContext"/> class with the
        /// specified <see cref="DomainClient"/>.
        /// </summary>
        /// <param name="domainClient"><see cref="DomainClient"/> for the domain service.</param>
        public TestContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }

        /// <summary>
        /// Creates a new query that when executed will
        /// invoke the 'GetDataObject' method.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        /// A new EntityQuery instance.
        /// </returns>
        public EntityQuery<DataObject> GetDataObjectQuery(int id)
        {
            // Parameter names must match the service operation's parameter names, because they are
            // passed by name.
            Dictionary<string, object> __parameters = new Dictionary<string, object>();
            __parameters.Add("id", id);
            this.ValidateMethod("GetDataObjectQuery", __parameters);
            // The string names the service operation and must match the contract method without
            // its Begin and End prefixes.
            return base.CreateQuery<DataObject>("GetDataObject", __parameters, false, true);
        }

        /// <summary>
        /// Creates a new query that when executed will
        /// invoke the 'GetDataObjects' method.
        /// </summary>
        /// <returns>
        /// A new EntityQuery instance.
        /// </returns>
        public EntityQuery<DataObject> GetDataObjectsQuery()
        {
            this.ValidateMethod("GetDataObjectsQuery", null);
            // No parameters are passed, so the operation returns whatever the service provides for
            // GetDataObjects.
            return base.CreateQuery<DataObject>("GetDataObjects", null, false, true);
        }

        /// <summary>
        /// Called by the base context to build the container that holds the entity sets.
        /// </summary>
        protected override EntityContainer CreateEntityContainer()
        {
            return new TestContextEntityContainer();
        }
        
        /// <summary>
        /// Gets an <see cref="EntitySet{T}"/> of <see cref="DataObject"/> entities.
        /// </summary>
        /// <remarks>
        /// Entities in this set are instances of the <see cref="DataObject"/> type.
        /// </remarks>
        public EntitySet<DataObject> DataObjects
        {
            get
            {
                // This always returns the single DataObject set that was registered in the
                // container's constructor.
                return this.EntityContainer.GetEntitySet<DataObject>();
            }
        }

        internal sealed class TestContextEntityContainer : EntityContainer
        {
            
            public TestContextEntityContainer()
            {
                // All operations are allowed on this set, so DataObject entities can be added,
                // edited and removed on the client and then submitted.
                this.CreateEntitySet<DataObject>(EntitySetOperations.All);
            }
        }
        
        /// <summary>
        /// The actions, reply actions and fault names must match those of the service endpoint, or
        /// calls and faults will not be matched up.
        /// </summary>
        [System.ServiceModel.ServiceContractAttribute()]
        public interface ITestServiceContract
        {
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/TestService/GetDataObject", ReplyAction="http://tempuri.org/TestService/GetDataObjectResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/TestService/GetDataObjectDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetDataObject(int id, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Each Begin method is paired with an End method by name under the asynchronous
            /// pattern.
            /// </summary>
            QueryResult<DataObject> EndGetDataObject(System.IAsyncResult result);
            
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/TestService/GetDataObjects", ReplyAction="http://tempuri.org/TestService/GetDataObjectsResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/TestService/GetDataObjectsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [System.ServiceModel.Web.WebGetAttribute()]
            System.IAsyncResult BeginGetDataObjects(System.AsyncCallback callback, object asyncState);
            
            QueryResult<DataObject> EndGetDataObjects(System.IAsyncResult result);
            
            /// <summary>
            /// SubmitChanges carries no WebGet attribute, so unlike the two query operations it is
            /// not sent as an HTTP GET.
            /// </summary>
            [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/TestService/SubmitChanges", ReplyAction="http://tempuri.org/TestService/SubmitChangesResponse")]
            [System.ServiceModel.FaultContractAttribute(typeof(DomainServiceFault), Action="http://tempuri.org/TestService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            System.Collections.Generic.IEnumerable<ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
    }
}
