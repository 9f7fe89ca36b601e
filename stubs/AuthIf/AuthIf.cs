// Stand-in for the licence library that no package registry serves, written from the calls in
// Main/AuthForm.cs. It builds the machine's auth data from its Ethernet adapters; the licence
// check itself always refuses, since no licence server or key exists for it here.
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

public static class AuthIf
{
    /// <summary>
    /// The physical addresses of the machine's Ethernet adapters, one line each; null when there
    /// is none.
    /// </summary>
    public static byte[] getAuthdata()
    {
        var addresses = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            .Select(n => n.GetPhysicalAddress().ToString())
            .Where(a => a.Length > 0)
            .ToArray();
        return addresses.Length == 0 ? null : Encoding.ASCII.GetBytes(string.Join("\n", addresses));
    }

    /// <summary>
    /// The licence check: it always refuses.
    /// </summary>
    public static bool checkPassword(string password)
    {
        return false;
    }
}
