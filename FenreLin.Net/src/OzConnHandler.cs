/*
 * Each handler is one layer in a stack linked through LayerAbove and LayerBellow, with the account
 * of each layer chained to the account of the layer below. When UseThread is set, connect,
 * disconnect, received data and event raising are posted to a message thread owned by the handler
 * and run in posting order; otherwise they run on the caller's thread. Connecting a layer first
 * connects the layer below and waits for it, and a layer that becomes Connected then connects the
 * layer above, so the stack comes up from the bottom. Disconnecting marks the layer Disconnected
 * and then disconnects its connected neighbours in both directions. Submit and delivery results
 * raised by a lower layer are raised again by this layer, and received data climbs the stack
 * through ProcessReceivedData. ManualResetEvents let ConnectAndWait and DisconnectAndWait block
 * until the thread has done the work.
 */
using System;
using System.Threading;

namespace FenreLin.Net
{
	[Serializable()]
	public class OzConnHandler
	{
		/// <summary>
		/// Shared by every handler; each instance gets its own sub source named after its account
		/// once an account is assigned.
		/// </summary>
		private static OzLogSource logSourceClient = OzNetwork.logSource.RegisterSubSource("ConnectionHandler");

		public OzLogSource LogSource = logSourceClient;

		/// <summary>
		/// Gates logging of exceptions thrown by connection event subscribers.
		/// </summary>
		public bool LogConnectionErrors = true;
		/// <summary>
		/// Gates failure logging in the send and delivery paths and in data transfer event
		/// subscribers.
		/// </summary>
		public bool LogDataTransmissionErrors = true;
		/// <summary>
		/// When true, connect, disconnect, receive and events run on this handler's own message
		/// thread; when false, on the calling thread.
		/// </summary>
		public bool UseThread = true;

		/// <summary>
		/// Becomes AccountAssigned only in the Account setter, when IsSupportedAccount accepts the
		/// value.
		/// </summary>
		protected AccountStateType AccountState = AccountStateType.AccountNotAssigned;
		/// <summary>
		/// Records the last requested direction: MyConnect sets Connected and MyDisconnect sets
		/// Disconnected.
		/// </summary>
		public DesiredStateType DesiredState = DesiredStateType.Disconnected;
		/// <summary>
		/// Moves Disconnected to Connecting in MyConnect, to Connected in CallOnConnected, to
		/// Disconnecting in CallOnDisconnecting (only from Connected), and back to Disconnected in
		/// MyDisconnect.
		/// </summary>
		public ConnectionStateType ConnectionState = ConnectionStateType.Disconnected;
		/// <summary>
		/// Only a layer with nothing above registers itself here on connect; any layer that has a
		/// manager unregisters on disconnect.
		/// </summary>
		public OzAccMan AccountManager;
		public KeepalivePolicyType KeepalivePolicy;
		public int Priority;

		private OzConnHandler _layerAbove = null;
		public OzConnHandler LayerAbove { 
			get{ return _layerAbove; } 
			set{
				_layerAbove = value;
			}
		}

		private OzConnHandler _layerBellow;
		/// <summary>
		/// The setter subscribes to every event of the new lower layer, so its connection and
		/// transfer results reach this layer and are raised again from here.
		/// </summary>
		public OzConnHandler LayerBellow { 
			get{ return _layerBellow; }
			set{
				_layerBellow = value;
				_layerBellow.OnConnecting += LayerBellow_onConnecting;
				_layerBellow.OnConnected += LayerBellow_onConnected;
				_layerBellow.OnDataReceived += LayerBellow_onDataReceived;

				_layerBellow.OnDisconnecting += layerBellow_onDisconnecting;
				_layerBellow.OnDisconnected += layerBellow_onDisconnected;
				_layerBellow.OnSubmittingData += layerBellow_onSubmittingData;
				_layerBellow.OnSubmitSuccessful += layerBellow_onSubmitSuccessful;
				_layerBellow.OnSubmitFailed += layerBellow_onSubmitFailed;
				_layerBellow.OnDeliverySuccessful += LayerBellow_onDeliverySuccessful;
				_layerBellow.OnDeliveryFailed += layerBellow_onDeliveryFailed;
			} 
		}

