/*
 * Runs the start screen. Init hides the coins counter, closes the shop, resets customerPressed and
 * parks the menu buttons off screen, and BtnShowTimer then slides them in one after another.
 * Pressing play stops that intro, slides every button back out, opens and closes the doors and
 * loads the next scene. The other buttons play a sound and hand off to YManager or
 * YPurchaseBridge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartSceneController : MonoBehaviour, IInitiable
{
    public GameObject Blocker;
    public GameObject CoinsCounter;
    public GameObject BtnNoAdd;
    public Transform BtnExit;
    public Transform BtnSite;
    public Transform BtnRate;
    public Transform BtnPlay;
    public GameObject Glow;

    public Transform LeftDoor;
    public Transform RightDoor;
    
    public Shop ShopGo;

    public void Init()
    {
        CoinsCounter.SetActive(false);
        ShopGo.CloseAll();
        PlayerPrefs.SetInt("customerPressed", 0);
        // Parking the buttons 5 units to the side keeps them out of view until BtnShowTimer moves
        // them in.
        BtnSite.position = Vector3.right * 5f;
        BtnExit.position = Vector3.left * 5f;
        BtnRate.position = Vector3.right * 5f;
        BtnPlay.position = Vector3.right * 5f;
        BtnNoAdd.transform.position = Vector3.right * 5f;

        StartCoroutine(BtnShowTimer());
    }

    IEnumerator BtnShowTimer()
    {
        Glow.SetActive(false);
        Blocker.SetActive(false);
        yield return new WaitForSeconds(1f);

        MoveControl.Instance.Move(BtnPlay, Vector3.down * 2f, Vector3.zero, 2f);        

        yield return new WaitForSeconds(0.5f);
        Glow.SetActive(true);
        Blocker.SetActive(false);

        // Side buttons start 0.2 beyond the screen edge and stop 0.2 inside it, stacked at heights
        // 0.8, 0.5 and 0.2, with 0.25 s between them; Exit mirrors this on the left.
        MoveControl.Instance.Move(BtnSite, new Vector3(ScreenEdge.Right + 0.2f, 0.8f, 0f), new Vector3(ScreenEdge.Right - 0.2f, 0.8f, 0f), 4);
        yield return new WaitForSeconds(0.25f);
        MoveControl.Instance.Move(BtnRate, new Vector3(ScreenEdge.Right + 0.2f, 0.5f, 0f), new Vector3(ScreenEdge.Right - 0.2f, 0.5f, 0f), 4);
        yield return new WaitForSeconds(0.25f);

        // BtnNoAdd slides in, and costs its 0.25 s pause, only while its GameObject is active.
        if (BtnNoAdd.activeSelf == true)
        {
            MoveControl.Instance.Move(BtnNoAdd.transform, new Vector3(ScreenEdge.Right + 0.2f, 0.2f, 0f), new Vector3(ScreenEdge.Right - 0.2f, 0.2f, 0f), 4);
            yield return new WaitForSeconds(0.25f);
        }

        MoveControl.Instance.Move(BtnExit, new Vector3(ScreenEdge.Left - 0.2f, 0.8f, 0f), new Vector3(ScreenEdge.Left + 0.2f, 0.8f, 0f), 4);
        yield return new WaitForSeconds(0.25f);
        

    }

    IEnumerator NextSceneTimer()
    {        
        yield return new WaitForSeconds(0.5f);
        Glow.SetActive(false);
        // Cancels any intro moves still running, so the exit moves start from the buttons' current
        // positions.
        MoveControl.Instance.StopAll();

        MoveControl.Instance.Move(BtnSite, BtnSite.position, new Vector3(ScreenEdge.Right + 0.2f, 0.8f, 0f), 4);
        MoveControl.Instance.Move(BtnRate, BtnRate.position, new Vector3(ScreenEdge.Right + 0.2f, 0.5f, 0f), 4);
        MoveControl.Instance.Move(BtnNoAdd.transform, BtnNoAdd.transform.position, new Vector3(ScreenEdge.Right + 0.2f, 0.2f, 0f), 4);
        MoveControl.Instance.Move(BtnExit, BtnExit.position, new Vector3(ScreenEdge.Left - 0.2f, 0.8f, 0f), 4);
        MoveControl.Instance.Move(BtnPlay, BtnPlay.position, Vector3.down * 2f, 2f);
        
        Blocker.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);
        SoundManager.PlaySound("doorsOpen");
        // Each door moves 0.2 outward, then 0.2 back after 1 s, ending where it began.
        MoveControl.Instance.Move(LeftDoor, LeftDoor.position, LeftDoor.position + Vector3.left * 0.2f, 2f);
        MoveControl.Instance.Move(RightDoor, RightDoor.position, RightDoor.position + Vector3.right * 0.2f, 2f);
        yield return new WaitForSeconds(1f);
        SoundManager.PlaySound("doorsClose");
        MoveControl.Instance.Move(LeftDoor, LeftDoor.position, LeftDoor.position + Vector3.right * 0.2f, 2f);
        MoveControl.Instance.Move(RightDoor, RightDoor.position, RightDoor.position + Vector3.left * 0.2f, 2f);
        yield return new WaitForSeconds(0.5f);

        ScenesManager.Manager.NextScene();
    }

    public void btnExitPressed()
    {
        SoundManager.PlaySound("btnExit");
        YManager.AppTryExit();
    }

    public void btnSitePressed()
    {
        SoundManager.PlaySound("btnSite");
        YManager.OpenSite();
    }

    public void btnRatePressed()
    {
        SoundManager.PlaySound("btnRate");
        YManager.RateApp();
    }

    public void btnStartPressed()
    {
        SoundManager.PlaySound("btnPlay");
        // Stopping coroutines ends a BtnShowTimer still in progress, so its moves cannot collide
        // with the exit; a second press restarts the transition.
        StopAllCoroutines();
        StartCoroutine(NextSceneTimer());
    }

    public void btnNoAddPressed()
    {
        SoundManager.PlaySound("btnNoAdd");
        YPurchaseBridge.BuyNonConsumable(0);
    }
}
