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
            mainThread.Invoke();
        }

        public void ShowMessage(string sMsg)
        {
            showMsg.Invoke(sMsg);
        }
    }

}
