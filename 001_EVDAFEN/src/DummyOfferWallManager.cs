/*
 * Every offer wall method does nothing, while GetIsInitialized returns true, so callers that check
 * readiness go ahead and call methods with empty bodies.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class DummyOfferWallManager : OfferWallManager
    {
        public DummyOfferWallManager() : base()
        {
        }

        public override void Initialize(string pName, string pAppId)
        {
        }

        public override void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad)
        {
        }

        public override void ShowFeaturedOffer()
        {
        }

        public override bool GetIsInitialized()
        {
            return true;
        }

        public override void PostAction(int pActionId)
        {
        }
    }
}
