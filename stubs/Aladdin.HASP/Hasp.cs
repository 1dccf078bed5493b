// Stands in for the Aladdin HASP dongle API: only the members the program calls.
// No dongle is attached here, so every call answers HaspStatus.HaspNotFound and gives empty info.

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk,
        HaspNotFound
    }

    public class HaspFeature
    {
        public static readonly HaspFeature Default = new HaspFeature(0);

        private readonly int feature;

        private HaspFeature(int feature)
        {
            this.feature = feature;
        }

        public static HaspFeature FromFeature(int feature)
        {
            return new HaspFeature(feature);
        }
    }

    public class Hasp
    {
        // Query format for GetSessionInfo that asks for the key's details.
        public const string KeyInfo = "keyinfo";

        private readonly HaspFeature feature;

        public Hasp(HaspFeature feature)
        {
            this.feature = feature;
        }

        public HaspStatus Login(string vendorCode, string scope)
        {
            return HaspStatus.HaspNotFound;
        }

        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            info = "";
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus GetSessionInfo(string format, ref string info)
        {
            info = "";
            return HaspStatus.HaspNotFound;
        }
    }
}
