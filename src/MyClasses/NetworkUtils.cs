/*
 * Wraps WebClient for the app's network checks: a blocking reachability test, picking the first
 * data host that serves a JSON object, sorting addresses into those that answered (with their
 * bodies) and those that failed, and a form POST. Each call makes its own WebClient and keeps no
 * state, and the list methods try hosts one after another in the given order. Only WebException is
 * caught, plus JsonReaderException when picking a data host, and ReadDataAsync catches nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WpfApp1.MyClasses
{
    public class NetworkUtils
    {
        // True when a GET of url answers with a success status.
        public bool PingUrl(String url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // A non-success status or a connection failure both surface as WebException,
                    // so the body itself is not needed.
                    client.DownloadString(url);
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        // The body of the first data host, in the given order, that answers with a JSON object.
        public async Task<String> DataHostCheckList(String[] dataHosts)
        {
            foreach (String dataHost in dataHosts)
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        String json = await client.DownloadStringTaskAsync(dataHost);
                        // Parsing only validates: a JSON array or plain text throws
                        // JsonReaderException, and the next host is tried.
                        JObject.Parse(json);
                        return json;
                    }
                }
                catch (WebException)
                {
                }
                catch (JsonReaderException)
                {
                }
            }
            // Reached when every host failed or none gave an object, and also for an empty list.
            return ba.bq.c();
        }

        // Asks each address not banned: those that answered with their bodies, and those that did not.
        public async Task<Dictionary<String, List<String>>> WebStatusCheckList(String[] ipAddresses, String[] bannedIps)
        {
            Dictionary<String, List<String>> result = new Dictionary<String, List<String>>();
            result[ba.bq.aG()] = new List<String>();
            result[ba.bq.ag()] = new List<String>();
            result[ba.bq.ap()] = new List<String>();

            // Banned entries are matched by exact string, and addresses are asked one after
            // another, so an address that answered and its body share the same index in their two
            // lists.
            foreach (String ipAddress in ipAddresses.Where(ip => !bannedIps.Contains(ip)))
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        String body = await client.DownloadStringTaskAsync(ba.bq.aH() + ipAddress);
                        result[ba.bq.aG()].Add(ipAddress);
                        result[ba.bq.ag()].Add(body);
                    }
                }
                catch (WebException)
                {
                    result[ba.bq.ap()].Add(ipAddress);
                }
            }
            return result;
        }

        // POSTs urlparams as form fields to url and returns the body.
        public async Task<String> ReadDataAsync(String url, Dictionary<String, String> urlparams)
        {
            NameValueCollection form = new NameValueCollection();
            foreach (KeyValuePair<String, String> param in urlparams)
            {
                form[param.Key] = param.Value;
            }

            using (WebClient client = new WebClient())
            {
                // The values go out as a urlencoded form. A non-success status throws WebException
                // out to the caller, and the body is decoded as UTF-8 whatever the response
                // declares.
                byte[] response = await client.UploadValuesTaskAsync(url, form);
                return Encoding.UTF8.GetString(response);
            }
        }
    }
}
