/*
 * Logs each review request to the Unity console instead of prompting. AskForReview writes the
 * title, message, launch count and hour interval as 'title - message (launches/hours)'.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class DummyReviewManager : ReviewManager
    {
        public DummyReviewManager() : base()
        {
        }

        public override void AskForReview(int pLaunchCount, int pHoursBetweenPrompts, string pTitle, string pMessage)
        {
            Debug.Log("ReviewManager: AskForReview: " + pTitle + " - " + pMessage + " (" + pLaunchCount + "/" + pHoursBetweenPrompts + ")");
        }

        public override void AskForReviewNow(string pTitle, string pMessage)
        {
            Debug.Log("ReviewManager: AskForReviewNow: " + pTitle + " - " + pMessage);
        }

        public override void Reset()
        {
            Debug.Log("ReviewManager: Reset");
        }
    }
}
