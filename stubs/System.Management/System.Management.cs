// STAND-IN for the parts of System.Management (WMI) that SetupUnitProcessor calls. Mono's
// System.Management throws NotImplementedException for them, so on a machine that is not Windows the
// build compiles this file into the program instead of referencing the framework's assembly.
// It does the real work with .NET's own classes: the machine's network interfaces and a real ping.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>A WMI class; only Win32_NetworkAdapterConfiguration is known.</summary>
    public class ManagementClass
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        /// <summary>Win32_NetworkAdapterConfiguration: one instance per network adapter (IPEnabled, MacAddress).</summary>
        public IEnumerable<ManagementObject> GetInstances()
        {
            if (path != "Win32_NetworkAdapterConfiguration")
            {
                throw new NotSupportedException(path);
            }
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(adapter => new ManagementObject(new Dictionary<string, object>
                {
                    { "IPEnabled", adapter.OperationalStatus == OperationalStatus.Up
                                   && adapter.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork) },
                    { "MacAddress", string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))) },
                }))
                .ToList();
        }
    }

    /// <summary>A WMI object; by path only Win32_PingStatus.address='…' (pings once, StatusCode 0 when answered).</summary>
    public class ManagementObject
    {
        private const uint PING_TIMED_OUT = 11010;
        private const int PING_TIMEOUT_MS = 1000;

        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();

        public ManagementObject(string path)
        {
            Match ping = Regex.Match(path, "^Win32_PingStatus\\.address='([^']+)'$");
            if (!ping.Success)
            {
                throw new NotSupportedException(path);
            }
            PingReply reply = new Ping().Send(ping.Groups[1].Value, PING_TIMEOUT_MS);
            Properties["StatusCode"] = new PropertyData(reply.Status == IPStatus.Success ? 0u : PING_TIMED_OUT);
        }

        internal ManagementObject(Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> value in values)
            {
                Properties[value.Key] = new PropertyData(value.Value);
            }
        }

        public object this[string name]
        {
            get { return Properties[name].Value; }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
