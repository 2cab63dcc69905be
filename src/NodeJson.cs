/// <summary>
/// The server's answer: success "0" is a failure, told in error_msg.
/// </summary>
[System.Serializable]
public class NodeJson
{
    public string success;
    public string error_msg;
}
