/*
 * Shows the title, rule, pause and end panels in response to buttons and keys, starting with only
 * the title visible. Each mouse click spawns a click effect at the cursor. Escape toggles pause
 * through GameManager.
 */
using UnityEngine;

public class UICanvas : MonoBehaviour
{
    public static UICanvas instance;

    public Camera uiCamera;

    public GameObject title;

    public GameObject rule;

    public GameObject pause;

    public GameObject end;

    [Space]
    public GameObject clickEffect;

    private void Awake()
    {
        // A static reference to the latest instance whose Awake ran.
        instance = this;
    }

    void Start()
    {
        title.SetActive(true);
        rule.SetActive(false);
        pause.SetActive(false);
        end.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            var effect = Instantiate(clickEffect, transform);
            // Converts the cursor to world space through uiCamera, with z set to 0 so the effect
            // sits on the UI plane.
            var pos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            effect.transform.position = pos;

            // Each click spawns its own effect, which is passed to DelayHandlerRoutine to be
            // destroyed later.
            this.DelayHandlerRoutine(2, false, () => Destroy(effect));
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape flips the current pause state.
            Button_Pause(!GameManager.pause);
        }
    }


    public void Button_ToRule()
    {
        title.SetActive(false);
        rule.SetActive(true);
    }

    public void Button_Start()
    {
        GameManager.instance.StartGame();
        rule.SetActive(false);
    }

    /// <summary>
    /// The pause flag and the pause panel are always set together.
    /// </summary>
    public void Button_Pause(bool setPause)
    {
        GameManager.pause = setPause;
        pause.SetActive(setPause);
    }

    public void Button_Exit()
    {
        Application.Quit();
    }

    public void EndScreen(float value)
    {
        end.SetActive(true);
    }
}
