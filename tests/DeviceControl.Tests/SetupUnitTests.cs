/*
 * Checks SetupUnit, which sends a unit new network settings by broadcast, against a helper process
 * that plays the unit and prints each settings line it takes on standard output. The tests run
 * only where DEVICECONTROL_TEST_PEER is set, and xUnit skips them elsewhere. Each test builds its
 * request with Setup. Where a unit should answer, the test starts the helper with StartUnit and
 * kills it in finally. The failure tests read the error codes eID_0034 and eID_0033 from the
 * server's answer.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DeviceControl.Tests
{
    /// <summary>
    /// SetupUnit broadcasts: these run only inside the network namespace that tests/run makes, which
    /// names its peer host (an address that answers ping) in DEVICECONTROL_TEST_PEER.
    /// </summary>
    public sealed class InTestNamespaceFactAttribute : FactAttribute
    {
        public InTestNamespaceFactAttribute()
        {
            // Setting Skip in the constructor makes xUnit report each test marked with this
            // attribute as skipped instead of running it.
            if (Environment.GetEnvironmentVariable("DEVICECONTROL_TEST_PEER") == null)
            {
                Skip = "broadcasts: runs only inside the network namespace made by tests/run";
            }
        }
    }

    [Collection("server")]
    public class SetupUnitTests
    {
        private const string UnitMac = "02-00-00-00-00-01";
        private const string UnitAddress = "10.199.0.10";

        private readonly ServerFixture server;

        public SetupUnitTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Starts the helper beside the test assembly with the unit's MAC, address, mask, gateway
        /// and port. Standard output is redirected so the tests can read the settings lines it
        /// prints.
        /// </summary>
        private static Process StartUnit()
        {
            Process unit = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup-unit-standin"),
                                                              UnitMac + " " + UnitAddress + " 255.255.255.0 10.199.0.1 80")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The first line reports the starting static address. Reading it here leaves the next
            // ReadLine for the settings that SetupUnit sends.
            Assert.StartsWith("settings type=static ip=" + UnitAddress + " ", unit.StandardOutput.ReadLine());
            return unit;
        }

        /// <summary>
        /// Builds a SetupUnit request aimed at the helper's MAC and address. The defaults give
        /// iptype "2" with manual DNS; the DHCP test passes iptype "0", and the no-ack test passes
        /// checkFlg "False".
        /// </summary>
        private static object Setup(string address, string iptype = "2", bool dns = true, string checkFlg = "True")
        {
            return new
            {
                orgipaddress = UnitAddress, clientMac = UnitMac, unitModelName = "CAM:DECT", iptype = iptype, portnumber = "8080",
                ipaddress = address, subnetmask = "255.255.0.0", defaultgatway = "10.199.0.254",
                dnstype = dns ? "DnsManual" : "DnsAuto", primarydns = dns ? "10.199.0.53" : null, secondarydns = dns ? "10.199.0.54" : null, checkFlg = checkFlg
            };
        }

        [InTestNamespaceFact]
        public void SetupUnitGivesTheUnitAStaticAddressAndLooksItUp()
        {
            using (Client client = new Client(server))
            using (Process unit = StartUnit())
            {
                try
                {
                    Assert.Equal("ack", client.Call("SetupUnit", Setup("10.199.0.20"))["value"]);
                    // The line shows each field the server passed on: new address, mask, gateway,
                    // both DNS servers and port 8080.
                    Assert.Equal("settings type=static ip=10.199.0.20 mask=255.255.0.0 gateway=10.199.0.254 dns=10.199.0.53,10.199.0.54 port=8080",
                                 unit.StandardOutput.ReadLine());

                    // without DNS servers: 0.0.0.0 is sent, and the unit reports it back
                    Assert.Equal("ack", client.Call("SetupUnit", Setup("10.199.0.21", dns: false))["value"]);
                    Assert.Equal("settings type=static ip=10.199.0.21 mask=255.255.0.0 gateway=10.199.0.254 dns=0.0.0.0,0.0.0.0 port=8080",
                                 unit.StandardOutput.ReadLine());
                }
                finally
                {
                    // Disposing a Process does not end it, so the helper is killed here even when
                    // an assertion above fails.
                    unit.Kill();
                }
            }
        }

        /// <summary>No DHCP server here: the unit's lookup reply shows no address, and the wait for one ends after two minutes.</summary>
        [InTestNamespaceFact]
        public void SetupUnitByDhcpFailsWhenTheUnitGetsNoAddress()
        {
            using (Client client = new Client(server))
            using (Process unit = StartUnit())
            {
                try
                {
                    // Send plus Next is used instead of Call so the wait for the answer can be set
                    // to 180000 ms, longer than the server's two-minute wait.
                    client.Send("request", "SetupUnit", Setup("0.0.0.0", iptype: "0"));
                    Assert.Equal("eID_0034", client.Next("SetupUnit", 180000)["error_code"]);
                }
                finally
                {
                    unit.Kill();
                }
            }
        }

        /// <summary>No unit answers: the three tries wait 10 s each for an ack, and the sockets they opened on UDP 10669 are closed.</summary>
        [InTestNamespaceFact]
        public void SetupUnitThatNoUnitAcksFailsAndClosesItsSockets()
        {
            using (Client client = new Client(server))
            {
                client.Send("request", "SetupUnit", Setup("10.199.0.22", checkFlg: "False"));
                // 120000 ms leaves room for the three tries of 10 s each.
                Assert.Equal("eID_0034", client.Next("SetupUnit", 120000)["error_code"]);
                // /proc/net/udp lists local ports in hex, and 0x29AD is 10669. No line with that
                // port means each socket the tries opened is closed.
                Assert.DoesNotContain(":29AD ", File.ReadAllText("/proc/net/udp"));
            }
        }

        [InTestNamespaceFact]
        public void SetupUnitToAnAddressThatAnswersPingIsRefused()
        {
            using (Client client = new Client(server))
            {
                // The peer answers ping, so the server refuses the address with eID_0033 without
                // any unit running.
                Assert.Equal("eID_0033", client.Call("SetupUnit", Setup(Environment.GetEnvironmentVariable("DEVICECONTROL_TEST_PEER")))["error_code"]);
            }
        }
    }
}
