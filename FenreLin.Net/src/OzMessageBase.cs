using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace FenreLin.Net
{
	/// <summary>
	/// End point for network identification
	/// </summary>
	[DataContract]
	public class OzEndPointURL
	{
		/// <summary>
		/// DataContractSerializer writes private members marked this way. Renaming a field changes
		/// its XML element name.
		/// </summary>
		[DataMember]
		private Uri URL;
	}
	
	/// <summary>
	/// Oz location is url definition for some sort of machine
	/// </summary>
	[DataContract]
	public class OzLocation
	{
		[DataMember]
		private string Name;
		
		[DataMember]
		private Uri URL;
	}

	[DataContract]
	public class OzAddress
	{
		[DataMember]
		private OzLocation location;
		
		[DataMember]
		private OzContact contact;
	}
	
	/// <summary>
	/// Specification for actor in system (should be flexible, e.g. human, laptop, meter, etc.)
	/// </summary>
	[DataContract]
	public class OzContact
	{
		[DataMember]
		public string Name;
	}
	
	/// <summary>
	/// Test base for Oz Message content
	/// </summary>
	[DataContract]
	public class OzMessageContent
	{
		[DataMember]
		public string Data;
		
		public override string ToString()
		{
			return Data;
		}
	}
	
	/// <summary>
	/// Oz message is main holder for messaging purposes
	/// </summary>
	[DataContract]
	public class OzMessage : OzDataString, IManagedItem
	{
		// OzManaged Item implementation
		#region IManagedItem implementation
		[DataMember]
		private string _id = Guid.NewGuid().ToString();
		/// <summary>
		/// The ID.
		/// </summary>
		public string ID
		{
			get { return _id; }
			
			set { _id = value; }
		}
		#endregion
		
		/// <summary>
		/// From where is this message
		/// </summary>
		[DataMember]
		public OzAddress From;
		
		/// <summary>
		/// The target of this message
		/// </summary>
		[DataMember]
		public List<OzAddress> To;
		
		/// <summary>
		/// The create date.
		/// </summary>
		[DataMember]
		public DateTime CreateDate;

		/// <summary>
		/// The content.
		/// </summary>
		[DataMember]
		public OzMessageContent Content;

		/// <summary>
		/// The validity.
		/// </summary>
		[DataMember]
		public OzValidityPeriod Validity;
		
		/// <summary>
		/// Not serialized itself; the property below is. Values must be types the serializer knows,
		/// or Serialize throws.
		/// </summary>
		Dictionary<string, object> _optionalParameters;
		
		/// <summary>
		/// The optional parameters.
		/// </summary>
		[DataMember]
		public Dictionary<string, object> OptionalParameters
		{
			get
			{
				// Created on demand, so the getter never returns null, even after deserialization.
				if (_optionalParameters == null)
				{
					_optionalParameters = new Dictionary<string, object>();
				}
				
				return _optionalParameters;
			}
			
			set { _optionalParameters = value; }
		}
		
		/// <summary>
		/// Serialize to xml
		/// </summary>
		/// <returns>
		/// serialized xml
		/// </returns>
		public string Serialize()
		{
			using (MemoryStream memoryStream = new MemoryStream())
			using (StreamReader reader = new StreamReader(memoryStream))
			{
				// Uses the runtime type, so a subclass writes its own root element. Deserialize
				// expects an OzMessage root and rejects that XML.
				new DataContractSerializer(this.GetType()).WriteObject(memoryStream, this);
				// Rewinds the stream so the reader starts at the XML just written.
				memoryStream.Position = 0;
				return reader.ReadToEnd();
			}
		}
		
		/// <summary>
		/// Deserialize from Xml
		/// </summary>
		/// <returns>
		/// Oz Message based on xml
		/// </returns>
		/// <param name='xml'>
		/// Xml string
		/// </param>
		public static OzMessage Deserialize(string xml)
		{
			using (Stream stream = new MemoryStream())
			{
				// UTF-8 bytes, matching the serializer's default output encoding.
				byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);
				stream.Write(data, 0, data.Length);
				stream.Position = 0;
				return (OzMessage)new DataContractSerializer(typeof(OzMessage)).ReadObject(stream);
			}
		}
		
		/// <summary>
		/// Hides the base member instead of overriding it. Only access through an OzMessage
		/// reference re-serializes; an OzDataString reference gets the stored value.
		/// </summary>
		public new string Str
		{
			get
			{
				base.Str = this.Serialize();
				return base.Str;
			}
		}
		
		/// <summary>
		/// Returns the type name of this message
		/// </summary>
		public string TypeName()
		{
			return string.Empty;
		}

	}
	
	#region Delivery reports

	/// <summary>
	/// Base class for delivery reports
	/// </summary>
	[DataContract]
	public class OzDeliveryReport : OzMessage
	{
	}
	
	/// <summary>
	/// Oz Delivery report Delivered
	/// </summary>
	[DataContract]
	public class OzDR_Delivered : OzDeliveryReport
	{
	}
	
	[DataContract]
	public class OzDR_DeliveryFailed : OzDeliveryReport
	{
	}
	
	[DataContract]
	public class OzDR_DeliveryStatusUpdate : OzDeliveryReport
	{
	}
	
	[DataContract]
	public class OzDR_SubmitAccepted : OzDeliveryReport
	{
	}
	
	[DataContract]
	public class OzDR_SubmitRejected : OzDeliveryReport
	{
	}
	
	/// <summary>
	/// Validity period of an Oz message
	/// </summary>
	public class OzValidityPeriod
	{
		public TimeSpan ValidFromSubmission;
	}
	
	#endregion
}
