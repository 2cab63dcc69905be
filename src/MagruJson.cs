/// <summary>
/// The phone app's setup message, read by Manager.JsonDataMagru. Every value is a string; Manager
/// parses the numbers and flags.
/// </summary>
[System.Serializable]
public class MagruJson
{
    public string saveUrl;
    public string buyUrl;
    public string userid;
    public string id;
    public string money;
    public string price;
    public string title;
    public string categoryId;
    public string colorId;
    public string is_Bought;
    public string isSelf;
    public string isEnglish;
    public string guideKey;
    /// <summary>
    /// "count;;colour;;orders;;shape", for example "24;;#663300;;2A7A10C14C;;2".
    /// </summary>
    public string magruData;
}
