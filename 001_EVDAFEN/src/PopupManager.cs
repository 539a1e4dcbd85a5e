namespace EVDAFEN
{
    /// <summary>
    /// Abstract plugin-agnostic class for managing various kinds of pop-up notifications.
    /// </summary>
    public abstract class PopupManager
    {
        public delegate void MessageCallback(int pButton);
        public delegate void SingleFieldPromptCallback(bool pConfirmed, string pText);
        public delegate void DoubleFieldPromptCallback(bool pConfirmed, string pText, string pText2);

        private static PopupManager _instance = null;
        public static PopupManager Instance
        {
            get
            {
                // AndroidPopupManager is always created on first access.
                if (_instance == null)
                    _instance = new AndroidPopupManager();
                return _instance;
            }
        }
        
        protected PopupManager()
        {
        }

        /// <summary>
        /// Opens a native modal dialog that you can respond to with a button.
        /// </summary>
        public abstract void ShowMessageWithButton(string pTitle, string pMsg, string pBtn, MessageCallback pOnResponse = null);
        public abstract void ShowMessageWithButtons(string pTitle, string pMsg, string pBtn1, string pBtn2, MessageCallback pOnResponse);

        /// <summary>
        /// Shows a text input prompt with a field to enter a string.
        /// </summary>
        public abstract void ShowPrompt(string pTitle, string pMsg, string pPlaceholder, SingleFieldPromptCallback pCallback);
        public abstract void ShowPromptWithTwoFields(string pTitle, string pMsg, string pPlaceholder1, string pPlaceholder2, DoubleFieldPromptCallback pCallback);
        /// <summary>
        /// A password prompt has one placeholder but uses the two-field callback type.
        /// </summary>
        public abstract void ShowPasswordPrompt(string pTitle, string pMsg, string pPlaceholder, DoubleFieldPromptCallback pCallback);

        /// <summary>
        /// Displays a native activity indicator with the given text. It will continue to display
        /// until 'HideLoader' is called.
        /// </summary>
        public abstract void ShowLoader(string pText);

        /// <summary>
        /// Hides the current loading indicator if there is one shown.
        /// </summary>
        public abstract void HideLoader();
    }
}
