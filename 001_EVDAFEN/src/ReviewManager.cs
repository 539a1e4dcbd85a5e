/*
 * Declares the review-prompt operations that a platform subclass implements. Instance creates an
 * AndroidReviewManager on the first read and returns it on every later read.
 */
namespace EVDAFEN
{
    public abstract class ReviewManager
    {
        private static ReviewManager _instance = null;
        public static ReviewManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AndroidReviewManager();
                return _instance;
            }
        }

        protected ReviewManager()
        {
        }

        public abstract void AskForReview(int pLaunchCount, int pHoursBetweenPrompts, string pTitle, string pMessage);
        public abstract void AskForReviewNow(string pTitle, string pMessage);
        public abstract void Reset();
    }
}
