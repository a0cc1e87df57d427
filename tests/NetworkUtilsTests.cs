/*
 * Runs NetworkUtils against the local site that SiteFixture starts once for the class on a free
 * loopback port. Failure cases use deadAddress, a port that was free when picked and where nothing
 * is expected to listen.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Site;
using WpfApp1.MyClasses;
using Xunit;

// Starts the stand-in site in-process on a free loopback port, once for these tests.
public class SiteFixture : IDisposable
{
    public readonly string Address = "127.0.0.1:" + FreePort();
    private readonly HttpListener listener;

    public SiteFixture()
    {
        listener = StandInSite.Start(Url("/"));
    }

    public string Url(string path)
    {
        return ba.bq.aH() + Address + path;
    }

    public static int FreePort()
    {
        // Port 0 lets the OS choose a free port, and the probe is stopped at once so that the port
        // can be handed to the site or left dead.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        listener.Stop();
    }
}

public class NetworkUtilsTests : IClassFixture<SiteFixture>
{
    private readonly SiteFixture site;
    private readonly NetworkUtils networkUtils = new NetworkUtils();
    private readonly string deadAddress = "127.0.0.1:" + SiteFixture.FreePort();
    private readonly string hostsPath = new Uri(ba.bq.aK()).AbsolutePath;

    public NetworkUtilsTests(SiteFixture site)
    {
        this.site = site;
    }

    [Fact]
    public void PingUrlIsTrueOnlyForASuccessStatus()
    {
        Assert.True(networkUtils.PingUrl(site.Url("/")));
        Assert.False(networkUtils.PingUrl(site.Url("/nothing-here")));
        Assert.False(networkUtils.PingUrl(ba.bq.aH() + deadAddress + "/"));
    }

    [Fact]
    public async Task DataHostCheckListSkipsDeadHostsAndNonObjects()
    {
        // The first host fails with WebException, and the second gives either a 404 or a body that
        // is not a JSON object, so the third host's list is what comes back.
        string json = await networkUtils.DataHostCheckList(new[] { ba.bq.aH() + deadAddress + hostsPath, site.Url("/update.txt"), site.Url(hostsPath) });

        Assert.Contains("127.0.0.1:5080", JObject.Parse(json)[ba.bq.aN()].ToObject<List<string>>());

        string none = await networkUtils.DataHostCheckList(new[] { ba.bq.aH() + deadAddress + hostsPath });
        // With no host answering, the fallback value comes back, and it does not parse as a JSON
        // object.
        Assert.Equal(ba.bq.c(), none);
        Assert.Throws<JsonReaderException>(() => JObject.Parse(none));
    }

    [Fact]
    public async Task WebStatusCheckListSortsLiveAndDeadAndSkipsBanned()
    {
        string banned = "127.0.0.1:" + SiteFixture.FreePort();

        // The banned address is never asked, so it lands in neither list.
        Dictionary<string, List<string>> data = await networkUtils.WebStatusCheckList(new[] { deadAddress, site.Address, banned }, new[] { banned });

        Assert.Equal(new[] { site.Address }, data[ba.bq.aG()]);
        Assert.True((bool)JObject.Parse(data[ba.bq.ag()][0])["connection"]);
        Assert.Equal(new[] { deadAddress }, data[ba.bq.ap()]);
    }

    [Fact]
    public async Task ReadDataAsyncPostsTheLoginForItsPoints()
    {
        // The login travels as the form field named by ba.bq.aS(), which the site reads back to
        // look up the account's points.
        JObject known = JObject.Parse(await networkUtils.ReadDataAsync(site.Url(ba.bq.ar()), new Dictionary<string, string> { [ba.bq.aS()] = "alice" }));
        Assert.Equal(ba.bq.at(), (string)known["status"]);
        Assert.Equal(120, (int)known["result"]);

        JObject empty = JObject.Parse(await networkUtils.ReadDataAsync(site.Url(ba.bq.ar()), new Dictionary<string, string> { [ba.bq.aS()] = "" }));
        Assert.NotEqual(ba.bq.at(), (string)empty["status"]);
        Assert.NotNull(empty[ba.bq.aY()]);

        // A dead host makes the WebException escape, since ReadDataAsync catches nothing.
        await Assert.ThrowsAsync<WebException>(() => networkUtils.ReadDataAsync(ba.bq.aH() + deadAddress + ba.bq.ar(), new Dictionary<string, string>()));
    }
}
