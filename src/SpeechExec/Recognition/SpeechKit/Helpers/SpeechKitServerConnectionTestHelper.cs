/*
 * Checks a SpeechKit server by sending an HTTP GET to the "status" path under the given base URL
 * and extracting the text inside the ServiceStatus/Status element of the reply. CheckServerStatus
 * hands off to ConnectAndGetSpeechKitServerStatus, which blocks on the Flurl request under a
 * 15-second cancellation token. That method turns the outcome into a
 * SpeechKitServerConnectionTestResult instead of rethrowing. Cancellations tied to that token, in
 * any of three exception shapes, become Timeout results. Other failures, including parse failures,
 * become Error results carrying the exception message, and a success carries the parsed status
 * text.
 */
using Flurl;
using Flurl.Http;
using Zentevik.GALNENIA.SpeechExec.Core;
using SpeechExec.Recognition.Common.Data.SpeechKit;
using SpeechExec.Recognition.Common.Interfaces.SpeechKit;
using SpeechExec.Recognition.SpeechKit.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Zentevik.GALNENIA.SpeechExec;

namespace SpeechExec.Recognition.SpeechKit.Helpers
{
    public class SpeechKitServerConnectionTestHelper
    {
        public string AvailabilityTestProp = "DLL available!";
        
        public SpeechKitServerConnectionTestResult CheckServerStatus(string serverURL)
        {
            Trace.LogEnter(nameof(SpeechKitServerConnectionTestHelper), nameof(CheckServerStatus));
            return ConnectAndGetSpeechKitServerStatus(serverURL);
        }

        private SpeechKitServerConnectionTestResult ConnectAndGetSpeechKitServerStatus(string serverURLWithPort)
        {
            Trace.LogEnter(nameof(SpeechKitServerConnectionTestHelper), nameof(ConnectAndGetSpeechKitServerStatus));
            try
            {
                Url targetServerURL = Url.Combine(serverURLWithPort, "status");
                var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15)); // 15 seconds set for a longer wait-time to prevent erroneously declaring timeout on initial connection
                // The 15-second timer starts when the token source is constructed on the previous
                // line, so the wait counts from there rather than from this call.
                var responseTask = targetServerURL.GetStringAsync(timeoutTokenSource.Token).ConfigureAwait(false);
                try
                {
                    // Blocks the calling thread until the response body arrives or the token
                    // fires.
                    string resp = responseTask.GetAwaiter().GetResult();
                    // A reply without the start token raises FormatException, which the general
                    // catch below reports as Error.
                    var targetServerStatus = ParseSpeechKitServerStatusFromHttpResponseMessage(resp);

                    // The catch filters below compare against this method's own token, so a
                    // cancellation from any other source is reported as Error, not Timeout.
                    return ConstructSpeechKitServerConnectionTestResult(SpeechKitServerConnectionTestResultCode.Success, targetServerStatus);
                }
                catch (OperationCanceledException ex) when (ex.CancellationToken == timeoutTokenSource.Token)
                {
                    // Connection attempt exceeded 15 seconds and was cancelled.
                    return HandleTimeoutException(ex);
                }
                catch (AggregateException agEx) when (agEx.InnerExceptions.OfType<OperationCanceledException>().Any(innerEx => innerEx.CancellationToken == timeoutTokenSource.Token))
                {
                    // Connection attempt exceeded 15 seconds and was cancelled.
                    return HandleTimeoutException(agEx);
                }
                catch (FlurlHttpException ex) when (timeoutTokenSource.IsCancellationRequested)
                {
                    // Flurl.Http wraps the cancellation of the 15-second token in its own exception.
                    return HandleTimeoutException(ex);
                }
                catch (AggregateException exInner)
                {
                    // An AggregateException not caused by the timeout is unwrapped to its first
                    // inner exception, so the result message names the underlying cause.
                    return HandleOtherExceptions(exInner.InnerException);
                }
                catch (Exception ex)
                {
                    // Network failures, parse errors and cancellations from other tokens all end
                    // here as Error.
                    return HandleOtherExceptions(ex);
                }
                finally
                {
                    // Runs on every exit path from the inner try, including the early returns, and
                    // releases the token source and its timer.
                    timeoutTokenSource.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Covers failures raised before the inner try, while building the URL or starting
                // the request, and reports them as Error.
                return HandleOtherExceptions(ex);
            }
        }

        /// <summary>
        /// Logs the message at error level and the full exception at debug level, then returns a
        /// Timeout result with an empty Status.
        /// </summary>
        private SpeechKitServerConnectionTestResult HandleTimeoutException(Exception ex)
        {
            Trace.LogEnter(nameof(SpeechKitServerConnectionTestHelper), nameof(HandleTimeoutException));
            Trace.LogError(ex.Message);
            Trace.LogDebug(ex);
            return ConstructSpeechKitServerConnectionTestResult(SpeechKitServerConnectionTestResultCode.Timeout, "", ex.Message);
        }

        /// <summary>
        /// Same logging as the timeout path, but the result code is Error.
        /// </summary>
        private SpeechKitServerConnectionTestResult HandleOtherExceptions(Exception ex)
        {
            Trace.LogEnter(nameof(SpeechKitServerConnectionTestHelper), nameof(HandleOtherExceptions));
            Trace.LogError(ex.Message);
            Trace.LogDebug(ex);

            return ConstructSpeechKitServerConnectionTestResult(SpeechKitServerConnectionTestResultCode.Error, "", ex.Message);
        }

        /// <summary>
        /// Returns the text between the first start token and the last end token. For example,
        /// "&lt;ServiceStatus&gt;&lt;Status&gt;Ready&lt;/Status&gt;&lt;/ServiceStatus&gt;" gives a
        /// start index of 0 + 23 = 23 and an end index of 28, so the length is 5 and the result is
        /// "Ready".
        /// </summary>
        private string ParseSpeechKitServerStatusFromHttpResponseMessage(string resp)
        {
            Trace.LogEnter(nameof(SpeechKitServerConnectionTestHelper), nameof(ParseSpeechKitServerStatusFromHttpResponseMessage));
            try
            {
                var startToken = "<ServiceStatus><Status>";
                var endToken = "</Status>";
                // When the start token is missing, IndexOf returns -1, so the start index falls
                // below the token length and the response is refused.
                var startIndex = resp.IndexOf(startToken) + startToken.Length;
                if (startIndex < startToken.Length) throw new FormatException("The response has no " + startToken);
                // If the end token is missing, LastIndexOf gives -1, the length goes negative and
                // Substring throws, which is logged below and rethrown.
                var endIndex = resp.LastIndexOf(endToken);
                var length = endIndex - startIndex;

                return resp.Substring(startIndex, length);
            }
            catch (Exception ex)
            {
                // The whole raw reply is logged before rethrowing, so a malformed status page can
                // be inspected in the log.
                Trace.LogError("Error occured when parsing response: " + Environment.NewLine + " " + resp, ex);
                throw;
            }
        }

        /// <summary>
        /// The empty-string defaults mean Status and ErrorMessage are never null in results built
        /// here.
        /// </summary>
        private SpeechKitServerConnectionTestResult ConstructSpeechKitServerConnectionTestResult(SpeechKitServerConnectionTestResultCode resultCode, string status = "", string errorMessage = "")
        {
            return new SpeechKitServerConnectionTestResult()
            {
                ResultCode = resultCode,
                Status = status,
                ErrorMessage = errorMessage
            };
        }
    }
}