		/// <summary>
		/// The four submit and delivery handlers below report DataOfLayerAbove when the lower
		/// layer's data carries it, so subscribers of this layer see the object they handed down,
		/// and otherwise the lower layer's own data.
		/// </summary>
		void layerBellow_onDeliveryFailed (object sender, OzDataTransferEventArgs e)
		{
			CallOnDeliveryFailed (e.Data.DataOfLayerAbove ?? e.Data, e.TransferMessage);
		}

		void layerBellow_onSubmitFailed (object sender, OzDataTransferEventArgs e)
		{
			CallOnSubmitFailed (e.Data.DataOfLayerAbove ?? e.Data, e.TransferMessage);
		}

		void layerBellow_onSubmitSuccessful (object sender, OzDataTransferEventArgs e)
		{
			CallOnSubmitSuccessful (e.Data.DataOfLayerAbove ?? e.Data);
		}

		void layerBellow_onSubmittingData (object sender, OzDataTransferEventArgs e)
		{
			CallOnSubmittingData (e.Data.DataOfLayerAbove ?? e.Data);
		}

		void layerBellow_onDisconnected (object sender, OzConnEventArgs e)
		{
			// A layer that has disconnected has raised its own Disconnected already.
			if (ConnectionState != ConnectionStateType.Disconnected)
				CallOnDisconnected ();
		}

		/// <summary>
		/// Has an effect only when this layer is Connected; see CallOnDisconnecting.
		/// </summary>
		void layerBellow_onDisconnecting (object sender, OzConnEventArgs e)
		{
			CallOnDisconnecting ();
		}

		void LayerBellow_onDeliverySuccessful(object sender, OzDataTransferEventArgs e)
		{
			CallOnDeliverySuccessful (e.Data.DataOfLayerAbove ?? e.Data);
		}

		/// <summary>
		/// Released by CallOnConnected, and also when a disconnect completes, so ConnectAndWait
		/// returns after a failed connect too.
		/// </summary>
		ManualResetEvent waitForConnect = new ManualResetEvent(false);
		ManualResetEvent waitForDisConnect = new ManualResetEvent(false);
		/// <summary>
		/// Set after every threaded send message and by the submit success, submit failure and
		/// delivery failure calls.
		/// </summary>
		ManualResetEvent waitForDataSent = new ManualResetEvent(false);

		/// <summary>
		/// Every default accepts all input; subclasses override these to narrow it. SendData
		/// rejects data that fails the check from above.
		/// </summary>
		public virtual bool IsSupportedDataTypeFromAbove(OzData data){
			return true;
		}

		public virtual bool IsSupportedDataTypeFromBellow(OzData data){
			return true;
		}

		/// <summary>
		/// When this returns false, the Account setter keeps the previous account and logs a
		/// warning.
		/// </summary>
		public virtual bool IsSupportedAccount(OzAcc account){
			return true;
		}

		/// <summary>
		/// Recurses along LayerAbove links; for A above B above C, C.TopLayer() asks B, B asks A,
		/// and A has nothing above and returns itself.
		/// </summary>
		public OzConnHandler TopLayer ()
		{
			if (LayerAbove != null)
				return LayerAbove.TopLayer ();
			else
				return this;
		}

		public bool IsBaseLayer(){
			return LayerBellow == null;
		}

		/// <summary>
		/// Links handlers both ways and chains the accounts the same way, so both handlers need an
		/// account. Returning the added handler lets calls chain downward.
		/// </summary>
		public virtual OzConnHandler AddLayerBellow(OzConnHandler ch){
			_account.AccLayerBellow = ch._account;
			LayerBellow = ch;
			ch.LayerAbove = this;
			return ch;
		}

		/// <summary>
		/// Mirror of AddLayerBellow: the new handler's account is chained onto this one and the new
		/// handler goes on top.
		/// </summary>
		public virtual OzConnHandler AddLayerAbove(OzConnHandler ch){
			ch._account.AccLayerBellow = _account;
			LayerAbove = ch;
			ch.LayerBellow = this;
			return ch;
		}

