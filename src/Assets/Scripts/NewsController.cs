/*
 * Shows inbox messages as a horizontal, paged list. OnInboxGot parses a server reply made of two
 * result blocks into InboxMessage entries, and CreateList builds one list item per entry. The left
 * and right buttons step the centered item. The UICenterOnChild callback set in Awake keeps the
 * arrows and page label in step with whichever item ends up centered, and RefreshList drops a
 * message and rebuilds.
 */
using UnityEngine;
using UnityExtensions;
using La = Localization;

/// <summary>
/// One parsed inbox entry; extra holds the message's own JSON payload, parsed from its Extra
/// string.
/// </summary>
public sealed class InboxMessage
{
    public ulong id;
    public bool touched;
    public InboxMessageType type;
    public string description;
    public JSONObject extra;
}

public class NewsController : PopupController
{
    [SerializeField] private MXStaticList m_list;
    [SerializeField] private GameObject m_noMessages;
    [SerializeField] private InboxPanelController m_detailPanel;
    [SerializeField] private UILabel m_page;
    [SerializeField] private UICenterOnChild m_centerOnChild;
    [SerializeField] private GameObject m_leftButton;
    [SerializeField] private GameObject m_rightButton;

    private BetterList<InboxMessage> m_inboxMessages = new BetterList<InboxMessage>();

    private void Awake()
    { 
        m_noMessages.SetActive(false);

        m_detailPanel.gameObject.SetActive(false);

        // Runs after each centering finishes: it hides the left arrow on the first item and the
        // right arrow on the last, and shows a 1-based page label, e.g. 2/5 for index 1.
        m_centerOnChild.onFinished = () =>
        {
            int centeredIndex = m_list.GetIndex(m_centerOnChild.centeredObject);
            if (centeredIndex >= 0 && centeredIndex < m_inboxMessages.size)
            {
                m_leftButton.SetActive(centeredIndex != 0);
                m_rightButton.SetActive(centeredIndex != m_inboxMessages.size - 1);
                OnInfo(Mathf.Clamp(centeredIndex, 0, m_inboxMessages.size - 1));
                m_page.text = string.Format("{0}/{1}", Mathf.Clamp(centeredIndex + 1, 1, m_inboxMessages.size), m_inboxMessages.size);
            }
        };
    }

    private void OnInboxGot(object[] param)
    {
        // param[0] is the response status and param[1] the JSON text; nothing happens on failure.
        EResponseType result = (EResponseType)param[0];
        string response = (string)param[1];

        if (result == EResponseType.Success)
        {
            JSONObject responsedJson = new JSONObject(response);
            // The reply is an array whose first two elements each hold a result block, and both
            // feed the same message list.
            HandleInboxJson(responsedJson[0]["result"]);
            HandleInboxJson(responsedJson[1]["result"]);

            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // the list is not built if the popup closed before the reply arrived.
            if (this != null)
            {
                CreateList();
            }
        }
    }

