namespace Ralranor.DataInterchange
{
  /// <summary>
  /// A message text with its group and result; Messages holds the messages nested under it.
  /// </summary>
  public class MessageObject
  {
    private string m_Text;
    private ResultTypes m_ResultType;
    private int m_GroupId;
    private MessageObjectCollection m_Messages;

    public MessageObject(string text, ResultTypes result, int groupId)
    {
      m_Text = text;
      m_ResultType = result;
      m_GroupId = groupId;
    }

    public string Text
    {
      get { return m_Text; }
    }

    public ResultTypes ResultType
    {
      get { return m_ResultType; }
    }

    public int GroupId
    {
      get { return m_GroupId; }
    }

    public MessageObjectCollection Messages
    {
      get { return m_Messages; }
      set { m_Messages = value; }
    }
  }
}
