/*
 * All three ReviewManager overrides have empty bodies, so review prompts and Reset do nothing,
 * unlike DummyReviewManager, which logs them.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class iOSReviewManager : ReviewManager
    {
        public iOSReviewManager() : base()
        {
        }

        public override void AskForReview(int pLaunchCount, int pHoursBetweenPrompts, string pTitle, string pMessage)
        {
        }

        public override void AskForReviewNow(string pTitle, string pMessage)
        {
        }

        public override void Reset()
        {
        }
    }
}
