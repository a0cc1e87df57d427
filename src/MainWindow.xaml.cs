/*
 * Drives a WPF window that finds a reachable server address, shows it, and offers login and update
 * download against it. At startup, and again from the check-again button, CheckData pings a host.
 * If an address is stored encrypted in Settings, CheckSaveData probes it. Otherwise, or when that
 * probe fails, InitializeNewData fetches candidates from several data hosts and probes them along
 * with the stored banned entries. A working address goes to MyConfig.SetServerUrl and, encrypted,
 * to Settings. DisplayFinalResults and CheckVersion then read the JSON reply that came with it,
 * and later login and update steps build their URLs from MyConfig.GetServerUrl().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using WpfApp1.MyClasses;
using WpfApp1.Properties;

namespace WpfApp1
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Read once from the executing assembly file's ProductVersion; CheckVersion compares the
        /// server's reported version against it as an exact string.
        /// </summary>
        private readonly String APP_VERSION = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductVersion;

        /// <summary>
        /// Set only by CheckVersion when the server reports a different version;
        /// downloadUpdateBtn_Click treats null or empty as no known update and shows a message
        /// instead of a save dialog.
        /// </summary>
        private String APP_VERSION_DLFILEURL;
        /// <summary>
        /// Suggested file name from the server reply; when empty, the save dialog falls back to
        /// ba.bq.I().
        /// </summary>
        private String APP_VERSION_DLFILENAME;

        private SecureEncrypt secureEncrypt;
        private readonly NetworkUtils networkUtils = new NetworkUtils();
      
        public MainWindow()
        {
            InitializeComponent();
           
            secureEncrypt = new SecureEncrypt();

            // The optional controls start hidden, so the link, update, tab and login-status
            // controls appear only after a server has answered or a check has run.
            openUrlButton.Visibility = Visibility.Hidden;
            checkAgainButton.Visibility = Visibility.Hidden;
            downloadUpdateBtn.Visibility = Visibility.Hidden;
            downloadUpdateProgress.Visibility = Visibility.Hidden;

            tabIpButton.Visibility = Visibility.Hidden;
            tabPtsButton.Visibility = Visibility.Hidden;

            loginStatusLabel.Visibility = Visibility.Hidden;

            versionLabel.Content = ba.bq.a() + APP_VERSION;

            // Initial Data Check
            CheckData();
        }

        #region Initial-Check-Data
        /// <summary>
        /// Resets the label to its pending state and disables both buttons, then branches on a
        /// reachability ping: reachable with a stored address goes to CheckSaveData, reachable
        /// without one goes to InitializeNewData, and unreachable shows the retry button. It is
        /// also the retry path from checkAgainButton_Click.
        /// </summary>
        private void CheckData()
        {
            ipAddrSavedLabel.Content = ba.bq.B();
            ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.b());
            openUrlButton.IsEnabled = false;
            checkAgainButton.IsEnabled = false;

            try
            {
                // Only the ping's boolean is used; anything it throws lands in the catch below and
                // is shown in a message box.
                if (networkUtils.PingUrl(ba.bq.C()))
                {
                    // Settings holds the address encrypted, and comparing with ba.bq.c() tells
                    // whether one was stored, since InitializeNewData writes that same value to
                    // clear it.
                    if (Settings.Default.ipSaved != ba.bq.c())
                    {
                        // Check Saved IP
                        string ipAddressSaved = secureEncrypt.MakeDecrypted(Settings.Default.ipSaved);
                        ipAddrSavedLabel.Content = ipAddressSaved;
                        ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.D());

                        // CheckSaveData is async void, so this try block covers only the part that
                        // runs before its first await; later exceptions do not reach the catch
                        // below.
                        CheckSaveData(ipAddressSaved);
                    }
                    else
                    {
                        ipAddrSavedLabel.Content = ba.bq.B();
                        ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.b());

                        InitializeNewData();
                    }

                }
                else
                {
                    ipAddrSavedLabel.Content = ba.bq.d();
                    ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.E());

                    openUrlButton.Visibility = Visibility.Hidden;
                    // Only the retry button is offered, enabled here after the top of CheckData
                    // disabled it.
                    checkAgainButton.Visibility = Visibility.Visible;
                    checkAgainButton.IsEnabled = true;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            
        }
        #endregion

        #region Function-CheckingSavedIP
        /// <summary>
        /// Probes just the stored address with no banned entries. On success it follows the same
        /// steps as the success branch of InitializeNewData; on failure it falls back to full
        /// rediscovery.
        /// </summary>
        private async void CheckSaveData(string ipAddressSaved)
        {
            string[] IpAddressArray = { ipAddressSaved };
            string[] IpBannedArray = new string[] { };

            Console.WriteLine(ba.bq.af() + ipAddressSaved);
           
            Dictionary<string, List<string>> webStatus = await networkUtils.WebStatusCheckList(IpAddressArray, IpBannedArray);

            // The code reads entry 0 of the ba.bq.aG() list as the active address, together with
            // entry 0 of the ba.bq.ag() list, which it parses as the reply JSON.
            if (webStatus[ba.bq.aG()].Count > 0)
            {
                try
                {
                    dynamic message = JObject.Parse(webStatus[ba.bq.ag()][0]);

                    string ipAddressActive = webStatus[ba.bq.aG()][0];
                    // The server URL has to be set before CheckVersion, which builds the download
                    // URL from MyConfig.GetServerUrl().
                    MyConfig.SetServerUrl(ba.bq.aH() + ipAddressActive);

                    DisplayFinalResults(ipAddressActive, message);
                    CheckVersion(message);

                    Console.WriteLine(ba.bq.ai());
                }
                catch (JsonReaderException ex)
                {
                    Console.WriteLine(ba.bq.aJ() + ex.Message);
                }
            }
            else
            {
                ipAddrSavedLabel.Content = ba.bq.B();
                ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.b());

                InitializeNewData();
            }
        }
        #endregion

        #region Function-InitializeNewData
        /// <summary>
        /// Builds a candidate list from the data hosts' JSON, adds the decrypted banned list from
        /// Settings, probes the candidates, and stores both the winner and any newly reported
        /// banned entries. A JSON parse failure is only logged, which leaves the candidate list
        /// empty, so the no-candidates branch shows the retry button.
        /// </summary>
        private async void InitializeNewData()
        {
            List<string> IpList = new List<string>();
            List<string> IpBannedList = new List<string>();

            try
            {
                // Array of data host urls.
                string[] primaryDataHosts = new string[] { ba.bq.aj(),ba.bq.aK(),ba.bq.ak(), ba.bq.aL(), ba.bq.al(), ba.bq.aM(), ba.bq.am() };

                string json = await networkUtils.DataHostCheckList(primaryDataHosts);

                var message = JObject.Parse(json);

                // The entry under the ba.bq.aN() key has to be an array whose elements convert to
                // string.
                foreach (string IpAddress in message[ba.bq.aN()])
                {
                    IpList.Add(IpAddress);
                }
            }
            catch (JsonReaderException e)
            {
                Console.WriteLine(ba.bq.aJ() + e.Message);
            }

            if (Settings.Default.ipBanned != ba.bq.c())
            {
                string decryptedIPBannedList = secureEncrypt.MakeDecrypted(Settings.Default.ipBanned);
                // Entries are split on ';' with empty pieces dropped, so a trailing separator is
                // harmless: 'ab;cd;' yields two entries.
                string[] bannedIpsArray = decryptedIPBannedList.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string IpAddress in bannedIpsArray)
                {
                    IpBannedList.Add(IpAddress);
                }
            }

            string[] IpAddressArray = IpList.ToArray();
            string[] IpBannedArray = IpBannedList.ToArray();

            if (IpAddressArray.Length > 0)
            {
                Console.WriteLine(ba.bq.an() + IpAddressArray.Length.ToString());

                Dictionary<string, List<string>> webStatus = await networkUtils.WebStatusCheckList(IpAddressArray, IpBannedArray);

                if (webStatus[ba.bq.aG()].Count > 0)
                {
                    try
                    {
                        dynamic message = JObject.Parse(webStatus[ba.bq.ag()][0]);

                        string ipAddressActive = webStatus[ba.bq.aG()][0];
                        MyConfig.SetServerUrl(ba.bq.aH() + ipAddressActive);

                        DisplayFinalResults(ipAddressActive, message);
                        CheckVersion(message);

                        Console.WriteLine(ba.bq.aO());
                    }
                    catch (JsonReaderException ex)
                    {
                        Console.WriteLine(ba.bq.ao() + ex.Message);
                    }
                }
                else
                {
                    // No candidate answered, so the server URL and both stored Settings values are
                    // reset to the ba.bq.c() value, and the next CheckData takes the rediscovery
                    // path again.
                    MyConfig.SetServerUrl(ba.bq.c());

                    ipAddrSavedLabel.Content = ba.bq.aP();
                    checkAgainButton.IsEnabled = true;
                    checkAgainButton.Visibility = Visibility.Visible;

                    Settings.Default.ipSaved = ba.bq.c();
                    Settings.Default.ipBanned = ba.bq.c();
                    Settings.Default.Save();
                }

                // Save New Banned IPs
                if (webStatus[ba.bq.ap()].Count > 0)
                {
                    // Runs whether or not an address answered and replaces the stored banned list,
                    // so earlier entries not reported again are dropped. Each entry is followed by
                    // the ba.bq.aQ() value, and the whole string is encrypted once at the end.
                    Settings.Default.ipBanned = ba.bq.c();

                    foreach(string banned in webStatus[ba.bq.ap()])
                    {
                        Settings.Default.ipBanned += banned + ba.bq.aQ();
                    }

                    Settings.Default.ipBanned = secureEncrypt.MakeEncrypted(Settings.Default.ipBanned);
                    Settings.Default.Save();
                }
            }
            else
            {
                // The data hosts yielded no candidates, so nothing was probed and Settings stays
                // as it was.
                ipAddrSavedLabel.Content = ba.bq.aP();
                checkAgainButton.IsEnabled = true;
                checkAgainButton.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Additional-Functions
        /// <summary>
        /// Stores the winning address encrypted, shows it, and swaps the retry button for the
        /// open-link button. The tabs appear only when the reply's connection flag is true. A
        /// stored login then calls LoginSetData at once, which works because the server URL has
        /// already been set.
        /// </summary>
        private void DisplayFinalResults(string ipAddress, dynamic message)
        {
            // save ip address
            Settings.Default.ipSaved = secureEncrypt.MakeEncrypted(ipAddress);
            Settings.Default.Save();

            // display ip address
            ipAddrSavedLabel.Content = ipAddress;
            ipAddrSavedLabel.Foreground = GetColorFromHexa(ba.bq.e());

            openUrlButton.Visibility = Visibility.Visible;
            openUrlButton.IsEnabled = true;
            checkAgainButton.Visibility = Visibility.Hidden;

            if(message.connection == true)
            {
                tabIpButton.Visibility = Visibility.Visible;
                tabPtsButton.Visibility = Visibility.Visible;

                // Assigning through dynamic converts the reply's text token to a string.
                ptsInfoTextBox.Text = message.text;

                if(Settings.Default.userLogin != ba.bq.c())
                {
                    loginTextBox.Text = Settings.Default.userLogin;
                    LoginSetData();
                }
            }
        }
        /// <summary>
        /// Any inequality, not only a newer version, shows the update button. The download URL is
        /// the current server URL with the reply's dlfile path appended directly, so
        /// MyConfig.SetServerUrl must already have run.
        /// </summary>
        private void CheckVersion(dynamic message)
        {
            if ((string)message.version != APP_VERSION)
            {
                downloadUpdateBtn.Visibility = Visibility.Visible;
                downloadUpdateBtn.Content = ba.bq.g() + (string)message.version;

                APP_VERSION_DLFILEURL = MyConfig.GetServerUrl() + (string)message.dlfile;
                APP_VERSION_DLFILENAME = (string)message[ba.bq.h()];
            }
        }

        /// <summary>
        /// Disables the button while the request runs. A ba.bq.at() status locks the login box,
        /// stores the login and shows the result value, the ba.bq.aW() field or a fallback message.
        /// Any other status, or the failure value from RemoteUrlLoad, re-enables the button for
        /// another try.
        /// </summary>
        private async void LoginSetData()
        {
            loginSetButton.IsEnabled = false;

            Dictionary<string, string> urlparams = new Dictionary<string, string>();
            // The request target travels in the same dictionary under the ba.bq.aR() key;
            // RemoteUrlLoad reads it back before sending the whole dictionary.
            urlparams[ba.bq.aq()] = MyConfig.SECRET;
            urlparams[ba.bq.aR()] = MyConfig.GetServerUrl() + ba.bq.ar();
            urlparams[ba.bq.aS()] = loginTextBox.Text;
            urlparams[ba.bq.@as()] = FingerPrint.Value();

            var data = await RemoteUrlLoad(urlparams);

            if (data != ba.bq.c())
            {
                try
                {
                    dynamic reply = JObject.Parse(data);

                    if (reply.status == ba.bq.at())
                    {
                        loginTextBox.IsEnabled = false;

                        loginSetButton.Foreground = GetColorFromHexa(ba.bq.aU());
                        loginSetButton.Content = ba.bq.au();

                        // Save login
                        Settings.Default.userLogin = loginTextBox.Text;
                        Settings.Default.Save();

                        // The result and ba.bq.aW() fields are compared through dynamic JToken
                        // conversion, so they need numeric values; for example, a result of 3
                        // shows the ba.bq.av() prefix followed by 3.
                        if (reply.result > 0)
                        {
                            loginStatusLabel.Content = ba.bq.av() + reply.result;
                            loginStatusLabel.Foreground = GetColorFromHexa(ba.bq.e());
                            loginStatusLabel.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            if(reply[ba.bq.aW()] > 0)
                            {
                                loginStatusLabel.Content = ba.bq.aw() + reply[ba.bq.aW()];
                                loginStatusLabel.Foreground = GetColorFromHexa(ba.bq.e());
                                loginStatusLabel.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                loginStatusLabel.Content = ba.bq.aX();
                                loginStatusLabel.Foreground = GetColorFromHexa(ba.bq.D());
                                loginStatusLabel.Visibility = Visibility.Visible;
                            }
                            
                        }
                        
                    }
                    else
                    {
                        loginSetButton.IsEnabled = true;

                        loginStatusLabel.Content = ba.bq.ax() + reply[ba.bq.aY()];
                        loginStatusLabel.Foreground = GetColorFromHexa(ba.bq.E());
                        loginStatusLabel.Visibility = Visibility.Visible;
                    }

                }
                catch (JsonReaderException e)
                {
                    // A malformed reply is only logged, and loginSetButton stays disabled.
                    Console.WriteLine(ba.bq.ay() + e.Message);
                }

            }
            else
            {
                loginSetButton.IsEnabled = true;

                loginStatusLabel.Content = ba.bq.ax();
                loginStatusLabel.Foreground = GetColorFromHexa(ba.bq.E());
                loginStatusLabel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Never throws: any failure is logged and the initial ba.bq.c() value is returned, which
        /// is the value LoginSetData tests for.
        /// </summary>
        private async Task<string> RemoteUrlLoad(Dictionary<string, string> urlparams)
        {
            string data = ba.bq.c();

            try
            {
                var remote_url = urlparams[ba.bq.aR()];
                Console.WriteLine(ba.bq.aZ() + remote_url);

                data = await networkUtils.ReadDataAsync(remote_url, urlparams);

                Console.WriteLine(ba.bq.az() + data);
            }

            catch (Exception ex)
            {
                Console.WriteLine(ba.bq.BA() + ex.Message);
            }

            return data;
        }

        /// <summary>
        /// Returns true only for an exact match with one ';'-separated entry: 'ab' is found in
        /// 'ab;cd;' but 'a' is not. If either argument equals the ba.bq.c() value, the check is
        /// skipped and false is returned.
        /// </summary>
        public bool IsIpBanned(String checkIpString, String bannedIpsString)
        {
            if (checkIpString != ba.bq.c() && bannedIpsString != ba.bq.c())
            {
                string[] bannedIpsArray = bannedIpsString.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if (bannedIpsArray.Contains(checkIpString))
                {
                    return true;
                }
            }
            return false;
        }

        public String GetRandomItemStringArray(string[] list)
        {
            Random random = new Random();
            // Random.Next(0, Length) yields an index from 0 to Length - 1; the array needs at
            // least one element, since an empty one gives index 0 and the lookup throws
            // IndexOutOfRangeException.
            int index = random.Next(0, list.Length);

            Console.WriteLine(list[index]);
            return list[index];
        }

        /// <summary>
        /// Expects '#AARRGGBB': characters 1–2 are alpha, followed by red, green and blue, each
        /// parsed in base 16. For example, '#FF00FF00' gives A=255, R=0, G=255, B=0. A shorter
        /// string throws ArgumentOutOfRangeException from Substring, and non-hex digits throw
        /// FormatException.
        /// </summary>
        private SolidColorBrush GetColorFromHexa(String hexaColor)
        {
            return new SolidColorBrush(Color.FromArgb(Convert.ToByte(hexaColor.Substring(1, 2), 16),
                                                         Convert.ToByte(hexaColor.Substring(3, 2), 16),
                                                         Convert.ToByte(hexaColor.Substring(5, 2), 16),
                                                         Convert.ToByte(hexaColor.Substring(7, 2), 16)));
        }
        #endregion

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Starts an asynchronous download and wires its progress and completion to the update
        /// button and progress bar. On success it launches the saved file and closes the window. On
        /// error it shows the message, re-attaches the click handler that downloadUpdateBtn_Click
        /// removed, and restores the button so the user can retry.
        /// </summary>
        private void DlFile(string urlFrom, string saveTo)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadProgressChanged += (sender, e) =>
                {
                    downloadUpdateBtn.Visibility = Visibility.Hidden;
                    downloadUpdateBtn.Content = ba.bq.Ba() + e.ProgressPercentage.ToString() + ba.bq.BB();
                    // Only values below 100 are copied to the bar; the completion handler takes
                    // over at the end.
                    if (e.ProgressPercentage < 100)
                    {
                        downloadUpdateProgress.Value = e.ProgressPercentage;
                    }

                };
                client.DownloadFileCompleted += (sender, e) =>
                {
                    if (e.Error == null && !e.Cancelled)
                    {
                        downloadUpdateBtn.Content = ba.bq.Bb();
                        Process.Start(saveTo);
                        Close();
                    }
                    else
                    {
                        MessageBox.Show(e.Error.Message);
                        downloadUpdateBtn.Click += downloadUpdateBtn_Click;
                        downloadUpdateBtn.Visibility = Visibility.Visible;
                        downloadUpdateProgress.Visibility = Visibility.Hidden;
                    }
                };
                client.DownloadFileAsync(new Uri(urlFrom), saveTo);
            }
        }

        /// <summary>
        /// Opens MyConfig.SERVER_URL through the shell, so the operating system's default handler
        /// for it runs.
        /// </summary>
        private void openUrlButton_Click(object sender, RoutedEventArgs e)
        {
            Process itemProcess = new Process();
            itemProcess.StartInfo.UseShellExecute = true;
            itemProcess.StartInfo.FileName = MyConfig.SERVER_URL;
            itemProcess.Start();
        }

        private void checkAgainButton_Click(object sender, RoutedEventArgs e)
        {
            CheckData();
        }

        /// <summary>
        /// Acts only once CheckVersion has set a download URL. After the user picks a path, the
        /// click handler is detached so further clicks cannot start a second download; DlFile
        /// re-attaches it if the download fails.
        /// </summary>
        private void downloadUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(APP_VERSION_DLFILEURL))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.FileName = String.IsNullOrEmpty(APP_VERSION_DLFILENAME) ? ba.bq.I() : APP_VERSION_DLFILENAME;
                saveFileDialog.DefaultExt = ba.bq.i();
                saveFileDialog.Filter = ba.bq.J();

                bool? result = saveFileDialog.ShowDialog();

                if (result == true)
                {
                    //save file
                    downloadUpdateBtn.Content = ba.bq.j();
                    downloadUpdateBtn.Click -= downloadUpdateBtn_Click;
                    downloadUpdateProgress.Value = 0;
                    downloadUpdateProgress.Visibility = Visibility.Visible;
                    DlFile(APP_VERSION_DLFILEURL, saveFileDialog.FileName);
                }
            }
            else
            {
                MessageBox.Show(ba.bq.K());
            }
        }

        private void tabIpButton_Click(object sender, RoutedEventArgs e)
        {
            // Selects the first tab; the two buttons swap background colours to mark which one is
            // active.
            tabControl.SelectedIndex = 0;

            tabIpButton.Background = GetColorFromHexa(ba.bq.b());
            tabPtsButton.Background = GetColorFromHexa(ba.bq.k());
        }

        private void tabPtsButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of tabIpButton_Click for the second tab, with the colours reversed.
            tabControl.SelectedIndex = 1;

            tabIpButton.Background = GetColorFromHexa(ba.bq.k());
            tabPtsButton.Background = GetColorFromHexa(ba.bq.b());
        }

        private void loginSetButton_Click(object sender, RoutedEventArgs e)
        {
            // Manual trigger of the login request; DisplayFinalResults calls the same method when
            // a stored login exists.
            LoginSetData();
        }
    }
}
