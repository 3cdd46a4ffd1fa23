/*
 * Client-side entity with four serialized properties, whose ID is the key and identity. Each
 * setter does nothing if the value is unchanged; otherwise it validates before writing the field
 * and raises change notifications around the write.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.ServiceModel.DomainServices.Client;
 
namespace TestSL4WithRIA.Web
{
    /// <summary>
    /// DataObject Domain Class
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/TestSL4WithRIA.Web")]
    public sealed class DataObject : Entity
    {
        public DataObject()
        {
        }
        private decimal _amount;
        [DataMember()]
        public decimal Amount
        {
            get
            {
                return this._amount;
            }
            set
            {
                // Equal values return early, so setting Amount to its current value raises no
                // notifications and skips validation.
                if ((this._amount != value))
                {
                    this.RaiseDataMemberChanging("Amount");
                    // Validation runs before the assignment, so if ValidateProperty throws, the
                    // field keeps its old value.
                    this.ValidateProperty("Amount", value);
                    this._amount = value;
                    this.RaiseDataMemberChanged("Amount");
                }
            }
        }

        private string _description;
        [DataMember()]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                // String != compares by value, so null and an empty string count as different and
                // raise notifications.
                if ((this._description != value))
                {
                    this.RaiseDataMemberChanging("Description");
                    this.ValidateProperty("Description", value);
                    this._description = value;
                    this.RaiseDataMemberChanged("Description");
                }
            }
        }

        private bool _flag;
        [DataMember()]
        public bool Flag
        {
            get
            {
                return this._flag;
            }
            set
            {
                if ((this._flag != value))
                {
                    this.RaiseDataMemberChanging("Flag");
                    this.ValidateProperty("Flag", value);
                    this._flag = value;
                    this.RaiseDataMemberChanged("Flag");
                }
            }
        }

        private int _id;
        [DataMember()]
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                // Unlike the other setters, ID raises only RaisePropertyChanged and has no
                // changing/changed data-member pair.
                if ((this._id != value))
                {
                    this.ValidateProperty("ID", value);
                    this._id = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// The boxed ID is the identity, so two instances with ID 5 are treated as the same entity.
        /// </summary>
        public override object GetIdentity()
        {
            return this._id;
        }
    }
}
