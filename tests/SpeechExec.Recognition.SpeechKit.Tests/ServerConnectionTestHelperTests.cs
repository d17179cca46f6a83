/*
 * Tests the server status check against a minimal HTTP server on a loopback port that the OS
 * picks. One theory expects Success and the status text for a plain status reply. It expects Error
 * and an empty status when the only change is whitespace before the Status element. The other
 * theory expects a listener that never answers to time out and a closed port to give Error. In
 * both cases the error message must not be empty.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using SpeechExec.Recognition.SpeechKit.Helpers;
using SpeechExec.Recognition.SpeechKit.Models;
using Xunit;

namespace SpeechExec.Recognition.SpeechKit.Tests
{
    public class ServerConnectionTestHelperTests
    {
        /// <summary>
        /// Answers one request on loopback: the reply's body for GET /status, 404 for any other.
        /// </summary>
        private static string ServeOnce(TcpListener listener, string body)
        {
            // Starting the listener first assigns the real port and lets the client connect before
            // the background accept runs.
            listener.Start();
            Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                using var stream = client.GetStream();
                var reader = new StreamReader(stream);
                // Only the request line decides the status; any request other than GET /status
                // gets 404 with the same body.
                var status = reader.ReadLine()!.StartsWith("GET /status ") ? "200 OK" : "404 Not Found";
                // Reads headers up to the blank line or the end of the stream, so the request is
                // consumed before the reply is sent.
                while (reader.ReadLine() is { Length: > 0 }) { }
                // Content-Length uses the string length, which equals the byte count only because
                // the bodies are ASCII.
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
            });
            // Port 0 asked the OS for a free port; after Start, the endpoint reports the port it
            // was given.
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Theory]
        [InlineData("<ServiceStatus><Status>Running</Status></ServiceStatus>", SpeechKitServerConnectionTestResultCode.Success, "Running")]
        [InlineData("<ServiceStatus> <Status>Running</Status></ServiceStatus>", SpeechKitServerConnectionTestResultCode.Error, "")]
        public void ReportsTheStatusOnlyFromAStatusElement(string reply, SpeechKitServerConnectionTestResultCode expected, string status)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);

            var result = new SpeechKitServerConnectionTestHelper().CheckServerStatus(ServeOnce(listener, reply));

            listener.Stop();
            Assert.Equal(expected, result.ResultCode);
            Assert.Equal(status, result.Status);
        }

        [Theory]
        [InlineData(true, SpeechKitServerConnectionTestResultCode.Timeout)]
        [InlineData(false, SpeechKitServerConnectionTestResultCode.Error)]
        public void ReportsAServerThatDoesNotAnswer(bool listening, SpeechKitServerConnectionTestResultCode expected)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // The listener is started but never accepts or replies, and the test expects the check
            // to end in a timeout.
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener leaves nothing on the port, so the connection fails, which the
            // test expects to be reported as Error.
            if (!listening) listener.Stop();

            var result = new SpeechKitServerConnectionTestHelper().CheckServerStatus(url);

            listener.Stop();
            Assert.Equal(expected, result.ResultCode);
            Assert.NotEmpty(result.ErrorMessage);
        }
    }
}
