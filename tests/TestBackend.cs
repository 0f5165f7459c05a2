using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using StandInBackend;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// The stand-in backend, started once in this process, with this process's configuration
    /// pointing the engine's domains at it.
    /// </summary>
    internal static class TestBackend
    {
        private static int _port;

        private static readonly Lazy<Backend> Instance = new Lazy<Backend>(() =>
        {
            var backend = new Backend();
            backend.Start(_port);
            return backend;
        });

        public static Backend Backend => Instance.Value;

        public static string Domain => "127.0.0.1:" + Backend.Port;

        /// <summary>
        /// Writes the configuration file of xunit's test domain, in this output folder, when this
        /// assembly loads, with a port picked at random above 20000. System.Web's HttpRuntime,
        /// which the engine reaches through HttpUtility, swaps in a configuration system that reads
        /// the configuration of the process, here the test platform's; the domain's is put back.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            var path = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (Path.GetDirectoryName(path) != AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar))
                throw new InvalidOperationException("The tests need xunit's test domain, whose configuration file is in the output folder.");

            _port = new Random().Next(20000, 60000);
            ConfigurationWrite(path, _port);

            RuntimeHelpers.RunClassConstructor(typeof(ConfigurationManager).TypeHandle);
            var configurationSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var domainSystem = configurationSystem.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            configurationSystem.SetValue(null, domainSystem);
        }

        /// <summary>
        /// db: the backend in any state; ip: the backend, and 127.0.0.2 only while disconnected;
        /// sc: the backend while disconnected, 127.0.0.3 while connected.
        /// </summary>
        public static void ConfigurationWrite(string path, int port)
        {
            File.WriteAllText(path, $@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""dataAccess"" type=""Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration.DataAccessSection, Nornevik.IXRIRA.ProVpn.Client.Engine"" />
  </configSections>
  <dataAccess>
    <dataAccessDomains>
      <db><add domain=""127.0.0.1:{port}"" appState=""Any"" /></db>
      <ip><add domain=""127.0.0.1:{port}"" appState=""Any"" /><add domain=""127.0.0.2:{port}"" appState=""Disconnected"" /></ip>
      <sc><add domain=""127.0.0.1:{port}"" appState=""Disconnected"" /><add domain=""127.0.0.3:{port}"" appState=""Connected"" /></sc>
    </dataAccessDomains>
  </dataAccess>
</configuration>");
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