    private void HandleInboxJson(JSONObject inboxJson)
    {
        // A block whose Success flag is false adds nothing.
        var success = inboxJson["Success"].b;

        if (success)
        {
            var messages = inboxJson["Messages"];

            // An empty message list, or one whose first entry is JSON null, is skipped.
            if (messages.list.Count > 0 && messages[0].type != JSONObject.Type.NULL)
            {
                for (int i = 0, imax = messages.list.Count; i < imax; i++)
                {
                    InboxMessage message = new InboxMessage();
                    message.id = messages[i]["Id"].u;
                    // Only the State value read counts as touched.
                    message.touched = messages[i]["State"].str.Equals("read");
                    message.extra = new JSONObject(messages[i]["Extra"].str);

                    string type = messages[i]["Type"].str;
                    bool isInboxMesssage = false;

                    if (type.Equals(InboxMessageType.Inbox_Leaderboard_Weekly.ToString()))
                    {
                        // weekly leaderboard messages are not listed
                    }
                    else if (type.Equals(InboxMessageType.Inbox_Maint.ToString()))
                    {
                        message.type = InboxMessageType.Inbox_Maint;
                        // From and To are Unix timestamps, shown in the current language's format.
                        double fromDateTime = message.extra["From"].n;
                        double toDateTime = message.extra["To"].n;

                        message.description = Text.Get("Inbox_Maint").FormatUsing(Utilities.ConvertFromUnixTimestamp(fromDateTime).FormatByLocale(Text.LanguageISOFormat), Utilities.ConvertFromUnixTimestamp(toDateTime).FormatByLocale(Text.LanguageISOFormat));
                        isInboxMesssage = true;
                    }
                    else if(type.Equals(InboxMessageType.Inbox_Promo_short.ToString()))
                    {
                        message.type = InboxMessageType.Inbox_Promo_short;
                        int costumeId = (int)message.extra["CostumeId"].n;
                        // Discount arrives as a fraction, so 0.25 becomes 25.
                        int discount = (int)(message.extra["Discount"].n * 100);
                        double expiryTime = message.extra["Expiry"].n;

                        message.description = Text.Get("Inbox_Promo_short").FormatUsing(discount, Text.Get(string.Format("Minion_{0:000}", costumeId)), Utilities.ConvertFromUnixTimestamp(expiryTime).FormatByLocale(Text.LanguageISOFormat));
                        isInboxMesssage = true;
                    }
                    else
                    {
                        // Read messages are dropped only in this generic branch; maintenance and
                        // promo messages stay listed when read.
                        if (message.touched)
                        {
                            continue;
                        }

                        // The type text must parse to an InboxMessageType, and it also serves as
                        // the text key, formatted with the Coin amount.
                        message.type = type.ToEnum<InboxMessageType>();
                        message.description = Text.Get(type).FormatUsing((int)message.extra["Coin"].n);                       
                        isInboxMesssage = true;
                    }

                    if (isInboxMesssage)
                    {
                        m_inboxMessages.Add(message);
                    }
                }
            }
        }
    }

    private void CreateList()
    {
        // One item per message, each 1650 wide, laid out horizontally.
        m_list.Create(m_inboxMessages.size, 1650, m_inboxMessages, ListType.Horizontal);

        if (m_inboxMessages.size == 0)
        {
            m_noMessages.SetActive(true);
            m_page.text = string.Empty;
            m_leftButton.SetActive(false);
            m_rightButton.SetActive(false);
        }
        else
        {
            m_noMessages.SetActive(false);

            // Centering on the first item ends in the Awake callback, which then sets the arrows
            // and page label to match.
            m_centerOnChild.CenterOn(m_list.GetItem(0).transform);
            m_leftButton.SetActive(true);
            m_rightButton.SetActive(true);
        }
    }

    private void OpenDetails(InboxMessage message)
    {
        m_list.gameObject.SetActive(false);
        m_detailPanel.gameObject.SetActive(true);
        m_detailPanel.SetContent(message);
    }

    private void OnInfo(int index)
    {
        var message = m_inboxMessages[index];
    }

    public void OnAction()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        // List items are named by their index, so the clicked item's name selects the message.
        int index = int.Parse(UIEventTrigger.current.name);
        InboxMessage message = m_inboxMessages[index];

        if (message.type == InboxMessageType.Inbox_Misc || 
            message.type == InboxMessageType.Inbox_Thanks || 
            message.type.ToString().Contains(InboxMessageType.Inbox_Reward_General.ToString()))
        {
            int coin = (int)message.extra["Coin"].n;
        }
    }

    public void OnRight()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        int centeredIndex = m_list.GetIndex(m_centerOnChild.centeredObject);

        // Steps one item right unless the last one is centered; OnLeft mirrors this for the first.
        if (centeredIndex < m_inboxMessages.size - 1)
        {
            m_centerOnChild.CenterOn(m_list.GetItem(centeredIndex + 1).transform);
        }
    }

    public void OnLeft()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        int centeredIndex = m_list.GetIndex(m_centerOnChild.centeredObject);

        if (centeredIndex > 0)
        {
            m_centerOnChild.CenterOn(m_list.GetItem(centeredIndex - 1).transform);
        }
    }

    public void OnNoNews()
    {
        Application.OpenURL(AppConstants.FacebookPageUrl);
    }

    public void RefreshList(InboxMessage message)
    {
        // Rebuilds the whole list without the message, then updates the scroll view's position.
        m_inboxMessages.Remove(message);
        CreateList();
        m_list.GetComponentInParent<UIScrollView>().UpdatePosition();
    }

    public void HackVoucher()
    {
        if (Domain.ConnectServer == Domain.ServerType.Production)
        {
            return;
        }
    }
}
