/*
 * Drives a parents-only panel that links to another app's store page. Awake builds the link and
 * deactivates the whole object when the platform has no link, and OnLocalize repeats this when new
 * texts and bundle IDs arrive. Holding the press target for pressTime seconds shows the content
 * panel, and Escape or Hide closes it. Install opens the link, and on iPhone a native confirmation
 * comes first. Show, Back and OpenMarket are reported through OnEvent.
 */
using System.Collections;
using Assets.AlertView;
using Assets.CommonB;
using Assets.CommonB.UI;
using UnityEngine;

public class OurAppPlanet : MonoBehaviour
{
    /// <summary>
    /// These are default Russian texts; OurAppsLocalization.Execute overwrites them with values
    /// parsed from the language file.
    /// </summary>
    public string alertTitle = "Внимание";
    public string alertMessage = "Вы собираетесь перейти на страницу приложения Sunbeam Toys Планета в Appstore. Для перехода Вам должно быть более 13 лет. Вам больше 13 лет?";
    public string alertOk = "Да";
    public string alertCancel = "Нет";

    public string strToParents = "Родителям";
    public string strPressMe = "Нажмите и\nудерживайте";
    /// <summary>
    /// Seconds the button must be held before Show runs.
    /// </summary>
    public int pressTime = 3;

    public string androidBundleID;
    public string iosBundleID;
    public string samsungBundleID;

    public bool forSamsung;
    public string customLink;

    public GameObject content;

    private string url;

    public TextMesh tmToParents;
    public TextMesh tmPressMe;
    public TextMeshSet tmCounter;

    #region Events
	public enum EventType
	{
        Show,
        OpenMarket,
        Back
	}

    public delegate void VoidEvent(EventType eventType);

    public event VoidEvent OnEvent;
    #endregion

    #region Mono
    void Awake()
    {
        // Starting hidden also raises a Back event and unregisters the update handler.
        Hide();

        url = GetUrl();

        if (string.IsNullOrEmpty(url))
            gameObject.SetActive(false);
        else
        {
            gameObject.SetActive(true);

            OnLocalize();

            // The countdown stays hidden until a press begins.
            tmCounter.gameObject.SetActive(false);
        }
    }

    public void OnLocalize()
    {
        // Bundle IDs can come with the language after Awake, so the link and the panel follow them.
        url = GetUrl();
        gameObject.SetActive(!string.IsNullOrEmpty(url));
        tmToParents.text = strToParents;
        tmPressMe.text = strPressMe;
    }
    #endregion

    #region url
    private string GetUrl()
    {
        // A custom link bypasses the platform and bundle ID checks.
        if (!string.IsNullOrEmpty(customLink)) return customLink;

        var platform = Application.platform;

        // The editor uses the Android market format, so a link exists there.
        if (Application.isEditor) platform = RuntimePlatform.Android; //for click link in menu scene

        string urlfmt;
        string bundleId;

        switch (platform)
        {
            case RuntimePlatform.Android:

                if(forSamsung)
                {
                    urlfmt = "samsungapps://ProductDetail/{0}";
                    bundleId = samsungBundleID;
                }else
                {
                    urlfmt = "market://details?id={0}";
                    bundleId = androidBundleID;
                }

                break;
            case RuntimePlatform.IPhonePlayer:

                urlfmt = "http://itunes.apple.com/app/{0}";
                bundleId = iosBundleID;

                break;
            default:

                urlfmt = null;
                bundleId = null;
                break;
        }

        if (!string.IsNullOrEmpty(urlfmt) && !string.IsNullOrEmpty(bundleId))
			return string.Format(urlfmt, bundleId);
        return null;
    }
    #endregion

    #region Event
	private void TrySendEvent(EventType eventType)
	{
        if(OnEvent != null)
            OnEvent(eventType);
	}
    #endregion

    #region Public
    public void Show()
    {
        TrySendEvent(EventType.Show);

        content.SetActive(true);

        BEvents.AddHandler(this, HandleUpdate, true);
    }

    public void Hide()
    {
        TrySendEvent(EventType.Back);

        content.SetActive(false);

        BEvents.RemoveHandler(this, HandleUpdate);
    }

    private bool HandleUpdate()
    {
        // Escape closes the panel only while content is shown.
        if(Input.GetKeyDown(KeyCode.Escape) && content.activeSelf)
            Hide();

        return true;
    }
    #endregion

    #region input
    public void OnPress(bool pressed)
    {
        if(pressed)
            StartCoroutine(PressCoroutine());
        else
        {
            tmCounter.gameObject.SetActive(false);

            // Releasing stops the countdown, so a release before pressTime has elapsed never
            // reaches Show.
            StopAllCoroutines();
        }    
    }

    private IEnumerator PressCoroutine()
    {
        tmCounter.gameObject.SetActive(true);

        float timeleft = pressTime;
        // Real time is used, so a zero timeScale does not freeze the countdown.
        var endTime = pressTime + Time.realtimeSinceStartup;

        while (true)
        {
            timeleft = endTime - Time.realtimeSinceStartup;

            if (timeleft <= 0) break;

            // The count is rounded up: with pressTime 3 and 0.5 s gone, 2.5 shows as 3.
            tmCounter.text = Mathf.CeilToInt(timeleft).ToString();

            yield return null;
        }

        tmCounter.gameObject.SetActive(false);

        Show();
    }

    public void TryShowInstall()
    {
        // On iPhone the native alert asks first, and Install is not called here.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            SendExternMessage.ShowAlert(alertTitle, alertMessage, alertOk, alertCancel);
        else
            Install();
    }

    public void Install()
    {
        FlurryAnalytics.Instance().LogEvent("activation");

        // url comes from the last Awake or OnLocalize.
        Application.OpenURL(url);

        TrySendEvent(EventType.OpenMarket);
    }
    #endregion
}
