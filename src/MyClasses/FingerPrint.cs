using System;
using System.Security.Cryptography;
using System.Text;

namespace WpfApp1.MyClasses
{
    public static class FingerPrint
    {
        // A stable id of this machine and user: the same hex string on every call.
        public static String Value()
        {
            String source = Environment.MachineName + "|" + Environment.UserName + "|" + Environment.OSVersion + "|" + Environment.ProcessorCount;

            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source))).Replace("-", "");
            }
        }
    }
}
