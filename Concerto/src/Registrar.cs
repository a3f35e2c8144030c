/*
 * Builds machine-bound identifiers by hashing every pairing of network hardware address and
 * baseboard serial number with a salt, and derives song IDs from them. A client ID is a
 * comma-separated list of uppercase hex MD5 hashes. VerifyClientID accepts any list that shares at
 * least one entry with a freshly generated one, so it still matches if one pairing is unchanged.
 * GenerateSongID maps each entry to a SHA-512 hash, keeping the order.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Management;

namespace Concerto
{
    public static class Registrar
    {
        private static SHA512CryptoServiceProvider SHA = new SHA512CryptoServiceProvider();
        private static MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
        /// <summary>
        /// The salt is itself the 32-character uppercase hex MD5 of a fixed string, computed once
        /// per process.
        /// </summary>
        private static string salt = BitConverter.ToString(MD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>"))).Replace("-", string.Empty);
        
        public static string GenerateClientID()
        {
            string ClientID = "";
            string[] macIDs = GetMacAddresses();
            string[] prcIDs = GetProcessorIDs();
            foreach (string macID in macIDs)
            {
                foreach (string prcID in prcIDs)
                {
                    // Adds one entry per pairing; two interfaces and one board give two
                    // 32-character entries.
                    ClientID += BitConverter.ToString(MD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(macID + prcID + salt))).Replace("-", string.Empty) + ",";
                }
            }
            // Drops the trailing comma.
            return ClientID.Substring(0, ClientID.Length - 1);
        }
        public static bool VerifyClientID(string ID)
        {
            // Compares entries exactly and case-sensitively; the order and count on either side
            // don't matter.
            string[] myIDs = GenerateClientID().Split(new char[]{','});
            string[] otherIDs = ID.Split(new char[]{','});
            bool[] valid = new bool[myIDs.Length];
            for (int i = 0; i < myIDs.Length; i++)
            {
                valid[i] = false;
                for (int j = 0; j < otherIDs.Length; j++)
                {
                    if (myIDs[i].Equals(otherIDs[j]))
                    {
                        valid[i] = true;
                    }
                }
            }
            for (int i = 0; i < valid.Length; i++)
            {
                if(valid[i])return true;
            }
            return false;
        }
        public static string GenerateSongID(string ClientID)
        {
            string[] clientIDs = ClientID.Split(new char[] { ',' });
            string songID = "";
            for (int i = 0; i < clientIDs.Length; i++)
            {
                // Each entry becomes a 128-character hex SHA-512 hash, so "A,B" gives two hashes
                // in that order.
                songID += BitConverter.ToString(SHA.ComputeHash(System.Text.Encoding.ASCII.GetBytes(clientIDs[i] + salt))).Replace("-", string.Empty) + ",";
            }
            return songID.Substring(0, songID.Length - 1);
        }

        private static string[] GetMacAddresses()
        {
            try
            {
                NetworkInterface[] instances = NetworkInterface.GetAllNetworkInterfaces();
                string[] addresses = new string[instances.Length];
                for (int i = 0; i < addresses.Length; i++)
                {
                    // The address is hex without separators; an interface without a hardware
                    // address gives an empty string.
                    addresses[i] = instances[i].GetPhysicalAddress().ToString();
                }
                return addresses;
            }
            catch { return new string[] { "NMA" }; }
        }
        private static string GetTime()
        {
            // Returns the last eight decimal digits of the current tick count.
            return (DateTime.Now.Ticks % 100000000).ToString();
        }
        private static string[] GetProcessorIDs()
        {
            try
            {
                // Despite the method name, this reads baseboard serial numbers. A missing serial
                // throws at ToString and falls back to the placeholder.
                ManagementObjectSearcher s = new ManagementObjectSearcher("SELECT * FROM Win32_baseboard");
                ManagementObjectCollection managementObjects = s.Get();
                string[] address = new String[managementObjects.Count];
                int i = 0;
                foreach (ManagementObject managementObject in managementObjects)
                {
                    address[i] = managementObject["SerialNumber"].ToString();
                    i++;
                }
                return address;
            }
            catch { return new string[] { "NPID" }; }
        }
    }
}