		/// <summary>
		/// Creates a new instance of the same runtime type through its public constructor taking an
		/// OzAcc, with a forked account. It then forks the layers above recursively and stacks them
		/// on top, so forking a lower layer rebuilds the chain above it but not below. Only the top
		/// copy gets the AccountManager, as only the top layer registers. Any failure is logged and
		/// yields null.
		/// </summary>
		public virtual OzConnHandler Fork(){
			try{
				Type myType = Type.GetType(this.GetType().AssemblyQualifiedName);
				OzAcc acc = _account.Fork ();
				OzConnHandler handlerFork = (OzConnHandler)Activator.CreateInstance (myType, new object[]{acc});
				if (_layerAbove != null)
					handlerFork.AddLayerAbove (_layerAbove.Fork ());
				else {
					handlerFork.AccountManager = this.AccountManager;
				}
				return handlerFork;
			}catch(Exception ex){
				OzLogger.Log (LogSource, LogLevel.Warning, "Cannot fork connection handler. " + ex.Message);
				return null;
			}
		}

		private OzAcc _account=null;

		public bool IsConnected{
			get{ return (ConnectionState==ConnectionStateType.Connected); }
		}

		public bool IsDisconnected{
			get{ return (ConnectionState==ConnectionStateType.Disconnected); }
		}

		public OzConnHandler(){
		}

		/// <summary>
		/// Both account constructors go through the Account setter, so IsSupportedAccount applies.
		/// </summary>
		public OzConnHandler(OzAcc acc){
			AssignAccount (acc);
		}

		public OzConnHandler(OzAccMan accMan, OzAcc acc){
			AccountManager = accMan;
			AssignAccount (acc);
		}

		public void AssignAccount(OzAcc accountToUse){
			Account = accountToUse;
		}

		public OzAcc Account {
			get{ return _account; }
			set {
				if (IsSupportedAccount(value)) {
					LogSource = logSourceClient.RegisterSubSource (value.Name);
					_account = value;
					AccountState = AccountStateType.AccountAssigned;
				} else {
					OzLogger.Log (LogSource, LogLevel.Warning, "Cannot assign account '" + value.Name + "'. Invalid account type for this connection.");
				}
			}
		}

		public string ConnectionName {
			// Built from the assigned account chain, so it needs an account to be set.
			get { return _account.RecursiveName (); }
		}

		public event EventHandler<OzConnEventArgs> OnConnecting;
		public event EventHandler<OzConnEventArgs> OnConnected;
		public event EventHandler<OzConnEventArgs> OnDisconnecting;
		public event EventHandler<OzConnEventArgs> OnDisconnected;

		/// <summary>
		/// Returns false only when an account is required and missing. Otherwise it returns true
		/// once the work is queued or done, not when the connection is up: threaded, it starts the
		/// thread lazily and posts WM_CONNECT.
		/// </summary>
		public bool Connect(){
			if (IsAccountRequiredForConnection() && Account == null) {
				OzLogger.Log (LogSource, LogLevel.Warning, "Cannot setup connection, because no account is defined.");
				return false;
			}
			if (UseThread) {
				StartThreadIfNotRunning ();
				_myThread.PostMessage (this, WM_CONNECT, null, null);
			} else {
				MyConnect ();
			}
			return true;
		}

		/// <summary>
		/// The reset comes before Connect so that a release left over from an earlier cycle cannot
		/// let WaitOne return at once. Without a thread MyConnect has already run, and a
		/// PerformConnect that returned a pending state makes this return false immediately.
		/// </summary>
		public bool ConnectAndWait(){
			if (UseThread) {
				waitForConnect.Reset ();
			}
			if (Connect ()) {
				if (UseThread) {
					waitForConnect.WaitOne ();
				}
				return IsConnected;
			}
			return false;
		}

