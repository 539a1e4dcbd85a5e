/*
 * Fulfils LocalNotificationManager with empty Schedule and CancelAll bodies, so scheduling and
 * cancelling notifications silently do nothing.
 */
namespace EVDAFEN
{
    public class DummyLocalNotificationManager : LocalNotificationManager
    {
        public DummyLocalNotificationManager() : base()
        {
        }

        public override void Schedule(int pSecondsFromNow, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage)
        {
        }

        public override void CancelAll()
        {
        }
    }
}
