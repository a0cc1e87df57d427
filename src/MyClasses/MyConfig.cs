using System;
using System.Configuration;

namespace WpfApp1.MyClasses
{
    public static class MyConfig
    {
        public static String SERVER_URL;

        // The shared secret sent with every points request, from App.config (appSetting "secret").
        public static readonly String SECRET = ConfigurationManager.AppSettings["secret"];

        public static void SetServerUrl(String url)
        {
            SERVER_URL = url;
        }

        public static String GetServerUrl()
        {
            return SERVER_URL;
        }
    }
}
