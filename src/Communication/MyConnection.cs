using System.Collections.Generic;
using System.Net.Sockets;
using xml;


namespace Communication
{
    /// <summary>
    /// Holds one connection's reconnect counters and configuration. Every property passes straight
    /// through to its field, so socketHandler hands out the same dictionary instance that was
    /// assigned to it.
    /// </summary>
    public class MyConnection : BaseConnection
    {
        // Fields
        private bool needReconnect;
        private Dictionary<int, Socket> sockets;
        private Iniconfig iniConfig;
        private xml.XML clientXML;
        private int linkFailedTimes;
        private int reconnectTimes;

        // Properties
        public bool NeedReconnect { get { return needReconnect; } set { needReconnect = value; } }
        public Dictionary<int, Socket> socketHandler { get { return sockets; } set { sockets = value; } }
        public Iniconfig INIConfig { get { return iniConfig; } set { iniConfig = value; } }
        public int LinkFailedTimes { get { return linkFailedTimes; } set { linkFailedTimes = value; } }
        public int ReconnectTimes { get { return reconnectTimes; } set { reconnectTimes = value; } }
        public xml.XML CLIENTXML { get { return clientXML; } set { clientXML = value; } }
    }
}
