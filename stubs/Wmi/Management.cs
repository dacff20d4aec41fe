// Stand-in for the System.Management (WMI) types that the pages' getmac()/getCpu()/getinfo() use, compiled into
// the site from source (Mono's System.Management throws). Only what the callers call: ManagementClass(name),
// GetInstances(), ManagementObjectCollection, ManagementObject[name], .Properties[name].Value, Dispose().
// Win32_NetworkAdapterConfiguration is answered from this machine's network interfaces
// (System.Net.NetworkInformation): IPEnabled = up, not loopback and with a hardware address; MacAddress as
// Windows shows it, "AA:BB:CC:DD:EE:FF". Any other class (Win32_Processor, Win32_DiskDrive) has no instances here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace System.Management
{
    /// <summary>
    /// A class path that names a server or namespace (such as
    /// root\cimv2:Win32_NetworkAdapterConfiguration) is compared whole here, so it yields no
    /// instances, where System.Management resolves the path to the class.
    /// </summary>
    public class ManagementClass : IDisposable
    {
        private readonly string className;
        public ManagementClass(string path) { className = path ?? ""; }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            if (className.Equals("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
            {
                NetworkInterface[] nics;
                try { nics = NetworkInterface.GetAllNetworkInterfaces(); }
                catch (NetworkInformationException) { nics = new NetworkInterface[0]; }
                foreach (NetworkInterface nic in nics)
                {
                    byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                    string macText = mac.Length == 0 ? null : BitConverter.ToString(mac).Replace('-', ':').ToUpperInvariant();
                    bool enabled = nic.OperationalStatus == OperationalStatus.Up
                                   && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && macText != null;
                    // Each instance carries only IPEnabled and MacAddress; reading any other
                    // property of the real class, such as IPAddress or Description, throws
                    // ManagementException here.
                    ManagementObject mo = new ManagementObject();
                    mo.Properties.Set("IPEnabled", enabled);
                    mo.Properties.Set("MacAddress", macText);
                    list.Add(mo);
                }
            }
            return new ManagementObjectCollection(list);
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> items;
        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public void Dispose() { }
    }

    public class ManagementObject : IDisposable
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();
        public PropertyDataCollection Properties { get { return properties; } }
        public object this[string propertyName] { get { return properties[propertyName].Value; } }
        public void Dispose() { }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> map = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);
        internal void Set(string name, object value) { map[name] = new PropertyData(value); }

        public PropertyData this[string propertyName]
        {
            get
            {
                PropertyData p;
                if (!map.TryGetValue(propertyName, out p)) throw new ManagementException("Not found");
                return p;
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value) { Value = value; }
        public object Value { get; private set; }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }
}
