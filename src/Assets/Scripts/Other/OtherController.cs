/*
 * Drives the "other" menu screen: Awake tags its two ad views and shows the ad panel, and Start
 * initialises the shared helper, loads the player record, wires the buttons and fills in localised
 * labels. The terms and privacy buttons open in-scene web view windows, picking a page by the
 * player's region or GDPR country. Contact, Android ad-ID notice and license buttons leave the
 * screen. The state field records which window is open so that the Escape key either returns to
 * the Help scene or closes that window. Start must run before any button or Escape handling,
 * because it caches the window references those paths use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OtherController : MonoBehaviour
{
    // 共通処理クラス
	private DPCommon dpcommon = null;
	// ウィンドウ
	private GameObject termWindow = null;
	/// <summary>
	/// Frame under the terms window; its "tittle" child text is set before the terms page opens.
	/// </summary>
	private GameObject webViewFrame = null;
	/// <summary>
	/// Web view that shows the terms page; it is initialised again on every open.
	/// </summary>
	private WebViewObject webViewObject = null;

	/// <summary>
	/// The privacy window and the two fields below mirror the terms window's three fields.
	/// </summary>
	private GameObject privacyWindow = null;
	private GameObject privacyWebViewFrame = null;
	private WebViewObject privacyWebViewObject = null;

    /// <summary>
    /// Player record from LoadData; its country and countryRegion choose the privacy and terms
    /// pages and the privacy label.
    /// </summary>
    private PlayerData player;

	/// <summary>
	/// Screen state read by Update: 0 is the button list, 11 is the terms window and 12 is the
	/// privacy window. Each close method resets it to 0.
	/// </summary>
	private int state = 0;
    
    void Awake()
    {
        Debug.Log("awake OtherController.");

        dpcommon = DPCommon.getInstance();
		// The Ichioshi and banner ad views get distinct ad names so this screen's ads are told
		// apart.
		UnityApplilinkListener applilink = this.transform.Find("Ichioshi").gameObject.GetComponent<UnityApplilinkListener>();
		applilink.adName = "ichioshi_other";

		//バナー広告
		UnityApplilinkListener banner = this.transform.Find("UI.AD").Find("panel.Bg").gameObject.GetComponent<UnityApplilinkListener>();
		banner.adName = "banner_other";

		this.transform.Find("UI.AD").gameObject.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("start OtherController.");

        try
        {
            // 共通処理初期化
            dpcommon.initialize(true);

            // LoadData must precede UITranslation, which reads player.country for the privacy
            // label.
            LoadData();

            // InitUI caches termWindow and privacyWindow; Update's state 11 and 12 branches need
            // them to be set.
            InitUI();
            UITranslation();
        }
        catch (Exception ex)
        {
            // Errors are handed to the shared exception handler and then rethrown, a pattern each
            // button handler repeats.
            dpcommon.EnableExceptionHandler();
            throw ex;
        }

    }

    // Update is called once per frame
    void Update()
    {
		// ページバックボタン
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch (state)
			{
				// From the button list, Escape loads Help at once, whereas the back button goes
				// through SceneNavigator with a 0.3 second transition.
				case 0:
					soundManager.instance.Play("SE_CANCEL");
					SceneManager.LoadScene("Help");
					break;
				// Both windows are checked in states 11 and 12, so Escape closes whichever window
				// is actually active.
				case 11:
					if (termWindow.activeInHierarchy)
					{
						this.CloseWebView();
					}
					if (privacyWindow.activeInHierarchy)
					{
						this.PrivacyCloseWebView();
					}
					break;
				case 12:
					if (termWindow.activeInHierarchy)
					{
						this.CloseWebView();
					}
					if (privacyWindow.activeInHierarchy)
					{
						this.PrivacyCloseWebView();
					}
				break;
			}

		}
    }

    private void LoadData()
    {
		//プレイヤーデータの取得
		this.player = DataManager.getPlayerData(true);
	}

	private void InitUI()
    {


		// 戻るボタン
		Button backBut = GameObject.Find( "button.back" ).GetComponent<Button>();
		backBut.onClick.AddListener( this.PushBackButton );

		// 利用規約
		Button contentsTermBut = GameObject.Find("button.contents_term").GetComponent<Button>();
		contentsTermBut.onClick.AddListener(this.OpenContentPopup);

		// プライバシー
		Button personalBut = GameObject.Find( "button.personal" ).GetComponent<Button>();
		personalBut.onClick.AddListener( this.PushPrivacyButtonAction );

		// Android版広告ID注意事項
		Button androidAdidBut = GameObject.Find("button.Android").GetComponent<Button>();
		// The Android notice button is switched on whatever the platform.
		androidAdidBut.gameObject.SetActive(true);
		androidAdidBut.onClick.AddListener(this.PushAndroidAdidUsageTermAction);

		// ライセンス
		Button licenseBut = GameObject.Find( "button.license" ).GetComponent<Button>();
		licenseBut.onClick.AddListener( this.PushLicenseAction );

		// 問い合わせ
		Button contactBut = GameObject.Find( "button.contact" ).GetComponent<Button>();
		contactBut.onClick.AddListener( this.PushContactAction );

		// Web利用規約とプライバシー
		this.termWindow = this.transform.Find( "UI.Terms" ).gameObject;
		this.webViewFrame = this.termWindow.transform.Find( "WebViewFrame" ).gameObject;
		this.webViewObject = this.webViewFrame.transform.Find( "WebView" ).gameObject.GetComponent<WebViewObject>();

		this.privacyWindow = this.transform.Find( "UI.Privacy" ).gameObject;
		this.privacyWebViewFrame = this.privacyWindow.transform.Find( "WebViewFrame" ).gameObject;
		this.privacyWebViewObject = this.privacyWebViewFrame.transform.Find( "WebView" ).gameObject.GetComponent<WebViewObject>();

		// 英語ではボタンを置き換える
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			//通常時オスススメ
			GameObject.Find("UI.Common").transform.Find("button.osusume").Find("image").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Home/Texture/osusume03_en");
		}



	}

	/// <summary>
	/// UI要素を翻訳
	/// </summary>
	private void UITranslation()
	{
		// タイトル
		GameObject.Find("UI.Common").transform.Find("tittle").Find("Text").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("otkey01");

		// ボタン利用規約
		Text contentsTermButText = GameObject.Find("button.contents_term").transform.Find("contents_term").gameObject.GetComponent<Text>();
		contentsTermButText.text = MultiTextManager.GetText("cmnkey13");
		// フォントサイズがへんなので対応
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			contentsTermButText.fontSize = 40;
		}

		// ボタンプライバシー
		Text personalButText = GameObject.Find("button.personal").transform.Find("personal").gameObject.GetComponent<Text>();
		// The label depends only on the GDPR country list, while the window title in
		// PushPrivacyButtonAction checks the Japan region first. A player in the Japan region
		// whose country is on the list sees the cmnkey15 label but gets the cmnkey14 title.
		if (isGDPRCountry(player.country) == true)
		{
			personalButText.text = MultiTextManager.GetText("cmnkey15");
		}
		else
		{
			personalButText.text = MultiTextManager.GetText("cmnkey14");
		}

		// フォントサイズがへんなので対応
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			personalButText.fontSize = 40;
		}

		//Android版広告ID注意事項
		Text emergencyButText = GameObject.Find("button.Android").transform.Find("personal").gameObject.GetComponent<Text>();

		emergencyButText.text = MultiTextManager.GetText("otkey05");
		
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			// The Android label uses 29 in English, smaller than the 40 used on the other buttons.
			emergencyButText.fontSize = 29;
		}

		// ボタンライセンス
		Text licenseButText = GameObject.Find("button.license").transform.Find("license").gameObject.GetComponent<Text>();
		licenseButText.text = MultiTextManager.GetText("otkey03");
		// フォントサイズがへんなので対応
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			licenseButText.fontSize = 40;
		}

		// ボタンお問い合わせ
		Text contactButText = GameObject.Find("button.contact").transform.Find("contact").gameObject.GetComponent<Text>();
		contactButText.text = MultiTextManager.GetText("otkey04");
		// フォントサイズがへんなので対応
		if (dpcommon.dpcLanguage.Equals("English"))
		{
			contactButText.fontSize = 40;
		}
	}

	private void PushBackButton()
    {
		try
		{
			soundManager.instance.Play("SE_CANCEL");
			SingletonMonoBehaviour<SceneNavigator>.Instance.Change("Help", 0.3f);
		}
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }
    }

	private void PushPrivacyButtonAction()
	{
		try
		{
			soundManager.instance.Play("SE_TAP");
			string url;

			// The checks run in this order: Japan region first, then GDPR country, then all
			// others. Only the GDPR branch loads a different page and title.
			if(player.countryRegion == ConfirmController.REGION_JAPAN)
			{
				//日本プライバシーポリシー
				url = "https://www.publisher.example/games/privacy/";
				privacyWebViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey14");
			}
			else if (isGDPRCountry(player.country) == true)
			{
				// GDPRプライバシーポリシー
				url = "https://aww.publisher.example/aww/web/privacy_notice_en.html";
				privacyWebViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey15");
			}
			else
			{
				//それ以外の地域プライバシーポリシー
				url = "https://www.publisher.example/games/privacy/";
				privacyWebViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey14");
			}
			this.PrivacyShowTermsWebView(url);
			// State is set after the window is shown, so if showing throws, Escape handling stays
			// on the button list.
			this.state = 12;
        }
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }

	}

	private void OpenContentPopup()
    {
        try
        {
            soundManager.instance.Play("SE_TAP");
			string url;

			// Any region other than Japan gets the English terms page.
			if (player.countryRegion == ConfirmController.REGION_JAPAN)
			{
				// 利用規約
				url = "https://aww.publisher.example/aww/web/kiyaku_ja.html";

			}
			else {
				// 利用規約
				url = "https://aww.publisher.example/aww/web/kiyaku_en.html";
			}
			webViewFrame.transform.Find("tittle").gameObject.GetComponent<Text>().text = MultiTextManager.GetText("cmnkey13");
			this.ShowTermsWebView(url);
			this.state = 11;
		}
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }

	}

	private void PushLicenseAction()
	{
		try
		{
			soundManager.instance.Play("SE_TAP");
			SingletonMonoBehaviour<SceneNavigator>.Instance.Change("License", 0.3f);
		}
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }
	}

	private void PushContactAction()
	{
		try
		{
			soundManager.instance.Play("SE_TAP");
			string url;
			// The contact and Android notice pages are chosen by UI language rather than region.
			// They open outside the app, so state stays 0.
			if (dpcommon.dpcLanguage.Equals("Japanese")) {
				// 日本コンタクトフォーム
				url = "https://support.publisher.example/app/confirm";
			} else {
				// それ以外の地域コンタクトフォーム
				url = "https://www.publisher.example/games/inquiry/global/";
			}

			Application.OpenURL(url);
		}
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }
	}

	public void PushAndroidAdidUsageTermAction()
	{
		try
		{
			soundManager.instance.Play("SE_TAP");
			string url;
			if (dpcommon.dpcLanguage.Equals("Japanese")) {
				// Android版広告ID注意事項
				url = "https://legal.publisher.example/games/android/terms/ad_attention/ja/";
			} else {
				// それ以外の地域Android版広告ID注意事項
				url = "https://legal.publisher.example/games/android/terms/ad_attention/en/";
			}

			Application.OpenURL(url);
		}
		catch (Exception ex)
		{
            dpcommon.EnableExceptionHandler();
            throw ex;
        }
	}



	private void ShowTermsWebView(string url)
    {
		// Re-initialised on each open, with callbacks that only log. The first argument, null,
		// leaves page-to-app messages unhandled here.
		webViewObject.Init(
				null, false, string.Empty,
				(err) =>
				{
					Debug.Log("error!!!!");
				},
				(msg) =>
				{
					Debug.Log("success!!!!");
				}, false);

		termWindow.SetActive(true);
        webViewObject.LoadURL(url);
        // Margins use integer division of the screen size. For example, at 1080x1920 the result is
        // 54 px on the left and right and 320 px on the top and bottom.
        webViewObject.SetMargins(Screen.width / 20, Screen.height / 6, Screen.width / 20, Screen.height / 6);
        webViewObject.SetVisibility(true);
    }

    /// <summary>
    /// Also called by Update on Escape. Hides the window and the web view separately, then returns
    /// to state 0 so the next Escape goes back to Help.
    /// </summary>
    public void CloseWebView()
    {
		soundManager.instance.Play("SE_CANCEL");
		termWindow.SetActive(false);
        webViewObject.SetVisibility(false);
        state = 0;
    }


	private void PrivacyShowTermsWebView(string url)
	{
		// Same setup as ShowTermsWebView, applied to the privacy window's web view.
		privacyWebViewObject.Init(
				null, false, string.Empty,
				(err) =>
				{
					Debug.Log("error!!!!");
				},
				(msg) =>
				{
					Debug.Log("success!!!!");
				}, false);

		privacyWindow.SetActive(true);
		privacyWebViewObject.LoadURL(url);
		privacyWebViewObject.SetMargins(Screen.width / 20, Screen.height / 6, Screen.width / 20, Screen.height / 6);
		privacyWebViewObject.SetVisibility(true);
	}

	/// <summary>
	/// Counterpart of CloseWebView for the privacy window; it also returns state to 0.
	/// </summary>
	public void PrivacyCloseWebView()
	{
		soundManager.instance.Play("SE_CANCEL");
		privacyWindow.SetActive(false);
		privacyWebViewObject.SetVisibility(false);
		state = 0;
	}

	/// <summary>
	/// GDPR適用国かどうかを判断
	/// </summary>
	/// <param name="countryCode">国コード</param>
	/// <returns>判断結果</returns>
	public bool isGDPRCountry(string countryCode)
	{
		// Linear search with ordinal string equality, so the country code must match a list entry
		// exactly, including case. A null or unlisted code returns false.
		foreach (string gdprCountryCode in PuzzleConst.GDPR_COUNTRY_LIST)
		{
			if (gdprCountryCode.Equals(countryCode))
				return true;
		}
		return false;
	}

	void OnDestroy()
	{
        Debug.Log("Destroy Controller.");
        // Pairs with the initialize call in Start.
        dpcommon.CleanUp();
	}
}
