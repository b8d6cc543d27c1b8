namespace IQ.JSON
{
    /// <summary>
    /// A Facebook dialog the player cancelled, with the data it carried.
    /// </summary>
    public class IQLogFacebookCancelData : AbstractLogData
    {
        public string dialog;
        public string data;

        public IQLogFacebookCancelData(string aDialog, string aData)
        {
            dialog = aDialog;
            data = aData;
        }
    }
}
