using System.Runtime.InteropServices;

namespace Zentevik.GALNENIA.SpeechExec.Internal
{
    public static class OSFriendlyNameHelper
    {
        /// <summary>
        /// The operating system's descriptive name.
        /// </summary>
        public static string FriendlyName => RuntimeInformation.OSDescription;
    }
}
