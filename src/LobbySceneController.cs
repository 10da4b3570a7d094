/*
 * Runs the lobby where up to two animal customers stand at two spots under speech clouds. Init
 * turns the stored "customerPressed" value into a CustomersState, resets the doors, coin counter,
 * shop and clouds, then calls CreateCustomers. CreateCustomers rebuilds both customers from saved
 * or freshly rolled prefab indices and, by state, starts CustomerEnter or CustomerExit or just
 * places them. When CustomerExit finishes it turns the exit state into the matching enter state
 * and calls CreateCustomers again, so a served customer is replaced by a new one walking in.
 * Update opens the shop on a "decor" click and leaves the scene on a "customer" click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbySceneController : MonoBehaviour, IInitiable
{

    /// <summary>
    /// Result of the latest click raycast in Update.
    /// </summary>
    RaycastHit2D hit;
    //---coins
    public GameObject CoinsCounter;
    //---doors
    public Transform LeftDoor;
    public Transform RightDoor;

    //---customer 
    public GameObject CustomerPref;
    private GameObject Customer1;
    private GameObject Customer2;
    public Transform EnterPoint1;
    public Transform EnterPoint2;
    public Transform EnterPoint3;

    //---shop
    public Shop ShopGo;
    public GameObject ShopHolder;

    //---clouds
    public GameObject[] Clouds;

    public GameObject[] AnimalPrefabs;

    //---hud
    public SpriteNumber GameMoneyCounter;

    /// <summary>
    /// Chooses the branches in CreateCustomers and CustomerEnter; CustomerExit moves it from an
    /// exit state to an enter state.
    /// </summary>
    public State CustomersState;

    public void Init()
    {
        // 8 maps to secondExit, 4 to firstExit and 0 to bothEnter; any other stored value keeps
        // the current state.
        if (PlayerPrefs.GetInt("customerPressed") == 8) CustomersState = State.secondExit;//new customer for second cloud
        if (PlayerPrefs.GetInt("customerPressed") == 4) CustomersState = State.firstExit;//new customer for first cloud
        if (PlayerPrefs.GetInt("customerPressed") == 0) CustomersState = State.bothEnter;//new customers to all clouds


        //set door in exit position
        LeftDoor.position = new Vector3(-1.4f, 0.1f, 3.099f);
        RightDoor.position = new Vector3(-1.2f, 0.23f, 3.099f);

        CoinsCounter.SetActive(true);
        GameMoneyCounter.Set(PlayerPrefs.GetInt("coins"));

        ShopGo.CloseAll();

        foreach (GameObject go in Clouds)
        {
            go.SetActive(false);
        }

        ShopHolder.SetActive(true);

        this.CreateCustomers();

    }


    /// <summary>
    /// Random.Range(0, 4) yields 0 to 3 and is retried until it differs from both saved customers.
    /// For example, with saved 1 and 3 it returns 0 or 2, and every retry succeeds with probability
    /// of at least one half.
    /// </summary>
    int GetRandomNumber() {
        int temp = 0;
        temp = UnityEngine.Random.Range(0, 4);
        if (temp != PlayerPrefs.GetInt("customer2") && temp != PlayerPrefs.GetInt("customer1"))
        {
            return (temp);
        }
        else
        {
            return (GetRandomNumber());
        }
    }

    /// <summary>
    /// Both customers are destroyed first, so the null checks below always instantiate two new
    /// ones.
    /// </summary>
    void CreateCustomers()
    {
        if (Customer1 != null)
        {
            Destroy(Customer1);
            Customer1 = null;
        }
        if (Customer2 != null)
        {
            Destroy(Customer2);
            Customer2 = null;
        }

        int rand1;
        int rand2;
        if (CustomersState == State.bothEnter)//new customers
        {
            // rand1 is saved before rand2 is rolled, so rand2 also avoids the new first customer
            // and the two never match.
            rand1 = GetRandomNumber();
            PlayerPrefs.SetInt("customer1", rand1);

            rand2 = GetRandomNumber();
            PlayerPrefs.SetInt("customer2", rand2);
        }
        else
        {
            rand1 = PlayerPrefs.GetInt("customer1");
            rand2 = PlayerPrefs.GetInt("customer2");
        }

        // Only the first index is rerolled, avoiding the remaining second customer and the one
        // that just left.
        if (CustomersState == State.firstEnter)//new first customer
        {
            rand1 = GetRandomNumber();
            PlayerPrefs.SetInt("customer1", rand1);
        }

        if (CustomersState == State.secondEnter)//new second customer
        {
            rand2 = GetRandomNumber();
            PlayerPrefs.SetInt("customer2", rand2);
        }

        // Both are null here after the clean-up above; the saved indices restore the staying
        // customer.
        if (Customer1 == null)
        {
            Customer1 = Instantiate(AnimalPrefabs[rand1], transform);

        }
        if (Customer2 == null)
        {
            Customer2 = Instantiate(AnimalPrefabs[rand2], transform);
        }

        // Both walk in, and CustomerEnter holds the second one back 4 s so they don't arrive
        // together.
        if (CustomersState == State.bothEnter)
        {
            this.StartCoroutine(CustomerEnter(Customer1, EnterPoint2.position));
            this.StartCoroutine(CustomerEnter(Customer2, EnterPoint3.position));
        }

        if (CustomersState == State.firstEnter)
        {
            this.StartCoroutine(CustomerEnter(Customer1, EnterPoint2.position));
            Customer2.transform.position = EnterPoint3.position;
        }

        if (CustomersState == State.secondEnter)
        {
            this.StartCoroutine(CustomerEnter(Customer2, EnterPoint3.position));
            Customer1.transform.position = EnterPoint2.position;
        }

        // StartCoroutine runs CustomerExit up to its first yield right away, so it hides its cloud
        // before the line below shows a cloud (1 or 2) for the second spot.
        if (CustomersState == State.firstExit)
        {
            this.StartCoroutine(CustomerExit(Customer1, EnterPoint2.position));
            Customer2.transform.position = EnterPoint3.position;

            Clouds[Random.Range(1, 3)].SetActive(true);
        }
        if (CustomersState == State.secondExit)
        {
            this.StartCoroutine(CustomerExit(Customer2, EnterPoint3.position));
            Customer1.transform.position = EnterPoint2.position;

            Clouds[0].SetActive(true);
        }

        // Both customers stand still: cloud 0 over the first spot and cloud 1 or 2 over the
        // second.
        if (CustomersState == State.firstClicked || CustomersState == State.secondCliced)
        {
            Customer1.transform.position = EnterPoint2.position;
            Clouds[0].SetActive(true);

            Customer2.transform.position = EnterPoint3.position;
            Clouds[Random.Range(1, 3)].SetActive(true);
        }
    }

    /// <summary>
    /// Stops walks, door animations and moves first so nothing keeps playing after the scene
    /// switch.
    /// </summary>
    public void StartScene(int numb)
    {
        this.StopAllCoroutines();
        MoveControl.Instance.StopAll();
        ScenesManager.Manager.SwitchScene(numb);
    }
    /// <summary>
    /// Walks a customer from 4 units left of EnterPoint1 through the opened doors to lastPoint. It
    /// plays a step sound each second five times, stops stream 2, greets with one of three clips,
    /// and after 1 s shows its cloud, 1 or 2 for the EnterPoint3 spot and 0 otherwise.
    /// </summary>
    IEnumerator CustomerEnter(GameObject customer, Vector3 lastPoint)
    {
        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        // Positive x scale here and negative in CustomerExit turn the customer to face the way it
        // walks.
        customer.transform.localScale = new Vector3(0.5f, customer.transform.localScale.y, customer.transform.localScale.z);
        customer.transform.position = EnterPoint1.position + Vector3.left * 4;
        Animator tempAnimator = customer.GetComponent<Animator>();
        tempAnimator.SetTrigger("walk");
        // Unity's Vector3 == compares approximately, so matching EnterPoint3 marks the second
        // spot.
        if(lastPoint == EnterPoint3.position && CustomersState == State.bothEnter)
        {
            yield return new WaitForSeconds(4f);
        }
        this.StartCoroutine(OpenDoors());
        MoveControl.Instance.Move(customer.transform, EnterPoint1.position + Vector3.left * .5f + Vector3.forward * .2f, EnterPoint1.position + Vector3.forward * .2f, .5f);
        yield return new WaitForSeconds(2f);
        MoveControl.Instance.Move(customer.transform, EnterPoint1.position, lastPoint, .2f);
        yield return new WaitForSeconds(1f);


        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        yield return new WaitForSeconds(1f);
        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        yield return new WaitForSeconds(1f);
        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        yield return new WaitForSeconds(1f);
        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        yield return new WaitForSeconds(1f);
        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        SoundManager.StopStream(2);

        tempAnimator.SetTrigger("talk");

        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("hellowMan" + Random.Range(0, 3).ToString());
        }
        else
        {
            SoundManager.PlaySound("hellowWoman" + Random.Range(0, 3).ToString());
        }

        yield return new WaitForSeconds(1f);

        if(lastPoint == EnterPoint3.position)
        {
            Clouds[Random.Range(1, 3)].SetActive(true);
        }
        else
        {
            Clouds[0].SetActive(true);
        }

        tempAnimator.SetTrigger("idle");
    }
    /// <summary>
    /// Turns the customer, hides its cloud, plays a happy buy clip, walks it back to the door,
    /// opens the doors and destroys it.
    /// </summary>
    IEnumerator CustomerExit(GameObject customer, Vector3 lastPoint)
    {
        customer.transform.localScale = new Vector3(-0.5f, customer.transform.localScale.y, customer.transform.localScale.z);
        Animator tempAnimator = customer.GetComponent<Animator>();

        if (lastPoint == EnterPoint3.position)
        {
           Clouds[Random.Range(1, 3)].SetActive(false);
        }
        else
        {
            Clouds[0].SetActive(false);
        }
        customer.transform.position =  lastPoint;
        yield return null;

        yield return new WaitForSeconds(1f);

        tempAnimator.SetTrigger("happy");

        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("buyMan" + Random.Range(0, 2).ToString());
        }
        else
        {
            SoundManager.PlaySound("buyWoman" + Random.Range(0, 2).ToString());
        }


        yield return new WaitForSeconds(1f);


        if (customer.CompareTag("man"))
        {
            SoundManager.PlaySound("stepsMan", 2);
        }
        else
        {
            SoundManager.PlaySound("stepsWoman", 2);
        }
        tempAnimator.SetTrigger("walk");
        MoveControl.Instance.Move(customer.transform, lastPoint + Vector3.forward * .05f, EnterPoint1.position, .2f);
        yield return new WaitForSeconds(4f);
        this.StartCoroutine(OpenDoors());
        yield return new WaitForSeconds(1f);
        MoveControl.Instance.Move(customer.transform, EnterPoint1.position + Vector3.forward * .2f, EnterPoint1.position + Vector3.left * .5f + Vector3.forward, .5f);
        yield return new WaitForSeconds(2f);
        SoundManager.StopStream(2);
        yield return new WaitForSeconds(2f);
        Destroy(customer);
        // Waiting a frame lets the Destroy finish before CreateCustomers rebuilds. For example,
        // firstExit becomes firstEnter, so a new first customer walks in while the second is
        // re-spawned from its saved index.
        yield return null;
        if (CustomersState == State.secondExit)
        {
            CustomersState = State.secondEnter;
        }
        if (CustomersState == State.firstExit)
        {
            CustomersState = State.firstEnter;
        }
        this.CreateCustomers();


    }

    /// <summary>
    /// Slides both doors apart, holds them 2 s, then slides them back.
    /// </summary>
    IEnumerator OpenDoors()
    {
        SoundManager.PlaySound("doorsOpen");

        MoveControl.Instance.Move(LeftDoor, new Vector3(-1.4f, 0.1f, 2.4f), new Vector3(-1.6f, -0.15f, 2.4f));
        MoveControl.Instance.Move(RightDoor, new Vector3(-1.2f, 0.23f, 2.4f), new Vector3(-1.0f, 0.4f, 2.4f));

        yield return new WaitForSeconds(2f);

        SoundManager.PlaySound("doorsClose");

        MoveControl.Instance.Move(LeftDoor, new Vector3(-1.6f, -0.15f, 2.4f), new Vector3(-1.4f, 0.1f, 2.4f));
        MoveControl.Instance.Move(RightDoor, new Vector3(-1.0f, 0.4f, 2.4f), new Vector3(-1.2f, 0.23f, 2.4f));
    }


    //button pressed
    public void SetCustomerPressed(int numb) {

        if (numb == 1) this.CustomersState = State.firstClicked;
        if (numb == 2) this.CustomersState = State.secondCliced;
        SoundManager.PlaySound("cloud");
        PlayerPrefs.SetInt("customerPressed", numb);

    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hit.collider != null && hit.transform.CompareTag("decor")) {
                this.ShopGo.ShowShop(1);
            }

            if (hit.collider != null && hit.transform.CompareTag("customer"))
            {
                // Storing 0 makes the next Init choose bothEnter.
                PlayerPrefs.SetInt("customerPressed", 0);
                ScenesManager.Manager.NextScene();
            }
        }
    }
}
