/*
 * The module initializer points the plug-in's folders at temporary ones and its orders database
 * and update service at local addresses before any test runs. The cover-charge tests each follow
 * the same steps. WriteCoperto writes the config XML, a Plugin is created, and Coperto() polls the
 * GetCopertoConfig answer until the plug-in has reloaded the file. Each test ends by disposing the
 * plugin and deleting the file, so the next test starts without either. A test that needs a
 * particular service answer starts its own Billing or Updates and points the plug-in at that
 * address. Each host-dependent test opens with Host.Reset, because host data is static and would
 * otherwise carry over between tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CopertoConfigStorage;
using HostStub;
using HostStub.Servers;
using IniFiles;
using OrderFilters;
using Resto.Front.Api.Data.Assortment;
using SmartOrder.Plugin.Base.Util;
using SmartOrderPlugin;
using SmartPlugin.Utils;
using Xunit;

// No test reaches an outside address: the orders database and the update service are stand-ins on 127.0.0.1 unless a test starts its own.
static class StandIns
{
    /// <summary>
    /// Runs once when the test assembly loads, before any test, so every test sees the temporary
    /// folders and the local services; a test that needs other update answers replaces
    /// Common.UpdateServiceUri with its own Updates.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Start()
    {
        TestFolders.UseTemporaryAppData();   // first: the plug-in reads its folders once
        (OrdersBase.MyBaseUrl, Common.UpdateServiceUri) = (new OrdersDatabase().Address, new Updates().Address);
    }
}

// Cover-charge config, INI files, the menu window's usage counters and the update check.
public class ConfigTests
{
    /// <summary>
    /// Sends one GetCopertoConfig request with an empty JSON object straight to
    /// OrderFilters2.ProcessResponse, with null as its first argument, and returns the only
    /// response: json carries the config and num its revision; Single throws if there is none or
    /// more than one.
    /// </summary>
    static ClientResponse Coperto() =>
        new OrderFilters2().ProcessResponse(null, new List<ClientRequest> { new ClientRequest { command = "GetCopertoConfig", request = "{}" } }).Single();

    /// <summary>
    /// Writes three lines: the opening config and IsActive tags, then the active value alone, then
    /// the closing IsActive tag, the rest and the closing config tag; the test below reads the
    /// second line back as a boolean.
    /// </summary>
    static void WriteCoperto(string active, string rest) =>
        File.WriteAllLines(Plugin.CopertoCfg, new[] { "<config><IsActive>", active, "</IsActive>" + rest + "</config>" });

    [Fact]
    public void EditingCopertoConfigChangesWhatGetCopertoConfigAnswers()
    {
        // The product's user belongs to the Hall through one profile, which is how the answer
        // comes to carry the Hall's id.
        Host.Reset();
        var hall = new HostStub.Section { Name = "Hall" };
        Host.Data.Restaurant.Sections.Add(hall);
        var waiter = new HostStub.User { Name = "Anna" };
        waiter.Profiles.Add(new UserProfile { Section = hall });
        var cover = new HostStub.Product { Name = "Cover", User = waiter };
        Host.Data.Products.Add(cover);
        Plugin.CopertoCfg = Path.Combine(Plugin.CopertoPath, Plugin.CopertoConfigName);
        // The plug-in picks up each later write to the file by itself while it lives; the finally
        // block disposes it.
        var plugin = new Plugin();
        try
        {
            WriteCoperto("true", "<ProductIds><id>" + cover.Id + "</id></ProductIds>");
            // The reload does not happen within the write, so the test polls until the product's
            // name appears instead of asserting at once.
            LifecycleTests.WaitFor(() => Coperto().json.Contains("Cover"));
            var answer = Coperto();
            Assert.Equal(Plugin.CopertoRevision, answer.num);
            Assert.Contains("\"IsActive\":true", answer.json);
            Assert.Contains(hall.Id.ToString(), answer.json);   // the section of the product's user
            Assert.True(System.Convert.ToBoolean(File.ReadAllLines(Plugin.CopertoCfg)[1]));   // Plugin.cs's line read

            cover.Name = "Coperto";
            var (before, total) = (Coperto().num, Plugin.TotalRevision);
            // A product-changed notification makes the plug-in rebuild the config from the host,
            // and the asserts right after Raise expect the new name without waiting; each revision
            // moves by exactly one, for example 4 and 10 become 5 and 11.
            Host.Notifications.Raise(Host.Notifications.ProductChangedSubject, (IProduct)cover);
            Assert.Contains("Coperto", Coperto().json);
            Assert.Equal((before + 1, total + 1), (Coperto().num, Plugin.TotalRevision));   // devices polling CheckRevision see it

            // Switching the config off with no products leaves the answer without the product and
            // without any IsActive key, under a revision that differs from the first answer's.
            WriteCoperto("false", "");
            LifecycleTests.WaitFor(() => !Coperto().json.Contains("Coperto"));
            Assert.DoesNotContain("IsActive", Coperto().json);
            Assert.NotEqual(answer.num, Coperto().num);
        }
        finally { plugin.Dispose(); File.Delete(Plugin.CopertoCfg); }
    }

    [Fact]
    public void CopertoPairsWaitForTheirSectionAndShareIt()
    {
        Host.Reset();
        var hall = new HostStub.Section { Name = "Hall" };   // not in the host yet
        var (cover, kids) = (new HostStub.Product { Name = "Cover" }, new HostStub.Product { Name = "Kids" });
        Host.Data.Products.AddRange(new[] { cover, kids });
        Plugin.CopertoCfg = Path.Combine(Plugin.CopertoPath, Plugin.CopertoConfigName);
        var plugin = new Plugin();
        try
        {
            // Each pair ties one product to the Hall by id, so both pairs name the same section.
            string Pair(HostStub.Product p) => "<i><SectionId>" + hall.Id + "</SectionId><ProductId>" + p.Id + "</ProductId></i>";
            WriteCoperto("true", "<ProductIds><id>" + cover.Id + "</id><id>" + kids.Id + "</id></ProductIds><SectionIdsToProductIds>" + Pair(cover) + Pair(kids) + "</SectionIdsToProductIds>");
            // Polls until the reload that includes the second product is visible.
            LifecycleTests.WaitFor(() => Coperto().json.Contains("Kids"));
            Assert.Contains(hall.Id.ToString(), Coperto().json);   // kept for when the section comes
            Host.Data.Restaurant.Sections.Add(hall);
            Host.Notifications.Raise(Host.Notifications.ProductChangedSubject, (IProduct)cover);
            // The Hall joins the host only now, and a product change prompts the plug-in to look
            // again; the config CopertoConfigHolder then holds is expected to be valid with both
            // products under one section.
            Assert.True(CopertoConfigHolder.GetConfig().IsValid);   // one section, two products
        }
        finally { plugin.Dispose(); File.Delete(Plugin.CopertoCfg); }
    }

    [Fact]
    public void MissingOrBrokenCopertoConfigGivesTheDefault()
    {
        Host.Reset();
        Plugin.CopertoCfg = Path.Combine(Plugin.CopertoPath, Plugin.CopertoConfigName);
        var plugin = new Plugin();
        // A valid inactive file comes first, so the later switch back to active can only come from
        // the default.
        WriteCoperto("false", "");
        LifecycleTests.WaitFor(() => !CopertoConfigHolder.GetConfig().IsActive);
        // The value is not a boolean: loading fails, the error is logged, and the config falls
        // back to the default, which is active.
        WriteCoperto("maybe", "");
        LifecycleTests.WaitFor(() => CopertoConfigHolder.GetConfig().IsActive);
        lock (Host.Log.Lines) Assert.Contains(Host.Log.Lines, l => l.Contains("LoadCopertoConfig Error"));
        WriteCoperto("false", "");
        LifecycleTests.WaitFor(() => !CopertoConfigHolder.GetConfig().IsActive);
        // A missing file also gives the active default, and GetCopertoConfig reports it.
        File.Delete(Plugin.CopertoCfg);
        LifecycleTests.WaitFor(() => CopertoConfigHolder.GetConfig().IsActive);
        Assert.Contains("\"IsActive\":true", Coperto().json);
        plugin.Dispose();
    }

    [Fact]
    public void IniFileReadsBackWhatItWroteAndDeletesKeysAndSections()
    {
        var path = Path.GetTempFileName();
        // An IniFile created without a path takes its file from the IniManager_CONFIGS value set
        // here, as the reads of path below show.
        PKJManager.SetValue("IniManager_CONFIGS", path);
        var ini = new IniFile();
        ini.Write("Main", "Port", "80");
        ini.Write("Other", "Name", "x");
        // Writing an existing key replaces its value, so Port reads 8080, not 80.
        ini.Write("Main", "Port", "8080");
        ini.Write("Main", "Host", "local");
        Assert.Equal(("8080", "local", "x"), (ini.Read("Main", "Port"), ini.Read("Main", "Host"), ini.Read("Other", "Name")));
        ini.DeleteKey("Main", "Port");
        ini.DeleteSection("Other");
        // After the deletes the file holds only the Main header and its remaining key, written as
        // key=value without spaces; the emptied Other section is gone entirely.
        Assert.Equal(new[] { "[Main]", "Host=local" }, File.ReadAllLines(path));
        // A second IniFile on the same file shows that the delete reached the disk, not only the
        // first instance.
        Assert.False(new IniFile(path).KeyExists("Main", "Port"));
        File.Delete(path);
    }

    [Fact]
    public void HandMadeIniFileReadsAsItsCommentsSayWithNamesInAnotherCase()
    {
        var path = Path.GetTempFileName();
        // The file mixes a comment line, a commented-out key, a key in another case padded with
        // spaces, a blank line, and a second section with a key of the same name.
        File.WriteAllLines(path, new[] { "; the service", "[Service]", ";Port=9090 (off)", "  PORT = 8080  ", "", "[Other]", "Port=1" });
        var ini = new IniFile(path);
        // Names match regardless of case, the value is trimmed, the commented key is skipped and
        // the Other section's Port is not taken, so the result is 8080.
        Assert.Equal("8080", ini.Read("service", "port"));
        Assert.True(ini.KeyExists("SERVICE", "Port"));
        // A missing key reads as an empty string, not null.
        Assert.Equal("", ini.Read("Service", "Host"));
        File.Delete(path);
    }

    [Fact]
    public void RequestApiAnswersWhatTheBillingServiceHolds()
    {
        using (var billing = new Billing())
        {
            // requestAPI asks the address set here, so this test's own Billing answers.
            ClientSettings.BillingServiceUri = billing.Address;
            var unpaid = dataGetter.requestAPI();
            Assert.Equal((0, 0), (unpaid.numberOfUses, unpaid.maximumNumberOfUses));   // unpaid by default
            // Changing the service's counters between calls changes the answer, so the values are
            // read afresh on each call.
            billing.NumberOfUses = 7;
            billing.MaximumNumberOfUses = 10;
            var paid = dataGetter.requestAPI();
            Assert.Equal((7, 10), (paid.numberOfUses, paid.maximumNumberOfUses));
        }
    }

    [Fact]
    public void CheckForUpdateFetchesANewerBuildAndLeavesAnUpToDateOneAlone()
    {
        Host.Reset();
        using (var updates = new Updates { Build = new byte[] { 1, 2, 3 } })
        {
            Common.UpdateServiceUri = updates.Address;
            // Records the restaurant for the update request; the last recorded call's first
            // element is checked to be its id.
            Common.RestInfo(Host.Data.Restaurant, new TerminalsGroup(), new PointOfSale());
            // With the service's version left at its default, nothing is downloaded and no file is
            // written.
            Common.CheckForUpdate();
            Assert.False(File.Exists(Plugin.new_plugin));
            // Offering version 1 makes the next check download the build to Plugin.new_plugin;
            // both checks reached the service, hence two calls.
            updates.Version = 1;
            Common.CheckForUpdate();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Plugin.new_plugin));
            Assert.Equal(2, updates.Calls.Count);
            Assert.Equal(Host.Data.Restaurant.Id.ToString(), (string)updates.Calls.Last().Elements().First());
            // Removed so later tests start without a downloaded build.
            File.Delete(Plugin.new_plugin);
        }
    }

    [Fact]
    public async Task TheStartAsksForAnUpdateOnlyWithAutoUpdateOn()
    {
        Host.Reset();
        // The service offers a newer version from the start, so only the argument given to each
        // StartPlugin can decide whether a download happens.
        using var updates = new Updates { Build = new byte[] { 4, 5 }, Version = 1 };
        Common.UpdateServiceUri = updates.Address;
        try
        {
            (await ThreadsTests.StartPlugin("0")).Dispose();
            (await ThreadsTests.StartPlugin("1")).Dispose();
            // The download finishes after the start returns, so the test polls for the file with
            // the expected bytes.
            LifecycleTests.WaitFor(() => File.Exists(Plugin.new_plugin) && File.ReadAllBytes(Plugin.new_plugin).SequenceEqual(new byte[] { 4, 5 }));
            // Exactly one of the two starts asked the service.
            Assert.Single(updates.Calls);
        }
        finally { File.Delete(Plugin.new_plugin); }
    }
}
