/*
 * One game stage: Init plays its music on stream 1, shows SceneGO and calls Init on every ToInit
 * object, while Close only hides SceneGO.
 */
using UnityEngine;


public class SingleSceneManager : MonoBehaviour {
	public GameObject SceneGO;

    public GameObject[] ToInit = new GameObject[0];

    public string sound = "music";
	public virtual void Init(){
		SoundManager.PlaySound(sound,1);
		SceneGO.SetActive (true);
        foreach (var x in ToInit)
        {
            x.GetComponent<IInitiable>().Init();
        }

	}

	public virtual void Close(){
		SceneGO.SetActive (false);
	}
}
