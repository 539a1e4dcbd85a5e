/*
 * Every LocalNotificationManager override has an empty body, so scheduling and cancelling local
 * notifications do nothing here.
 */
namespace EVDAFEN
{
    public class iOSLocalNotificationManager : LocalNotificationManager
    {
        public iOSLocalNotificationManager() : base()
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
