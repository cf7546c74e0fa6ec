using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    public Animator CloseMenuAnimation;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /* Called via button selection in Update.Cs */
    public void MenuButtonTriggered()
    {
        //Delay the animation so it looks smoother on button press, and there's time to view the press
        StartCoroutine(AnimationDelay());
    }

    public IEnumerator AnimationDelay()
    {
        // Each press starts its own coroutine, so rapid presses each play the animation after 0.3
        // s.
        yield return new WaitForSeconds(0.3f);
        // The name must match the Animator state exactly.
        CloseMenuAnimation.Play("MainMenu_AnimateOut");
    }
}
