/*
 * Converts a target date into a seconds offset and passes it to the subclass scheduler; Instance
 * lazily creates a DummyLocalNotificationManager.
 */
using System;

namespace EVDAFEN
{
    public abstract class LocalNotificationManager
    {
        private static LocalNotificationManager _instance = null;
        public static LocalNotificationManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DummyLocalNotificationManager();
                return _instance;
            }
        }

        protected LocalNotificationManager()
        {
        }

        public void Schedule(DateTime pDate, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage)
        {
            // Measured against local time. The cast truncates, so a date 90.7 seconds away becomes
            // 90, and a past date gives a negative offset.
            TimeSpan ts = pDate - DateTime.Now;
            Schedule((int)ts.TotalSeconds, pMessage, pButtonText, pBadgeCount, pSoundFile, pLaunchImage);
        }

        public abstract void Schedule(int pSecondsFromNow, string pMessage, string pButtonText, int pBadgeCount, string pSoundFile, string pLaunchImage);
        public abstract void CancelAll();
    }
}
