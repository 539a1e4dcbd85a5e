/*
 * Implements every PopupManager method as an empty body. No dialog is shown, and none of the
 * supplied MessageCallback, SingleFieldPromptCallback or DoubleFieldPromptCallback delegates is
 * ever invoked. Code that waits for a popup response before continuing never gets one with this
 * manager.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class DummyPopupManager : PopupManager
    {
        public DummyPopupManager() : base()
        {
        }

        public override void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, PopupManager.MessageCallback pOnResponse)
        {
        }

        public override void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, PopupManager.MessageCallback pOnResponse)
        {
        }

        public override void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.SingleFieldPromptCallback pCallback)
        {
        }

        public override void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, PopupManager.DoubleFieldPromptCallback pCallback)
        {
        }

        public override void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.DoubleFieldPromptCallback pCallback)
        {
        }

        /// <summary>
        /// ShowLoader and HideLoader are empty here, as they are in AndroidPopupManager.
        /// </summary>
        public override void ShowLoader(string pText)
        {
        }

        public override void HideLoader()
        {
        }
    }
}
