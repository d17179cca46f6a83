namespace Zentevik.GALNENIA.SpeechExec.Core
{
    /// <summary>
    /// Hands out one shared instance of each type, made on first use.
    /// </summary>
    public static class ObjectFactory
    {
        public static T GetInstance<T>() where T : new()
        {
            return SharedInstance<T>.Value;
        }

        private static class SharedInstance<T> where T : new()
        {
            internal static readonly T Value = new T();
        }
    }
}
