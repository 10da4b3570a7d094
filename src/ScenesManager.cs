/*
 * Steps the game through a list of SingleSceneManager stages inside one Unity scene, fading a
 * black screen and the music between them. Start picks the last stage whose object is active,
 * initialises it and fades in. NextScene, SwitchScene and RestartGame each fade out first.
 * NextScene and SwitchScene then close the current stage and initialise the target, and NextScene
 * also shows an interstitial when ads are on; RestartGame instead reloads the scene named main.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class ScenesManager : MonoBehaviour {
	public static ScenesManager mc_this;

    [SerializeField]
    private GameObject mh_buttonDisableAds;

    public SingleSceneManager[] Scenes; 
	[HideInInspector]
	public int CurrScene;

	public SpriteRenderer BlackScreen;
	public static ScenesManager Manager;
    [SerializeField]
    private AnimationCurve mac_y;

    [SerializeField]
    private YManager mc_yManager;

    /// <summary>
    /// Static, so turning ads off with SetAdsHide survives a reload through RestartGame.
    /// </summary>
    private static bool m_isAdsShow = true;

    void Start () {
		mc_this = this;
        if (mc_yManager.f_Start())
        {
            YPurchaseBridge.Init();
        }
        // 99 marks that no stage is active; with fewer than 99 stages it exceeds Scenes.Length,
        // and stage 0 is used.
        int scenenumb=99;

		for (int i = 0; i < Scenes.Length; i++)
		{
			if (Scenes[i].gameObject.activeSelf) {
				scenenumb = i;
			}
		}

		if (scenenumb > Scenes.Length)
			CurrScene = 0;
		else
			CurrScene = scenenumb;

		Scenes [CurrScene].Init ();

		// Manager keeps the first instance, while mc_this is overwritten on every Start.
		if (Manager == null) {
			Manager = this;
		}

		StartCoroutine (FadeIn ());
	}
    public void SetAdsHide()
    {
        m_isAdsShow = false;
        YManager.BannerHide();
        mh_buttonDisableAds.SetActive(false);
    }
    public void InterstitialShow()
    {
        if (m_isAdsShow)
        {
            YManager.InterstitialShow();
        }
    }
	IEnumerator FadeIn(){
		SoundManager.StopStream (0);
		SoundManager.StopStream (2);
		SoundManager.StopStream (3);
        BlackScreen.gameObject.SetActive(true);

		// Over about a second, alpha follows mac_y from 1-i down toward mac_y(0), and stream 1's
		// volume is set to i-0.5, so it ends near 0.5.
		for (float i = 0; i < 1; i += Time.deltaTime) {
			BlackScreen.color = new Color (0, 0, 0, mac_y.Evaluate (1 - i));
			yield return null;
			SoundManager.SetVolume (1, i-0.5f);
		}

        BlackScreen.gameObject.SetActive(false);
	}

	IEnumerator FadeOut(){
        
        BlackScreen.gameObject.SetActive(true);

        // Mirrors FadeIn: alpha rises along mac_y, stream 1's volume is set to 0.5-i, and the
        // black screen is left active.
        for (float i = 0; i < 1; i += Time.deltaTime) {
            yield return null;
			BlackScreen.color = new Color (0, 0, 0, mac_y.Evaluate (i));
			SoundManager.SetVolume (1, 1-i-0.5f);
		}
    }
    IEnumerator RestartTimer()
    {
        StartCoroutine(FadeOut());
        yield return new WaitForSeconds(1.1f);
        SceneManager.LoadSceneAsync("main");
    }
	IEnumerator NextSceneTimer(){

        StartCoroutine(FadeOut());
        yield return new WaitForSeconds(1.2f);

        InterstitialShow();
        Debug.LogError("INTER SHOW");
                  
		Scenes [CurrScene].Close ();
		CurrScene++;
		// Past the last stage nothing new is initialised, so the screen stays black.
		if (CurrScene < Scenes.Length) {
            StartCoroutine(FadeIn());
            Scenes [CurrScene].Init ();
		}
	}
	IEnumerator SwitchSceneTimer(int sceneNumb){

        StartCoroutine(FadeOut());
        yield return new WaitForSeconds(1.2f);
        
        Scenes [CurrScene].Close ();
		CurrScene = sceneNumb;
        StartCoroutine(FadeIn());
        Scenes[CurrScene].Init ();
	}
	public void RestartGame(){
		StartCoroutine (RestartTimer ());
	}

	public void SwitchScene(int sceneNumb){
		StartCoroutine (SwitchSceneTimer(sceneNumb));
	}
	public void NextScene(){
		if (CurrScene < Scenes.Length) {
			StartCoroutine (NextSceneTimer ());
		}
	}



}
