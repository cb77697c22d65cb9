/*
 * Event-argument types carry the outcome of the asynchronous Ping, SendSMS and SendVoice calls to
 * handlers of the matching delegates. Each one keeps the raw results array next to the error,
 * cancel flag and user state held by its AsyncCompletedEventArgs base. Reading Result first calls
 * RaiseExceptionIfNecessary, so a failed or cancelled call throws there instead of handing back a
 * value. Otherwise the first array element is cast to the typed reply.
 */
namespace ozDrvCybeRio.EmxServiceReference {
    
    
    /// <remarks/>
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);
    
    /// <remarks/>
    public partial class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Raw reply values from the completed call; only element 0 is ever read, as the typed
        /// Result.
        /// </summary>
        private object[] results;
        
        internal PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public EmxPingResponse Result {
            get {
                // Throws InvalidOperationException when the call was cancelled, or a
                // TargetInvocationException wrapping the stored error, so the cast below is
                // reached only for a completed call.
                this.RaiseExceptionIfNecessary();
                // Element 0 must hold an EmxPingResponse or null, otherwise the cast throws
                // InvalidCastException.
                return ((EmxPingResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void SendSMSCompletedEventHandler(object sender, SendSMSCompletedEventArgs e);
    
    /// <remarks/>
    public partial class SendSMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendSMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public EmxSendSmsResponse Result {
            get {
                // Same guard as Ping: cancelled or failed calls throw here before the array is
                // touched.
                this.RaiseExceptionIfNecessary();
                return ((EmxSendSmsResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    public delegate void SendVoiceCompletedEventHandler(object sender, SendVoiceCompletedEventArgs e);
    
    /// <remarks/>
    public partial class SendVoiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendVoiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public EmxSendVoiceResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Element 0 must be an EmxSendVoiceResponse or null, otherwise the cast throws.
                return ((EmxSendVoiceResponse)(this.results[0]));
            }
        }
    }
}
