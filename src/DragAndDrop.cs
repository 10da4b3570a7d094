/*
 * Lets the player drag an object with the pointer and either drop it on a tagged target or send it
 * back. Awake disables the component, so Update runs only after Init has captured DefaultPos and
 * the collider and re-enabled it. Update starts a drag when a press lands on this object, pins the
 * object to the pointer while onDrag holds, and on release either calls Drop over a matching tag
 * or starts Return. Drop and ThrowAway set onDrop, which blocks further dragging, and MoveGo then
 * disables the component once the glide ends.
 */
using System.Collections;
using UnityEngine;

public class DragAndDrop : MonoBehaviour, IInitiable
{
    private Collider2D col;
    /// <summary>
    /// onMouseUp is set on any release anywhere on screen and cleared on the following Update, for
    /// other code to poll.
    /// </summary>
    public bool onDrag, onDrop, onMouseUp;
    public float DisplaceX;
    public Vector3 DefaultPos;
    public string DropPlaceTag = "test"; // on test must be the same as "sticker" tag! 
    public float Displace = 0.2f;
    public bool playSound;
    public string sound = "test";


    /// <summary>
    /// Waits a frame, then disables the collider while the object glides back to DefaultPos at
    /// double speed, and re-enables it after 0.5 s so the object cannot be grabbed mid-flight.
    /// </summary>
    IEnumerator Return()
    {
        yield return null;
        col.enabled = false;
        onDrag = false;

        StartCoroutine(MoveGo(transform, transform.position, DefaultPos, 2));
        yield return new WaitForSeconds(0.5f);

        col.enabled = true;

    }
    IEnumerator MoveGo(Transform tr , Vector3 startPos , Vector3 endPos, float multiplier)
    {
        yield return null;

        // step grows by deltaTime·multiplier, so a multiplier of 2 finishes in about half a
        // second; the final assignment lands exactly on endPos.
        for (float step = 0; step < 1f; step += Time.deltaTime * multiplier)
        {
            tr.position = Vector3.Lerp(startPos, endPos, step);
            yield return null;
        }
        tr.position = endPos;
        if (onDrop)
        {
            this.enabled = false;
        }
    }
    public void Drop()
    {
        // Glides to whatever CheckObjectUnder hits, which is this object's own transform when
        // nothing is under the pointer.
        StartCoroutine(MoveGo(transform, transform.position, CheckObjectUnder().position, 1));
        onDrag = false;
        onDrop = true;
        col.enabled = false;
    }
    public void ThrowAway(Vector3 pos)
    {
        StartCoroutine(MoveGo(transform, transform.position, pos, 1));
        onDrag = false;
        onDrop = true;
    }
    public Transform CheckObjectUnder()
    {
        // Probes Displace units above the pointer, the same vertical offset used while dragging.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.up * Displace, Vector3.zero);
        if (hit.transform != null)
        {
            return hit.transform;
        }
        return transform;
    }

    /// <summary>
    /// On separated Scene objects initialisation
    /// </summary>
    public void Init()
    {
        StopAllCoroutines();
        this.enabled = true;

        onDrag = false;
        onDrop = false;
        onMouseUp = false;
        // DefaultPos is wherever the object sits at Init, and Return and outside callers send it
        // back there.
        DefaultPos = this.transform.position;
        col = transform.GetComponent<Collider2D>();
        col.enabled = true;

    }

    new void Awake()
    {
        // Keeps Update off until Init enables the component.
        this.enabled = false;
    }

    IEnumerator colliderDisable(Collider2D colider)
    {
        yield return null;
        colider.enabled = false;
    }

    void Update()
    {
        if (!onDrop)
        {

            if (!onDrag && Input.GetMouseButtonDown(0))
            {
                if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.zero).transform == transform)
                {
                    onDrag = true;
                    if (playSound)
                        SoundManager.PlaySound(sound);
                    // The collider is switched off one frame later, so later raycasts such as
                    // CheckObjectUnder pass through the dragged object.
                    StartCoroutine(colliderDisable(col));
                }
            }
            if (onDrag)
            {
                // Holds the object DisplaceX left of and Displace above the pointer, pushed 5
                // units forward in z.
                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.left * DisplaceX + Vector3.up * Displace + Vector3.forward * 5;
            }
            if (onDrag && Input.GetMouseButtonUp(0))
            {
                // A null or "test" DropPlaceTag turns dropping off, so the object always returns.
                if (!(DropPlaceTag == null || DropPlaceTag == "test") && CheckObjectUnder().CompareTag(DropPlaceTag))
                {
                    Drop();
                }
            }
            // Reached only when Drop did not run, because Drop clears onDrag.
            if (onDrag && Input.GetMouseButtonUp(0))
            {
                StartCoroutine(Return());
            }

        }
        if (onMouseUp)
        {
            onMouseUp = false;
        }
        if (Input.GetMouseButtonUp(0))
        {
            onMouseUp = true;
        }

    }

}