		public void Disconnect(){
			// Releasing here keeps DisconnectAndWait from blocking on a handler that has nothing
			// to disconnect.
			if (ConnectionState == ConnectionStateType.Disconnected) {
				waitForDisConnect.Set ();
				return;
			}
			// A threaded handler whose thread was never started does nothing here.
			if (UseThread && _myThread != null) {
				_myThread.PostMessage (this, WM_DISCONNECT, null, null);
			} else if (!UseThread) {
				MyDisconnect ();
			}
		}

		public void DisconnectAndWait(){
			if (UseThread) {
				waitForDisConnect.Reset ();
			}
			Disconnect ();
			if (UseThread) {
				// Released when this handler's disconnect has been processed on its message
				// thread, or at once when it is already disconnected.
				waitForDisConnect.WaitOne ();
			}
		}

		protected virtual bool IsAccountRequiredForConnection(){
			return false;
		}

		/// <summary>
		/// Return Connected for immediate success and Disconnected for failure; any other value
		/// leaves completion to a later CallOnConnected.
		/// </summary>
		protected virtual ConnectionStateType PerformConnect(){
			return ConnectionStateType.Connected;
		}

		/// <summary>
		/// Exceptions thrown here are logged and the disconnect continues.
		/// </summary>
		protected virtual void PerformDisconnect(){
			// nothing
		}

		private void MyConnect(){
			DesiredState = DesiredStateType.Connected;
			// Leaving Disconnected before the lower layer connects matters: the lower layer's
			// CallOnConnected connects a Disconnected layer above, and that would start this layer
			// again.
			ConnectionState = ConnectionStateType.Connecting;
			if (_layerAbove == null && AccountManager != null) {
				AccountManager.RegisterConnection (this);
			}
			CallOnConnecting ();

			// A lower layer that is already Connecting or Connected is not waited for. On failure,
			// Disconnect posts a disconnect behind this message when threaded.
			if (LayerBellow != null && _layerBellow.ConnectionState == ConnectionStateType.Disconnected) {
				if (!LayerBellow.ConnectAndWait ()) {
					Disconnect ();
					return;
				}
			}
			ConnectionStateType resultState;
			try {
				resultState = PerformConnect ();
				if (resultState == ConnectionStateType.Disconnected) {
					OzLogger.Log (LogSource, LogLevel.Warning, "Could not create connection for " + ConnectionName + ". The protocol implementation could not perform connect.");
					Disconnect ();
					return;
				}
			} catch (Exception ex) {
				OzLogger.Log (LogSource, LogLevel.Warning, "Could not create connection for " + ConnectionName + ". Error occured during connect call. " + ex.Message);
				Disconnect ();
				return;
			}
			// Any state other than Connected means a subclass must call CallOnConnected later.
			// Until then, ConnectAndWait callers stay blocked. The state stays Connecting here, as
			// an asynchronous connect may already have reported Connected.
			if (resultState == ConnectionStateType.Connected) {
				CallOnConnected ();
			}
		}

		private void MyDisconnect(){
			if (ConnectionState == ConnectionStateType.Disconnected)
				return;
			DesiredState = DesiredStateType.Disconnected;
			CallOnDisconnecting ();
			try{
				PerformDisconnect ();
			}catch(Exception ex){
				OzLogger.Log (LogSource, LogLevel.Warning, "Error occured during Disconnect for " + ConnectionName + ". " + ex.Message);
				// The disconnect still goes on, so the state, the events and the waiters end as
				// after a clean one.
			}
			// Marked Disconnected before touching neighbours, so their own disconnects, which
			// disconnect Connected neighbours, skip this layer instead of coming back to it.
			ConnectionState = ConnectionStateType.Disconnected;

			// Lower layer first, then upper, each waited for; only Connected neighbours are
			// touched.
			if (_layerBellow != null && _layerBellow.ConnectionState == ConnectionStateType.Connected) {
				_layerBellow.DisconnectAndWait ();
			}
			if (_layerAbove != null && _layerAbove.ConnectionState == ConnectionStateType.Connected) {
				_layerAbove.DisconnectAndWait ();
			}
			CallOnDisconnected ();
			// With no subscriber the event is not posted, so the waiters are released here.
			if (OnDisconnected == null) {
				waitForConnect.Set ();
				waitForDisConnect.Set ();
			}

			if (AccountManager != null) {
				AccountManager.UnregisterConnection (this);
			}
		}

