/*
 * Holds one record per logical drive, pairing it with its physical disk's identifiers.
 */
namespace System.Sub.Utils
{
    public class HatuuSanahOi
    {
        public string sanahOI = "";
        public string sanahOIHayag = "";
        public string sanahOIDugaar = "";
        public string sanahOIPart = "";
        public string sanahOIDrive = "";
    }
}
