/*
 * Keeps a registry that maps each account to a connection manager and re-raises the events of
 * every registered connection handler as its own events. Connection handlers enter through
 * RegisterConnection, which registers their account if needed and subscribes to their events. They
 * leave through UnregisterConnection, which drops the account once its manager holds no
 * connections. The dictionary instance also serves as the lock object, so that check-then-act
 * sequences stay atomic. Readers such as FindAccount, SendData and CloseAllConnections work on a
 * locked snapshot instead. Every event is raised through wrappers that catch and log handler
 * exceptions rather than letting them reach the connection that fired them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FenreLin.Net
{
    /// <summary>
    /// Handlers attached to this manager's events may run on whatever thread the underlying
    /// connection raises its events on.
    /// </summary>
    public class OzAccMan
    {
        /// <summary>
        /// Both the registry and the monitor for every lock in this class; a given account key
        /// appears at most once.
        /// </summary>
        ConcurrentDictionary<OzAcc, OzConnManager> accounts;
        public bool LogDataTransmissionErrors = true;
        public bool LogConnectionErrors = true;

        /// <summary>
        /// Shared by all instances, as a sub-source of the network log source.
        /// </summary>
        public static OzLogSource logSource = OzNetwork.logSource.RegisterSubSource("Account Manager");


        /// <summary>
        /// Subscribing to the static stop event means the boot loader keeps a reference to this
        /// instance, and a stop request closes every connection it manages.
        /// </summary>
        public OzAccMan()
        {
            BootLoader.OnStopRequested += BootLoaderStopRequested;
            accounts = new ConcurrentDictionary<OzAcc, OzConnManager>();
        }

        void BootLoaderStopRequested(object sender, EventArgs e)
        {
            CloseAllConnections();
        }

        #region AccountRegistered

        public event EventHandler<OzAccEventArgs> AccountRegistered;
        public event EventHandler<OzAccEventArgs> AccountUnregistered;


        /// <summary>
        /// A key already present only logs a warning and raises no event. Monitor locks are
        /// reentrant, so the inner lock on the same object below and the lock taken by
        /// GetAccountsCopy do not block this thread.
        /// </summary>
        public virtual void RegisterAccount(OzAcc acc)
        {
            lock (accounts)
            {
                if (accounts.ContainsKey(acc))
                {
                    OzLogger.Log(logSource, LogLevel.Warning, "Account '" + acc.RecursiveName() + "' is already registered.");
                }
                else
                {
                    Dictionary<OzAcc, OzConnManager> copy = GetAccountsCopy();
                    foreach (var cacc in copy.Keys)
                    {

                        // Compares a stored account's plain Name with the new account's recursive
                        // name; only the first such match is removed.
                        if (cacc.Name == acc.RecursiveName())
                        {
                            OzLogger.Log(logSource, LogLevel.Warning, "An account '" + acc.RecursiveName() + "' with the same name is already registered. Deleting previous registration.");
                            lock (accounts)
                            {
                                OzConnManager connMan;
                                // The removed account's manager is dropped without closing its
                                // connections and without raising AccountUnregistered.
                                accounts.TryRemove(cacc, out connMan);
                            }
                            break;
                        }
                    }

                    // AccountRegistered is raised while the lock is still held, so its handlers
                    // run inside the lock.
                    accounts.TryAdd(acc, new OzConnManager());

                    CallOnAccountRegistered(acc);
                }
            }
        }

        /// <summary>
        /// Returns the first account in the snapshot whose Name or RecursiveName equals the string,
        /// or that PartialName accepts. Dictionary enumeration order is unspecified, so when
        /// several accounts match, which one is returned is not fixed. It returns null when nothing
        /// matches, including on an empty registry.
        /// </summary>
        public virtual OzAcc FindAccount(string accountName)
        {
            var copy = GetAccountsCopy();
            foreach (var acc in copy.Keys)
            {
                if (acc.Name == accountName || acc.RecursiveName() == accountName || acc.PartialName(accountName))
                {
                    return acc;
                }
            }
            return null;
        }


        public void Disconnect(string accountname)
        {
            var acc = FindAccount(accountname);
            if (acc != null)
            {
                Disconnect(acc);
            }
        }

        /// <summary>
        /// Looks the account up again by its recursive name, so a different instance with a
        /// matching name resolves to the registered one. Closing happens outside the lock, so
        /// connection events raised while closing are not delivered under it.
        /// </summary>
        public void Disconnect(OzAcc account)
        {
            OzAcc acc = FindAccount(account.RecursiveName());
            OzConnManager connectionManager = null;
            lock (accounts)
            {
                if (acc != null && accounts.ContainsKey(acc))
                {
                    connectionManager = accounts[acc];
                }
            }
            if (connectionManager != null)
            {
                connectionManager.CloseAllConnections();
            }
        }

        #endregion

        #region Connections

        public event EventHandler<OzConnEventArgs> OnConnectionRegistered;
        public event EventHandler<OzConnEventArgs> OnConnectionUnregistered;
        public event EventHandler<OzConnEventArgs> OnConnecting;
        public event EventHandler<OzConnEventArgs> OnConnected;
        public event EventHandler<OzConnEventArgs> OnDisconnecting;
        public event EventHandler<OzConnEventArgs> OnDisconnected;

        /// <summary>
        /// If the connection has no account it is neither stored nor subscribed to, yet
        /// ConnectionRegistered is still raised. Registering the same handler twice subscribes
        /// these forwarders twice, so each of its events would then be re-raised twice.
        /// </summary>
        public void RegisterConnection(OzConnHandler conn)
        {
            lock (accounts)
            {
                if (conn.Account != null)
                {
                    OzAcc acc = conn.Account;
                    if (!accounts.ContainsKey(acc))
                    {
                        RegisterAccount(acc);
                    }
                    accounts[acc].AddConnection(conn);

                    conn.OnConnecting += conn_onConnecting;
                    conn.OnConnected += conn_onConnected;
                    conn.OnDisconnecting += conn_onDisconnecting;
                    conn.OnDisconnected += conn_onDisconnected;
                    conn.OnDataReceived += conn_onDataReceived;
                    conn.OnSubmittingData += conn_onSubmittingData;
                    conn.OnSubmitSuccessful += conn_onSubmitSuccessful;
                    conn.OnSubmitFailed += conn_onSubmitFailed;
                    conn.OnDeliverySuccessful += conn_onDeliverySuccessful;
                    conn.OnDeliveryFailed += conn_onDeliveryFailed;
                }
            }
            // Raised after the lock is released.
            CallOnConnectionRegistered(conn);
        }

        /// <summary>
        /// Each forwarder below passes along only the handler, data and message carried in the
        /// event args, and raises them with this manager as sender.
        /// </summary>
        void conn_onDeliveryFailed(object sender, OzDataTransferEventArgs e)
        {
            CallOnDeliveryFailed(e.ConnHandler, e.Data, e.TransferMessage);
        }

        void conn_onDeliverySuccessful(object sender, OzDataTransferEventArgs e)
        {
            CallOnDeliverySuccessful(e.ConnHandler, e.Data);
        }

        void conn_onSubmitFailed(object sender, OzDataTransferEventArgs e)
        {
            CallOnSubmitFailed(e.ConnHandler, e.Data, e.TransferMessage);
        }

        void conn_onSubmitSuccessful(object sender, OzDataTransferEventArgs e)
        {
            CallOnSubmitSuccessful(e.ConnHandler, e.Data);
        }

        void conn_onSubmittingData(object sender, OzDataTransferEventArgs e)
        {
            CallOnSubmittingData(e.ConnHandler, e.Data);
        }

        void conn_onDataReceived(object sender, OzDataTransferEventArgs e)
        {
            CallOnDataReceived(e.ConnHandler, e.Data);
        }

        void conn_onDisconnected(object sender, OzConnEventArgs e)
        {
            CallOnDisconnected(e.ConnHandler);
        }

        void conn_onConnected(object sender, OzConnEventArgs e)
        {
            CallOnConnected(e.ConnHandler);
        }

        void conn_onDisconnecting(object sender, OzConnEventArgs e)
        {
            CallOnDisconnecting(e.ConnHandler);
        }

        void conn_onConnecting(object sender, OzConnEventArgs e)
        {
            CallOnConnecting(e.ConnHandler);
        }

        /// <summary>
        /// Works even if the connection was never registered: no manager is found, yet
        /// ConnectionUnregistered is still raised. The forwarders subscribed in RegisterConnection
        /// are not detached here.
        /// </summary>
        public void UnregisterConnection(OzConnHandler conn)
        {
            OzAcc acc = conn.Account;
            OzConnManager connMan = null;
            lock (accounts)
            {
                if (acc != null && accounts.ContainsKey(acc))
                {
                    connMan = accounts[acc];
                }
            }
            if (connMan != null)
            {
                connMan.RemoveConnection(conn);
            }

            // Raised before the account may be removed, so handlers still see the account
            // registered.
            CallOnConnectionUnregistered(conn);

            if (connMan != null)
            {
                bool removed = false;
                lock (accounts)
                {
                    // The count is checked again under the lock, so only an account whose manager
                    // is still empty at that moment is removed. For example, a manager left with
                    // one connection keeps its account.
                    if (connMan.ConnectionCount() == 0)
                    {
                        accounts.TryRemove(acc, out connMan);
                        removed = true;
                    }
                }

                if (removed)
                {
                    // Raised outside the lock, and only by the call that actually removed the
                    // entry.
                    CallOnAccountUnregistered(acc);
                }

            }
        }

        /// <summary>
        /// Returns a new list, so callers may change it freely; the accounts themselves are the
        /// stored instances.
        /// </summary>
        public List<OzAcc> GetAccounts()
        {
            List<OzAcc> results = new List<OzAcc>();
            lock (accounts)
            {
                foreach (var acc in accounts.Keys)
                {
                    results.Add(acc);
                }
            }
            return results;
        }


        /// <summary>
        /// Works from a snapshot of keys and closes each manager under the lock. Connection events
        /// fired during closing therefore run while the lock is held.
        /// </summary>
        public void DisconnectAll()
        {
            List<OzAcc> copy = GetAccounts();
            foreach (var acc in copy)
            {
                lock (accounts)
                {
                    accounts[acc].CloseAllConnections();
                }
            }
        }


        /// <summary>
        /// Unknown accounts report false; otherwise the result is whatever the account's manager
        /// reports as Connected.
        /// </summary>
        public bool AccountConnected(OzAcc acc)
        {
            lock (accounts)
            {
                if (accounts.ContainsKey(acc))
                {
                    if (accounts[acc].Connected)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        #region OzData

        public event EventHandler<OzDataTransferEventArgs> OnSubmittingData;
        public event EventHandler<OzDataTransferEventArgs> OnSubmitSuccessful;
        public event EventHandler<OzDataTransferEventArgs> OnSubmitFailed;
        public event EventHandler<OzDataTransferEventArgs> OnDeliverySuccessful;
        public event EventHandler<OzDataTransferEventArgs> OnDeliveryFailed;
        public event EventHandler<OzDataTransferEventArgs> OnDataReceived;

        /// <summary>
        /// Uses the manager's Connection property for the send. Returns true as soon as SendData is
        /// handed the data, which does not mean it was submitted or delivered; those outcomes
        /// arrive later through the forwarded events.
        /// </summary>
        public virtual bool SendData(OzAcc account, OzData data)
        {
            var copy = GetAccountsCopy();
            if (copy.ContainsKey(account))
            {
                OzConnHandler conn = copy[account].Connection;
                if (conn != null)
                {
                    conn.SendData(data);
                    return true;
                }
            }
            // For an unregistered or unconnected account, a fresh handler is built only to carry
            // the account in the Disconnected event. That handler is not registered.
            CallOnDisconnected(new OzConnHandler(account));
            string msg = "Could not send data, because '" + account.RecursiveName() + "' is not connected.";
            if (LogDataTransmissionErrors)
            {
                OzLogger.Log(logSource, LogLevel.Error, msg);
            }
            // Passes a null handler, so SubmitFailed handlers receive args without a connection.
            CallOnSubmitFailed(null, data, msg);
            return false;
        }

        #endregion


        /// <summary>
        /// The delegate is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave a null to invoke. If one handler throws, the later
        /// handlers in the invocation list are not called. The exception is logged, and the method
        /// returns false; no caller here uses that result.
        /// </summary>
        protected bool PerformConnectionEventWithArgs(EventHandler<OzConnEventArgs> ev, OzConnEventArgs args, string eventName = "")
        {
            var copy = ev;
            if (copy != null)
            {
                try
                {
                    copy(this, args);
                }
                catch (Exception ex)
                {
                    OzLogger.Log(logSource, LogLevel.Error, "Could not perform event " + eventName + " for " + args.ConnHandler.Account.RecursiveName() + ". " + ex.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same pattern as the connection-event wrapper, for data-transfer events; the log line
        /// reads the account through args.ConnHandler.
        /// </summary>
        protected bool PerformDataTransferEventWithArgs(EventHandler<OzDataTransferEventArgs> ev, OzDataTransferEventArgs args, string eventName = "")
        {
            var copy = ev;
            if (copy != null)
            {
                try
                {
                    copy(this, args);
                }
                catch (Exception ex)
                {
                    OzLogger.Log(logSource, LogLevel.Error, "Could not perform data transfer event " + eventName + " for " + args.ConnHandler.Account.RecursiveName() + ". " + ex.Message);
                    return false;
                }
            }

            return true;
        }



        protected void CallOnSubmittingData(OzConnHandler conn, OzData d)
        {
            PerformDataTransferEventWithArgs(OnSubmittingData, new OzDataTransferEventArgs(d, conn, ""), "OnSubmittingData");
        }

        protected void CallOnDataReceived(OzConnHandler conn, OzData d)
        {
            PerformDataTransferEventWithArgs(OnDataReceived, new OzDataTransferEventArgs(d, conn, ""), "OnDataReceived");
        }

        protected void CallOnSubmitSuccessful(OzConnHandler conn, OzData d)
        {
            PerformDataTransferEventWithArgs(OnSubmitSuccessful, new OzDataTransferEventArgs(d, conn, ""), "SubmitSuccessful");
        }

        /// <summary>
        /// When LogDataTransmissionErrors is set, the failure is logged here before SubmitFailed
        /// handlers run.
        /// </summary>
        protected void CallOnSubmitFailed(OzConnHandler conn, OzData d, string errorMessage)
        {
            if (LogDataTransmissionErrors)
            {
                OzLogger.Log(logSource, LogLevel.Error, "Could not send data. " + errorMessage);
            }
            PerformDataTransferEventWithArgs(OnSubmitFailed, new OzDataTransferEventArgs(d, conn, errorMessage), "SubmitFailed");
        }



        protected void CallOnDeliverySuccessful(OzConnHandler conn, OzData d)
        {
            PerformDataTransferEventWithArgs(OnDeliverySuccessful, new OzDataTransferEventArgs(d, conn, ""), "DeliverySuccessful");
        }

        protected void CallOnDeliveryFailed(OzConnHandler conn, OzData d, string errorMessage)
        {
            if (LogDataTransmissionErrors)
            {
                OzLogger.Log(logSource, LogLevel.Error, "Could not send data. " + errorMessage);
            }
            PerformDataTransferEventWithArgs(OnDeliveryFailed, new OzDataTransferEventArgs(d, conn, errorMessage), "DeliveryFailed");
        }


        protected void CallOnConnectionRegistered(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnConnectionRegistered, new OzConnEventArgs(conn), "Connecting");
        }
        protected void CallOnConnectionUnregistered(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnConnectionUnregistered, new OzConnEventArgs(conn), "Connecting");
        }

        protected void CallOnConnecting(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnConnecting, new OzConnEventArgs(conn), "Connecting");
        }
        protected void CallOnConnected(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnConnected, new OzConnEventArgs(conn), "Connected");
        }

        protected void CallOnDisconnecting(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnDisconnecting, new OzConnEventArgs(conn), "Disconnecting");
        }
        protected void CallOnDisconnected(OzConnHandler conn)
        {
            PerformConnectionEventWithArgs(OnDisconnected, new OzConnEventArgs(conn), "Disconnected");
        }

        /// <summary>
        /// Returns a shallow copy taken under the lock. Keys and managers are the stored instances,
        /// so closing or sending through them still affects live connections.
        /// </summary>
        private Dictionary<OzAcc, OzConnManager> GetAccountsCopy()
        {
            Dictionary<OzAcc, OzConnManager> copy = new Dictionary<OzAcc, OzConnManager>();
            lock (accounts)
            {
                foreach (KeyValuePair<OzAcc, OzConnManager> entry in accounts)
                {
                    copy.Add(entry.Key, entry.Value);
                }
            }
            return copy;
        }

        /// <summary>
        /// Also the handler for the boot loader's stop request. Managers are closed outside the
        /// lock, and accounts remain registered afterwards.
        /// </summary>
        public void CloseAllConnections()
        {
            Dictionary<OzAcc, OzConnManager> copy = GetAccountsCopy();

            foreach (KeyValuePair<OzAcc, OzConnManager> entry in copy)
            {
                entry.Value.CloseAllConnections();
            }
        }


        /// <summary>
        /// Catches handler exceptions and logs them; unlike the other wrappers it reports no
        /// result.
        /// </summary>
        public void CallOnAccountRegistered(OzAcc acc)
        {
            var copy = AccountRegistered;
            if (copy != null)
            {
                try
                {
                    copy(this, new OzAccEventArgs(acc));
                }
                catch (Exception ex)
                {
                    OzLogger.Log(logSource, LogLevel.Error, "Could not perform account event AccountRegistgered for " + acc.RecursiveName() + ". " + ex.Message);
                }
            }
        }
        public void CallOnAccountUnregistered(OzAcc acc)
        {
            var copy = AccountUnregistered;
            if (copy != null)
            {
                try
                {
                    copy(this, new OzAccEventArgs(acc));
                }
                catch (Exception ex)
                {
                    OzLogger.Log(logSource, LogLevel.Error, "Could not perform account event AccountUnregistgered for " + acc.RecursiveName() + ". " + ex.Message);
                }
            }
        }
    }
}