		public event EventHandler<OzDataTransferEventArgs> OnSubmittingData;
		public event EventHandler<OzDataTransferEventArgs> OnSubmitSuccessful;
		public event EventHandler<OzDataTransferEventArgs> OnSubmitFailed;
		public event EventHandler<OzDataTransferEventArgs> OnDeliverySuccessful;
		public event EventHandler<OzDataTransferEventArgs> OnDeliveryFailed;
		public event EventHandler<OzDataTransferEventArgs> OnDataReceived;


		/// <summary>
		/// Passes data straight to the lower layer's PerformSendData, so the lower layer's
		/// connection check, type check and submit events are bypassed.
		/// </summary>
		protected virtual DataSendResultType PerformSendData (OzData data){
			return SendDataToLayerBellow (data);
		}

		protected virtual DataReceivedResultType DataFromLayerBellowForReceiving (OzData data)
		{
			return DataReceivedResultType.DataSuccessfullyProcessedSendToLayerAbove;
		}

		void LayerBellow_onConnected(object sender, EventArgs e){
		}

		void LayerBellow_onConnecting(object sender, EventArgs e){
		}

		/// <summary>
		/// Received data climbs one layer per hop: the lower layer raises OnDataReceived and this
		/// layer queues it as its own receive.
		/// </summary>
		void LayerBellow_onDataReceived(object sender, OzDataTransferEventArgs e){
			PerformDataReceived (e.Data);
		}

		/// <summary>
		/// Threaded with no running thread, the data is dropped.
		/// </summary>
		protected void PerformDataReceived(OzData data){
			if (UseThread) {
				if (_myThread != null)
					_myThread.PostMessage (this, WM_ON_RECEIVED_DATA, data, null);
			} else {
				MyDataReceived (data);
			}

		}

		public void SendData (byte[] data){
			SendData (new OzDataString (data));
		}

		public void SendData (string data){
			SendData (new OzDataString(data));
		}

		/// <summary>
		/// Unlike connect, the send itself runs on the caller's thread even when UseThread is set;
		/// only the resulting events are posted.
		/// </summary>
		public void SendData (OzData data){
			if (!IsConnected) {
				OzLogger.Log (LogSource, LogLevel.Warning, "Cannot send data, because the connection '" + ConnectionName + "' is not connected. Data: '" + data + "'");
				return;
			}

			if (!IsSupportedDataTypeFromAbove (data)) {
				OzLogger.Log (LogSource, LogLevel.Warning, "Cannot send data, it is not in the support format. Data: '" + data + "'");
				return;
			}

			MySendData (data);
		}

		/// <summary>
		/// A result other than Sent or Failed raises no result event here.
		/// </summary>
		private void MySendData(OzData data){
			CallOnSubmittingData (data);
			try{
				DataSendResultType sendResult = PerformSendData (data);
				switch (sendResult) {
				case DataSendResultType.Sent:
					CallOnSubmitSuccessful (data);
					break;
				case DataSendResultType.Failed:
					CallOnSubmitFailed (data, "Could not send data. Protocol implementation of dataFromLayerAboveForSending return false. Data: '" + data + "'");
					break;
				}
			}catch(Exception ex){
				// With logging off, an exception during send raises no SubmitFailed event either.
				if(LogDataTransmissionErrors)
					CallOnSubmitFailed (data, "Could not send data. Data: '" + data + "'" + ex.Message);
			}
		}

		protected DataSendResultType SendDataToLayerBellow(OzData data){
			if (LayerBellow != null) {
				return LayerBellow.PerformSendData (data);
			} else {
				OzLogger.Log (LogSource, LogLevel.Warning, "No underlying layer defined, that can send the data to layer bellow.");
				return DataSendResultType.Failed;
			}
		}

		/// <summary>
		/// The ref parameter lets an override replace the data before it is raised; returning false
		/// drops it.
		/// </summary>
		protected virtual bool ProcessReceivedData(ref OzData data){
			return true;
		}

