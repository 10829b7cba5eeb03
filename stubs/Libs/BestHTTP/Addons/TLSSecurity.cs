// Stand-in for BestHTTP's TLS Security add-on (BestHTTP.Addons.TLSSecurity): the add-on swaps in its own TLS stack with stricter certificate checks. Here requests go through HttpClient, whose platform TLS already checks server certificates; Setup has nothing left to install.
namespace BestHTTP.Addons.TLSSecurity
{
    public static class TLSSecurity
    {
        public static void Setup()
        {
        }
    }
}
