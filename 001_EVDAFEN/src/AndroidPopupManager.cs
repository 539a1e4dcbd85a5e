/*
 * Shows native Android alerts and text prompts through EtceteraAndroid and routes the answers to
 * the callback supplied by the caller; the answers arrive later as EtceteraAndroidManager events.
 * Each show method stores its callback in a field before opening the dialog. The matching event
 * handler invokes that callback once and then clears it, so a stray later event finds nothing to
 * call. Only one pending callback of each kind is held, so opening a second dialog of the same
 * kind before the first is answered replaces the first callback. ShowLoader and HideLoader do
 * nothing.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class AndroidPopupManager : PopupManager
    {
        PopupManager.MessageCallback _messageCallback;
        PopupManager.SingleFieldPromptCallback _singlePromptCallback;
        PopupManager.DoubleFieldPromptCallback _doublePromptCallback;

        /// <summary>
        /// Labels of the current alert's buttons, used to turn the clicked button's text back into
        /// an index; the second is null for single-button alerts.
        /// </summary>
        string _buttonLabel1;
        string _buttonLabel2;

        public AndroidPopupManager() : base()
        {
            // A new EtceteraAndroidManager object is created on every construction, with no check
            // for an existing one.
            GameObject eventsObj = new GameObject("EtceteraAndroidManager");
            eventsObj.AddComponent<EtceteraAndroidManager>();

            EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClicked;
            EtceteraAndroidManager.promptFinishedWithTextEvent += OnSinglePromptEntered;
            EtceteraAndroidManager.twoFieldPromptFinishedWithTextEvent += OnDoublePromptEntered;
            EtceteraAndroidManager.promptCancelledEvent += OnPromptCancelled;
            EtceteraAndroidManager.twoFieldPromptCancelledEvent += OnPromptCancelled;
        }

        void OnAlertButtonClicked(string pButton)
        {
            if (_messageCallback != null)
            {
                // The index comes from comparing text: 0 for the first label, 1 for the second, -1
                // for no match. If both labels are equal, the second check wins and 1 is reported.
                int pressedButtonIndex = -1;
                if (pButton == _buttonLabel1)
                {
                    pressedButtonIndex = 0;
                }
                if (pButton == _buttonLabel2)
                {
                    pressedButtonIndex = 1;
                }

                _messageCallback(pressedButtonIndex);

                // Reset the callback for future use
                _messageCallback = null;
            }
        }

        void OnSinglePromptEntered(string pText)
        {
            if (_singlePromptCallback != null)
            {
                _singlePromptCallback(true, pText);

                _singlePromptCallback = null;
            }
        }

        void OnDoublePromptEntered(string pText1, string pText2)
        {
            if (_doublePromptCallback != null)
            {
                _doublePromptCallback(true, pText1, pText2);

                _doublePromptCallback = null;
            }
        }

        /// <summary>
        /// Both cancel events land here, so any pending single or double prompt callback, including
        /// one opened by ShowPasswordPrompt, gets false and null text, and both fields are cleared.
        /// </summary>
        void OnPromptCancelled()
        {
            if (_singlePromptCallback != null)
            {
                _singlePromptCallback(false, null);
            }

            if (_doublePromptCallback != null)
            {
                _doublePromptCallback(false, null, null);
            }

            _singlePromptCallback = null;
            _doublePromptCallback = null;
        }

        public override void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, PopupManager.MessageCallback pOnResponse)
        {
            _buttonLabel1 = pBtn;
            _buttonLabel2 = null;

            _messageCallback = pOnResponse;
            EtceteraAndroid.showAlert(pTitle, pMsg, pBtn);
        }

        public override void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, PopupManager.MessageCallback pOnResponse)
        {
            _buttonLabel1 = pBtn1;
            _buttonLabel2 = pBtn2;

            _messageCallback = pOnResponse;
            EtceteraAndroid.showAlert(pTitle, pMsg, pBtn1, pBtn2);
        }

        public override void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.SingleFieldPromptCallback pCallback)
        {
            _singlePromptCallback = pCallback;

            EtceteraAndroid.showAlertPrompt(pTitle, pMsg, pPlaceholder, "", LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel"));
        }

        public override void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, PopupManager.DoubleFieldPromptCallback pCallback)
        {
            _doublePromptCallback = pCallback;

            EtceteraAndroid.showAlertPromptWithTwoFields(pTitle, pMsg, pPlaceholder1, "", pPlaceholder2, "", LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel"));
        }

        public override void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, PopupManager.DoubleFieldPromptCallback pCallback)
        {
            _doublePromptCallback = pCallback;

            // The password prompt is a two-field prompt whose second field shows the localized
            // ufGenericHintPassword hint; its answer comes through OnDoublePromptEntered.
            EtceteraAndroid.showAlertPromptWithTwoFields(pTitle, pMsg, pPlaceholder, "", LanguageManager.Instance.GetText("ufGenericHintPassword"), "", LanguageManager.Instance.GetText("ufGenericBtnOK"), LanguageManager.Instance.GetText("ufGenericBtnCancel"));
        }

        public override void ShowLoader(string pText)
        {
        }

        public override void HideLoader()
        {
        }
    }
}