		private void MyDataReceived(OzData data){
			if (ProcessReceivedData (ref data)) {
				CallOnDataReceived (data);
			}
		}

		private OzThreadModule _myThread;
		/// <summary>
		/// Cleared when the Disconnected event is handled on the thread, so the next Connect starts
		/// a new thread.
		/// </summary>
		private bool _isThreadRunning = false;

		/// <summary>
		/// These ids are matched in MyThreadMessageReceived; they only need to be distinct from one
		/// another.
		/// </summary>
		private const int WM_CONNECT=10001;
		private const int WM_DISCONNECT=10002;
		private const int WM_SEND_DATA=10003;
		private const int WM_ON_RECEIVED_DATA=10004;
		private const int WM_CONNECTION_EVENT=10005;
		private const int WM_DATATRANSFER_EVENT=10006;

		private void StartThreadIfNotRunning(){
			if (!_isThreadRunning) {
				_isThreadRunning = true;
				_myThread = new OzThreadModule ("Connection. " + ConnectionName);
				_myThread.OnMessageReceived += MyThreadMessageReceived;
				_myThread.StartAndWait ();
			}
		}

		/// <summary>
		/// Runs on the handler thread, so messages are handled one at a time in posting order.
		/// </summary>
		private void MyThreadMessageReceived(object sender, ThreadMessageReceivedArgs e){

			switch (e.ThreadMessage.MessageId) {
			case WM_CONNECT:
				MyConnect ();
				break;
			case WM_DISCONNECT:
				MyDisconnect ();
				break;
			case WM_SEND_DATA:
				MySendData ((OzData)e.ThreadMessage.MessageParam1);
				waitForDataSent.Set ();
				break;
			case WM_ON_RECEIVED_DATA:
				MyDataReceived ((OzData)e.ThreadMessage.MessageParam1);
				break;
			case WM_DATATRANSFER_EVENT:
				MyDataTransferEventWithArgs ((EventHandler<OzDataTransferEventArgs>)e.ThreadMessage.MessageParam1, (OzDataTransferEventArgs)e.ThreadMessage.MessageParam2);
				break;
			case WM_CONNECTION_EVENT:
				MyConnectionEventWithArgs((EventHandler<OzConnEventArgs>)e.ThreadMessage.MessageParam1, (OzConnEventArgs)e.ThreadMessage.MessageParam2);
				// Waiters are released and the thread stopped here when OnDisconnected had
				// subscribers; MyDisconnect releases them when it had none.
				if (((OzConnEventArgs)e.ThreadMessage.MessageParam2).EventName == "Disconnected") {
					waitForConnect.Set ();
					waitForDisConnect.Set ();
					_isThreadRunning = false;
					_myThread.RequestStop ();
				}
				break;
			}
		}

		private void MyConnectionEventWithArgs(EventHandler<OzConnEventArgs> eventCopy, OzConnEventArgs args){
			try{
				// One throwing subscriber stops the remaining ones in the delegate list; catching
				// here keeps the message thread running.
				eventCopy.Invoke (this, args);
			}catch(Exception ex){
				if(LogConnectionErrors)
					OzLogger.Log (LogSource,  LogLevel.Warning, "Could not perform event " + args.EventName + " for " + _account.Name + ". " + ex.Message);
			}
		}

		/// <summary>
		/// The delegate is passed by value, so subscribers added after posting are not called for
		/// this event. With no subscribers nothing is posted, which is why MyDisconnect releases
		/// the waiters itself in that case.
		/// </summary>
		protected void CallConnectionEventWithArgs(EventHandler<OzConnEventArgs> ev, OzConnEventArgs args, string eventName=""){
			if (ev == null)
				return;
			args.EventName = eventName;
			if (UseThread) {
				_myThread.PostMessage (this, WM_CONNECTION_EVENT, ev, args);
			} else {
				MyConnectionEventWithArgs (ev, args);
			}
		}

