/*
 * Tests the static MessageService: looking up content from the message register, replacing fields
 * through an override repository, the exceptions for unknown ids, falling back to repositories
 * that VPN client factories bring, and logging through LoggerService. MessageService and
 * LoggerService hold static state shared by every test, so each test sets the logger it reads. The
 * override repository is put back to null in a finally block so that later tests see the
 * register's own texts. The assembly turns off parallel test runs, so these settings never
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util.Logging;
using Xunit;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    public class MessageServiceTests
    {
        /// <summary>
        /// Answers only ENG.ACC.100003 and returns null for every other id. The first test relies
        /// on this to show that ENG.ACC.100002 keeps its register title while overrides are set.
        /// </summary>
        private class Overrides : IMessageValueOverrideRepository
        {
            public IEnumerable<MessageValueOverride> MessageValueOverridesGet(string messageId) =>
                messageId == "ENG.ACC.100003"
                    ? new[] { new MessageValueOverride(MessageField.Title, "Blocked"), new MessageValueOverride(MessageField.Text, null), new MessageValueOverride(MessageField.HelpUrl, "https://help.example/x") }
                    : null;
        }

        private class Repository : IMessageRepository
        {
            /// <summary>
            /// Only TST.REPO.000001 has content. With arguments, the text is formatted from "Repo
            /// text {0}", so an argument of 7 gives "Repo text 7"; with no arguments it is plain
            /// "Repo text".
            /// </summary>
            public MessageContent MessageContentGet(string id, params object[] args) =>
                id == "TST.REPO.000001" ? new MessageContent("Repo title", args.Length > 0 ? string.Format("Repo text {0}", args) : "Repo text", null, null) : null;

            /// <summary>
            /// The test expects MessageService.Log to fill the format with its arguments ("Repo log
            /// 7") and to pass "000001" as the message id with category TST.REPO.
            /// </summary>
            public LogEntry LogEntryGet(string id) =>
                id == "TST.REPO.000001" ? new LogEntry("000001", "Repo log {0}", Severity.Warn, "TST.REPO") : null;
        }

        /// <summary>
        /// A second VPN client type beside OpenVPN, which brings the repository above.
        /// </summary>
        private class Factory : VpnClientFactoryBase, IDispatcherFacade, ILoggerFacade
        {
            /// <summary>
            /// The factory acts as its own dispatcher and logger facade, whose members do nothing,
            /// so Create can be called with the factory in both places.
            /// </summary>
            public override string Id => "test";
            public override string DisplayName => "Test";
            protected override VpnClient.VpnClient CreatePerform(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade) => null;
            /// <summary>
            /// The second test expects this repository to be registered with MessageService when
            /// the factory first creates a client.
            /// </summary>
            protected override IMessageRepository MessageRepositoryGet() => new Repository();
            public void Invoke(Action action) { }
            public void Invoke(Action<object> action, object args) { }
            public void Log(string message) { }
        }

        [Fact]
        public void RegisteredIdGivesResourceTextsAndOverridesReplaceFields()
        {
            // Read before any override repository is set, so these are the register's resource
            // texts.
            var content = MessageService.MessageContentGet("ENG.ACC.100003");
            Assert.Equal("Account disabled", content.Title);
            Assert.Equal("Your account has been disabled. Please contact support.", content.Text);
            Assert.Null(content.Information);
            Assert.Equal(new Uri("https://www.vpnservice.example/help/account-disabled"), content.HelpUri);

            // Of the three overrides, the null Text leaves the text unchanged, as the next
            // assertions expect.
            MessageService.MessageValueOverrideRepositorySet(new Overrides());
            try
            {
                var overridden = MessageService.MessageContentGet("ENG.ACC.100003");
                Assert.Equal("Blocked", overridden.Title);
                Assert.Equal(content.Text, overridden.Text);
                Assert.Equal(new Uri("https://help.example/x"), overridden.HelpUri);
                Assert.Equal("Invalid username or password", MessageService.MessageContentGet("ENG.ACC.100002").Title);
            }
            finally
            {
                // Resetting to null restores the plain register texts for the other tests.
                MessageService.MessageValueOverrideRepositorySet(null);
            }
        }

        [Fact]
        public void UnknownIdThrowsAndRegisteredRepositoryAnswersIdsTheRegisterLacks()
        {
            // Unknown content throws MessageContentIsNotRegisteredException, while logging an
            // unknown id throws the different MessageIdIsNotFoundException.
            Assert.Throws<MessageContentIsNotRegisteredException>(() => MessageService.MessageContentGet("TST.NONE.000001"));
            // An id in the register without content falls through to the repositories as well.
            Assert.Throws<MessageContentIsNotRegisteredException>(() => MessageService.MessageContentGet("ENG.SM.000006"));
            Assert.Throws<MessageIdIsNotFoundException>(() => MessageService.Log("TST.NONE.000001"));

            // Each client type registers its repository when it first creates a client.
            var factory = new Factory();
            // Index 0 is the first client type that discovery finds; creating it registers that
            // type's repository, and the test factory's own Create registers Repository.
            new VpnClientFactoryDiscoverer().Discover()[0].Create(factory, factory);
            factory.Create(factory, factory);
            // The logger is set only after both clients are created.
            var logger = new RecordingLogger();
            LoggerService.LoggerSet(logger);

            Assert.Equal("Repo title", MessageService.MessageContentGet("TST.REPO.000001").Title);
            Assert.Equal("Repo text 7", MessageService.MessageContentGet("TST.REPO.000001", 7).Text);
            MessageService.Log("TST.REPO.000001", 7);
            // Entries are (severity, category, message, id) tuples, so this checks all four values
            // the repository's LogEntry gives.
            Assert.Contains((Severity.Warn, "TST.REPO", "Repo log 7", "000001"), logger.Entries);
        }

        [Fact]
        public void LogReachesTheLoggerWithTheRegistersSeverityCategoryAndId()
        {
            // A fresh logger, so the indices below count only this test's three calls.
            var logger = new RecordingLogger();
            LoggerService.LoggerSet(logger);

            MessageService.Log("ENG.VPN.100010", "OpenVPN", "Germany, Berlin", "127.0.0.11");
            // The expected message is the register's text, a newline, then the exception's string
            // form; StartsWith is used because a stack trace may follow.
            MessageService.Log("ENG.DA.100008", new InvalidOperationException("boom"));
            MessageService.Log("ENG.SM.000001", "LoadingState");

            Assert.Equal((Severity.Info, "ENG.VPN", "Connected with OpenVPN to server Germany, Berlin (127.0.0.11).", "100010"), logger.Entries[0]);
            Assert.Equal(Severity.Error, logger.Entries[1].Severity);
            Assert.StartsWith("The server list could not be refreshed." + Environment.NewLine + "System.InvalidOperationException: boom", logger.Entries[1].Message);
            // Trace entries reach the logger without their id.
            Assert.Equal((Severity.Trace, "ENG.SM", "State entered: LoadingState", null), logger.Entries[2]);
        }
    }
}
