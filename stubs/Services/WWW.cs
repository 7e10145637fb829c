// Stand-in for UnityEngine.WWW: a plain stand-in with no network; every request is done at once with an error and nothing leaves the machine.
namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        public WWW(string url)
        {
            error = "No network: " + url;
        }

        public string error { get; }

        public void Dispose() { }
    }
}
