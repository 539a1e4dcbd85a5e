/*
 * Forwards review prompts to EtceteraAndroid with false as the last argument and otherwise matches
 * AmazonReviewManager; AskForReview passes 0 as its second argument, and Reset calls
 * resetAskForReview.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class AndroidReviewManager : ReviewManager
    {
        public AndroidReviewManager() : base()
        {
        }

        public override void AskForReview(int pLaunchCount, int pHoursBetweenPrompts, string pTitle, string pMessage)
        {
            EtceteraAndroid.askForReview(pLaunchCount, 0, pHoursBetweenPrompts, pTitle, pMessage, "com.belvotor.android.icytower2", false);
        }

        public override void AskForReviewNow(string pTitle, string pMessage)
        {
            EtceteraAndroid.askForReviewNow(pTitle, pMessage, "com.belvotor.android.icytower2", false);
        }

        public override void Reset()
        {
            EtceteraAndroid.resetAskForReview();
        }
    }
}
