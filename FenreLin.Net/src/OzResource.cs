using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Names the type that supplies resources for the marked member, as OzAccSerial does for
    /// PortName and baudRate. Several may be attached to the same member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor |
    AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property,
    AllowMultiple = true)]
	/// <summary>
	/// Oz resource.
	/// </summary>
    public class OzResource : Attribute
    {
        public Type ResourceProvider { get; private set; }

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="resourceProvider">Resource provider.</param>
        public OzResource(Type resourceProvider)
        {
            this.ResourceProvider = resourceProvider;
        }
    }
}
