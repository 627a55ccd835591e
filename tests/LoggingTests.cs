/*
 * Checks that Logging.Error with an exception writes the message to the log file and raises both
 * static events: ErrorLogged with the text and ExceptionLogged with the same exception instance.
 * Handlers are attached before the call and detached in finally, and ReadLog reads the file back.
 */
using System;
using System.IO;
using ServiceLog;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Job: the service logs its errors through ServiceLog; listeners hear of them.
    /// </summary>
    public class LoggingTests
    {
        private static string ReadLog()
        {
            // FileShare.ReadWrite lets the open succeed even while another handle still has the
            // log open for writing; a narrower share mode would make it fail.
            using (var stream = new FileStream(Logging.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void Error_WithException_WritesLogAndRaisesBothEvents()
        {
            string heard = null;
            Exception heardException = null;
            Logging.delegateErrorLogged onError = m => heard = m;
            Logging.delegateExceptionLogged onException = x => heardException = x;
            Logging.ErrorLogged += onError;
            Logging.ExceptionLogged += onException;
            try
            {
                var ex = new InvalidOperationException("Verbindung verloren");
                Logging.Error("Speichern fehlgeschlagen 4711", ex);

                Assert.Same(ex, heardException);
                Assert.StartsWith("Error_WithException_WritesLogAndRaisesBothEvents(): Speichern fehlgeschlagen 4711", heard);
                Assert.Contains("Verbindung verloren", heard);
                Assert.Contains("Speichern fehlgeschlagen 4711", ReadLog());
            }
            finally
            {
                // The events are static, so handlers left attached would keep firing in later
                // tests.
                Logging.ErrorLogged -= onError;
                Logging.ExceptionLogged -= onException;
            }
        }
    }
}
