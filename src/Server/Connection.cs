/*
 * An immutable pair of server address and system id, fixed in the constructor; the ServerCallAgent
 * shown here opens the address as the path of its XML data file.
 */
namespace TALDANEX.Server.Agent
{
    /// <summary>
    /// 服务器连接：服务器地址与系统ID
    /// </summary>
    public class Connection
    {
        private string m_ServerAddress;
        private string m_SystemID;

        public Connection(string serverAddress, string systemID)
        {
            m_ServerAddress = serverAddress;
            m_SystemID = systemID;
        }

        public string ServerAddress
        {
            get { return m_ServerAddress; }
        }

        public string SystemID
        {
            get { return m_SystemID; }
        }
    }
}
