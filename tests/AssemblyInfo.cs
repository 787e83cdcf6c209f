using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;

// CtrlSysLog, CtrlDB and the host keep static state and files, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("WELDAZO.Tests.TestConfigOrderer", "WELDAZO.Tests")]

namespace WELDAZO.Tests
{
    /// <summary>
    /// Under Mono, the first System.Web call outside a web host (HttpUtility.HtmlEncode, say)
    /// swaps the configuration system for ASP.NET's, which finds no site in xunit's test domain,
    /// so the app settings and connection strings of the test config vanish. xunit makes this
    /// orderer in the test domain before any test runs: it lets System.Web make that swap, then
    /// puts the test config's system back, so the library reads the test config as a site reads
    /// its Web.config. The collections keep the order they come in.
    /// </summary>
    public class TestConfigOrderer : ITestCollectionOrderer
    {
        public TestConfigOrderer()
        {
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            ConfigurationManager.AppSettings.Get(0);
            object testConfig = system.GetValue(null);
            System.Web.HttpUtility.HtmlEncode(string.Empty);
            system.SetValue(null, testConfig);
        }

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections;
        }
    }
}
