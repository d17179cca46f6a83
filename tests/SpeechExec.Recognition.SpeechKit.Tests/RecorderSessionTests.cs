/*
 * Tests RecorderSession against files in a fresh temporary folder and against the log file in the
 * test output folder. Each test starts a session for one fixed profile whose audio path lies in
 * its folder. The tests then check the saved RTF document and the rotation through five recovery
 * slots. They also check that a slot which cannot be written is skipped and logged, and that
 * session entries follow the startup block in the log.
 */
using SpeechExec.Recognition.Common.Data.SpeechKit;
using SpeechExec.Recognition.SpeechKit.Session;
using System.Text.RegularExpressions;
using Xunit;
using Zentevik.GALNENIA.SpeechExec.Internal.Logging;

namespace SpeechExec.Recognition.SpeechKit.Tests
{
    public class RecorderSessionTests
    {
        /// <summary>
        /// The log file is shared by all tests, so assertions search the whole accumulated text
        /// rather than expecting only one test's entries.
        /// </summary>
        private static readonly string LogFile = Path.Combine(AppContext.BaseDirectory, "SpeechExec.Recognition.SpeechKit.log");

        private static RecorderSession NewSession(out string folder)
        {
            // A new subdirectory on every call keeps file counts and slot names from leaking
            // between tests.
            folder = Directory.CreateTempSubdirectory().FullName;
            var session = new RecorderSession();
            session.Initialize(new SpeechKitUserProfile { UserName = "anna", SRLanguage = "en-US", SRTopic = "General" }, Path.Combine(folder, "dictation.wav"));
            return session;
        }

        [Fact]
        public void SavesTheDocumentAndRotatesFiveRecoveryCopies()
        {
            var session = NewSession(out var folder);

            session.SaveDocument(session.TempRtfFilePath, "{\\rtf1 text}");
            // Six saves into five slots: the sixth wraps back to slot 0001, while slot 0005 still
            // holds the fifth copy.
            for (var i = 1; i <= 6; i++)
            {
                session.SaveDictationForRecovery("copy " + i);
            }

            Assert.Equal("{\\rtf1 text}", File.ReadAllText(Path.Combine(folder, "dictation.wav.rtf")));
            Assert.Equal("copy 6", File.ReadAllText(Path.Combine(folder, "document_0001.recovery")));
            Assert.Equal("copy 5", File.ReadAllText(Path.Combine(folder, "document_0005.recovery")));
            // The RTF document plus five recovery slots makes six, so no slot beyond 0005 may
            // exist.
            Assert.Equal(6, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void PassesOverASlotThatCannotBeWrittenAndLogsWhy()
        {
            var session = NewSession(out var folder);
            // A directory at the first slot's path makes writing that file fail, so the session
            // has to move on to slot 0002.
            var blocked = Directory.CreateDirectory(Path.Combine(folder, "document_0001.recovery")).FullName;

            session.SaveDictationForRecovery("first");
            session.SaveDictationForRecovery("second");

            Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "document_0002.recovery")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(folder, "document_0003.recovery")));
            var log = File.ReadAllText(LogFile);
            // The exception's type and the blocked path must appear on the same log line as the
            // message.
            Assert.Matches("Could not auto-save SpeechKit document for recovery\\. System\\.\\w+Exception: [^\\n]*" + Regex.Escape(blocked), log);
        }

        [Fact]
        public void SessionCallsReachTheConfiguredLogUnderTheStartupBlock()
        {
            NewSession(out _);

            var log = File.ReadAllText(LogFile);
            var startup = log.IndexOf("Entry assembly: ", StringComparison.Ordinal);
            // The startup block must come before the last Initialize debug entry. InRange also
            // fails when the block is absent, because IndexOf then returns -1.
            Assert.InRange(startup, 0, log.LastIndexOf(" Debug RecorderSession.Initialize()", StringComparison.Ordinal));
            // An unknown source has to give null rather than throw.
            Assert.Null(Logger.GetLogger("No.Such.Source"));
        }
    }
}
