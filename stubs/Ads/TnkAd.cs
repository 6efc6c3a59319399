// Stands in for the TNK offerwall plugin (TnkAd.Plugin). Plain: showing the ad list only records that
// it was shown; the wall closes when the app returns from pause, which the caller watches itself.
namespace TnkAd
{
    public class Plugin
    {
        static Plugin s_instance;

        public static Plugin Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new Plugin();
                return s_instance;
            }
        }

        public int ShowCount { get; private set; }

        public void showAdList()
        {
            ShowCount++;
        }
    }
}
