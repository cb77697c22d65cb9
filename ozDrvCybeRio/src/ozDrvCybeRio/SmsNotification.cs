using System.ServiceModel;

namespace ozDrvCybeRio
{
    /// <summary>
    /// The contract of the delivery notifications the EMX service posts to the listen URL.
    /// </summary>
    [ServiceContract(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
    public interface SmsNotification
    {
        [OperationContract(Action = "http://api.managedtext.com/EmxServices/ReceiveSMSNotification")]
        [XmlSerializerFormat]
        void ReceiveSMSNotification([MessageParameter(Name = "sendSMSNotification")] EmxSendSMSNotification receiveSMSNotification);
    }
}
