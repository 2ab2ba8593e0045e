/*
 * On "start game" the menu shrinks to zero and is then deactivated. On "game over" it is
 * reactivated and grows back to the scale recorded in Start.
 */
using UnityEngine;
using System.Collections;

public class MenuScaler : MonoBehaviour 
{
    Vector3 orgScale;

    void disable ()
    {
        gameObject.SetActive(false);
    }

    void startGame()
    {
        var options = new Hashtable();
        options.Add("ease", LeanTweenType.easeInBack);
        // LeanTween calls "disable" on this object when the tween ends, so the menu is deactivated
        // only after it has shrunk.
        options.Add("onComplete", "disable");
        options.Add("onCompleteTarget", gameObject);
        LeanTween.scale(gameObject, Vector3.zero, .5f, options);
    }

    void openMenu(float totalDistance)
    {
        gameObject.SetActive(true);

        var options = new Hashtable();
        options.Add("ease", LeanTweenType.easeOutBack);
        LeanTween.scale(gameObject, orgScale, .5f, options);
    }

    void Start ()
    {
        orgScale = transform.localScale;
        OVRMessenger.AddListener("start game", startGame);
        OVRMessenger.AddListener<float>("game over", openMenu);
    }	
}
