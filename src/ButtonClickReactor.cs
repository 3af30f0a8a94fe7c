/*
 * Gives a button a short flash on click: the sprite stays fully opaque while pressed, then fades
 * to transparent after release. On Awake it hides the sprite, builds a TweenAlpha, and finds the
 * parent's UIEventTrigger or UIButton through a small Trigger wrapper. It then hooks OnPress and
 * OnRelease into that component's onClick list, unless registration is switched off or a delegate
 * already targets this reactor.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class ButtonClickReactor : MonoBehaviour
{
    private UISprite sprite;
    private TweenAlpha tween;

    public UIButton button;
    public UIEventTrigger eventTrigger;

    /// <summary>
    /// Fade length in seconds, shared by every reactor; InitTweener copies it into the tween during
    /// Awake.
    /// </summary>
    static float DURATION = 0.2f;

    /// <summary>
    /// When true, AddButtonEvent returns at once and OnPress/OnRelease are left to be wired
    /// elsewhere.
    /// </summary>
    public bool dontRegisterEventAutomatically = false;

    /// <summary>
    /// Cached wrapper for the component that receives the handlers; it stays null when FindTrigger
    /// finds neither kind.
    /// </summary>
    Trigger trigger;

    /// <summary>
    /// Editor reset hook that fills both references from the parent's components, so it assumes a
    /// parent Transform.
    /// </summary>
    private void Reset()
    {
        Transform parent = transform.parent;
        button = parent.GetComponent<UIButton>();
        eventTrigger = parent.GetComponent<UIEventTrigger>();
    }

    private void Awake()
    {
        InitSprite();
        InitTweener();

        AddButtonEvent();
    }

    private UIButton GetParentButton()
    {
        return transform.parent.GetComponent<UIButton>();
    }

    /// <summary>
    /// Stops with nothing wired when no trigger is found, or when a delegate on the target list
    /// already points at this reactor, so repeated calls don't add a second pair.
    /// </summary>
    private void AddButtonEvent()
    {
        if (dontRegisterEventAutomatically)
            return;
        if (trigger == null)
        {
            trigger = FindTrigger();
            if (trigger == null)
            {
                return;
            }
        }

        if (trigger.doesEventAlreadyRegistered)
        {
            return;
        }

        EventDelegate onPress = new EventDelegate(OnPress);
        EventDelegate onRelease = new EventDelegate(OnRelease);
        trigger.RegisterEvent(onPress, onRelease);
    }

    /// <summary>
    /// Each enable stops any running fade and makes the sprite invisible, so an object re-enabled
    /// mid-fade starts hidden.
    /// </summary>
    private void OnEnable()
    {
        tween.enabled = false;
        sprite.alpha = 0f;
    }

    private void InitSprite()
    {
        sprite = GetComponent<UISprite>();   // UIWidget 
        sprite.color = Color.clear;
    }

    private void InitTweener()
    {
        tween = gameObject.GetOrAddComponent<TweenAlpha>();
        tween.duration = DURATION;
        tween.from = 1f;
        tween.to = 0f;
    }

    /// <summary>
    /// Rewinds the fade to its start (alpha 1) and disables the tween, so the sprite stays fully
    /// shown while held.
    /// </summary>
    public void OnPress()
    {
        tween.ResetToBeginning();
        tween.enabled = false;
    }

    /// <summary>
    /// Plays the fade from 1 to 0 over DURATION, which is 0.2 s.
    /// </summary>
    public void OnRelease()
    {
        tween.PlayForward();
    }

    /// <summary>
    /// Prefers references that are already set, checking the event trigger before the button, and
    /// only then looks them up on the parent. Found components are cached in the public fields; it
    /// returns null when the parent has neither.
    /// </summary>
    Trigger FindTrigger()
    {
        if (eventTrigger != null)
            return new ClickTrigger(eventTrigger, this);

        if (button != null)
            return new ButtonTrigger(button, this);

        var parent = this.transform.parent;

        eventTrigger = parent.GetComponent<UIEventTrigger>();
        if (eventTrigger != null)
            return new ClickTrigger(eventTrigger, this);

        button = parent.GetComponent<UIButton>();
        if (button != null)
            return new ButtonTrigger(button, this);

        return null;
    }

    /// <summary>
    /// Hides which NGUI component holds the event lists, so AddButtonEvent can check and register
    /// the same way for either one.
    /// </summary>
    private interface Trigger
    {
        bool doesEventAlreadyRegistered { get; }
        void RegisterEvent(EventDelegate onPress, EventDelegate onRelease);
    }

    private class ButtonTrigger : Trigger
    {
        private readonly ButtonClickReactor outter;
        private readonly UIButton button;
        public ButtonTrigger(UIButton button, ButtonClickReactor outter)
        {
            this.outter = outter;
            this.button = button;
        }

        public bool doesEventAlreadyRegistered
        {
            get
            {
                // True when any onClick delegate targets this reactor, meaning its handlers were
                // added before.
                return button.onClick.Exists((item) =>
                {
                    return item.target == outter;
                });
            }
        }

        public void RegisterEvent(EventDelegate onPress, EventDelegate onRelease)
        {
            button.onClick.Add(onPress);
            button.onClick.Add(onRelease);
        }
    }

    private class ClickTrigger : Trigger
    {
        private readonly ButtonClickReactor outter;
        private readonly UIEventTrigger trigger;
        public ClickTrigger(UIEventTrigger trigger, ButtonClickReactor outter)
        {
            this.outter = outter;
            this.trigger = trigger;
        }

        public bool doesEventAlreadyRegistered
        {
            get
            {
                return trigger.onClick.Exists((item) =>
                {
                    return item.target == outter;
                });
            }
        }

        public void RegisterEvent(EventDelegate onPress, EventDelegate onRelease)
        {
            trigger.onClick.Add(onPress);
            trigger.onClick.Add(onRelease);
        }
    }

    /// <summary>
    /// Spreads the handlers over separate lists: press goes on onPress, and release goes on both
    /// onRelease and onDragStart, so starting a drag also starts the fade. The duplicate check
    /// looks at all three lists.
    /// </summary>
    private class EventTrigger : Trigger
    {
        private readonly ButtonClickReactor outter;
        private readonly UIEventTrigger trigger;
        public EventTrigger(UIEventTrigger trigger, ButtonClickReactor outter)
        {
            this.outter = outter;
            this.trigger = trigger;
        }

        public bool doesEventAlreadyRegistered
        {
            get
            {
                return trigger.onPress.Exists((item) =>
                {
                    return item.target == outter;
                }) || trigger.onRelease.Exists((item) =>
                {
                    return item.target == outter;
                }) || trigger.onDragStart.Exists((item) =>
                {
                    return item.target == outter;
                });
            }
        }

        public void RegisterEvent(EventDelegate onPress, EventDelegate onRelease)
        {
            trigger.onPress.Add(onPress);
            trigger.onRelease.Add(onRelease);
            trigger.onDragStart.Add(onRelease);
        }
    }
}
