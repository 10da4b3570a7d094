/*
 * Plays an arrival cutscene on the map: Init resets the scene transform and hidden objects, then
 * starts CustomerEnter. That coroutine drives the taxi in, fades the customer in and moves it,
 * fades in the black screen, moves the taxi on, and finally shows the customer's cloud and
 * ReceptionCollider. StartNextScene then zooms the scene for about a second and loads the next
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapSceneController : MonoBehaviour, IInitiable
{
    public Transform Taxi;
    public Transform Customer;
    public Transform SceneTransform;

    public GameObject CustomerCloud;

    public GameObject ReceptionCollider;

    public GameObject BlackScreen;

    /// <summary>
    /// Zero means not yet captured; the first Init records the customer's position so later runs
    /// start from it again.
    /// </summary>
    private Vector3 CustomerStartPos = Vector3.zero;


    public void Init()
    {
        // Ends any cutscene still running from an earlier Init.
        StopAllCoroutines();

        SceneTransform.position = Vector3.zero;
        SceneTransform.localScale = Vector3.one;

        if (CustomerStartPos == Vector3.zero) CustomerStartPos = Customer.position;

        Customer.gameObject.SetActive(false);
        CustomerCloud.SetActive(false);
        BlackScreen.SetActive(false);
        ReceptionCollider.SetActive(false);

        this.StartCoroutine(CustomerEnter());

    }

    public void StartNextScene()
    {
        this.StartCoroutine(StartNextSceneTimer());
    }

    /// <summary>
    /// Over about one second of frames, position goes from 0 to (1,1,1) and scale from 1 to 2; at
    /// step 0.5 that is (0.5,0.5,0.5) and 1.5. The collider is turned off first so the zoom can't
    /// be started twice.
    /// </summary>
    IEnumerator StartNextSceneTimer() {
        ReceptionCollider.SetActive(false);
        for (float step = 0; step < 1f; step += Time.deltaTime)
        {
            SceneTransform.position = Vector3.Lerp(Vector3.zero, Vector3.one, step);
            SceneTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2, step);
            yield return null;
        }
        ScenesManager.Manager.NextScene();
    }

    IEnumerator CustomerEnter() {

        Taxi.position = new Vector3(-2.5f, -.33f, 1f);

        yield return new WaitForSeconds(1f);

        MoveControl.Instance.Move(Taxi, new Vector3(-2.5f, -.33f, 1f), new Vector3(-1f, -.33f, 1f), .5f);

        yield return new WaitForSeconds(2f);

        Customer.gameObject.SetActive(true);

        Customer.position = CustomerStartPos;

        SpriteRenderer tempSprite = Customer.GetComponent<SpriteRenderer>();

        // Fades alpha from 0 toward 1 over about one second, with the tint kept white.
        for (float step = 0; step < 1f; step += Time.deltaTime)
        {
            tempSprite.color = new Color( 1, 1, 1, step );
            yield return null;
        }

        MoveControl.Instance.Move(Customer, Customer.transform.position, Customer.transform.position + Vector3.right * .5f, .5f);

        yield return new WaitForSeconds(1f);
        BlackScreen.SetActive(true);
        tempSprite = BlackScreen.GetComponent<SpriteRenderer>();
        for (float step = 0; step < 1f; step += Time.deltaTime)
        {
            tempSprite.color = new Color(1, 1, 1, step);
            yield return null;
        }
        yield return new WaitForSeconds(.5f);

        MoveControl.Instance.Move(Taxi, Taxi.position, new Vector3(0, -0.33f, 1), 1f);
        yield return new WaitForSeconds(1f);
        CustomerCloud.SetActive(true);
        ReceptionCollider.SetActive(true);
        // Puts the taxi back at its start x once the cloud appears.
        Taxi.position = new Vector3(-2.5f, -0.33f, 1);
        

        yield return new WaitForSeconds(2f);
    }
}
