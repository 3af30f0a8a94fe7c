/*
 * Attaches centering events to one child of a UICenterOnChild, subscribing to that component's
 * events while enabled. It fires onCenter once each time this object becomes the centered one, and
 * onFinished when centering on it completes. Both requested centering and onCenter require a
 * minimum tutorial progress; below it, a notice is shown instead.
 */
using UnityEngine;
using UnityEngine.Events;

public class UICenterOnEvent : MonoBehaviour
{
    GameObject myObject;

    public bool alreadyInCenter;

    public UICenterOnChild center;
    public UnityEvent onCenter;
    public UnityEvent onFinished;
    public TutorialProgress needTutorial;

    public UIToggle menuToggle;
    public UIButton menuButton;

    void Reset()
    {
        // In the editor, fills center from the nearest UICenterOnChild among the parents. Awake
        // repeats this if center is still unset.
        center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
    }

    void Awake()
    {
        myObject = gameObject;

        if (center == null)
            center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
    }

    void OnEnable()
    {
        if (center == null)
            return;

        center.onCenter += OnCenter;
        center.onFinished += OnFinished;
    }

    private void Refresh()
    {
        // Below the needed progress, the object is deactivated and its menu toggle and button are
        // disabled; otherwise all three are enabled.
        if (LocalPlayerController.Instance.tutorialProgress < needTutorial)
        {
            gameObject.SetActive(false);
            menuToggle.enabled = false;
            menuButton.isEnabled = false;
        }
        else
        {
            gameObject.SetActive(true);
            menuToggle.enabled = true;
            menuButton.isEnabled = true;
        }
    }

    void OnDisable()
    {
        if (center == null)
            return;

        center.onCenter -= OnCenter;
        center.onFinished -= OnFinished;
    }

    public void CenterOnToggle(bool toggleEnabled)
    {
        // Only a toggle turning on requests centering.
        if (toggleEnabled == false)
            return;

        CenterOn();
    }

    public void CenterOn()
    {
        // Requests are ignored while the centering component is inactive.
        if (NGUITools.GetActive(center) == false)
            return;

        if (LocalPlayerController.Instance.tutorialProgress >= needTutorial)
            center.CenterOn(transform);
        else
            NotificationPopup.Popup("TUTORIAL_NEED");
    }

    void OnCenter(GameObject centeredObject)
    {
        // Centering another object clears alreadyInCenter, so onCenter fires again when this
        // object returns to the center.
        if (centeredObject != myObject)
        {
            alreadyInCenter = false;
            return;
        }

        if (alreadyInCenter)
            return;

        if (LocalPlayerController.Instance.tutorialProgress >= needTutorial)
        {
            onCenter.Invoke();
            alreadyInCenter = true;
        }
        else
        {
            // alreadyInCenter stays false here, so each later centering on this object shows the
            // notice again.
            NotificationPopup.Popup("TUTORIAL_NEED");
        }
    }

    void OnFinished()
    {
        if (center.centeredObject != myObject)
            return;

        onFinished.Invoke();
    }
}
