// Stand-in for the WCF RIA Services client: only the members that src/ uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;

namespace System.ServiceModel.DomainServices.Client
{
    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal bool IsInSet { get; set; }

        public abstract object GetIdentity();

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Records nothing: nothing here submits changes.
        protected void RaiseDataMemberChanging(string propertyName)
        {
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        // Validates the value with the property's attributes; a key that allows an initial value is set only while in no set.
        protected void ValidateProperty(string propertyName, object value)
        {
            EditableAttribute editable = (EditableAttribute)Attribute.GetCustomAttribute(this.GetType().GetProperty(propertyName), typeof(EditableAttribute));
            if (editable != null && !editable.AllowEdit && !(editable.AllowInitialValue && !this.IsInSet))
            {
                throw new InvalidOperationException("The property '" + propertyName + "' cannot be edited.");
            }
            ValidationContext context = new ValidationContext(this, null, null);
            context.MemberName = propertyName;
            Validator.ValidateProperty(value, context);
        }
    }

    public abstract class DomainContext
    {
        private readonly DomainClient _domainClient;
        private EntityContainer _entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this._domainClient = domainClient;
        }

        public EntityContainer EntityContainer
        {
            get
            {
                if (this._entityContainer == null)
                {
                    this._entityContainer = this.CreateEntityContainer();
                }
                return this._entityContainer;
            }
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>
        /// This stub ignores hasSideEffects and isComposable, which the RIA Services query keeps
        /// and acts on.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity> { QueryName = queryName, Parameters = parameters };
        }

        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (ParameterInfo parameter in this.GetType().GetMethod(methodName).GetParameters())
            {
                foreach (ValidationAttribute attribute in parameter.GetCustomAttributes(typeof(ValidationAttribute), true))
                {
                    attribute.Validate(parameters[parameter.Name], parameter.Name);
                }
            }
        }

        // Returns at once; the reply's entities reach the set and Entities on the dispatcher, where a failure throws.
        public LoadOperation<TEntity> Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            LoadOperation<TEntity> operation = new LoadOperation<TEntity>();
            EntitySet<TEntity> entitySet = this.EntityContainer.GetEntitySet<TEntity>();
            ThreadPool.QueueUserWorkItem(delegate
            {
                Entity[] entities = null;
                Exception error = null;
                try
                {
                    entities = this._domainClient.Query(query.QueryName, query.Parameters, typeof(TEntity));
                }
                catch (Exception e)
                {
                    error = e;
                }
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    operation.IsComplete = true;
                    if (error != null)
                    {
                        throw new InvalidOperationException("Load operation failed for query '" + query.QueryName + "'. " + error.Message, error);
                    }
                    foreach (TEntity entity in entities)
                    {
                        operation._entities.Add(entitySet.Attach(entity));
                    }
                });
            });
            return operation;
        }
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, object> _entitySets = new Dictionary<Type, object>();

        /// <summary>
        /// The supported operations are ignored here; in RIA Services they limit which edits the
        /// set allows.
        /// </summary>
        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity
        {
            this._entitySets.Add(typeof(TEntity), new EntitySet<TEntity>());
        }

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return (EntitySet<TEntity>)this._entitySets[typeof(TEntity)];
        }
    }

    /// <summary>
    /// Unlike the RIA Services EntitySet, this one raises no collection change events and has no
    /// Add or Remove.
    /// </summary>
    public sealed class EntitySet<TEntity> : IEnumerable<TEntity> where TEntity : Entity
    {
        private readonly Dictionary<object, TEntity> _entities = new Dictionary<object, TEntity>();

        // One entity per identity: returns the one in the set.
        internal TEntity Attach(TEntity entity)
        {
            // The cached entity is returned untouched; RIA Services by default refreshes its
            // unmodified members from the server's values.
            TEntity existing;
            if (this._entities.TryGetValue(entity.GetIdentity(), out existing))
            {
                return existing;
            }
            this._entities.Add(entity.GetIdentity(), entity);
            entity.IsInSet = true;
            return entity;
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return this._entities.Values.GetEnumerator();
        }

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public enum EntitySetOperations
    {
        All
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal string QueryName { get; set; }

        internal IDictionary<string, object> Parameters { get; set; }
    }

    public sealed class LoadOperation<TEntity> where TEntity : Entity
    {
        internal readonly ObservableCollection<TEntity> _entities = new ObservableCollection<TEntity>();

        public IEnumerable<TEntity> Entities
        {
            get { return this._entities; }
        }

        public bool IsComplete { get; internal set; }
    }

    public abstract class DomainClient
    {
        internal abstract Entity[] Query(string queryName, IDictionary<string, object> parameters, Type entityType);
    }

    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private readonly Uri _serviceUri;

        public WebDomainClient(Uri serviceUri)
        {
            this._serviceUri = serviceUri;
        }

        internal override Entity[] Query(string queryName, IDictionary<string, object> parameters, Type entityType)
        {
            if (typeof(TContract).GetMethod("Begin" + queryName) == null)
            {
                throw new InvalidOperationException("The contract '" + typeof(TContract).Name + "' has no operation 'Begin" + queryName + "'.");
            }
            Uri service = this._serviceUri.IsAbsoluteUri ? this._serviceUri : new Uri(Application.Current.Host.Source, this._serviceUri);
            string address = service + "/" + queryName;
            if (parameters != null)
            {
                address += "?" + string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            }
            using (HttpClient client = new HttpClient())
            using (Stream reply = client.GetStreamAsync(address).GetAwaiter().GetResult())
            {
                // Reads a plain XML array of entities, whereas the RIA Services client uses the
                // service's binary endpoint and reads a wrapped query result.
                return (Entity[])new DataContractSerializer(entityType.MakeArrayType()).ReadObject(reply);
            }
        }
    }

    public sealed class QueryResult<T>
    {
    }

    public sealed class ChangeSetEntry
    {
    }

    public sealed class DomainServiceFault
    {
    }

    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        protected WebContextBase()
        {
            WebContextBase.Current = this;
        }

        public static WebContextBase Current { get; private set; }
    }
}

namespace System.ServiceModel.Web
{
    public sealed class WebGetAttribute : Attribute
    {
    }
}