		private void MyDataTransferEventWithArgs(EventHandler<OzDataTransferEventArgs> eventCopy, OzDataTransferEventArgs args){
			try{
				eventCopy.Invoke (this, args);
			}catch(Exception ex){
				if(LogDataTransmissionErrors)
					OzLogger.Log (LogSource,  LogLevel.Warning, "Could not perform data transfer event " + args.EventName + " for " + _account.Name + ". " + ex.Message);
			}
		}

		protected void CallDataTransferEventWithArgs(EventHandler<OzDataTransferEventArgs> ev, OzDataTransferEventArgs args, string eventName=""){
			if (ev == null)
				return;
			args.EventName = eventName;
			if (UseThread) {
				_myThread.PostMessage (this, WM_DATATRANSFER_EVENT, ev, args);
			} else {
				MyDataTransferEventWithArgs (ev, args);
			}
		}

		public void CallOnSubmittingData(OzData d){
			CallDataTransferEventWithArgs (OnSubmittingData, new OzDataTransferEventArgs (d,this), "OnSubmittingData");
		}

		public void CallOnDataReceived(OzData d){
			CallDataTransferEventWithArgs (OnDataReceived, new OzDataTransferEventArgs (d,this), "OnDataReceived");
		}

		public void CallOnSubmitSuccessful(OzData data){
			CallDataTransferEventWithArgs (OnSubmitSuccessful, new OzDataTransferEventArgs (data,this), "SubmitSuccessful");
			// Set directly rather than through the thread, so it fires before the posted event
			// runs.
			waitForDataSent.Set ();
		}

		public void CallOnSubmitFailed(OzData data, string errorMessage){
			if(LogDataTransmissionErrors)
				OzLogger.Log (LogSource, LogLevel.Warning, "Could not send data. " + errorMessage);
			CallDataTransferEventWithArgs (OnSubmitFailed, new OzDataTransferEventArgs (data,this,errorMessage), "SubmitFailed");
			waitForDataSent.Set ();
		}

		public void CallOnDeliverySuccessful(OzData data){
			CallDataTransferEventWithArgs (OnDeliverySuccessful, new OzDataTransferEventArgs (data, this), "DeliverySuccessful");
		}

		public void CallOnDeliveryFailed(OzData data, string errorMessage){
			if(LogDataTransmissionErrors)
				OzLogger.Log (LogSource, LogLevel.Warning, "Could not send data. " + errorMessage);
			CallDataTransferEventWithArgs (OnDeliveryFailed, new OzDataTransferEventArgs (data, this, errorMessage), "DeliveryFailed");
			waitForDataSent.Set ();
		}

		public void CallOnConnecting(){
			// Only the bottom layer logs, so a stack logs each connect once.
			if (IsBaseLayer ())
				OzLogger.Log (LogSource, LogLevel.Informative, "Creating connection for " + ConnectionName + ".");
			CallConnectionEventWithArgs (OnConnecting,new OzConnEventArgs(this), "Connecting");
		}

		/// <summary>
		/// Subclasses finishing an asynchronous connect call this. The layer above is connected and
		/// waited for before this layer's waiters are released, so a ConnectAndWait here returns
		/// only once the layers above are up.
		/// </summary>
		public void CallOnConnected(){
			ConnectionState = ConnectionStateType.Connected;

			if (_layerAbove != null && _layerAbove.ConnectionState == ConnectionStateType.Disconnected) {
				_layerAbove.ConnectAndWait ();
			}

			waitForConnect.Set ();
			CallConnectionEventWithArgs (OnConnected,new OzConnEventArgs(this), "Connected");
		}

		public void CallOnDisconnecting(){
			// From Connecting or any other state, the state is left as it is and no event is
			// raised.
			if (ConnectionState == ConnectionStateType.Connected) {
				OzLogger.Log (LogSource, LogLevel.Informative, "Disconnecting " + ConnectionName + ".");
				ConnectionState = ConnectionStateType.Disconnecting;
				CallConnectionEventWithArgs (OnDisconnecting, new OzConnEventArgs (this), "Disconnecting");
			}
		}

		public void CallOnDisconnected(){
			CallConnectionEventWithArgs (OnDisconnected,new OzConnEventArgs(this), "Disconnected");
		}
	}
}
