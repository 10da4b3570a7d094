/*
 * Holds per-button settings and the event that OnBtnPress fires, playing the named sound first
 * when playSound is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class Button : MonoBehaviour
{
    public bool ShortPress = true;
    public bool BtnPressed;
    
    public string sound = "test";
    public bool OnUp;

    public UnityEvent OnPress;
    public bool playSound;

    public void OnBtnPress()
    {
        if (playSound) 
            SoundManager.PlaySound(sound);
        OnPress.Invoke();
    }
}
