/*
 * Shows a list of marketing messages fetched from a server. Each enable clears the list, shows a
 * loading gear, resets the shared ArrayOfMarketingMessage.pIsReady flag and starts a request.
 * Update polls that flag every frame; once it is set, Update builds one list item per message and
 * starts loading each message's image, which IconsBundleLoaded matches back to its items by URL. A
 * selection reported by UiNotificationScroll through SeletedNewsItem opens a
 * UiNotificationDescription, which messages this object when it closes.
 */
using UnityEngine;

public class UiNotificationNews : UiInterface
{
    private UiItem mBtnClose;

    public GameObject _NewsSelObj;
    public GameObject _MessageObject;

    /// <summary>
    /// Set once the fetched data has been handled, so that Update builds the list only once per
    /// enable.
    /// </summary>
    private bool mNewsShown = false;

    private ArrayOfMarketingMessage mMarketingMessageData = null;

    private UiNotificationScroll mNewsScroll;
    private UiItem mBtnNewsTemplate;
    private UiItem[] mNewsItems;
    private UiItem mLoadingGear;
    private UiItem mNoMessagesText;

    public override void Initialize()
    {
        base.Initialize();
        mBtnClose = FindItem("BtnClose");
        mBtnNewsTemplate = FindItem("BtnNewsTemplate");
        mLoadingGear = FindItem("AniLoading");
        mNoMessagesText = FindItem("TxtNoMessages");
        mNewsScroll = GetComponent<UiNotificationScroll>();
    }

    public void OnEnable()
    {
        SetExclusive(this, new Color(0, 0, 0, 0.5f));

        if (mNewsScroll != null)
        {
            mNewsScroll.ClearItems();
        }

        ShowNoMessagesText(false);
        ShowLoading(true);

        // Cleared before the request is made, so that Update does not act on data left from an
        // earlier fetch.
        ArrayOfMarketingMessage.pIsReady = false;

        mNewsShown = false;

        MarketingMsgRequest tempRequest = new MarketingMsgRequest();
        tempRequest.AppInstallID = NtNotificationManager.pInstallID;
        tempRequest.ByProductGroup = true;
        ArrayOfMarketingMessage.GetMarketingMessages(tempRequest);
    }

    private void AddNewsItems()
    {
        mNewsScroll.ClearItems();

        // mNewsItems uses the same index as MarketingMessages, and both IconsBundleLoaded and
        // SeletedNewsItem rely on that.
        mNewsItems = new UiItem[mMarketingMessageData.MarketingMessages.Length];

        for (int i = 0; i < mMarketingMessageData.MarketingMessages.Length; i++)
        {
            UiItem item = DuplicateItem(mBtnNewsTemplate);
            mNewsItems[i] = item;
            item.SetVisibility(true);
            // Names follow the index; for example, the third message becomes news_2.
            item.SetName("news_" + i);
            item.FindChildItem("TxtMessage").SetText(mMarketingMessageData.MarketingMessages[i].MessageAlert);
            item.SetInteractive(true);

            mNewsScroll.AddItem(item);
        }
    }

    private void UpdateNewsItems()
    {
        foreach (MarketingMessage marketingMessage in mMarketingMessageData.MarketingMessages)
        {
            // Starts one load per message; images can arrive in any order and are matched by URL
            // in IconsBundleLoaded.
            RsResourceManager.Load(marketingMessage
				                                               .ImageUrl,
                                   new RsResourceEventHandler(IconsBundleLoaded));
        }
    }

    public void IconsBundleLoaded(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            // Each message whose ImageUrl equals inURL gets the texture, so messages that share
            // one image are all updated by each callback.
            for (int i = 0; i < mMarketingMessageData.MarketingMessages.Length; i++)
            {
                Texture iconTexture = (Texture)inFile;
                if (mMarketingMessageData.MarketingMessages[i].ImageUrl == inURL)
                {
                    mNewsItems[i].FindChildItem("IconMessage").SetTexture(iconTexture);
                }
            }    
            
        }
        else if (inEvent == RsResourceLoadEvent.ERROR)
        {

			UnityEngine.Debug.LogError("Failed to load Marketing Message Image");
        }
    }

    public void OnDisable()
    {
        SetExclusive(null);
    }

    public override void ProcessClicked(UiItem item)
    {
        base.ProcessClicked(item);

        if (item == mBtnClose)
        {
            //closes the news screen 
            CloseNewsScreen();
        }

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (ArrayOfMarketingMessage.pIsReady && !mNewsShown)
        {
            mMarketingMessageData = ArrayOfMarketingMessage.pMarketingMessageData;

            ShowLoading(false);

            // A missing or empty result shows the no-messages text instead of the list.
            if (mMarketingMessageData != null && mMarketingMessageData.MarketingMessages.Length > 0)
            {
                AddNewsItems();
                UpdateNewsItems();
            }
            else
            {
                ShowNoMessagesText(true);
            }

            // Set even when nothing was listed, so this block does not run again until the next
            // OnEnable.
            mNewsShown = true;
        }
    }

    public void SeletedNewsItem()
    {
        // The selected index of the scroll is used directly as the message index, which matches
        // the order in which AddNewsItems added the items.
        int index = mNewsScroll.GetSelectedItemIndex();
        UtDebug.Log("cur news = " + index);

        UiNotificationDescription desc;
        GameObject newsItem = (GameObject)Instantiate(_NewsSelObj);
        desc = newsItem.GetComponent<UiNotificationDescription>();
        // The description dialog takes exclusive focus, and DescriptionDlgClosed releases it.
        SetExclusive(desc, new Color(0, 0, 0, 0.5f));
        desc._MessageObject = this.gameObject;

        desc.FindItem("TxtDescription").SetText(mMarketingMessageData.MarketingMessages[index].MessageText);
    }

    void DescriptionDlgClosed()
    {
        SetExclusive(null);
    }

    void CloseNewsScreen()
    {
        SetExclusive(null);
        enabled = false;
        _MessageObject.SendMessage("CloseNewsScreen", SendMessageOptions.DontRequireReceiver);
    }

    void ShowLoading(bool show)
    {
        // Input on this screen is blocked while loading is shown.
        SetInteractive(!show);

        if (mLoadingGear != null)
        {
            mLoadingGear.SetVisibility(show);
        }
    }

    void ShowNoMessagesText(bool show)
    {
        if (mNoMessagesText != null)
        {
            mNoMessagesText.SetVisibility(show);
        }
    }
}
