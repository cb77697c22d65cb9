/*
 * Base for serializable items that carry a string ID. The ID comes from the caller, from a random
 * six-character string, or from a new GUID, depending on the constructor used.
 */
using System.Runtime.Serialization;

namespace FenreLin
{
    [DataContract]
    public class ManagedItem:IManagedItem
    {
        [DataMember]
        public string ID {get;set;}

        /// <summary>
        /// This is virtual and called from the constructor, so an override runs before the derived
        /// constructor's body has set any of its own fields.
        /// </summary>
        protected virtual string createID() 
        {
            return OzCommonStrings.RandomString(6);
        }

        public ManagedItem()
        {

            ID = this.createID();
        }
        public ManagedItem(string id)
        {
            this.ID = id;
        }
        /// <summary>
        /// An IDType outside the two cases leaves ID null.
        /// </summary>
        public ManagedItem(IDType idType)
        {
            switch (idType)
            {
                case IDType.guid:
                    this.ID = System.Guid.NewGuid().ToString();
                    break;
                case IDType.string6:
                    this.ID = this.createID();
                    break;
            }
        }

        public enum IDType
        {
            string6 = 0,
            guid = 1
        }
        public virtual string TypeName()
        {
            return "Item";
        }
    }

}
