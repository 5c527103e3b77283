/*
 * Wraps two callbacks that run work on the main window's thread and show messages.
 */
namespace Bramenia
{
    class DelegateRefresh
    {
        public delegate void refreshDelegate();
        public delegate void showMsgDelegat(string sMsg);
        
        public refreshDelegate mainThread= null;
        public showMsgDelegat showMsg = null;
        
        public void RefreshFunction()
        {
            // Runs mainThread on the window's thread and waits for it; BeginInvoke gets there even
            // while the window is still loading.
            MainForm.Instance.EndInvoke(MainForm.Instance.BeginInvoke(mainThread));
        }

        /// <summary>
        /// showMsg must be set before this is called.
        /// </summary>
        public void ShowMessage(string sMsg)
        {
            showMsg.Invoke(sMsg);
        }
    }

}
