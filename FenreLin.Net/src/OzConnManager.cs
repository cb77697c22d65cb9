using System.Collections.Generic;


namespace FenreLin.Net
{
    /// <summary>
    /// OzConnManager is a list of OzConnHandlers and some policies for managing them.
    /// Currently the <see cref="OzAccClient"/> uses OzConnManager. It allows for only 
    /// 1 connection per account for each OzConnManager.
    /// </summary>
    public class OzConnManager {
        /// <summary>
        /// The policy applied when connections are added.
        /// </summary>
        public OzConnManager.ConnectionPolicy connectionPolicy;

        /// <summary>
        /// True iff any OzConnHandler in the list is connected.
        /// </summary>
        public bool Connected {
            get {
                // Scans every handler instead of stopping at the first match. The result is true
                // if any handler is connected and false for an empty list.
                bool connected = false;
                lock (connections) {
                    foreach (OzConnHandler conn in connections) {
                        if (conn.IsConnected) {
                            connected = true;
                        }
                    }
                }
                return connected;
            }
        }

        /// <summary>
        /// Returns an active connection if any, null otherwise.
        /// Currently, 99.9% of our code assumes a single connection 
        /// per account, which is wrongthus producing possibly non-deterministic behavior.
        /// </summary>
        public OzConnHandler Connection {
            get {
                // When several handlers are connected, the last one in list order is returned; the
                // result is null if none is connected.
                OzConnHandler conn = null;
                lock (connections) {
                    foreach (OzConnHandler c in connections) {
                        if (c.IsConnected) {
                            conn = c;
                        }
                    }
                }
                return conn;
            }
        }

        /// <summary>
        /// Enforces connection policies before connections are added.
        /// </summary>
        public void AddConnection(OzConnHandler conn) {
            // Under singleConnectionPerAccount, every existing connection is closed and dropped
            // before this one is added, so the list holds only this connection afterwards.
            if (connectionPolicy == ConnectionPolicy.singleConnectionPerAccount) {
                CloseAllConnections();
            }
            lock (connections) {
                connections.Add(conn);
            }
        }

        /// <summary>
        /// Removes connections.
        /// </summary>
        public void RemoveConnection(OzConnHandler conn) {
            lock (connections) {
                if (connections.Contains(conn)) {
                    connections.Remove(conn);
                }
            }
        }

        /// <summary>
        /// Closes all connections in the list and clear the list.
        /// </summary>
        public void CloseAllConnections() {
            // Disconnect runs outside the lock, on a snapshot, so the list is not kept locked
            // while each handler disconnects.
            var tmpConnections = new List<OzConnHandler>();
            lock (connections) {
                foreach (OzConnHandler c in connections) {
                    tmpConnections.Add(c);
                }
            }
            foreach (OzConnHandler c in tmpConnections) {
                c.Disconnect();
            }
            lock (connections) {
                connections.Clear();
            }
        }

        /// <summary>
        /// Returns the number of connections contained in this object.
        /// </summary>
        public int ConnectionCount() {
            return connections.Count;
        }

        private List<OzConnHandler> connections = new List<OzConnHandler>();

        /// <summary>
        /// connectionPolicy is never assigned in this class, so it starts as
        /// singleConnectionPerAccount, the first member.
        /// </summary>
        public enum ConnectionPolicy {
            singleConnectionPerAccount, multiConnectionsPerAccount
        }

        public enum ManagementPolicy {
            UseFirstAvailable, DistributeLoadEvenly, DistributeLoadBasedOnCapacity, FailoverBasedonPriority
        }
    }
}
